// Stand-in for the ERP host's COM API (InsERT): sales documents (SuDokumentyManager, SuDokument and
// its positions), kept in dok__Dokument and dok_Pozycja. dok_Typ: FS 2, PA/PAi 21, ZK 16, WZ/WZv 11
// (dok_Podtyp 1 tells PAi and WZv apart); full numbers like "ZK 1/2026", counted per kind and year.
using System;
using System.Collections.Generic;
using System.Linq;

namespace InsERT
{
    public enum SubiektDokumentStatusEnum { gtaSubiektDokumentStatusBezRezerwacji = 0, gtaSubiektDokumentStatusZarezerwowany = 1 }

    public class SuDokumentyManager
    {
        private readonly Subiekt sub;
        internal SuDokumentyManager(Subiekt sub) { this.sub = sub; }

        public SuDokument DodajFS() => new SuDokument(sub, "FS", 2, 0);
        public SuDokument DodajPA() => new SuDokument(sub, "PA", 21, 0);
        public SuDokument DodajPAi() => new SuDokument(sub, "PAi", 21, 1);
        public SuDokument DodajZK() => new SuDokument(sub, "ZK", 16, 0);
        public SuDokument DodajWZ() => new SuDokument(sub, "WZ", 11, 0);
        public SuDokument DodajWZv() => new SuDokument(sub, "WZv", 11, 1);

        public SuDokument Wczytaj(int id) => new SuDokument(sub, id);
    }

    public class SuDokument
    {
        private static readonly string[] Kolumny = { "dok_Typ", "dok_Podtyp", "dok_Nr", "dok_NrPelny", "dok_MagId", "dok_NrPelnyOryg", "dok_Podtytul",
            "dok_DataWyst", "dok_DataSprzedazy", "dok_DataOtrzymania", "dok_DataZakonczenia", "dok_PlatnikId", "dok_OdbiorcaId", "dok_KatId",
            "dok_AdresDostawyId", "dok_Status", "dok_Rezerwacja", "dok_Uwagi", "dok_Waluta", "dok_LiczonyOdCenBrutto", "dok_WartNetto",
            "dok_WartBrutto", "dok_PlatGotowka", "dok_PlatPrzelew", "dok_PlatKartaId", "dok_PlatKarta", "dok_PlatKredytId", "dok_PlatKredyt",
            "dok_PlatRatyId", "dok_PlatRaty", "dok_FlagaId", "dok_SkutekMagazynowy" };

        internal readonly Subiekt sub;
        private readonly string symbol;
        private int id, typ, podtyp, nr, magId;
        private string nrPelny, waluta = "PLN";
        private object flagaId;
        private decimal kwota;
        private bool zamkniety;

        internal SuDokument(Subiekt sub, string symbol, int typ, int podtyp)
        {
            this.sub = sub;
            this.symbol = symbol;
            this.typ = typ;
            this.podtyp = podtyp;
            Pozycje = new SuPozycje(this);
        }

        internal SuDokument(Subiekt sub, int id) : this(sub, null, 0, 0)
        {
            var w = Sql.Wiersze(sub, "SELECT " + string.Join(", ", Kolumny) + " FROM dok__Dokument WHERE dok_Id = ?", id).FirstOrDefault()
                ?? throw new Exception("Nie znaleziono dokumentu o identyfikatorze " + id);
            object W(string k) { var v = w[Array.IndexOf(Kolumny, k)]; return v is DBNull ? null : v; }
            DateTime D(string k) => (DateTime?)W(k) ?? default(DateTime);
            this.id = id;
            typ = (int)W("dok_Typ"); podtyp = (int)W("dok_Podtyp"); nr = (int)W("dok_Nr"); nrPelny = (string)W("dok_NrPelny"); magId = (int)W("dok_MagId");
            NumerOryginalny = (string)W("dok_NrPelnyOryg"); Podtytul = (string)W("dok_Podtytul"); Uwagi = (string)W("dok_Uwagi");
            DataWystawienia = D("dok_DataWyst"); DataSprzedazy = D("dok_DataSprzedazy"); DataOtrzymania = D("dok_DataOtrzymania");
            DataZakonczeniaDostawy = D("dok_DataZakonczenia");
            KontrahentId = (int?)W("dok_PlatnikId") ?? 0; KategoriaId = (int?)W("dok_KatId") ?? 0; AdresDostawyId = (int?)W("dok_AdresDostawyId") ?? 0;
            StatusDokumentu = (SubiektDokumentStatusEnum)(int)W("dok_Status"); Rezerwacja = (bool)W("dok_Rezerwacja");
            waluta = (string)W("dok_Waluta"); LiczonyOdCenBrutto = (bool)W("dok_LiczonyOdCenBrutto");
            PlatnoscGotowkaKwota = (decimal)W("dok_PlatGotowka"); PlatnoscPrzelewKwota = (decimal)W("dok_PlatPrzelew");
            PlatnoscKartaId = (int?)W("dok_PlatKartaId") ?? 0; PlatnoscKartaKwota = (decimal)W("dok_PlatKarta");
            PlatnoscKredytId = (int?)W("dok_PlatKredytId") ?? 0; PlatnoscKredytKwota = (decimal)W("dok_PlatKredyt");
            PlatnoscRatyId = (int?)W("dok_PlatRatyId") ?? 0; PlatnoscRatyKwota = (decimal)W("dok_PlatRaty");
            flagaId = W("dok_FlagaId"); SkutekMagazynowy = (bool)W("dok_SkutekMagazynowy");
            foreach (var p in Sql.Wiersze(sub, "SELECT ob_Id, ob_TowId, ob_UslJednNazwa, ob_Opis, ob_Ilosc, ob_VatId, ob_CenaNettoPrzed, ob_CenaBruttoPrzed, ob_CenaNetto, ob_CenaBrutto, ob_WartNetto, ob_WartBrutto FROM dok_Pozycja WHERE ob_DokId = ? ORDER BY ob_Lp", id))
                Pozycje.lista.Add(new SuPozycja(this, p));
            kwota = Suma();
        }

        public int Identyfikator => id;
        public int KontrahentId { get; set; }
        public int KategoriaId { get; set; }
        public int AdresDostawyId { get; set; }
        public DateTime DataWystawienia { get; set; } = DateTime.Today;
        public DateTime DataSprzedazy { get; set; }
        public DateTime DataOtrzymania { get; set; }
        public DateTime DataZakonczeniaDostawy { get; set; }
        public string NumerOryginalny { get; set; }
        public string Podtytul { get; set; }
        public string Uwagi { get; set; } = "";
        public bool LiczonyOdCenBrutto { get; set; }
        public bool AutoPrzeliczanie { get; set; } = true;
        public SubiektDokumentStatusEnum StatusDokumentu { get; set; }
        public bool Rezerwacja { get; set; }
        /// <summary>Czy dokument zmienia stany magazynowe (wywołany) czy nie (wycofany).</summary>
        public bool SkutekMagazynowy { get; set; } = true;
        public decimal PlatnoscGotowkaKwota { get; set; }
        public decimal PlatnoscPrzelewKwota { get; set; }
        public int PlatnoscKartaId { get; set; }
        public decimal PlatnoscKartaKwota { get; set; }
        public int PlatnoscKredytId { get; set; }
        public decimal PlatnoscKredytKwota { get; set; }
        public int PlatnoscRatyId { get; set; }
        public decimal PlatnoscRatyKwota { get; set; }
        public SuPozycje Pozycje { get; }

        /// <summary>PLN albo waluta ze słownika sl_Waluta; nieznana jest odrzucana.</summary>
        public string WalutaSymbol
        {
            get => waluta;
            set => waluta = value == "PLN" || Sql.Skalar(sub, "SELECT wal_Symbol FROM sl_Waluta WHERE wal_Symbol = ?", value ?? "") != null
                ? value : throw new Exception("Nieznana waluta: " + value);
        }

        /// <summary>Nazwa flagi dokumentu (fl__Flagi) albo DBNull, gdy dokument nie ma flagi.</summary>
        public dynamic FlagaNazwa
        {
            get => flagaId == null ? DBNull.Value : Sql.Skalar(sub, "SELECT flg_Text FROM fl__Flagi WHERE flg_Id = ?", flagaId) ?? DBNull.Value;
            set => flagaId = value == null || value is DBNull ? null
                : Sql.Skalar(sub, "SELECT flg_Id FROM fl__Flagi WHERE flg_Text = ? ORDER BY flg_Id LIMIT 1", (string)value) ?? throw new Exception("Nie ma flagi " + value);
        }

        /// <summary>Suma wartości brutto po rabacie pozycji (przy wyłączonym przeliczaniu: z ostatniego Przelicz).</summary>
        public dynamic KwotaDoZaplaty => AutoPrzeliczanie ? Suma() : kwota;

        private decimal Suma() => SuPozycja.R(Pozycje.lista.Sum(p => p.WartoscBruttoPoRabacie));

        public void Przelicz()
        {
            foreach (var p in Pozycje.lista)
                p.PrzeliczWartosc();
            kwota = Suma();
        }

        /// <summary>Rabat rozłożony na pozycje proporcjonalnie do ich wartości, tak by kwota do zapłaty wyniosła kwotaDoZaplaty.</summary>
        public void NadajRabatDoWartosci(decimal kwotaDoZaplaty)
        {
            Przelicz();
            decimal suma = kwota, reszta = kwotaDoZaplaty;
            if (suma == kwotaDoZaplaty)
                return;
            if (suma == 0)
                throw new Exception("Nie można nadać rabatu dokumentowi o zerowej wartości");
            var lista = Pozycje.lista;
            for (int i = 0; i < lista.Count; i++)
            {
                decimal w = i == lista.Count - 1 ? reszta : SuPozycja.R(lista[i].WartoscBruttoPoRabacie * kwotaDoZaplaty / suma);
                reszta -= w;
                lista[i].WartoscBruttoPoRabacie = w;
            }
            Przelicz();
        }

        public void Zapisz()
        {
            if (zamkniety)
                throw new Exception("Obiekt dokumentu został zamknięty");
            if (Sql.Skalar(sub, "SELECT kh_Id FROM kh__Kontrahent WHERE kh_Id = ?", KontrahentId) == null)
                throw new Exception("Nie ma kontrahenta o identyfikatorze " + KontrahentId);
            if (Pozycje.lista.Any(p => p.TowId == 0 && string.IsNullOrWhiteSpace(p.UslJednNazwa)))
                throw new Exception("Usługa jednorazowa musi mieć nazwę");
            Przelicz();
            if (id == 0)
            {
                id = Sql.NoweId(sub, "dok__Dokument");
                magId = sub.MagazynId;
                int rok = DataWystawienia.Year;
                nr = 1 + Convert.ToInt32(Sql.Skalar(sub, "SELECT COALESCE(MAX(dok_Nr), 0) FROM dok__Dokument WHERE dok_Typ = ? AND dok_Podtyp = ? AND YEAR(dok_DataWyst) = ?", typ, podtyp, rok));
                nrPelny = symbol + " " + nr + "/" + rok;
                Sql.Wykonaj(sub, "INSERT INTO dok__Dokument (dok_Id) VALUES (?)", id);
            }
            object D(DateTime d) => d == default(DateTime) ? null : (object)d;
            object Id(int i) => i > 0 ? (object)i : null;
            var wartosci = new object[] { typ, podtyp, nr, nrPelny, magId, NumerOryginalny, Podtytul,
                DataWystawienia, D(DataSprzedazy), D(DataOtrzymania), D(DataZakonczeniaDostawy), KontrahentId, KontrahentId, Id(KategoriaId),
                Id(AdresDostawyId), (int)StatusDokumentu, Rezerwacja, Uwagi ?? "", waluta, LiczonyOdCenBrutto, Pozycje.lista.Sum(p => p.WartoscNettoPoRabacie),
                kwota, PlatnoscGotowkaKwota, PlatnoscPrzelewKwota, Id(PlatnoscKartaId), PlatnoscKartaKwota, Id(PlatnoscKredytId), PlatnoscKredytKwota,
                Id(PlatnoscRatyId), PlatnoscRatyKwota, flagaId, SkutekMagazynowy, id };
            Sql.Wykonaj(sub, "UPDATE dok__Dokument SET " + string.Join(", ", Kolumny.Select(k => k + " = ?")) + " WHERE dok_Id = ?", wartosci);
            for (int i = 0; i < Pozycje.lista.Count; i++)
                Pozycje.lista[i].Zapisz(id, i + 1);
        }

        public void Zamknij() => zamkniety = true;
    }

    public class SuPozycje
    {
        private readonly SuDokument dok;
        internal readonly List<SuPozycja> lista = new List<SuPozycja>();
        internal SuPozycje(SuDokument dok) { this.dok = dok; }

        public int Liczba => lista.Count;

        /// <summary>Pozycja o numerze i (od 1).</summary>
        public SuPozycja this[int i] => lista[i - 1];

        /// <summary>Pozycja z towarem (nazwa, stawka VAT i cena 1 z kartoteki); opakowanie zwrotne towaru dochodzi jako następna pozycja.</summary>
        public SuPozycja Dodaj(int idTowaru)
        {
            var w = Sql.Wiersze(dok.sub, "SELECT tw_IdVatSp, tc_CenaNetto1, tc_CenaBrutto1 FROM tw__Towar LEFT JOIN tw_Cena ON tc_IdTowar = tw_Id WHERE tw_Id = ?", idTowaru).FirstOrDefault()
                ?? throw new Exception("Nie znaleziono towaru o identyfikatorze " + idTowaru);
            var p = new SuPozycja(dok, (int)w[0]) { TowId = idTowaru };
            p.UstawCeny(w[1] as decimal? ?? 0m, w[2] as decimal?);
            lista.Add(p);
            var opakowanie = Sql.Skalar(dok.sub, "SELECT toz_IdOpakowania FROM tw_OpakowanieZwrotne WHERE toz_IdTowar = ?", idTowaru);
            if (opakowanie != null)
                Dodaj((int)opakowanie);
            return p;
        }

        /// <summary>Usługa jednorazowa (bez towaru) w podstawowej, najwyższej stawce VAT.</summary>
        public SuPozycja DodajUslugeJednorazowa()
        {
            var p = new SuPozycja(dok, (int)Sql.Skalar(dok.sub, "SELECT vat_Id FROM sl_StawkaVAT ORDER BY vat_Stawka DESC LIMIT 1"));
            lista.Add(p);
            return p;
        }
    }

    /// <summary>
    /// Pozycja dokumentu. Ceny netto i brutto trzymają się stawki VAT pozycji; ustawienie ceny przed
    /// rabatem zachowuje procent rabatu, ceny po rabacie – wylicza go na nowo; przy włączonym
    /// AutoPrzeliczanie zmiana ceny lub ilości przelicza wartości (od cen brutto, gdy dokument jest
    /// liczony od brutto). Ustawienie wartości ustawia cenę po rabacie (wartość / ilość).
    /// </summary>
    public class SuPozycja
    {
        private readonly SuDokument dok;
        internal int Id, TowId;
        private int vatId;
        private decimal stawka, ilosc = 1, cnp, cbp, cnr, cbr, wn, wb, rabat;

        internal SuPozycja(SuDokument dok, int vatId)
        {
            this.dok = dok;
            VatId = vatId;
        }

        internal SuPozycja(SuDokument dok, object[] p) : this(dok, (int)p[5])
        {
            Id = (int)p[0];
            TowId = p[1] is int t ? t : 0;
            UslJednNazwa = p[2] as string;
            Opis = (string)p[3];
            ilosc = (decimal)p[4];
            cnp = (decimal)p[6]; cbp = (decimal)p[7]; cnr = (decimal)p[8]; cbr = (decimal)p[9]; wn = (decimal)p[10]; wb = (decimal)p[11];
            Rabat();
        }

        internal static decimal R(decimal x, int miejsc = 2) => Math.Round(x, miejsc, MidpointRounding.AwayFromZero);
        private decimal Brutto(decimal netto, int miejsc = 2) => R(netto * (1 + stawka / 100), miejsc);
        private decimal Netto(decimal brutto, int miejsc = 2) => R(brutto / (1 + stawka / 100), miejsc);

        public string UslJednNazwa { get; set; }
        public string Opis { get; set; } = "";

        public int VatId
        {
            get => vatId;
            set
            {
                stawka = (decimal)(Sql.Skalar(dok.sub, "SELECT vat_Stawka FROM sl_StawkaVAT WHERE vat_Id = ?", value) ?? throw new Exception("Nie ma stawki VAT o identyfikatorze " + value));
                vatId = value;
                if (dok.LiczonyOdCenBrutto) { cnp = Netto(cbp); cnr = Netto(cbr); }
                else { cbp = Brutto(cnp); cbr = Brutto(cnr); }
                Wylicz();
            }
        }

        public decimal IloscJm { get => ilosc; set { ilosc = value; Wylicz(); } }

        public decimal CenaNettoPrzedRabatem { get => cnp; set { cnp = R(value); cbp = Brutto(cnp); PoRabacie(); } }
        public decimal CenaBruttoPrzedRabatem { get => cbp; set { cbp = R(value); cnp = Netto(cbp); PoRabacie(); } }
        public decimal CenaNettoPoRabacie { get => cnr; set { cnr = R(value); cbr = Brutto(cnr); Rabat(); Wylicz(); } }
        public decimal CenaBruttoPoRabacie { get => cbr; set { cbr = R(value); cnr = Netto(cbr); Rabat(); Wylicz(); } }

        public decimal WartoscNettoPoRabacie { get => wn; set { wn = R(value); wb = Brutto(wn); CenyZWartosci(); } }
        public decimal WartoscBruttoPoRabacie { get => wb; set { wb = R(value); wn = Netto(wb); CenyZWartosci(); } }

        internal void UstawCeny(decimal netto, decimal? brutto)
        {
            cnr = cnp = R(netto);
            cbr = cbp = brutto.HasValue ? R(brutto.Value) : Brutto(cnp);
            PrzeliczWartosc();
        }

        private void Rabat() => rabat = cbp != 0 ? 1 - cbr / cbp : cnp != 0 ? 1 - cnr / cnp : 0;

        private void PoRabacie()
        {
            cnr = R(cnp * (1 - rabat));
            cbr = R(cbp * (1 - rabat));
            Wylicz();
        }

        private void CenyZWartosci()
        {
            if (ilosc != 0)
            {
                cnr = R(wn / ilosc, 4);
                cbr = R(wb / ilosc, 4);
            }
            Rabat();
            Wylicz();
        }

        private void Wylicz()
        {
            if (dok.AutoPrzeliczanie)
                PrzeliczWartosc();
        }

        internal void PrzeliczWartosc()
        {
            if (dok.LiczonyOdCenBrutto) { wb = R(cbr * ilosc); wn = Netto(wb); }
            else { wn = R(cnr * ilosc); wb = Brutto(wn); }
        }

        internal void Zapisz(int idDok, int lp)
        {
            if (Id == 0)
            {
                Id = Sql.NoweId(dok.sub, "dok_Pozycja");
                Sql.Wykonaj(dok.sub, "INSERT INTO dok_Pozycja (ob_Id, ob_DokId) VALUES (?, ?)", Id, idDok);
            }
            Sql.Wykonaj(dok.sub, "UPDATE dok_Pozycja SET ob_Lp = ?, ob_TowId = ?, ob_UslJednNazwa = ?, ob_Opis = ?, ob_Ilosc = ?, ob_VatId = ?, ob_CenaNettoPrzed = ?, ob_CenaBruttoPrzed = ?, " +
                "ob_CenaNetto = ?, ob_CenaBrutto = ?, ob_Rabat = ?, ob_WartNetto = ?, ob_WartBrutto = ? WHERE ob_Id = ?",
                lp, TowId > 0 ? (object)TowId : null, UslJednNazwa, Opis ?? "", ilosc, vatId, cnp, cbp, cnr, cbr, R(rabat * 100, 4), wn, wb, Id);
        }
    }
}
