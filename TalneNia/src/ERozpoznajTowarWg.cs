/*
 * Options behind Ustawienia.RozpoznajTwPo_GT, which defaults to Symbol, the zero member.
 */
namespace TalneNia
{
    public enum ERozpoznajTowarWg
    {
        Symbol,
        NazwaTowaru,
        KodKreskowy,
        SymbolDostawcy,
        Opis,
        Uwagi,
        AdresWWW,
        PwStd
    }
}
