/*
 * Checks two helpers without a database: HResultTlumacz turning a known HRESULT in a message into
 * Polish text, and splitting a "name;value" feature at its separator.
 */
using TalneNia;
using Xunit;

namespace Backend.Tests
{
    public class BibliotekaTests
    {
        [Fact]
        public void ZnajdzBlad_tlumaczy_znany_kod_i_przepuszcza_nieznany()
        {
            var t = new HResultTlumacz();
            Assert.Equal("Subiekt zwrócił błąd: Podane hasło jest nieprawidłowe.", t.ZnajdzBlad("Wyjątek od HRESULT: 0x800413F3"));
            // An unknown code comes back as the bare code cut from the message.
            Assert.Equal("0x80049999", t.ZnajdzBlad("Wyjątek od HRESULT: 0x80049999"));
        }

        [Fact]
        public void Cecha_dzieli_sie_na_nazwe_i_wartosc_po_separatorze()
        {
            Assert.Equal("Kolor", Funkcje.PobierzNazwePrzedSeparatorem("Kolor;czerwony", ";"));
            Assert.Equal("czerwony", Funkcje.PobierzNazwePoSeparatorze("Kolor;czerwony", ";"));
            // With no separator the name is the whole text and the value is empty.
            Assert.Equal("Kolor", Funkcje.PobierzNazwePrzedSeparatorem("Kolor", ";"));
            Assert.Equal("", Funkcje.PobierzNazwePoSeparatorze("Kolor", ";"));
        }
    }
}
