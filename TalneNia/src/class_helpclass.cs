namespace TalneNia
{
    /// <summary>
    /// Reprezentuje formę płatności w bazie SGT
    /// </summary>
    public class FormaPlatnosci
    {
        /// <summary>
        /// ID formy płatności
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Nazwa formy płatności (np. Elecetronicznie, Gotówka, Przelew)
        /// </summary>
        public string Nazwa { get; set; }
        /// <summary>
        /// Termin płatności w formie
        /// </summary>
        public int Termin { get; set; }
        /// <summary>
        /// Typ formy płatności ognie (0 - kredyt? gotówka? przelew?)
        /// </summary>
        public int Typ { get; set; }
        /// <summary>
        /// The values are stored as given. The three fixed entries added by FormyPlatnosci use ID
        /// 0.
        /// </summary>
        public FormaPlatnosci(int id, string nazwa, int termin, int typ)
        {
            ID = id;
            Nazwa = nazwa;
            Termin = termin;
            Typ = typ;
        }
    }
    /// <summary>
    /// Widziana w GT jako katygoria dokumentów
    /// </summary>
    public class KategoriaDokumentu
    {
        /// <summary>
        /// ID identyfikujący kategorię dokumentów
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Nazwa kategorii dokumentów
        /// </summary>
        public string Nazwa { get; set; }

        /// <summary>
        /// ID -1 is the "no category" value, which matches the "Brak" entry in KategorieDokumentow.
        /// </summary>
        public KategoriaDokumentu()
        {
            this.ID = -1;
            this.Nazwa = "";
        }

        public KategoriaDokumentu(int id, string nazwa)
        {
            this.ID = id;
            this.Nazwa = nazwa;
        }
    }
    /// <summary>
    /// Magazyn zdefiniowany w SGT
    /// </summary>
    public class Magazyn
    {
        /// <summary>
        /// Skrócona nazwa magazynu
        /// </summary>
        public string Symbol { get; set; }
        /// <summary>
        /// id rekordu w bazie
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Właściwa nazwa magazynu
        /// </summary>
        public string Nazwa { get; set; }

        public Magazyn()
        {
            
        }

        /// <summary>
        /// Nazwa is not set by this constructor, so it stays null.
        /// </summary>
        public Magazyn(string symbol, int id)
        {
            this.Symbol = symbol;
            this.Id = id;
        }
    }
    /// <summary>
    /// Rachunek bankowy - używane rzadko w SGT bo płatności mamy przez Faktury
    /// </summary>
    public class Rachunek
    {
        /// <summary>
        /// ID rachunku w bazie 
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Nazwa własna rachunku
        /// </summary>
        public string Nazwa { get; set; }

        /// <summary>
        /// Symbol używany dla tego rachunku - deafault=PLN
        /// </summary>
        public string Waluta { get; set; }

        /// <summary>
        /// Marks the account flagged as primary in the database.
        /// </summary>
        public bool Podstawowy { get; set; }

        public Rachunek(int id, string nazwa)
        {
            this.ID = id;
            this.Nazwa = nazwa;
            Podstawowy = false;
        }

        public Rachunek(int id, string nazwa,bool podstawowy)
        {
            this.ID = id;
            this.Nazwa = nazwa;
            Podstawowy = podstawowy;
        }
    }
}
