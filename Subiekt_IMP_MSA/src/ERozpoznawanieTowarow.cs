namespace Subiekt_IMP_MSA
{
    /// <summary>
    /// Sposób odnajdywania towaru Subiekta dla pozycji zamówienia: które pole pozycji porównujemy z którym polem towaru.
    /// </summary>
    public enum ERozpoznawanieTowarow
    {
        /// <summary>Sygnatura oferty = symbol towaru</summary>
        Sygnatura_SymbolTw,
        /// <summary>Sygnatura oferty = kod kreskowy towaru</summary>
        Sygnatura_KodKreskowyTw,
        /// <summary>Tytuł aukcji = opis towaru</summary>
        TytulAukcji_OpisTw,
        /// <summary>Tytuł aukcji = adres WWW towaru</summary>
        TytulAukcji_AdresWWWTw,
        /// <summary>Tytuł aukcji = uwagi towaru</summary>
        TytulAukcji_UwagiTw,
        /// <summary>Tytuł aukcji = jedno z pól własnych towaru</summary>
        TytulAukcji_PwTw
    }
}
