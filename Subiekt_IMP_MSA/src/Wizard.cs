/*
 * Windows Forms front end that connects to Subiekt GT in its constructor, shows the import
 * settings, loads orders from an MS Allegro XML export into a grid and imports them to Subiekt on
 * a BackgroundWorker. The connection must exist before PokazUstawienia runs, because the settings
 * it reads come from the database. The wiersze list is shared: the grid displays it,
 * wczytajButton_Click replaces it, and the import gets a snapshot of the same row objects. The
 * licencja flag decides whether importujButton_Click starts the worker or only offers the purchase
 * page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using MsAllegroReaderXml;
using TalneNia;
using TalneNia.Objekty;

namespace Subiekt_IMP_MSA
{
    /// <summary>
    /// Główne okno programu: połączenie z Subiektem GT, ustawienia importu, wczytanie pliku XML i import zamówień.
    /// </summary>
    public partial class Wizard : Form
    {
        /// <summary>
        /// Set when starting the Subiekt GT connection throws; the constructor then returns before
        /// the title, settings, close handler or grid binding are set up.
        /// </summary>
        public bool bladSubiekta = false;
        /// <summary>
        /// True only when not in demo mode, the NIP passes the Subiekt check and the licence is
        /// valid for that NIP.
        /// </summary>
        public bool licencja = false;
        /// <summary>
        /// Grid rows; wczytajButton_Click swaps in a new instance instead of filling this one.
        /// </summary>
        private BindingList<DgvRow> wiersze = new BindingList<DgvRow>();

        public Wizard(bool demo, string nip)
        {
            InitializeComponent();
            try
            {
                // The helper goes into UstawieniaGlobalne because the worker later takes it from
                // there.
                UstawieniaGlobalne.SgtHelper = new SGTHelperCore();
                UstawieniaGlobalne.SgtHelper.Uruchom();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Błąd połączenia z Subiektem GT", MessageBoxButtons.OK, MessageBoxIcon.Error);
                bladSubiekta = true;
                return;
            }
            // Short-circuit evaluation: in demo mode neither the NIP nor the licence is checked.
            licencja = !demo && UstawieniaGlobalne.SgtHelper.CzyPoprawnyNIP(nip) && UstawieniaGlobalne.CzyWaznaLicencja(nip);
            Text = UstawieniaGlobalne.SgtHelper.PobierzNazwePodmiotu() + " - Import Zamówień z MS Allegro " + UstawieniaGlobalne.Wersja
                + (licencja ? "" : " - DEMO (wersja demonstracyjna, bez importu)");
            // Registered only after a successful start, so a failed connection never calls
            // Zakoncz.
            FormClosed += (s, e) => UstawieniaGlobalne.SgtHelper.Zakoncz();

            PokazUstawienia();
            dataDateTimePicker.Value = DateTime.Today;

            // Only the predefined columns are shown; otherwise the grid would add one per public
            // property of DgvRow.
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.DataSource = wiersze;
        }

        /// <summary>
        /// Osobna metoda: pierwsze użycie UstawieniaMS (jego pola statyczne czytają z bazy) musi nastąpić po połączeniu.
        /// </summary>
        private void PokazUstawienia()
        {
            // Reloads the static settings so the selections below match the current stored values.
            UstawieniaMS.PobierzUstawienia();
            typDokComboBox.DataSource = UstawieniaMS.Lista_TypyDokumentow;
            skutekMagComboBox.DataSource = UstawieniaMS.Lista_SkutkiMag;
            // Set before DataSource so the items show their Nazwa from the first binding.
            magazynComboBox.DisplayMember = kategoriaComboBox.DisplayMember = grupaKhComboBox.DisplayMember = "Nazwa";
            magazynComboBox.DataSource = UstawieniaMS.Lista_Magazyny;
            kategoriaComboBox.DataSource = UstawieniaMS.Lista_Kategorie;
            grupaKhComboBox.DataSource = UstawieniaMS.Lista_GrupyKh;
            rodzajPlatnosciComboBox.DataSource = UstawieniaMS.Lista_RodzajePlatnosci;
            rozpoznawanieTwComboBox.DataSource = UstawieniaMS.Lista_RozpoznawanieTw;
            gdyNieznalezionoTwComboBox.DataSource = UstawieniaMS.Lista_GdyNieznalezionoTw;
            // IndexOf gives -1 when the stored value is not in the list, which leaves the combo
            // with no selection.
            typDokComboBox.SelectedIndex = UstawieniaMS.Lista_TypyDokumentow.IndexOf(UstawieniaMS.TypDokumentu);
            skutekMagComboBox.SelectedIndex = UstawieniaMS.Lista_SkutkiMag.IndexOf(UstawieniaMS.SkutekMagazynowy);
            // With no warehouse set, the null-conditional yields null, no item matches and the
            // index is -1.
            magazynComboBox.SelectedIndex = UstawieniaMS.Lista_Magazyny.FindIndex(m => m.Id == UstawieniaMS.Magazyn?.Id);
            // A missing category falls back to -1, so it matches no item unless one has ID -1.
            kategoriaComboBox.SelectedIndex = UstawieniaMS.Lista_Kategorie.FindIndex(k => k.ID == (UstawieniaMS.Kategoria?.ID ?? -1));
            grupaKhComboBox.SelectedIndex = UstawieniaMS.Lista_GrupyKh.FindIndex(g => g.ID == (UstawieniaMS.GrupaKh?.ID ?? -1));
            rodzajPlatnosciComboBox.SelectedIndex = UstawieniaMS.Lista_RodzajePlatnosci.IndexOf(UstawieniaMS.RodzajPlatnosci);
            rozpoznawanieTwComboBox.SelectedIndex = UstawieniaMS.Lista_RozpoznawanieTw.IndexOf(UstawieniaMS.RozpoznawanieTowarow);
            gdyNieznalezionoTwComboBox.SelectedIndex = UstawieniaMS.Lista_GdyNieznalezionoTw.IndexOf(UstawieniaMS.GdyNieznalezionoTowaru);
            symbolTranspTextBox.Text = UstawieniaMS.SymbolUslugiTransportuSGT;
            rezerwujStanyCheckBox.Checked = UstawieniaMS.RezerwujStanyZK;
            pobierajTranspCheckBox.Checked = UstawieniaMS.PobierajUslugeTransportu;
            detaliczniCheckBox.Checked = UstawieniaMS.DetaliczniJakoJednorazowi;
            kopiujNickCheckBox.Checked = UstawieniaMS.KopiujNickDoUwag;
            kopiujFormePlatnCheckBox.Checked = UstawieniaMS.KopiujFormePlatnDoUwag;
            kopiujTelefonCheckBox.Checked = UstawieniaMS.KopiujTelefonDoUwag;
            dodajInfoFvPaCheckBox.Checked = UstawieniaMS.DodajInfoFvPaDoUwag;
            kopiujWiadomoscCheckBox.Checked = UstawieniaMS.KopiujWiadomoscDoUwag;
            kopiujTransportCheckBox.Checked = UstawieniaMS.KopiujTransportDoUwag;
            // Shown here but not written by zapiszButton_Click; importujButton_Click copies it
            // into UstawieniaMS just before the import.
            dataWlasnaCheckBox.Checked = UstawieniaMS.DataWystawieniaWlasna;
        }

        private void zapiszButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Empty selections are stored as -1 for warehouse and category, "brak" for the
                // customer group and 1 for the not-found rule.
                var s = Properties.Settings.Default;
                // Stores the list position, so the saved value depends on the list order staying
                // the same.
                s.UI_TypDokId = typDokComboBox.SelectedIndex;
                s.UI_SkutekMagIdx = skutekMagComboBox.SelectedIndex;
                s.UI_MagId = (magazynComboBox.SelectedItem as Magazyn)?.Id ?? -1;
                s.UI_KatDokId = (kategoriaComboBox.SelectedItem as KategoriaDokumentu)?.ID ?? -1;
                s.UI_GrupaKh = (grupaKhComboBox.SelectedItem as GrupaKh)?.Nazwa ?? "brak";
                s.UI_RodzajPlatnosciIdx = rodzajPlatnosciComboBox.SelectedIndex;
                s.UI_RozpTwId = rozpoznawanieTwComboBox.SelectedIndex;
                s.UI_GdyNieznalezionoTw = (gdyNieznalezionoTwComboBox.SelectedItem as EGdyNieznalezionoTowaru)?.Id ?? 1;
                s.UI_SymbolTransp = symbolTranspTextBox.Text.Trim();
                s.UI_RezerwujStany = rezerwujStanyCheckBox.Checked;
                s.UI_PobieraUslTransp = pobierajTranspCheckBox.Checked;
                s.UI_DetaliczniJednorazowi = detaliczniCheckBox.Checked;
                s.UI_KopiujNick = kopiujNickCheckBox.Checked;
                s.UI_KopiujFormePlatn = kopiujFormePlatnCheckBox.Checked;
                s.UI_KopiujTelefon = kopiujTelefonCheckBox.Checked;
                s.UI_DodajInfoFaPaDoUwagZK = dodajInfoFvPaCheckBox.Checked;
                s.UI_KopiujWiadomoscDoUwag = kopiujWiadomoscCheckBox.Checked;
                s.UI_KopiujTransport = kopiujTransportCheckBox.Checked;
                s.Save();
                // Re-reads the saved values so the static settings the import uses match what was
                // just saved.
                UstawieniaMS.PobierzUstawienia();
                MessageBox.Show("Ustawienia zostały zapisane.", "Zapisano", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Błąd zapisu ustawień", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void powiazaniaButton_Click(object sender, EventArgs e)
        {
            // Modal; the dialog is disposed when it closes.
            using (var okno = new PowiazaniaForm())
                okno.ShowDialog(this);
        }

        private void wczytajButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Pliki XML (*.xml)|*.xml|Wszystkie pliki (*.*)|*.*", Title = "Wybierz plik eksportu z MS Allegro" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                try
                {
                    // If Wczytaj throws, the assignment never happens and the previous rows stay.
                    // A new list instance is created, so the grid has to be rebound on the next
                    // line.
                    wiersze = new BindingList<DgvRow>(Czytnik.Wczytaj(dialog.FileName).Select(o => new DgvRow { Order = o }).ToList());
                    dataGridView1.DataSource = wiersze;
                    logListBox.Items.Add("Wczytano zamówień: " + wiersze.Count + " (" + dialog.FileName + ")");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Nie udało się wczytać pliku.\n\n" + ex.Message, "Błąd wczytywania", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void importujButton_Click(object sender, EventArgs e)
        {
            // In demo mode the method always returns here, whether or not the purchase page opens.
            if (!licencja)
            {
                if (MessageBox.Show("Import zamówień do Subiekta GT wymaga licencji - program działa w wersji demonstracyjnej.\n\nCzy otworzyć stronę zakupu licencji?", "Brak licencji", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    try { Process.Start(UstawieniaGlobalne.LinkKup); }
                    catch (Exception) { MessageBox.Show("Nie udało się otworzyć przeglądarki. Adres strony:\n\n" + UstawieniaGlobalne.LinkKup); }
                }
                return;
            }
            if (wiersze.Count == 0)
            {
                MessageBox.Show("Najpierw wczytaj plik XML z zamówieniami.", "Brak zamówień", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            try
            {
                // The association file is optional. A failure to read it stops the import before
                // any setting is changed or the worker starts.
                if (PowiazaniaPlatnosciIDostaw.CzyXmlPowiazanIstnieje())
                    PowiazaniaPlatnosciIDostaw.DeserializujPowiazaniaXML();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Nie udało się wczytać zapisanych powiązań.\n\n" + ex.Message, "Błąd wczytywania powiązań", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Date options are taken from the controls at import time, not from the saved
            // settings.
            UstawieniaMS.DataWystawieniaWlasna = dataWlasnaCheckBox.Checked;
            UstawieniaMS.DataWystawienia = dataDateTimePicker.Value.Date;
            // Disabling the buttons prevents a second RunWorkerAsync while the worker is busy,
            // which would throw InvalidOperationException.
            ustawieniaPanel.Enabled = przyciskiPanel.Enabled = false;
            progressBar1.Value = 0;
            // Passes a snapshot list, so the worker does not enumerate the BindingList the grid is
            // bound to.
            backgroundWorker1.RunWorkerAsync(wiersze.ToList());
        }

        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread and gets the worker so it can report progress. An
            // exception thrown here reaches RunWorkerCompleted as e.Error.
            new ImportZamowien(UstawieniaGlobalne.SgtHelper, backgroundWorker1).Importuj((List<DgvRow>)e.Argument);
        }

        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Out-of-range percentages are skipped rather than assigned, because ProgressBar.Value
            // throws outside its range; such a report can still carry a log message.
            if (e.ProgressPercentage >= 0 && e.ProgressPercentage <= 100)
                progressBar1.Value = e.ProgressPercentage;
            if (e.UserState is WiadomoscLoga wiadomosc)
            {
                logListBox.Items.Add(wiadomosc.Tresc);
                // Scrolls the log so the newest entry is visible.
                logListBox.TopIndex = logListBox.Items.Count - 1;
            }
        }

        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                logListBox.Items.Add("Import przerwany: " + e.Error.Message);
            // The snapshot held the same DgvRow objects, so a reset makes any changes the import
            // made to them visible in the grid.
            wiersze.ResetBindings();
            // Re-enabled on both success and error, so the user can import again.
            ustawieniaPanel.Enabled = przyciskiPanel.Enabled = true;
        }
    }
}
