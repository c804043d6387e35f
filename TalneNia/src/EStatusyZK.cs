/*
 * A two-valued choice; Rezerwuj, being the zero member, is the default value of the type.
 */
namespace TalneNia
{
    public enum EStatusyZK
    {
        Rezerwuj,
        Nierezerwuj
    }
}
