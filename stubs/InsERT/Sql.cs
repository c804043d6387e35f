// Stand-in for the ERP host's COM API (InsERT): SQL helpers the host objects use to load and save
// their rows through the company connection (Subiekt.Baza.Polaczenie).
using System;
using System.Collections.Generic;
using MySqlConnector;

namespace InsERT
{
    internal static class Sql
    {
        private static MySqlCommand Polecenie(Subiekt sub, string sql, object[] p)
        {
            var cmd = new MySqlCommand(sql, sub.Baza.Polaczenie.MySql);
            foreach (var w in p)
                cmd.Parameters.Add(new MySqlParameter { Value = w ?? DBNull.Value });
            return cmd;
        }

        /// <summary>Pierwsza kolumna pierwszego wiersza albo null.</summary>
        internal static object Skalar(Subiekt sub, string sql, params object[] p)
        {
            using (var cmd = Polecenie(sub, sql, p))
            {
                var w = cmd.ExecuteScalar();
                return w is DBNull ? null : w;
            }
        }

        internal static int Wykonaj(Subiekt sub, string sql, params object[] p)
        {
            using (var cmd = Polecenie(sub, sql, p))
                return cmd.ExecuteNonQuery();
        }

        internal static List<object[]> Wiersze(Subiekt sub, string sql, params object[] p)
        {
            var wynik = new List<object[]>();
            using (var cmd = Polecenie(sub, sql, p))
            using (var r = cmd.ExecuteReader())
                while (r.Read())
                {
                    var w = new object[r.FieldCount];
                    r.GetValues(w);
                    wynik.Add(w);
                }
            return wynik;
        }

        /// <summary>Nowy identyfikator z ins_ident (odczyt, zapis +1), jak własne INSERT-y programu.</summary>
        internal static int NoweId(Subiekt sub, string nazwa)
        {
            var w = Skalar(sub, "SELECT ido_wartosc FROM ins_ident WHERE ido_nazwa = ?", nazwa);
            if (w == null)
                throw new Exception("Brak licznika identyfikatorów dla " + nazwa);
            int id = Convert.ToInt32(w);
            Wykonaj(sub, "UPDATE ins_ident SET ido_wartosc = ? WHERE ido_nazwa = ?", id + 1, nazwa);
            return id;
        }
    }
}
