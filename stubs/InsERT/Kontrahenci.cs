// Stand-in for the ERP host's COM API (InsERT): customers (KontrahenciManager, Kontrahent, its phones
// and delivery addresses), kept in kh__Kontrahent, adr__Ewid (every saved address version also in
// adr_Historia) and tel__Ewid. Address types: 1 main, 2 the customer's delivery address, 3 further
// delivery addresses.
using System;
using System.Collections.Generic;
using System.Linq;

namespace InsERT
{
    /// <summary>
    /// Keeps customers in MySQL rows through the Sql helpers. KontrahenciManager finds them by id,
    /// by symbol, or by NIP compared without dashes. The loading Kontrahent constructor reads the
    /// customer row, its phones, and its type 1 and type 2 addresses into two KhAdresDostawy
    /// objects, which back the name, NIP and address properties. Zapisz fills a person's empty name
    /// from first and last name, rejects a missing or taken symbol, and takes new ids from
    /// ins_ident. It then writes the customer, both addresses, phones still at id 0 and the added
    /// type-3 addresses. Each address gets a new adr_Historia row when it has no history or its
    /// last version differs.
    /// </summary>
    public enum KontrahentParamWyszukEnum { gtaKontrahentWgSymbolu = 1, gtaKontrahentWgNip = 2 }

    public enum KontrahentTypEnum { gtaKontrahentTypDostOdb = 0 }

    public class KontrahenciManager
    {
        private readonly Subiekt sub;
        internal KontrahenciManager(Subiekt sub) { this.sub = sub; }

        public Kontrahent DodajKontrahenta() => new Kontrahent(sub);

        public bool Istnieje(int id) => Sql.Skalar(sub, "SELECT kh_Id FROM kh__Kontrahent WHERE kh_Id = ?", id) != null;

        /// <summary>Po symbolu albo po NIP (porównywanym bez kresek).</summary>
        public bool IstniejeWg(string wartosc, KontrahentParamWyszukEnum wg)
        {
            if (string.IsNullOrEmpty(wartosc))
                return false;
            if (wg == KontrahentParamWyszukEnum.gtaKontrahentWgSymbolu)
                return Sql.Skalar(sub, "SELECT kh_Id FROM kh__Kontrahent WHERE kh_Symbol = ?", wartosc) != null;
            return Sql.Skalar(sub, "SELECT adr_IdObiektu FROM adr__Ewid WHERE adr_TypAdresu = 1 AND REPLACE(adr_NIP, '-', '') = ?",
                wartosc.Replace("-", "")) != null;
        }

        /// <summary>Wczytuje kontrahenta o podanym identyfikatorze (liczba) albo symbolu (tekst).</summary>
        public Kontrahent Wczytaj(object idLubSymbol)
        {
            object id = idLubSymbol is string s ? Sql.Skalar(sub, "SELECT kh_Id FROM kh__Kontrahent WHERE kh_Symbol = ?", s) : idLubSymbol;
            if (id == null || id is DBNull)
                throw new Exception("Nie znaleziono kontrahenta " + idLubSymbol);
            return new Kontrahent(sub, Convert.ToInt32(id));
        }
    }

    public class Kontrahent
    {
        private readonly Subiekt sub;
        private int id;
        private bool zablokowany, zamkniety;
        private object grupaId = DBNull.Value, kredytTerminId = DBNull.Value;
        private readonly KhAdresDostawy adres = new KhAdresDostawy(1), adrDost = new KhAdresDostawy(2);

        internal Kontrahent(Subiekt sub)
        {
            this.sub = sub;
            AdresyDostaw = new KhAdresyDostaw(sub);
        }

        internal Kontrahent(Subiekt sub, int id) : this(sub)
        {
            var w = Sql.Wiersze(sub, "SELECT kh_Symbol, kh_Typ, kh_Osoba, kh_Imie, kh_Nazwisko, kh_EMail, kh_Zablokowany, kh_IdGrupa, kh_IdFormaP, kh_AdresDostawy FROM kh__Kontrahent WHERE kh_Id = ?", id).FirstOrDefault()
                ?? throw new Exception("Nie znaleziono kontrahenta o identyfikatorze " + id);
            this.id = id;
            Symbol = (string)w[0];
            Typ = (KontrahentTypEnum)(int)w[1];
            Osoba = (bool)w[2];
            OsobaImie = (string)w[3];
            OsobaNazwisko = (string)w[4];
            Email = (string)w[5];
            zablokowany = (bool)w[6];
            grupaId = w[7];
            kredytTerminId = w[8];
            AdresDostawy = (bool)w[9];
            foreach (var a in Sql.Wiersze(sub, "SELECT adr_Id, adr_TypAdresu, adr_Nazwa, adr_NazwaPelna, adr_Ulica, adr_Kod, adr_Miejscowosc, adr_IdPanstwo, adr_IdWojewodztwo, adr_NIP, adr_Telefon FROM adr__Ewid WHERE adr_IdObiektu = ? AND adr_TypAdresu IN (1, 2)", id))
                ((int)a[1] == 1 ? adres : adrDost).Wczytaj(a);
            foreach (var t in Sql.Wiersze(sub, "SELECT tel_Id, tel_Numer FROM tel__Ewid WHERE tel_IdObiektu = ? ORDER BY tel_Id", id))
                Telefony.lista.Add(new KhTelefon { Id = (int)t[0], Numer = (string)t[1] });
        }

        public dynamic Identyfikator => id;
        public string Symbol { get; set; } = "";
        public KontrahentTypEnum Typ { get; set; }
        public bool Osoba { get; set; }
        public string OsobaImie { get; set; } = "";
        public string OsobaNazwisko { get; set; } = "";
        public string Email { get; set; } = "";
        public bool Aktywny => !zablokowany;
        public dynamic KredytKupieckiTerminId => kredytTerminId;

        /// <summary>Grupa kontrahentów (sl_GrupaKh) albo DBNull.</summary>
        public dynamic GrupaId
        {
            get => grupaId;
            set
            {
                if (!(value is DBNull) && Sql.Skalar(sub, "SELECT grk_Id FROM sl_GrupaKh WHERE grk_Id = ?", (int)value) == null)
                    throw new Exception("Nie ma grupy kontrahentów o identyfikatorze " + value);
                grupaId = value is DBNull ? value : (int)value;
            }
        }

        public string Nazwa { get => adres.Nazwa; set => adres.Nazwa = value; }
        public string NazwaPelna { get => adres.NazwaPelna; set => adres.NazwaPelna = value; }
        public string NIP { get => adres.NIP; set => adres.NIP = value; }
        public string Ulica { get => adres.Ulica; set => adres.Ulica = value; }
        public string KodPocztowy { get => adres.KodPocztowy; set => adres.KodPocztowy = value; }
        public string Miejscowosc { get => adres.Miejscowosc; set => adres.Miejscowosc = value; }
        public int Panstwo { get => adres.Panstwo; set => adres.Panstwo = value; }
        public dynamic Wojewodztwo { get => adres.Wojewodztwo ?? (object)DBNull.Value; set => adres.Wojewodztwo = value is DBNull ? null : (int?)(int)value; }

        public bool AdresDostawy { get; set; }
        public string AdrDostNazwa { get => adrDost.Nazwa; set => adrDost.Nazwa = value; }
        public string AdrDostUlica { get => adrDost.Ulica; set => adrDost.Ulica = value; }
        public string AdrDostKodPocztowy { get => adrDost.KodPocztowy; set => adrDost.KodPocztowy = value; }
        public string AdrDostMiejscowosc { get => adrDost.Miejscowosc; set => adrDost.Miejscowosc = value; }

        /// <summary>Identyfikator państwa albo jego nazwa lub kod UE (sl_Panstwo).</summary>
        public dynamic AdrDostPanstwo
        {
            get => adrDost.Panstwo;
            set => adrDost.Panstwo = value is string s
                ? Convert.ToInt32(Sql.Skalar(sub, "SELECT pa_Id FROM sl_Panstwo WHERE pa_Nazwa = ? OR pa_KodPanstwaUE = ?", s, s) ?? throw new Exception("Nie ma państwa " + s))
                : (int)value;
        }

        public KhTelefony Telefony { get; } = new KhTelefony();
        public KhAdresyDostaw AdresyDostaw { get; }

        public void Zapisz()
        {
            if (zamkniety)
                throw new Exception("Obiekt kontrahenta został zamknięty");
            if (string.IsNullOrWhiteSpace(Symbol))
                throw new Exception("Symbol kontrahenta jest wymagany");
            if (Osoba && string.IsNullOrWhiteSpace(Nazwa))
                Nazwa = ((OsobaImie ?? "") + " " + OsobaNazwisko).Trim();
            if (string.IsNullOrWhiteSpace(Nazwa))
                throw new Exception("Nazwa kontrahenta jest wymagana");
            if (string.IsNullOrEmpty(NazwaPelna))
                NazwaPelna = Nazwa;
            if (Sql.Skalar(sub, "SELECT kh_Id FROM kh__Kontrahent WHERE kh_Symbol = ? AND kh_Id <> ?", Symbol, id) != null)
                throw new Exception("Kontrahent o symbolu " + Symbol + " już istnieje");
            if (id == 0)
            {
                id = Sql.NoweId(sub, "kh__Kontrahent");
                Sql.Wykonaj(sub, "INSERT INTO kh__Kontrahent (kh_Id, kh_Symbol) VALUES (?, ?)", id, Symbol);
            }
            Sql.Wykonaj(sub, "UPDATE kh__Kontrahent SET kh_Symbol = ?, kh_Typ = ?, kh_Osoba = ?, kh_Imie = ?, kh_Nazwisko = ?, kh_EMail = ?, kh_IdGrupa = ?, kh_AdresDostawy = ? WHERE kh_Id = ?",
                Symbol, (int)Typ, Osoba, OsobaImie ?? "", OsobaNazwisko ?? "", Email ?? "", grupaId, AdresDostawy, id);
            adres.Zapisz(sub, id);
            adrDost.Zapisz(sub, id);
            foreach (var t in Telefony.lista.Where(t => t.Id == 0))
            {
                t.Id = Sql.NoweId(sub, "tel__Ewid");
                Sql.Wykonaj(sub, "INSERT INTO tel__Ewid (tel_Id, tel_IdObiektu, tel_Numer) VALUES (?, ?, ?)", t.Id, id, t.Numer);
            }
            AdresyDostaw.Zapisz();
        }

        public void Zamknij() => zamkniety = true;
    }

    public class KhTelefony
    {
        internal readonly List<KhTelefon> lista = new List<KhTelefon>();

        public int Liczba => lista.Count;

        /// <summary>Telefon o numerze i (od 1).</summary>
        public KhTelefon this[int i] => lista[i - 1];

        public KhTelefon Dodaj(string numer)
        {
            var t = new KhTelefon { Numer = numer ?? "" };
            lista.Add(t);
            return t;
        }
    }

    public class KhTelefon
    {
        internal int Id;
        public string Numer { get; internal set; }
    }

    public class KhAdresyDostaw
    {
        private readonly Subiekt sub;
        private readonly List<KhAdresDostawy> lista = new List<KhAdresDostawy>();
        internal KhAdresyDostaw(Subiekt sub) { this.sub = sub; }

        /// <summary>Nowy adres dostawy kontrahenta o podanym identyfikatorze.</summary>
        public KhAdresDostawy Dodaj(int idKontrahenta)
        {
            var a = new KhAdresDostawy(3) { idObiektu = idKontrahenta };
            lista.Add(a);
            return a;
        }

        public void Zapisz()
        {
            foreach (var a in lista)
            {
                if (a.idObiektu <= 0 || Sql.Skalar(sub, "SELECT kh_Id FROM kh__Kontrahent WHERE kh_Id = ?", a.idObiektu) == null)
                    throw new Exception("Nie ma kontrahenta o identyfikatorze " + a.idObiektu);
                a.Zapisz(sub, a.idObiektu);
                if (a.UstawJakoDomyslny)
                    Sql.Wykonaj(sub, "UPDATE adr__Ewid SET adr_Domyslny = (adr_Id = ?) WHERE adr_IdObiektu = ? AND adr_TypAdresu = 3", a.Id, a.idObiektu);
            }
        }
    }

    public class KhAdresDostawy
    {
        internal int Id, idObiektu;
        internal readonly int Typ;
        internal string NazwaPelna = "", NIP = "";
        internal int? Wojewodztwo;

        internal KhAdresDostawy(int typ) { Typ = typ; }

        public string Nazwa { get; set; } = "";
        public string Ulica { get; set; } = "";
        public string KodPocztowy { get; set; } = "";
        public string Miejscowosc { get; set; } = "";
        public int Panstwo { get; set; }
        public string Telefon { get; set; } = "";
        public bool UstawJakoDomyslny { get; set; }

        internal void Wczytaj(object[] a)
        {
            Id = (int)a[0];
            Nazwa = (string)a[2];
            NazwaPelna = (string)a[3];
            Ulica = (string)a[4];
            KodPocztowy = (string)a[5];
            Miejscowosc = (string)a[6];
            Panstwo = a[7] is int p ? p : 0;
            Wojewodztwo = a[8] as int?;
            NIP = (string)a[9];
            Telefon = (string)a[10];
        }

        /// <summary>Zapisuje adres; gdy różni się od swojej ostatniej wersji w adr_Historia, dopisuje nową.</summary>
        internal void Zapisz(Subiekt sub, int idKh)
        {
            if (Id == 0)
            {
                Id = Sql.NoweId(sub, "adr__Ewid");
                Sql.Wykonaj(sub, "INSERT INTO adr__Ewid (adr_Id, adr_IdObiektu, adr_TypAdresu) VALUES (?, ?, ?)", Id, idKh, Typ);
            }
            Sql.Wykonaj(sub, "UPDATE adr__Ewid SET adr_Nazwa = ?, adr_NazwaPelna = ?, adr_Ulica = ?, adr_Kod = ?, adr_Miejscowosc = ?, adr_IdPanstwo = ?, adr_IdWojewodztwo = ?, adr_NIP = ?, adr_Telefon = ? WHERE adr_Id = ?",
                Nazwa ?? "", NazwaPelna ?? "", Ulica ?? "", KodPocztowy ?? "", Miejscowosc ?? "", Panstwo > 0 ? (object)Panstwo : null, Wojewodztwo, NIP ?? "", Telefon ?? "", Id);
            if (Convert.ToInt64(Sql.Skalar(sub, "SELECT COUNT(*) FROM adr__Ewid JOIN adr_Historia ON adrh_Id = (SELECT MAX(adrh_Id) FROM adr_Historia WHERE adrh_IdAdresu = adr_Id) " +
                    "WHERE adr_Id = ? AND adrh_Nazwa = adr_Nazwa AND adrh_NazwaPelna = adr_NazwaPelna AND adrh_Ulica = adr_Ulica AND adrh_Kod = adr_Kod " +
                    "AND adrh_Miejscowosc = adr_Miejscowosc AND adrh_IdPanstwo <=> adr_IdPanstwo AND adrh_NIP = adr_NIP", Id)) == 0)
                Sql.Wykonaj(sub, "INSERT INTO adr_Historia (adrh_Id, adrh_IdAdresu, adrh_Nazwa, adrh_NazwaPelna, adrh_Ulica, adrh_Kod, adrh_Miejscowosc, adrh_IdPanstwo, adrh_NIP) " +
                    "SELECT ?, adr_Id, adr_Nazwa, adr_NazwaPelna, adr_Ulica, adr_Kod, adr_Miejscowosc, adr_IdPanstwo, adr_NIP FROM adr__Ewid WHERE adr_Id = ?",
                    Sql.NoweId(sub, "adr_Historia"), Id);
        }
    }
}
