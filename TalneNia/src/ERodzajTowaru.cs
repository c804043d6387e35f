/*
 * Three item kinds; Ustawienia.RodzajTowaru defaults to the first, Towar.
 */
namespace TalneNia
{
    public enum ERodzajTowaru
    {
        Towar,
        Usluga,
        Komplet
    }
}
