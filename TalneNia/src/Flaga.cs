namespace TalneNia
{
    /// <summary>
    /// Flaga Subiekta: id, numer koloru, nazwa i grupa flag
    /// </summary>
    public class Flaga
    {
        public int Id { get; set; }
        public int Kolor { get; set; }
        public string Nazwa { get; set; }
        public int Grupa { get; set; }
    }
}
