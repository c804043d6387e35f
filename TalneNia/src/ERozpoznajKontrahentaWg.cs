/*
 * Options behind Ustawienia.RozpoznajKhPo_GT, which defaults to NIP rather than the zero member.
 */
namespace TalneNia
{
    public enum ERozpoznajKontrahentaWg
    {
        Symbol,
        Nazwa,
        NIP,
        EMail
    }
}
