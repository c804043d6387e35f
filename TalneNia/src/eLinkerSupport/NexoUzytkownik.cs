/*
 * A login and name pair with public setters; the parameterless constructor leaves both null.
 */
namespace TalneNia.eLinkerSupport
{
    public class NexoUzytkownik
    {
        public string Login { get; set; }
        public string Nazwa { get; set; }

        public NexoUzytkownik() { }

        public NexoUzytkownik(string login, string nazwa)
        {
            this.Login = login;
            this.Nazwa = nazwa;
        }
    }
}
