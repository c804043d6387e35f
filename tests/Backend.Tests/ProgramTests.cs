/*
 * Tests the application layer over the shared session. The wizard window must connect both in demo
 * mode and with a key, yet stay unlicensed. Values saved in the application settings must come
 * back through UstawieniaMS.PobierzUstawienia as typed choices. Payment-to-delivery mappings must
 * survive a write to and read from an XML file. UstawieniaGlobalne.SgtHelper and the
 * PowiazaniaPlatnosciIDostaw members are static, so tests restore the session they replace and use
 * a file path of their own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Subiekt_IMP_MSA;
using TalneNia;
using TalneNia.EnumsDlaComboBox;
using Xunit;

namespace Backend.Tests
{
    [Collection("Baza")]
    public class ProgramTests
    {
        private readonly BazaFixture baza;

        public ProgramTests(BazaFixture baza)
        {
            this.baza = baza;
            // set before any test method touches UstawieniaMS: its static lists read through this helper
            UstawieniaGlobalne.SgtHelper = baza.Sgt;
        }

        [Fact]
        public void Start_demo_i_z_kluczem_laczy_z_podmiotem_bez_licencji()
        {
            // The company's real NIP, so the keyed run passes a NIP that matches it.
            string nip = baza.Sgt.Sub.DanePodmiotu.NIP;
            UstawieniaGlobalne.PodanyKlucz = "KLUCZ-1234-TEST";
            try
            {
                // Two runs: demo mode with the word "demo", then keyed mode with the company's
                // NIP.
                foreach (var (demo, n) in new[] { (true, "demo"), (false, nip) })
                    using (var okno = new Wizard(demo, n))
                    {
                        Assert.False(okno.bladSubiekta);
                        // the NIP matches the company, so only the licence server's refusal leaves it unlicensed
                        Assert.True(UstawieniaGlobalne.SgtHelper.CzyPoprawnyNIP(n));
                        Assert.False(okno.licencja);
                        Assert.Contains("DEMO", okno.Text);
                        // Ends the session the global holds now; finally puts back the fixture's
                        // session, which UstawieniaMS's static lists read through.
                        UstawieniaGlobalne.SgtHelper.Zakoncz();
                    }
            }
            finally
            {
                UstawieniaGlobalne.SgtHelper = baza.Sgt;
            }
        }

        [Fact]
        public void Zapisane_ustawienia_wracaja_przez_PobierzUstawienia()
        {
            var s = Subiekt_IMP_MSA.Properties.Settings.Default;
            // Last entries are real records rather than leading placeholders such as "Brak" with
            // id -1.
            var mag = baza.Sgt.Magazyny().Last();
            var kat = baza.Sgt.KategorieDokumentow().Last();
            var grupa = baza.Sgt.GrupyKontrahentow().Last();
            s.UI_TypDokId = 2;
            s.UI_SkutekMagIdx = 1;
            s.UI_MagId = mag.Id;
            s.UI_KatDokId = kat.ID;
            // Upper-cased, so the group must be matched by name without regard to case.
            s.UI_GrupaKh = grupa.Nazwa.ToUpper();
            s.UI_RodzajPlatnosciIdx = 2;
            s.UI_RozpTwId = 5;
            s.UI_GdyNieznalezionoTw = 3;
            s.UI_SymbolTransp = "TRANSPORT-T";
            s.UI_KopiujNick = true;
            s.UI_KopiujWiadomoscDoUwag = false;
            s.Save();
            // Save then Reload, so the values come from the stored settings rather than the
            // in-memory object.
            s.Reload();

            UstawieniaMS.PobierzUstawienia();

            // Stored values map to choices: type id 2 to ZK and effect index 1 to Wycofaj. Payment
            // index 2 maps to KredytKupiecki, recognition id 5 to TytulAukcji_PwTw, and not-found
            // option 3 to Importuj.
            Assert.Same(TypyDokumentow.ZK, UstawieniaMS.TypDokumentu);
            Assert.Same(TypyDokumentow.ZK, UstawieniaMS.TypDokumentu.Typ);
            Assert.Equal(ESkutekMagazynowy.Wycofaj, UstawieniaMS.SkutekMagazynowy);
            Assert.Equal(mag.Id, UstawieniaMS.Magazyn.Id);
            Assert.Equal(kat.ID, UstawieniaMS.Kategoria.ID);
            Assert.Equal(grupa.ID, UstawieniaMS.GrupaKh.ID);
            Assert.Equal(EMSA_RodzajPlatnosci.KredytKupiecki, UstawieniaMS.RodzajPlatnosci);
            Assert.Equal(ERozpoznawanieTowarow.TytulAukcji_PwTw, UstawieniaMS.RozpoznawanieTowarow);
            Assert.Same(EGdyNieznalezionoTowaru.Importuj, UstawieniaMS.GdyNieznalezionoTowaru);
            Assert.Equal("TRANSPORT-T", UstawieniaMS.SymbolUslugiTransportuSGT);
            Assert.True(UstawieniaMS.KopiujNickDoUwag);
            Assert.False(UstawieniaMS.KopiujWiadomoscDoUwag);
        }

        [Fact]
        public void Powiazania_zapisane_wracaja_z_pliku()
        {
            // A fresh folder per run keeps the file apart from other runs; it is deleted at the
            // end.
            PowiazaniaPlatnosciIDostaw.PlikXml = Path.Combine(Path.GetTempPath(), "powiazania-" + Guid.NewGuid(), "powiazania.xml");
            var termin = PowiazaniaPlatnosciIDostaw.FormyPlatnosciSGT.First();
            // The second entry uses a term id no payment form has, and it still comes back
            // unchanged.
            PowiazaniaPlatnosciIDostaw.ListaPowiazan = new List<PowiazanieMsSGT>
            {
                new PowiazanieMsSGT { DeliveryType = "Kurier DPD pobranie", TerminIdSGT = termin.ID, TerminNazwaSGT = termin.Nazwa },
                new PowiazanieMsSGT { DeliveryType = "Paczkomaty InPost", TerminIdSGT = 77, TerminNazwaSGT = "Przelew 7 dni" }
            };
            PowiazaniaPlatnosciIDostaw.SerializujPowiazaniaXML();
            // Emptied so the assertion below can only pass if the list is read back from the file.
            PowiazaniaPlatnosciIDostaw.ListaPowiazan = new List<PowiazanieMsSGT>();

            Assert.True(PowiazaniaPlatnosciIDostaw.CzyXmlPowiazanIstnieje());
            PowiazaniaPlatnosciIDostaw.DeserializujPowiazaniaXML();

            Assert.Equal(new[] { $"Kurier DPD pobranie|{termin.ID}|{termin.Nazwa}", "Paczkomaty InPost|77|Przelew 7 dni" },
                PowiazaniaPlatnosciIDostaw.ListaPowiazan.Select(p => $"{p.DeliveryType}|{p.TerminIdSGT}|{p.TerminNazwaSGT}"));
            // Every payment form offered for mapping has a positive id.
            Assert.All(PowiazaniaPlatnosciIDostaw.FormyPlatnosciSGT, f => Assert.True(f.ID > 0));
            Directory.Delete(Path.GetDirectoryName(PowiazaniaPlatnosciIDostaw.PlikXml), true);
        }
    }
}
