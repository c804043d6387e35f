// Stand-in for Microsoft's ADODB COM library (ADO 2.x interop): Connection, Recordset, Command and
// their collections, handing the SQL to MySqlConnector (MariaDB instead of the ERP's SQL Server).
// The SQL runs as written: '?' placeholders are bound in order; the only T-SQL the code uses,
// GETDATE() and DATEADD(unit, n, date), becomes NOW() and TIMESTAMPADD(unit, n, date).
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace ADODB
{
    public enum CommandTypeEnum { adCmdText = 1 }
    public enum CursorLocationEnum { adUseClient = 3 }
    public enum CursorTypeEnum { adOpenForwardOnly = 0 }
    public enum LockTypeEnum { adLockReadOnly = 1 }
    public enum DataTypeEnum { adInteger = 3, adVarChar = 200, adVarWChar = 202 }
    public enum ParameterDirectionEnum { adParamInput = 1 }
    public enum ExecuteOptionEnum { adExecuteNoRecords = 128 }
    public enum ObjectStateEnum { adStateOpen = 1 }

    public class Connection
    {
        private readonly string polaczenie;
        private MySqlConnection mysql;

        /// <summary>Ciąg połączenia: zmienna środowiskowa BACKEND_DB albo prywatny MariaDB z stubs/db.sh.</summary>
        public static string DomyslnyConnectionString =>
            Environment.GetEnvironmentVariable("BACKEND_DB") is string s && s != ""
                ? s : "Server=127.0.0.1;Port=3399;Database=podmiot;User ID=root;Password=;CharSet=utf8mb4;SslMode=None;AllowPublicKeyRetrieval=true";

        /// <summary>
        /// Unlike ADO's Connection, there is no Open. The MySqlConnection opens on first use of
        /// MySql, and a Connection built without a connection string fails there.
        /// </summary>
        public Connection() { }
        public Connection(string connectionString) { polaczenie = connectionString; }

        /// <summary>Jedno połączenie MySqlConnector, otwierane przy pierwszym użyciu.</summary>
        public MySqlConnection MySql
        {
            get
            {
                if (polaczenie == null)
                    throw new InvalidOperationException("Połączenie ADODB nie zostało nawiązane (brak ciągu połączenia z bazą).");
                if (mysql == null)
                {
                    mysql = new MySqlConnection(polaczenie);
                    mysql.Open();
                }
                return mysql;
            }
        }

        public void Close()
        {
            // Closing a connection that is not open does nothing here, whereas ADO raises an
            // error. A later use simply reopens it.
            mysql?.Dispose();
            mysql = null;
        }

        internal MySqlCommand Polecenie(string sql, IEnumerable<Parameter> parametry)
        {
            // Literały w apostrofach zostają bez zmian; poza nimi tylko dwie funkcje T-SQL.
            sql = Regex.Replace(sql, @"'(?:[^']|'')*'|\bGETDATE\s*\(\s*\)|\bDATEADD\s*\(", m =>
                m.Value[0] == '\'' ? m.Value : m.Value.StartsWith("GETDATE", StringComparison.OrdinalIgnoreCase) ? "NOW()" : "TIMESTAMPADD(",
                RegexOptions.IgnoreCase);
            var cmd = new MySqlCommand(sql, MySql);
            if (parametry != null)
                foreach (var p in parametry)
                    cmd.Parameters.Add(new MySqlParameter { Value = p.Value });
            return cmd;
        }
    }

    public class ConnectionClass : Connection
    {
        public ConnectionClass() { }
        public ConnectionClass(string connectionString) : base(connectionString) { }
    }

    public class Recordset
    {
        private List<object[]> wiersze;
        private Dictionary<string, int> kolumny;
        private int pozycja;

        public CursorLocationEnum CursorLocation { get; set; }
        public int State => wiersze != null ? (int)ObjectStateEnum.adStateOpen : 0;
        public bool EOF => Otwarty().Count <= pozycja;
        public Fields Fields => new Fields(this);

        /// <summary>Wykonuje zapytanie (tekst SQL albo Command) i wczytuje cały wynik do pamięci (kursor klienta).</summary>
        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType = (CursorTypeEnum)(-1), LockTypeEnum LockType = (LockTypeEnum)(-1), int Options = -1)
        {
            // CursorType, LockType, Options and CursorLocation are ignored and the whole result is
            // always read into memory, whereas ADO honours them.
            if (wiersze != null)
                throw new InvalidOperationException("Recordset jest już otwarty.");
            MySqlCommand cmd;
            if (Source is Command c)
                cmd = (ActiveConnection as Connection ?? Polaczenie(c.ActiveConnection)).Polecenie(c.CommandText, c.Parameters.Lista);
            else if (Source is string sql)
                cmd = Polaczenie(ActiveConnection).Polecenie(sql, null);
            else
                throw new ArgumentException("Nieobsługiwane źródło recordsetu: " + Source);
            Wczytaj(cmd);
        }

        internal int Wczytaj(MySqlCommand cmd)
        {
            var w = new List<object[]>();
            var k = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            int zmienione;
            using (cmd)
            using (var r = cmd.ExecuteReader())
            {
                for (int i = 0; i < r.FieldCount; i++)
                    if (!k.ContainsKey(r.GetName(i)))
                        k.Add(r.GetName(i), i);
                while (r.Read())
                {
                    var wiersz = new object[r.FieldCount];
                    r.GetValues(wiersz);
                    w.Add(wiersz);
                }
                r.Close();
                zmienione = r.RecordsAffected;
            }
            wiersze = w;
            kolumny = k;
            pozycja = 0;
            return zmienione;
        }

        public void MoveNext()
        {
            if (EOF)
                throw new InvalidOperationException("Bieżący rekord nie istnieje (EOF).");
            pozycja++;
        }

        public void Close()
        {
            Otwarty();
            wiersze = null;
            kolumny = null;
        }

        internal object Wartosc(string nazwa)
        {
            if (EOF)
                throw new InvalidOperationException("Bieżący rekord nie istnieje (EOF).");
            if (!kolumny.TryGetValue(nazwa, out int i))
                throw new IndexOutOfRangeException("Nie znaleziono pola '" + nazwa + "' w recordsecie.");
            return wiersze[pozycja][i];
        }

        private List<object[]> Otwarty() =>
            wiersze ?? throw new InvalidOperationException("Operacja niedozwolona, gdy recordset jest zamknięty.");

        private static Connection Polaczenie(object c) =>
            c as Connection ?? throw new InvalidOperationException("Recordset nie ma aktywnego połączenia.");
    }

    public class RecordsetClass : Recordset { }

    public class Fields
    {
        private readonly Recordset rs;
        internal Fields(Recordset rs) { this.rs = rs; }
        /// <summary>
        /// Only a field name is accepted here; ADO's Fields also takes a numeric index, and ADO's
        /// Field.Value can be assigned.
        /// </summary>
        public Field this[string nazwa] => new Field(rs.Wartosc(nazwa));
    }

    public class Field
    {
        internal Field(object value) { Value = value; }
        /// <summary>Wartość pola bieżącego rekordu; NULL to DBNull.Value.</summary>
        public object Value { get; }
    }

    public class Command
    {
        public Connection ActiveConnection { get; set; }
        public string CommandText { get; set; }
        public CommandTypeEnum CommandType { get; set; }
        public Parameters Parameters { get; } = new Parameters();

        public Parameter CreateParameter(string Name, DataTypeEnum Type, ParameterDirectionEnum Direction, int Size, object Value)
        {
            // Jak ADO: wartość zamieniana na typ parametru.
            object v = Value == null || Value is DBNull ? DBNull.Value
                : Type == DataTypeEnum.adInteger ? (object)Convert.ToInt32(Value) : Convert.ToString(Value);
            // Name, Direction and Size are not kept, so parameters bind only by position, whereas
            // ADO stores them on the Parameter.
            return new Parameter { Value = v };
        }

        /// <summary>Wykonuje polecenie; z adExecuteNoRecords zwraca null, inaczej otwarty Recordset.</summary>
        public Recordset Execute(out object RecordsAffected, ref object Parameters, int Options)
        {
            if (ActiveConnection == null)
                throw new InvalidOperationException("Polecenie nie ma aktywnego połączenia.");
            // The ref Parameters argument is ignored, whereas ADO uses a passed array of values in
            // place of the appended parameters.
            var cmd = ActiveConnection.Polecenie(CommandText, this.Parameters.Lista);
            if ((Options & (int)ExecuteOptionEnum.adExecuteNoRecords) != 0)
            {
                using (cmd)
                    RecordsAffected = cmd.ExecuteNonQuery();
                return null;
            }
            var rs = new Recordset();
            RecordsAffected = rs.Wczytaj(cmd);
            return rs;
        }
    }

    public class Parameters
    {
        internal readonly List<Parameter> Lista = new List<Parameter>();
        public void Append(Parameter p) => Lista.Add(p);
    }

    public class Parameter
    {
        internal object Value;
    }
}
