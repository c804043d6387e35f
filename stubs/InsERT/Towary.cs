// Stand-in for the ERP host's COM API (InsERT): products (TowaryManager, Towar and its prices,
// features, barcode, unit and photos), loaded from and saved to tw__Towar, tw_Cena, tw_CechaTw,
// tw_Zdjecie, tw_Stan, sl_ModelTowar and tw_ZmianaTw.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace InsERT
{
    public enum TowarParamWyszukEnum { gtaTowarWgSymbolu = 1, gtaTowarWgKoduKreskowego = 2 }

    public class TowaryManager
    {
        private readonly Subiekt sub;
        internal TowaryManager(Subiekt sub) { this.sub = sub; }

        public Towar DodajTowar() => Towar.Nowy(sub, 1);
        public Towar DodajUsluge() => Towar.Nowy(sub, 2);
        public Towar DodajKomplet() => Towar.Nowy(sub, 4);

        /// <summary>Klucz: identyfikator (int) albo symbol (string).</summary>
        public bool Istnieje(object klucz) => Id(klucz) != null;

        public Towar Wczytaj(object klucz) =>
            new Towar(sub, Id(klucz) ?? throw new Exception("Nie znaleziono towaru: " + klucz));

        public bool IstniejeWg(string wartosc, TowarParamWyszukEnum wg) => IdWg(wartosc, wg) != null;

        public Towar WczytajTowarWg(string wartosc, TowarParamWyszukEnum wg) =>
            new Towar(sub, IdWg(wartosc, wg) ?? throw new Exception("Nie znaleziono towaru: " + wartosc));

        private int? Id(object klucz) => klucz is string s
            ? IdWg(s, TowarParamWyszukEnum.gtaTowarWgSymbolu)
            : (int?)Sql.Skalar(sub, "SELECT tw_Id FROM tw__Towar WHERE tw_Id = ?", Convert.ToInt32(klucz));

        private int? IdWg(string wartosc, TowarParamWyszukEnum wg) => (int?)Sql.Skalar(sub,
            wg == TowarParamWyszukEnum.gtaTowarWgSymbolu
                ? "SELECT tw_Id FROM tw__Towar WHERE tw_Symbol = ?"
                : "SELECT tw_Id FROM tw__Towar WHERE tw_PodstKodKresk = ?", wartosc ?? "");
    }

    public class Towar
    {
        private static readonly string[] Kolumny = {
            "tw_Rodzaj", "tw_Symbol", "tw_Nazwa", "tw_Opis", "tw_Uwagi", "tw_WWW", "tw_Charakter", "tw_DostSymbol",
            "tw_PodstKodKresk", "tw_JednMiary", "tw_IdVatSp", "tw_IdGrupa", "tw_IdProducenta", "tw_IdPodstDostawca",
            "tw_CenaKartotekowa", "tw_Masa", "tw_Wysokosc", "tw_Szerokosc", "tw_Glebokosc", "tw_Objetosc",
            "tw_SklepInternet", "tw_Zablokowany", "tw_Pole1", "tw_Pole2", "tw_Pole3", "tw_Pole4", "tw_Pole5",
            "tw_Pole6", "tw_Pole7", "tw_Pole8" };

        private readonly Subiekt sub;
        private int id;
        private bool zamkniety;
        private bool zablokowany;
        private readonly string[] pola = { "", "", "", "", "", "", "", "" };

        private Towar(Subiekt sub)
        {
            this.sub = sub;
            Ceny = new TwCeny(new decimal?[10]);
            Cechy = new TwCechy(sub, new List<int>());
            Zdjecia = new TwZdjecia(new List<object[]>());
        }

        /// <summary>Nowa kartoteka, ze stawką VAT najwyższą w słowniku.</summary>
        internal static Towar Nowy(Subiekt sub, int rodzaj) => new Towar(sub) { Rodzaj = rodzaj,
            SprzedazVatId = Convert.ToInt32(Sql.Skalar(sub, "SELECT vat_Id FROM sl_StawkaVAT ORDER BY vat_Stawka DESC LIMIT 1")) };

        /// <summary>Wczytuje kartotekę o podanym identyfikatorze.</summary>
        internal Towar(Subiekt sub, int id) : this(sub)
        {
            var w = Sql.Wiersze(sub, "SELECT " + string.Join(", ", Kolumny) + " FROM tw__Towar WHERE tw_Id = ?", id)
                .FirstOrDefault() ?? throw new Exception("Nie znaleziono towaru o identyfikatorze " + id);
            this.id = id;
            Rodzaj = (int)w[0]; Symbol = w[1]; Nazwa = w[2]; Opis = w[3]; Uwagi = (string)w[4]; WWW = (string)w[5];
            Charakterystyka = w[6]; SymbolUDostawcy = w[7]; KodyKreskowe.Podstawowy = w[8]; Miary.Podstawowa = (string)w[9];
            SprzedazVatId = (int)w[10]; GrupaId = w[11]; ProducentId = w[12]; DostawcaId = w[13];
            CenaKartotekowa = w[14] as decimal?; Masa = w[15]; Wysokosc = w[16]; Szerokosc = w[17]; Glebokosc = w[18];
            Objetosc = w[19] as decimal?; DoSklepuInternetowego = (bool)w[20]; zablokowany = (bool)w[21];
            for (int i = 0; i < 8; i++) pola[i] = (string)w[22 + i];
            ModelId = Sql.Skalar(sub, "SELECT mtw_IdModel FROM sl_ModelTowar WHERE mtw_IdTowar = ?", id) ?? DBNull.Value;
            var c = Sql.Wiersze(sub, "SELECT " + string.Join(", ", Enumerable.Range(1, 10).Select(n => "tc_CenaNetto" + n))
                + " FROM tw_Cena WHERE tc_IdTowar = ?", id).FirstOrDefault();
            Ceny = new TwCeny(c?.Select(x => x as decimal?).ToArray() ?? new decimal?[10]);
            Cechy = new TwCechy(sub, Sql.Wiersze(sub, "SELECT cht_IdCecha FROM tw_CechaTw WHERE cht_IdTowar = ? ORDER BY cht_Id", id)
                .Select(r => (int)r[0]).ToList());
            Zdjecia = new TwZdjecia(Sql.Wiersze(sub, "SELECT zd_Id, zd_Glowne, zd_Zdjecie FROM tw_Zdjecie WHERE zd_IdTowar = ? ORDER BY zd_Id", id));
        }

        public dynamic Identyfikator => id;
        /// <summary>1 towar, 2 usługa, 4 komplet.</summary>
        public int Rodzaj { get; private set; }
        public dynamic Symbol { get; set; } = "";
        public dynamic Nazwa { get; set; } = "";
        public dynamic Opis { get; set; } = "";
        public string Uwagi { get; set; } = "";
        public string WWW { get; set; } = "";
        public dynamic Charakterystyka { get; set; } = DBNull.Value;
        public dynamic SymbolUDostawcy { get; set; } = DBNull.Value;
        public TwKodyKreskowe KodyKreskowe { get; } = new TwKodyKreskowe();
        public TwMiary Miary { get; } = new TwMiary();
        public string SprzedazJm => Miary.Podstawowa;
        public int SprzedazVatId { get; set; }
        public dynamic GrupaId { get; set; } = DBNull.Value;
        public dynamic ProducentId { get; set; } = DBNull.Value;
        public dynamic DostawcaId { get; set; } = DBNull.Value;
        public dynamic ModelId { get; set; } = DBNull.Value;
        public decimal? CenaKartotekowa { get; set; }
        public dynamic Masa { get; set; } = DBNull.Value;
        public dynamic Wysokosc { get; set; } = DBNull.Value;
        public dynamic Szerokosc { get; set; } = DBNull.Value;
        public dynamic Glebokosc { get; set; } = DBNull.Value;
        public decimal? Objetosc { get; set; }
        public bool DoSklepuInternetowego { get; set; }
        public bool Aktywny => !zablokowany;
        public string Pole1 { get => pola[0]; set => pola[0] = value; }
        public string Pole2 { get => pola[1]; set => pola[1] = value; }
        public string Pole3 { get => pola[2]; set => pola[2] = value; }
        public string Pole4 { get => pola[3]; set => pola[3] = value; }
        public string Pole5 { get => pola[4]; set => pola[4] = value; }
        public string Pole6 { get => pola[5]; set => pola[5] = value; }
        public string Pole7 { get => pola[6]; set => pola[6] = value; }
        public string Pole8 { get => pola[7]; set => pola[7] = value; }
        public TwCeny Ceny { get; private set; }
        public TwCechy Cechy { get; private set; }
        public TwZdjecia Zdjecia { get; private set; }

        public void Zapisz()
        {
            if (zamkniety)
                throw new Exception("Kartoteka towaru jest zamknięta");
            if (string.IsNullOrWhiteSpace((string)Nazwa))
                throw new Exception("Nazwa towaru nie może być pusta");
            bool nowy = id == 0;
            if (string.IsNullOrWhiteSpace((string)Symbol) && !Convert.ToBoolean(Sql.Skalar(sub, "SELECT twp_SymbolAuto FROM tw_Parametr")))
                throw new Exception("Symbol towaru nie może być pusty");
            if (Sql.Skalar(sub, "SELECT tw_Id FROM tw__Towar WHERE tw_Symbol = ? AND tw_Id <> ?", (string)Symbol, id) != null)
                throw new Exception("Towar o symbolu " + Symbol + " już istnieje");
            var stawka = Sql.Skalar(sub, "SELECT vat_Stawka FROM sl_StawkaVAT WHERE vat_Id = ?", SprzedazVatId)
                ?? throw new Exception("Nie ma stawki VAT o identyfikatorze " + SprzedazVatId);
            Istnieje((object)GrupaId, "SELECT grt_Id FROM sl_GrupaTw WHERE grt_Id = ?", "grupy towarów");
            Istnieje((object)ModelId, "SELECT mdt_Id FROM sl_ModelTw WHERE mdt_Id = ?", "modelu");
            foreach (object kh in new object[] { ProducentId, DostawcaId })
                if (!(kh is DBNull) && !sub.KontrahenciManager.Istnieje((int)kh))
                    throw new Exception("Nie ma kontrahenta o identyfikatorze " + kh);

            if (nowy)
                id = Sql.NoweId(sub, "tw__Towar");
            if (string.IsNullOrWhiteSpace((string)Symbol))
                Symbol = id.ToString();
            var w = new object[] { Rodzaj, Symbol, Nazwa, Opis ?? "", Uwagi ?? "", WWW ?? "", Charakterystyka, SymbolUDostawcy,
                KodyKreskowe.Podstawowy, Miary.Podstawowa, SprzedazVatId, GrupaId, ProducentId, DostawcaId, CenaKartotekowa,
                Masa, Wysokosc, Szerokosc, Glebokosc, Objetosc, DoSklepuInternetowego, zablokowany }.Concat(pola).ToList();
            w.Add(id);
            if (nowy)
            {
                Sql.Wykonaj(sub, "INSERT INTO tw__Towar (" + string.Join(", ", Kolumny) + ", tw_Id) VALUES ("
                    + string.Join(", ", w.Select(_ => "?")) + ")", w.ToArray());
                if (Rodzaj != 2)
                    Sql.Wykonaj(sub, "INSERT INTO tw_Stan (st_TowId, st_MagId) SELECT ?, mag_Id FROM sl_Magazyn", id);
            }
            else
                Sql.Wykonaj(sub, "UPDATE tw__Towar SET " + string.Join(", ", Kolumny.Select(k => k + " = ?")) + " WHERE tw_Id = ?", w.ToArray());

            var ceny = Enumerable.Range(1, 10).Select(n => Ceny[n].Netto).ToArray();
            Sql.Wykonaj(sub, "REPLACE INTO tw_Cena (tc_IdTowar, " + string.Join(", ", Enumerable.Range(1, 10).Select(n => "tc_CenaNetto" + n))
                + ", " + string.Join(", ", Enumerable.Range(1, 10).Select(n => "tc_CenaBrutto" + n)) + ") VALUES (?" + string.Concat(Enumerable.Repeat(", ?", 20)) + ")",
                new object[] { id }.Concat(ceny.Cast<object>()).Concat(ceny.Select(n => (object)(n == null ? (decimal?)null
                    : Math.Round(n.Value * (1 + (decimal)stawka / 100), 2)))).ToArray());
            if (ModelId is DBNull)
                Sql.Wykonaj(sub, "DELETE FROM sl_ModelTowar WHERE mtw_IdTowar = ?", id);
            else
                Sql.Wykonaj(sub, "REPLACE INTO sl_ModelTowar (mtw_IdTowar, mtw_IdModel) VALUES (?, ?)", id, (object)ModelId);
            Cechy.Zapisz(id);
            Zdjecia.Zapisz(sub, id);
            Sql.Wykonaj(sub, "INSERT INTO tw_ZmianaTw (twz_TowarId, twz_CzasModyf) VALUES (?, NOW())", id);
        }

        public void Zamknij() => zamkniety = true;

        private void Istnieje(object wartosc, string sql, string co)
        {
            if (!(wartosc is DBNull) && Sql.Skalar(sub, sql, wartosc) == null)
                throw new Exception("Nie ma " + co + " o identyfikatorze " + wartosc);
        }
    }

    public class TwKodyKreskowe
    {
        private object podstawowy = DBNull.Value;
        /// <summary>Podstawowy kod kreskowy; pusty lub z samych spacji oznacza brak kodu (DBNull).</summary>
        public dynamic Podstawowy
        {
            get => podstawowy;
            set => podstawowy = value is string s && s.Trim() == "" || value == null ? DBNull.Value : (object)value;
        }
    }

    public class TwMiary
    {
        private string podstawowa = "szt.";
        public string Podstawowa
        {
            get => podstawowa;
            set => podstawowa = string.IsNullOrWhiteSpace(value) ? throw new Exception("Pusta jednostka miary") : value;
        }
    }

    public class TwCeny
    {
        private readonly TwCena[] ceny;
        internal TwCeny(decimal?[] netto) { ceny = netto.Select(n => new TwCena { Netto = n }).ToArray(); }

        /// <summary>Cena na poziomie 1..10.</summary>
        public TwCena this[int poziom] => poziom >= 1 && poziom <= ceny.Length
            ? ceny[poziom - 1] : throw new Exception("Nie ma poziomu cen nr " + poziom);

        public TwCena Wczytaj(int poziom) => this[poziom];
    }

    public class TwCena
    {
        public decimal? Netto { get; set; }
    }

    public class TwCechy : IEnumerable
    {
        private readonly Subiekt sub;
        private readonly List<TwCecha> cechy;
        private bool zmienione;

        internal TwCechy(Subiekt sub, List<int> idCech)
        {
            this.sub = sub;
            cechy = idCech.Select(i => new TwCecha(this, i)).ToList();
        }

        public void Dodaj(int idCechy)
        {
            if (Sql.Skalar(sub, "SELECT ctw_Id FROM sl_CechaTw WHERE ctw_Id = ?", idCechy) == null)
                throw new Exception("Nie ma cechy o identyfikatorze " + idCechy);
            if (cechy.Any(c => c.Id == idCechy))
                throw new Exception("Cecha o identyfikatorze " + idCechy + " jest już przypisana do towaru");
            cechy.Add(new TwCecha(this, idCechy));
            zmienione = true;
        }

        internal void Usun(TwCecha c) => zmienione |= cechy.Remove(c);

        public IEnumerator GetEnumerator() => cechy.ToArray().GetEnumerator();

        internal void Zapisz(int idTowaru)
        {
            if (!zmienione)
                return;
            Sql.Wykonaj(sub, "DELETE FROM tw_CechaTw WHERE cht_IdTowar = ?", idTowaru);
            foreach (var c in cechy)
                Sql.Wykonaj(sub, "INSERT INTO tw_CechaTw (cht_Id, cht_IdTowar, cht_IdCecha) VALUES (?, ?, ?)",
                    Sql.NoweId(sub, "tw_CechaTw"), idTowaru, c.Id);
            zmienione = false;
        }
    }

    public class TwCecha
    {
        private readonly TwCechy cechy;
        internal TwCecha(TwCechy cechy, int id) { this.cechy = cechy; Id = id; }

        /// <summary>Identyfikator cechy ze słownika sl_CechaTw.</summary>
        public int Id { get; }

        public void Usun() => cechy.Usun(this);
    }

    public class TwZdjecia : IEnumerable
    {
        private readonly List<TwZdjecie> zdjecia;
        private readonly List<int> usuniete = new List<int>();

        internal TwZdjecia(List<object[]> wiersze)
        {
            zdjecia = wiersze.Select(w => new TwZdjecie(this, (int)w[0], (bool)w[1], (byte[])w[2])).ToList();
        }

        public int Liczba => zdjecia.Count;

        /// <summary>Zdjęcie nr 1..Liczba.</summary>
        public TwZdjecie this[int i] => zdjecia[i - 1];

        public TwZdjecie Dodaj(byte[] zdjecie)
        {
            if (zdjecie == null || zdjecie.Length == 0)
                throw new Exception("Puste zdjęcie");
            var z = new TwZdjecie(this, 0, false, zdjecie);
            zdjecia.Add(z);
            return z;
        }

        public IEnumerator GetEnumerator() => zdjecia.ToArray().GetEnumerator();

        internal void Usun(TwZdjecie z)
        {
            if (zdjecia.Remove(z) && z.Id != 0)
                usuniete.Add(z.Id);
        }

        internal void UstawGlowne(TwZdjecie glowne)
        {
            foreach (var z in zdjecia)
                z.glowne = z == glowne;
        }

        internal void Zapisz(Subiekt sub, int idTowaru)
        {
            foreach (var u in usuniete)
                Sql.Wykonaj(sub, "DELETE FROM tw_Zdjecie WHERE zd_Id = ?", u);
            usuniete.Clear();
            foreach (var z in zdjecia)
                if (z.Id == 0)
                {
                    z.Id = Sql.NoweId(sub, "tw_Zdjecie");
                    Sql.Wykonaj(sub, "INSERT INTO tw_Zdjecie (zd_Id, zd_IdTowar, zd_Glowne, zd_Zdjecie) VALUES (?, ?, ?, ?)",
                        z.Id, idTowaru, z.Glowne, z.Zdjecie);
                }
                else
                    Sql.Wykonaj(sub, "UPDATE tw_Zdjecie SET zd_Glowne = ? WHERE zd_Id = ?", z.Glowne, z.Id);
        }
    }

    public class TwZdjecie
    {
        private readonly TwZdjecia zdjecia;
        internal bool glowne;

        internal TwZdjecie(TwZdjecia zdjecia, int id, bool glowne, byte[] zdjecie)
        {
            this.zdjecia = zdjecia; Id = id; this.glowne = glowne; Zdjecie = zdjecie;
        }

        internal int Id { get; set; }
        public byte[] Zdjecie { get; }

        /// <summary>Zdjęcie główne; ustawienie go zdejmuje ten znacznik z pozostałych zdjęć towaru.</summary>
        public bool Glowne
        {
            get => glowne;
            set { if (value) zdjecia.UstawGlowne(this); else glowne = false; }
        }

        public void Usun() => zdjecia.Usun(this);
    }
}
