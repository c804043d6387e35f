// Stand-in for the ERP host's COM API (InsERT): GT (login to a company database) and Subiekt
// (the session: connection, company data, licences, managers).
using System;
using MySqlConnector;

namespace InsERT
{
    /// <summary>
    /// GT.Uruchom opens a MySQL session from the default connection string. When a server or
    /// database is set, it switches to database GT.Baza and requires a matching operator login and
    /// password. It pings the connection, takes the main store as MagazynId, and closes the session
    /// if the login or store check fails. Subiekt hands that connection to its managers, and
    /// company name, NIP and licences are queried on each access.
    /// </summary>
    public enum ProduktEnum { gtaProduktSubiekt = 1 }

    public enum AutentykacjaEnum { gtaAutentykacjaWindows = 0, gtaAutentykacjaMieszana = 1 }

    public class GT
    {
        public ProduktEnum Produkt { get; set; }
        public string Serwer { get; set; }
        public string Baza { get; set; }
        public AutentykacjaEnum Autentykacja { get; set; }
        public string Uzytkownik { get; set; }
        public string UzytkownikHaslo { get; set; }
        public string Operator { get; set; }
        public string OperatorHaslo { get; set; }

        /// <summary>
        /// Otwiera bazę podmiotu: z ustawienia połączenia albo (gdy podano serwer i bazę) z tego ustawienia
        /// z nazwą bazy GT.Baza, sprawdzając wtedy operatora i jego hasło.
        /// </summary>
        public object Uruchom(int dopasuj, int tryb)
        {
            bool reczny = !string.IsNullOrEmpty(Serwer) || !string.IsNullOrEmpty(Baza);
            var csb = new MySqlConnectionStringBuilder(ADODB.Connection.DomyslnyConnectionString);
            if (reczny)
                csb.Database = Baza;
            var sub = new Subiekt(new ADODB.Connection(csb.ConnectionString));
            try
            {
                sub.Baza.Polaczenie.MySql.Ping();
            }
            catch (Exception e)
            {
                throw new Exception("Nie można otworzyć bazy danych podmiotu " + csb.Database + " (0x80041328): " + e.Message, e);
            }
            if (reczny && Sql.Skalar(sub, "SELECT op_Id FROM pd_Operator WHERE op_Login = ? AND op_Haslo = ?",
                    Operator ?? "", OperatorHaslo ?? "") == null)
            {
                sub.Zakoncz();
                throw new Exception("Błędne hasło operatora " + Operator + " (0x8004132B)");
            }
            var mag = Sql.Skalar(sub, "SELECT mag_Id FROM sl_Magazyn ORDER BY mag_Glowny DESC, mag_Id");
            if (mag == null)
            {
                sub.Zakoncz();
                throw new Exception("Brak magazynów (0x8004138F)");
            }
            sub.MagazynId = Convert.ToInt32(mag);
            return sub;
        }
    }

    public class Subiekt
    {
        internal Subiekt(ADODB.Connection polaczenie)
        {
            Baza = new SubiektBaza { Polaczenie = polaczenie };
            DanePodmiotu = new SubiektDanePodmiotu(this);
            TowaryManager = new TowaryManager(this);
            KontrahenciManager = new KontrahenciManager(this);
            SuDokumentyManager = new SuDokumentyManager(this);
        }

        public SubiektOkno Okno { get; } = new SubiektOkno();
        public SubiektBaza Baza { get; }
        public SubiektDanePodmiotu DanePodmiotu { get; }
        public TowaryManager TowaryManager { get; }
        public KontrahenciManager KontrahenciManager { get; }
        public SuDokumentyManager SuDokumentyManager { get; }
        public int MagazynId { get; set; }

        public string PodmiotNazwa => (string)Sql.Skalar(this, "SELECT pd_Nazwa FROM pd_Podmiot");

        public void Zakoncz() => Baza.Polaczenie.Close();
    }

    public class SubiektOkno
    {
        public bool Widoczne { get; set; }
    }

    public class SubiektBaza
    {
        public ADODB.Connection Polaczenie { get; internal set; }
    }

    public class SubiektDanePodmiotu
    {
        private readonly Subiekt sub;
        internal SubiektDanePodmiotu(Subiekt sub) { this.sub = sub; }

        public string NIP => (string)Sql.Skalar(sub, "SELECT pd_NIP FROM pd_Podmiot");

        public int LiczbaLicencji => Convert.ToInt32(Sql.Skalar(sub, "SELECT COUNT(*) FROM pd_Licencja"));

        /// <summary>Licencja o numerze i (od 1).</summary>
        public LicenseInfo this[int i]
        {
            get
            {
                var p = i < 1 ? null : Sql.Skalar(sub, "SELECT lic_Produkt FROM pd_Licencja ORDER BY lic_Id LIMIT 1 OFFSET ?", i - 1);
                if (p == null)
                    throw new IndexOutOfRangeException("Brak licencji nr " + i);
                return new LicenseInfo { Produkt = (string)p };
            }
        }
    }

    public class LicenseInfo
    {
        public string Produkt { get; internal set; }
    }
}
