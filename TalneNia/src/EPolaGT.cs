/*
 * Lists named item fields, among them a primary barcode, a supplier symbol and eight numbered PW
 * fields.
 */
namespace TalneNia
{
    public enum EPolaGT
    {
        Symbol,
        Nazwa,
        Opis,
        Charakterystyka,
        SymbolUDostawcy,
        Uwagi,
        KodKreskowyPodstawowy,
        PW1,
        PW2,
        PW3,
        PW4,
        PW5,
        PW6,
        PW7,
        PW8
    }
}
