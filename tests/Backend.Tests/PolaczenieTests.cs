/*
 * Tests starting a session both with no arguments and with explicit server, database and login. A
 * failed start must throw an exception carrying the translated message. The fixture's shared
 * session must report the company's name, check NIPs and have no flag licence.
 */
using System;
using TalneNia;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Connecting SGTHelperCore to the sample company through the host stand-in, and the company's data.
    /// </summary>
    [Collection("Baza")]
    public class PolaczenieTests
    {
        private readonly BazaFixture f;

        public PolaczenieTests(BazaFixture f) { this.f = f; }

        [Fact]
        public void Uruchom_automatycznie_i_recznie_potem_Zakoncz()
        {
            // Both starts must reach the fixture's database and load warehouse 1 and the product
            // helper.
            var auto = new SGTHelperCore();
            auto.Uruchom();
            var reczny = new SGTHelperCore();
            reczny.Uruchom(false, "localhost\\INSERTGT", BazaFixture.NazwaBazy, false, "sa", "", "Szef", "");
            foreach (var sgt in new[] { auto, reczny })
            {
                Assert.Equal(BazaFixture.NazwaBazy, sgt.Sub.Baza.Polaczenie.MySql.Database);
                Assert.Equal(1, sgt.Ustawienia.MagazynId);
                Assert.NotNull(sgt.Towary);
                sgt.Zakoncz();
                Assert.Null(sgt.Sub);
                // Once ended, Sub is null and even "demo", which an open session accepts, fails as
                // a NIP.
                Assert.False(sgt.CzyPoprawnyNIP("demo"));
            }
            // The fixture's own session is not affected by closing these.
            Assert.Equal("Sklep Przykładowy Sp. z o.o.", f.Sgt.PobierzNazwePodmiotu());
        }

        [Theory]
        [InlineData(null, "zle", "Błędne hasło lub brak takiego użytkownika w bazie podmiotu")]
        [InlineData("nie_ma_takiej_bazy", "", "Nie można nawiązać połączenia z bazą danych podmiotu.")]
        public void Uruchom_recznie_z_bledem_daje_przetlumaczony_komunikat(string baza, string haslo, string komunikat)
        {
            // A null database means the sample company's own, so that case fails only on the
            // password.
            baza = baza ?? BazaFixture.NazwaBazy;
            var sgt = new SGTHelperCore();
            var e = Assert.Throws<Exception>(() => sgt.Uruchom(false, "localhost\\INSERTGT", baza, true, "sa", "", "Szef", haslo));
            Assert.Equal("Błąd ze Sfery:\n\n" + komunikat, e.Message);
            // A failed start leaves Towary null.
            Assert.Null(sgt.Towary);
        }

        [Fact]
        public void Dane_podmiotu_nazwa_NIP_i_brak_licencji_na_flagi()
        {
            var sgt = f.Sgt;
            Assert.Equal("Sklep Przykładowy Sp. z o.o.", sgt.PobierzNazwePodmiotu());
            Assert.True(sgt.CzyPoprawnyNIP("123-456-32-18"));
            Assert.True(sgt.CzyPoprawnyNIP("1234563218"));
            Assert.True(sgt.CzyPoprawnyNIP("demo"));
            Assert.False(sgt.CzyPoprawnyNIP("526-025-02-74"));
            Assert.False(sgt.CzyMozeUzywacFlag());
        }
    }
}
