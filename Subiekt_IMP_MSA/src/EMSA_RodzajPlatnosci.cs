namespace Subiekt_IMP_MSA
{
    /// <summary>
    /// Rodzaj płatności dokumentu - stałe formy płatności Subiekta GT (SGTHelperCore.FormyPlatnosci).
    /// </summary>
    public enum EMSA_RodzajPlatnosci
    {
        Gotowka,
        Przelew,
        KredytKupiecki
    }
}
