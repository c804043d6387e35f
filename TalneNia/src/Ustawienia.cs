/*
 * Holds the settings as public fields with defaults, read and written directly with no validation
 * or change tracking. Ids start at -1, prefixes start empty and switched off, and the item and
 * contractor matching modes start at Symbol and NIP.
 */
namespace TalneNia
{
    public class Ustawienia
    {
        public ERozpoznajTowarWg    RozpoznajTwPo_GT            = ERozpoznajTowarWg.Symbol;//0 - Symbol, 1 - NazwaTowaru, 2 - KodKreskowy, 3 - SymbolDostawcy, 4 - Opis, 5 - Uwagi, 6 - AdresWWW, 7 - PwStd      
        public ERozpoznajKontrahentaWg RozpoznajKhPo_GT           = ERozpoznajKontrahentaWg.NIP;  //0 - Symbol, 1 - Nazwa, 2 - Nip, 3 - Email
        public bool                 RezerwujStanyZK             = false;
        /// <summary>
        /// Every id field here, MagazynId, KategoriaDokId, IdRachunku and KontrahenciGrupaId,
        /// starts at -1, the same value GrupaKh uses for an unset ID.
        /// </summary>
        public int                  MagazynId                   = -1;
        public int                  KategoriaDokId              = -1;
        public int                  IdRachunku                  = -1;
        /// <summary>
        /// Each prefix string has its own on/off flag, and both pairs start off with an empty
        /// prefix, so switching a flag on alone gives an empty prefix.
        /// </summary>
        public bool                 Kontrahenci_DodawajPrzedrostek = false;
        public string               Kontrahenci_Przedrostek      = "";
        public bool                 Towary_DodawajPrzedrostek   = false;
        public string               Towary_Przedrostek          = "";
        public ERodzajTowaru        RodzajTowaru                = ERodzajTowaru.Towar;//0 - Towar, 1 - Usluga, 2 - Komplet
        public PoziomCenowy         PoziomCenSprzedazy          = new PoziomCenowy(1);
        public PoziomCenowy         PoziomCenHurt1              = new PoziomCenowy(1);
        public PoziomCenowy         PoziomCenHurt2              = new PoziomCenowy(1);
        public PoziomCenowy         PoziomCenZakupu             = new PoziomCenowy(999);
        public bool                 Towary_UsunCechy            = false;
        public bool                 Towary_UsunKodyKreskowe     = false;
        public bool                 Towary_UsunZdjecia          = false;
        public bool                 Towary_NieZmieniajNazwWariantowSubiekcie = false;
        public bool                 Towary_DodajJakoUslugeJednorazowaGdyNieznaleziono = false;
        public bool                 Stany_UwzgledniajRezerwacje = false;
        public int                  KontrahenciGrupaId          = -1;
        /// <summary>
        /// The attribute separator defaults to a colon and the feature separator to a semicolon, so
        /// the two differ unless one is changed.
        /// </summary>
        public string               Towary_SeparatorAtrybutow   = ":";
        public string               Towary_SeparatorCech        = ";";
        public int                  Towary_ZDJECIA_MAX          = 999;
        /// <summary>
        /// The only bool field here that starts true.
        /// </summary>
        public bool                 Towary_SynchronizujZnacznikDoSklepu = true;
    }
}
