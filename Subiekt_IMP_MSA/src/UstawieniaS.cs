/*
 * Holds the add-on's global state in two static classes. UstawieniaGlobalne keeps the version, the
 * key the user typed and the shared SGTHelperCore connection, and checks the licence for a tax
 * number against that key. UstawieniaMS keeps the import options and the lists they are chosen
 * from. Several of those lists are filled from SgtHelper when the class is first touched, so
 * SgtHelper must be set before any member of UstawieniaMS is used. PobierzUstawienia then copies
 * the saved user settings into the static fields, turning stored indexes and ids into list items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using TalneNia;
using ApiNexoDodatki;
using TalneNia.EnumsDlaComboBox;
using TalneNia.Objekty;

namespace Subiekt_IMP_MSA
{
    // the class holding the global settings of the program
    /// <summary>
    /// Klasa statyczna przechowująca ustawienia programu.
    /// </summary>
    public static class UstawieniaGlobalne
    {
        public static string Wersja = "1.0.7";
        public static string[] InfoOWersji = null; // informacje na temat aktualizacji
        public static string PodanyKlucz = ""; // klucz podany przez użytownika

        // dane dodatku do weryfikacji licencji
        static ApiNexoDodatki.DaneProgramu DaneDodatku = new ApiNexoDodatki.DaneProgramu();
        /// <summary>
        /// Refills the one shared DaneProgramu instance on each call and returns it, so every
        /// caller gets the same object, with Wersja taken from the field above.
        /// </summary>
        public static ApiNexoDodatki.DaneProgramu Pobierz_DaneDodatku()
        {
            DaneDodatku.Symbol = "impMsAllegroSE_GT";
            DaneDodatku.Wersja = Wersja;
            DaneDodatku.Nazwa = "Subiekt GT - Import Zamówień z MS Allegro";

            return DaneDodatku;
        }

        // połączenie z sgt
        public static SGTHelperCore SgtHelper = null;

        // linki
        public static string LinkKup = "https://www.addon-vendor.example/moduly/gt/import_ms_allegro.html#kup";
        public static string LinkPobierz = "https://www.addon-vendor.example/moduly/gt/import_ms_allegro.html#pobieranie";

        /// <summary>
        /// Returns true only when the licence for this tax number and the add-on symbol has a
        /// non-empty key equal to PodanyKlucz, has not expired and is not blocked; the value "demo"
        /// and any exception thrown inside both give false.
        /// </summary>
        public static bool CzyWaznaLicencja(string nip)
        {
            bool result = false;

            try
            {
                if (nip == "demo")
                {
                    return false;
                }
                else
                {
                    ApiNexoDodatki.DaneProgramu Dodatek = Pobierz_DaneDodatku();
                    if (Dodatek != null)
                    {
                        ApiNexoDodatki.Licencja Licencja = ApiZenrilor.PobierzLicencje(nip, Dodatek.Symbol);
                        // Expiry is compared with DataDzis from the licence object itself, not the
                        // local clock; for example, WaznaDo equal to DataDzis still passes.
                        if (Licencja.Klucz != null && Licencja.Klucz != "" && Licencja.Klucz == PodanyKlucz && Licencja.WaznaDo >= Licencja.DataDzis)
                        {
                            if (!Licencja.Zablokowana)
                            {
                                result = true;
                            }
                            else
                            {
                                result = false;
                            }
                        }
                    }
                }
            }
            catch { }

            return result;
        }
    }

    // the class holding all the parametery
    /// <summary>
    /// Klasa statyczna przechowująca informacje oraz ustawienia wewnątrz programu.
    /// </summary>
    public static class UstawieniaMS
    {
        /// <summary>
        /// These defaults stay in force until PobierzUstawienia overwrites them from the saved
        /// settings.
        /// </summary>
        public static TypyDokumentow TypDokumentu = TypyDokumentow.AutoFsPai;
        public static ESkutekMagazynowy SkutekMagazynowy = ESkutekMagazynowy.Wywolaj;
        public static bool RezerwujStanyZK = false;
        public static Magazyn Magazyn;
        public static KategoriaDokumentu Kategoria;
        public static GrupaKh GrupaKh = null;
        public static bool DataWystawieniaWlasna = false;
        public static DateTime DataWystawienia;
        public static ERozpoznawanieTowarow RozpoznawanieTowarow = ERozpoznawanieTowarow.Sygnatura_SymbolTw;
        public static bool PobierajUslugeTransportu = true;
        public static string SymbolUslugiTransportuSGT = "";
        public static EMSA_RodzajPlatnosci RodzajPlatnosci = EMSA_RodzajPlatnosci.Gotowka;
        public static bool DetaliczniJakoJednorazowi = false;
        public static bool KopiujNickDoUwag = false;
        public static bool KopiujFormePlatnDoUwag = false;
        public static bool KopiujTelefonDoUwag = false;
        public static bool DodajInfoFvPaDoUwag = false;
        public static bool KopiujWiadomoscDoUwag = true;
        public static bool KopiujTransportDoUwag = false;
        public static EGdyNieznalezionoTowaru GdyNieznalezionoTowaru = EGdyNieznalezionoTowaru.Blad;

        public static List<TypyDokumentow> Lista_TypyDokumentow = TypyDokumentow.Wszystkie();

        /// <summary>
        /// A position in each of these lists is the index stored in settings, so the order of the
        /// enum values here decides what a saved index means.
        /// </summary>
        public static List<ESkutekMagazynowy> Lista_SkutkiMag = Enum.GetValues(typeof(ESkutekMagazynowy)).Cast<ESkutekMagazynowy>().ToList();
        /// <summary>
        /// These three calls run during type initialization; if SgtHelper is still null, the first
        /// access to UstawieniaMS throws a TypeInitializationException.
        /// </summary>
        public static List<Magazyn> Lista_Magazyny = UstawieniaGlobalne.SgtHelper.Magazyny();
        public static List<KategoriaDokumentu> Lista_Kategorie = UstawieniaGlobalne.SgtHelper.KategorieDokumentow();
        public static List<GrupaKh> Lista_GrupyKh = UstawieniaGlobalne.SgtHelper.GrupyKontrahentow();
        public static List<EMSA_RodzajPlatnosci> Lista_RodzajePlatnosci = Enum.GetValues(typeof(EMSA_RodzajPlatnosci)).Cast<EMSA_RodzajPlatnosci>().ToList();
        public static List<ERozpoznawanieTowarow> Lista_RozpoznawanieTw = PobierzListeRozpoznawaniaTW();
        public static List<EGdyNieznalezionoTowaru> Lista_GdyNieznalezionoTw = EGdyNieznalezionoTowaru.Wszystkie();

        /// <summary>
        /// Metoda wczytuje ustawienia programu z konfiguracji.
        /// </summary>
        public static void PobierzUstawienia()
        {
            // bierzemy ustawienia programu i wpisujemy do obiektu statycznego
            TypDokumentu = Lista_TypyDokumentow.ElementAt(Subiekt_IMP_MSA.Properties.Settings.Default.UI_TypDokId);
            SkutekMagazynowy = Lista_SkutkiMag.ElementAt(Subiekt_IMP_MSA.Properties.Settings.Default.UI_SkutekMagIdx);
            RezerwujStanyZK = Subiekt_IMP_MSA.Properties.Settings.Default.UI_RezerwujStany;
            // znajdujemy magazyn o id z ustawien
            Magazyn = UstawieniaGlobalne.SgtHelper.Magazyny().FirstOrDefault(x => x.Id == Subiekt_IMP_MSA.Properties.Settings.Default.UI_MagId);
            Kategoria = UstawieniaGlobalne.SgtHelper.KategorieDokumentow().FirstOrDefault(x => x.ID == Subiekt_IMP_MSA.Properties.Settings.Default.UI_KatDokId);
            RozpoznawanieTowarow = Lista_RozpoznawanieTw.ElementAt(Subiekt_IMP_MSA.Properties.Settings.Default.UI_RozpTwId);
            PobierajUslugeTransportu = Subiekt_IMP_MSA.Properties.Settings.Default.UI_PobieraUslTransp;
            SymbolUslugiTransportuSGT = Subiekt_IMP_MSA.Properties.Settings.Default.UI_SymbolTransp;
            RodzajPlatnosci = Lista_RodzajePlatnosci.ElementAt(Subiekt_IMP_MSA.Properties.Settings.Default.UI_RodzajPlatnosciIdx);
            DetaliczniJakoJednorazowi = Subiekt_IMP_MSA.Properties.Settings.Default.UI_DetaliczniJednorazowi;

            KopiujNickDoUwag = Subiekt_IMP_MSA.Properties.Settings.Default.UI_KopiujNick;
            KopiujFormePlatnDoUwag = Subiekt_IMP_MSA.Properties.Settings.Default.UI_KopiujFormePlatn;
            KopiujTelefonDoUwag = Subiekt_IMP_MSA.Properties.Settings.Default.UI_KopiujTelefon;
            DodajInfoFvPaDoUwag = Subiekt_IMP_MSA.Properties.Settings.Default.UI_DodajInfoFaPaDoUwagZK;
            KopiujWiadomoscDoUwag = Subiekt_IMP_MSA.Properties.Settings.Default.UI_KopiujWiadomoscDoUwag;
            KopiujTransportDoUwag = Subiekt_IMP_MSA.Properties.Settings.Default.UI_KopiujTransport;

            // This option is matched by Id rather than by position, so it becomes null if the
            // saved id is unknown.
            GdyNieznalezionoTowaru = EGdyNieznalezionoTowaru.Wszystkie().FirstOrDefault(x => x.Id == Subiekt_IMP_MSA.Properties.Settings.Default.UI_GdyNieznalezionoTw);

            // The group name is matched without regard to case, so a saved "sklep" finds "Sklep";
            // no match leaves GrupaKh null.
            GrupaKh = UstawieniaGlobalne.SgtHelper.GrupyKontrahentow().FirstOrDefault(g => g.Nazwa.ToLower() == Subiekt_IMP_MSA.Properties.Settings.Default.UI_GrupaKh.ToLower());
        }
        /// <summary>
        /// Builds the fixed list of recognition modes, whose order maps UI_RozpTwId to a mode: for
        /// example, 1 selects Sygnatura_KodKreskowyTw. New modes therefore belong at the end, so
        /// that saved settings keep their meaning.
        /// </summary>
        private static List<ERozpoznawanieTowarow> PobierzListeRozpoznawaniaTW()
        {
            Lista_RozpoznawanieTw = new List<ERozpoznawanieTowarow>();

            Lista_RozpoznawanieTw.Add(ERozpoznawanieTowarow.Sygnatura_SymbolTw);
            Lista_RozpoznawanieTw.Add(ERozpoznawanieTowarow.Sygnatura_KodKreskowyTw);
            Lista_RozpoznawanieTw.Add(ERozpoznawanieTowarow.TytulAukcji_OpisTw);
            Lista_RozpoznawanieTw.Add(ERozpoznawanieTowarow.TytulAukcji_AdresWWWTw);
            Lista_RozpoznawanieTw.Add(ERozpoznawanieTowarow.TytulAukcji_UwagiTw);
            Lista_RozpoznawanieTw.Add(ERozpoznawanieTowarow.TytulAukcji_PwTw);

            return Lista_RozpoznawanieTw;
        }
    }
}
