/*
 * Lets the user edit a list that maps free-text delivery names to terms picked from
 * `PowiazaniaPlatnosciIDostaw.FormyPlatnosciSGT`, using the grid as a working copy. The
 * constructor fills the grid from the saved XML when the file exists. The add and delete handlers
 * change only the grid. Saving rebuilds the shared static `ListaPowiazan` from the grid rows and
 * serializes it. Column positions are fixed by the designer (1 is the delivery name, 2 the term
 * combo, 3 the delete button), and every method reads cells by these indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Subiekt_IMP_MSA
{
    public partial class PowiazaniaForm : Form
    {
        public PowiazaniaForm()
        {
            // This must run first because the columns configured below are created inside it.
            InitializeComponent();
            (dataGridView1.Columns[2] as DataGridViewComboBoxColumn).DataSource = PowiazaniaPlatnosciIDostaw.FormyPlatnosciSGT;
            (dataGridView1.Columns[2] as DataGridViewComboBoxColumn).ValueMember = "Id";
            (dataGridView1.Columns[2] as DataGridViewComboBoxColumn).DisplayMember = "Nazwa";
            
            (dataGridView1.Columns[3] as DataGridViewButtonColumn).Text = "Usuń";

            // If the XML file is missing, the grid starts empty. If deserializing throws, only a
            // warning is shown and the grid stays empty, because loading into the grid runs after
            // deserializing.
            if (PowiazaniaPlatnosciIDostaw.CzyXmlPowiazanIstnieje())
            {
                try
                {
                    PowiazaniaPlatnosciIDostaw.DeserializujPowiazaniaXML();
                    LadujPowiazaniaDoDGV();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Nie udało się wczytać zapisanych powiazań.\n\n" + ex.Message, "Błąd wczytywania powiazań", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            
        }

        private void LadujPowiazaniaDoDGV()
        {
            // Mappings whose term ID is not in `FormyPlatnosciSGT` are skipped. Their numbering
            // gaps are hidden later by the repaint handler, and they are dropped on the next save.
            for(int i = 0; i < PowiazaniaPlatnosciIDostaw.ListaPowiazan.Count; i++)
            {
                if (PowiazaniaPlatnosciIDostaw.FormyPlatnosciSGT.Any(p => p.ID == PowiazaniaPlatnosciIDostaw.ListaPowiazan[i].TerminIdSGT))
                {
                    dataGridView1.Rows.Add(i + 1, PowiazaniaPlatnosciIDostaw.ListaPowiazan[i].DeliveryType, PowiazaniaPlatnosciIDostaw.ListaPowiazan[i].TerminIdSGT);
                }                    
            }
            dataGridView1.Refresh();
        }

        private void zapiszButton_Click(object sender, EventArgs e)
        {
            try
            {
                // If any row has a null term, nothing is saved and only a warning is shown.
                if (CzyWszystkieMajaWybranaFormeSGT())
                {
                    // The whole list is replaced, so rows deleted from the grid disappear from the
                    // saved data. An exception inside the loop leaves this list partly rebuilt in
                    // memory, and the file is left unwritten.
                    PowiazaniaPlatnosciIDostaw.ListaPowiazan = new List<PowiazanieMsSGT>();
                    for (int i = 0; i < dataGridView1.Rows.Count; ++i)
                    {
                        PowiazanieMsSGT p = new PowiazanieMsSGT();
                        p.DeliveryType = dataGridView1.Rows[i].Cells[1].Value.ToString();
                        DataGridViewComboBoxCell cell = dataGridView1.Rows[i].Cells[2] as DataGridViewComboBoxCell;
                        if (cell != null)
                        {
                            // The cast assumes the combo cell holds a boxed `int`.
                            p.TerminIdSGT = (int)cell.Value;
                            p.TerminNazwaSGT = cell.FormattedValue.ToString();
                        }
                        else
                        {
                            throw new Exception("Nie udało się pobrać wartości terminu SGT w wierszu: " + (i + 1));
                        }
                       
                        PowiazaniaPlatnosciIDostaw.ListaPowiazan.Add(p);
                    }
                    PowiazaniaPlatnosciIDostaw.SerializujPowiazaniaXML();

                    MessageBox.Show("Zapisano pomyślnie", "Zapisano", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show("Nie wszystkie wiersze mają wybraną Nazwę Terminu Płatności w Subiekcie GT.\n\nUzupełnij listę.", "Uzupełnij listę", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Błąd zapisu", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dodajButton_Click(object sender, EventArgs e)
        {
            // Empty text is ignored silently. The duplicate check compares exact, case-sensitive
            // strings with no trimming.
            if (nazwaAllegroTextBox.Text != "")
            {
                try
                {
                    if (CzyDgvZawieraNazweAllegro(nazwaAllegroTextBox.Text)) 
                    {
                        MessageBox.Show("Na liście znajduje się już pozycja z taką nazwą.");
                    }
                    else
                    {
                        // A new row defaults to the first term in the list. If that list is empty,
                        // the indexer throws and the error is shown by the catch below. With 3
                        // rows, the Lp value is 4.
                        dataGridView1.Rows.Add(dataGridView1.Rows.Count + 1, nazwaAllegroTextBox.Text, PowiazaniaPlatnosciIDostaw.FormyPlatnosciSGT[0].ID);
                        nazwaAllegroTextBox.Text = "";
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            var senderGrid = (DataGridView)sender;

            // The row check excludes clicks on the column header, which report a row index of -1.
            if (senderGrid.Columns[e.ColumnIndex] is DataGridViewButtonColumn &&
                e.RowIndex >= 0)
            {
                if (MessageBox.Show("Czy na pewno usunąć tę pozycję?", "Czy usunać?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    dataGridView1.Rows.RemoveAt(e.RowIndex);
                }

            }
        }

        private bool CzyDgvZawieraNazweAllegro(string nazwaPlatnosci)
        {
            for (int i = 0; i < dataGridView1.Rows.Count; ++i)
            {
                if (dataGridView1.Rows[i].Cells[1].Value.ToString() == nazwaPlatnosci)
                {
                    return true;
                }
            }
            return false;
        }

        private bool CzyWszystkieMajaWybranaFormeSGT()
        {
            for (int i = 0; i < dataGridView1.Rows.Count; ++i)
            {
                // Only null counts as missing.
                if (dataGridView1.Rows[i].Cells[2].Value == null)
                {
                    return false;
                }
            }
            return true;
        }

        private void dataGridView1_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            // Every row is renumbered on each row paint. For example, after deleting the second of
            // four rows, the remaining rows show 1, 2, 3.
            for (int i = 0; i < dataGridView1.Rows.Count; ++i)
            {
                dataGridView1.Rows[i].Cells[0].Value = (i + 1).ToString();
            }
        }
    }
}
