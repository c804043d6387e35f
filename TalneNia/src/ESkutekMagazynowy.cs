/*
 * A two-valued choice; Wywolaj, being the zero member, is the default value of the type.
 */
namespace TalneNia
{
    public enum ESkutekMagazynowy
    {
        Wywolaj, 
        Wycofaj
    }
}
