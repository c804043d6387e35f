/*
 * Startup dialog that collects either a tax number with a licence key, or the demo choice, for the
 * caller to read after it closes. Both OK and Demo close it with DialogResult.OK, so the caller
 * must check demo to tell them apart.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Subiekt_IMP_MSA
{
    /// <summary>
    /// Okno startowe: NIP podmiotu i klucz licencji albo tryb demo.
    /// </summary>
    public partial class Form1 : Form
    {
        public bool demo = false;
        public string nip = null;

        public Form1()
        {
            InitializeComponent();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            demo = false;
            nip = nipTextBox.Text.Trim();
            // The key goes to UstawieniaGlobalne rather than a field, so it is available beyond
            // this dialog.
            UstawieniaGlobalne.PodanyKlucz = kluczTextBox.Text.Trim();
        }

        private void demoButton_Click(object sender, EventArgs e)
        {
            demo = true;
            nip = "demo";
        }

        private void kupLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(UstawieniaGlobalne.LinkKup);
            }
            catch (Exception)
            {
                // If the link cannot be opened, the address is shown so the user can copy it.
                MessageBox.Show("Nie udało się otworzyć przeglądarki. Adres strony:\n\n" + UstawieniaGlobalne.LinkKup, "Kup licencję", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
