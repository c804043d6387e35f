namespace Subiekt_IMP_MSA
{
    partial class Wizard
    {
        /// <summary>
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Wyczyść wszystkie używane zasoby.
        /// </summary>
        /// <param name="disposing">prawda, jeżeli zarządzane zasoby powinny zostać zlikwidowane; Fałsz w przeciwnym wypadku.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Kod generowany przez Projektanta formularzy systemu Windows

        /// <summary>
        /// Metoda wymagana do obsługi projektanta — nie należy modyfikować
        /// zawartość tej metody z edytorem kodu.
        /// </summary>
        private void InitializeComponent()
        {
            ustawieniaPanel = new System.Windows.Forms.FlowLayoutPanel();
            przyciskiPanel = new System.Windows.Forms.FlowLayoutPanel();
            label1 = new System.Windows.Forms.Label();
            typDokComboBox = new System.Windows.Forms.ComboBox();
            label2 = new System.Windows.Forms.Label();
            skutekMagComboBox = new System.Windows.Forms.ComboBox();
            label3 = new System.Windows.Forms.Label();
            magazynComboBox = new System.Windows.Forms.ComboBox();
            label4 = new System.Windows.Forms.Label();
            kategoriaComboBox = new System.Windows.Forms.ComboBox();
            label5 = new System.Windows.Forms.Label();
            grupaKhComboBox = new System.Windows.Forms.ComboBox();
            label6 = new System.Windows.Forms.Label();
            rodzajPlatnosciComboBox = new System.Windows.Forms.ComboBox();
            label7 = new System.Windows.Forms.Label();
            rozpoznawanieTwComboBox = new System.Windows.Forms.ComboBox();
            label8 = new System.Windows.Forms.Label();
            gdyNieznalezionoTwComboBox = new System.Windows.Forms.ComboBox();
            label9 = new System.Windows.Forms.Label();
            symbolTranspTextBox = new System.Windows.Forms.TextBox();
            rezerwujStanyCheckBox = new System.Windows.Forms.CheckBox();
            pobierajTranspCheckBox = new System.Windows.Forms.CheckBox();
            detaliczniCheckBox = new System.Windows.Forms.CheckBox();
            kopiujNickCheckBox = new System.Windows.Forms.CheckBox();
            kopiujFormePlatnCheckBox = new System.Windows.Forms.CheckBox();
            kopiujTelefonCheckBox = new System.Windows.Forms.CheckBox();
            dodajInfoFvPaCheckBox = new System.Windows.Forms.CheckBox();
            kopiujWiadomoscCheckBox = new System.Windows.Forms.CheckBox();
            kopiujTransportCheckBox = new System.Windows.Forms.CheckBox();
            dataWlasnaCheckBox = new System.Windows.Forms.CheckBox();
            dataDateTimePicker = new System.Windows.Forms.DateTimePicker();
            zapiszButton = new System.Windows.Forms.Button();
            powiazaniaButton = new System.Windows.Forms.Button();
            wczytajButton = new System.Windows.Forms.Button();
            importujButton = new System.Windows.Forms.Button();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            IdTransakcji = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Login = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Data = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Total = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Status = new System.Windows.Forms.DataGridViewTextBoxColumn();
            NrDokSGT = new System.Windows.Forms.DataGridViewTextBoxColumn();
            BladTresc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            progressBar1 = new System.Windows.Forms.ProgressBar();
            logListBox = new System.Windows.Forms.ListBox();
            backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            ustawieniaPanel.SuspendLayout();
            przyciskiPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Name = "label1";
            label1.Text = "Typ dokumentu:";
            // 
            // typDokComboBox
            // 
            typDokComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            typDokComboBox.Name = "typDokComboBox";
            typDokComboBox.Size = new System.Drawing.Size(290, 21);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Name = "label2";
            label2.Text = "Skutek magazynowy:";
            // 
            // skutekMagComboBox
            // 
            skutekMagComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            skutekMagComboBox.Name = "skutekMagComboBox";
            skutekMagComboBox.Size = new System.Drawing.Size(290, 21);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Name = "label3";
            label3.Text = "Magazyn:";
            // 
            // magazynComboBox
            // 
            magazynComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            magazynComboBox.Name = "magazynComboBox";
            magazynComboBox.Size = new System.Drawing.Size(290, 21);
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Name = "label4";
            label4.Text = "Kategoria dokumentu:";
            // 
            // kategoriaComboBox
            // 
            kategoriaComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            kategoriaComboBox.Name = "kategoriaComboBox";
            kategoriaComboBox.Size = new System.Drawing.Size(290, 21);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Name = "label5";
            label5.Text = "Grupa nowych kontrahentów:";
            // 
            // grupaKhComboBox
            // 
            grupaKhComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            grupaKhComboBox.Name = "grupaKhComboBox";
            grupaKhComboBox.Size = new System.Drawing.Size(290, 21);
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Name = "label6";
            label6.Text = "Rodzaj płatności:";
            // 
            // rodzajPlatnosciComboBox
            // 
            rodzajPlatnosciComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            rodzajPlatnosciComboBox.Name = "rodzajPlatnosciComboBox";
            rodzajPlatnosciComboBox.Size = new System.Drawing.Size(290, 21);
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Name = "label7";
            label7.Text = "Rozpoznawanie towarów:";
            // 
            // rozpoznawanieTwComboBox
            // 
            rozpoznawanieTwComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            rozpoznawanieTwComboBox.Name = "rozpoznawanieTwComboBox";
            rozpoznawanieTwComboBox.Size = new System.Drawing.Size(290, 21);
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Name = "label8";
            label8.Text = "Gdy nie znaleziono towaru:";
            // 
            // gdyNieznalezionoTwComboBox
            // 
            gdyNieznalezionoTwComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            gdyNieznalezionoTwComboBox.Name = "gdyNieznalezionoTwComboBox";
            gdyNieznalezionoTwComboBox.Size = new System.Drawing.Size(290, 21);
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Name = "label9";
            label9.Text = "Symbol usługi transportu w Subiekcie:";
            // 
            // symbolTranspTextBox
            // 
            symbolTranspTextBox.Name = "symbolTranspTextBox";
            symbolTranspTextBox.Size = new System.Drawing.Size(290, 20);
            // 
            // rezerwujStanyCheckBox
            // 
            rezerwujStanyCheckBox.AutoSize = true;
            rezerwujStanyCheckBox.Name = "rezerwujStanyCheckBox";
            rezerwujStanyCheckBox.Text = "Rezerwuj stany na ZK";
            // 
            // pobierajTranspCheckBox
            // 
            pobierajTranspCheckBox.AutoSize = true;
            pobierajTranspCheckBox.Name = "pobierajTranspCheckBox";
            pobierajTranspCheckBox.Text = "Dodawaj usługę transportu";
            // 
            // detaliczniCheckBox
            // 
            detaliczniCheckBox.AutoSize = true;
            detaliczniCheckBox.Name = "detaliczniCheckBox";
            detaliczniCheckBox.Text = "Klienci detaliczni jako jednorazowi";
            // 
            // kopiujNickCheckBox
            // 
            kopiujNickCheckBox.AutoSize = true;
            kopiujNickCheckBox.Name = "kopiujNickCheckBox";
            kopiujNickCheckBox.Text = "Kopiuj login kupującego do uwag";
            // 
            // kopiujFormePlatnCheckBox
            // 
            kopiujFormePlatnCheckBox.AutoSize = true;
            kopiujFormePlatnCheckBox.Name = "kopiujFormePlatnCheckBox";
            kopiujFormePlatnCheckBox.Text = "Kopiuj formę płatności do uwag";
            // 
            // kopiujTelefonCheckBox
            // 
            kopiujTelefonCheckBox.AutoSize = true;
            kopiujTelefonCheckBox.Name = "kopiujTelefonCheckBox";
            kopiujTelefonCheckBox.Text = "Kopiuj telefon do uwag";
            // 
            // dodajInfoFvPaCheckBox
            // 
            dodajInfoFvPaCheckBox.AutoSize = true;
            dodajInfoFvPaCheckBox.Name = "dodajInfoFvPaCheckBox";
            dodajInfoFvPaCheckBox.Text = "Dodaj informację o FS/PA do uwag ZK";
            // 
            // kopiujWiadomoscCheckBox
            // 
            kopiujWiadomoscCheckBox.AutoSize = true;
            kopiujWiadomoscCheckBox.Name = "kopiujWiadomoscCheckBox";
            kopiujWiadomoscCheckBox.Text = "Kopiuj wiadomość kupującego do uwag";
            // 
            // kopiujTransportCheckBox
            // 
            kopiujTransportCheckBox.AutoSize = true;
            kopiujTransportCheckBox.Name = "kopiujTransportCheckBox";
            kopiujTransportCheckBox.Text = "Kopiuj sposób dostawy do uwag";
            // 
            // dataWlasnaCheckBox
            // 
            dataWlasnaCheckBox.AutoSize = true;
            dataWlasnaCheckBox.Name = "dataWlasnaCheckBox";
            dataWlasnaCheckBox.Text = "Własna data wystawienia:";
            // 
            // dataDateTimePicker
            // 
            dataDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            dataDateTimePicker.Name = "dataDateTimePicker";
            dataDateTimePicker.Size = new System.Drawing.Size(120, 20);
            // 
            // zapiszButton
            // 
            zapiszButton.Name = "zapiszButton";
            zapiszButton.Size = new System.Drawing.Size(290, 30);
            zapiszButton.Text = "Zapisz ustawienia";
            zapiszButton.UseVisualStyleBackColor = true;
            zapiszButton.Click += zapiszButton_Click;
            // 
            // powiazaniaButton
            // 
            powiazaniaButton.Name = "powiazaniaButton";
            powiazaniaButton.Size = new System.Drawing.Size(290, 30);
            powiazaniaButton.Text = "Powiązania dostaw i terminów płatności";
            powiazaniaButton.UseVisualStyleBackColor = true;
            powiazaniaButton.Click += powiazaniaButton_Click;
            // 
            // wczytajButton
            // 
            wczytajButton.Name = "wczytajButton";
            wczytajButton.Size = new System.Drawing.Size(140, 30);
            wczytajButton.Text = "Wczytaj XML";
            wczytajButton.UseVisualStyleBackColor = true;
            wczytajButton.Click += wczytajButton_Click;
            // 
            // importujButton
            // 
            importujButton.Name = "importujButton";
            importujButton.Size = new System.Drawing.Size(140, 30);
            importujButton.Text = "Importuj";
            importujButton.UseVisualStyleBackColor = true;
            importujButton.Click += importujButton_Click;
            // 
            // ustawieniaPanel
            // 
            ustawieniaPanel.AutoScroll = true;
            ustawieniaPanel.Controls.AddRange(new System.Windows.Forms.Control[] { label1, typDokComboBox, label2, skutekMagComboBox, label3, magazynComboBox, label4, kategoriaComboBox, label5, grupaKhComboBox, label6, rodzajPlatnosciComboBox, label7, rozpoznawanieTwComboBox, label8, gdyNieznalezionoTwComboBox, label9, symbolTranspTextBox, rezerwujStanyCheckBox, pobierajTranspCheckBox, detaliczniCheckBox, kopiujNickCheckBox, kopiujFormePlatnCheckBox, kopiujTelefonCheckBox, dodajInfoFvPaCheckBox, kopiujWiadomoscCheckBox, kopiujTransportCheckBox, dataWlasnaCheckBox, dataDateTimePicker, zapiszButton, powiazaniaButton });
            ustawieniaPanel.Dock = System.Windows.Forms.DockStyle.Left;
            ustawieniaPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            ustawieniaPanel.Name = "ustawieniaPanel";
            ustawieniaPanel.Padding = new System.Windows.Forms.Padding(6);
            ustawieniaPanel.Size = new System.Drawing.Size(320, 720);
            ustawieniaPanel.WrapContents = false;
            // 
            // przyciskiPanel
            // 
            przyciskiPanel.AutoSize = true;
            przyciskiPanel.Controls.AddRange(new System.Windows.Forms.Control[] { wczytajButton, importujButton });
            przyciskiPanel.Dock = System.Windows.Forms.DockStyle.Top;
            przyciskiPanel.Name = "przyciskiPanel";
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { IdTransakcji, Login, Data, Total, Status, NrDokSGT, BladTresc });
            dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            // 
            // IdTransakcji
            // 
            IdTransakcji.DataPropertyName = "IdTransakcji";
            IdTransakcji.FillWeight = 20F;
            IdTransakcji.HeaderText = "Id transakcji";
            IdTransakcji.Name = "IdTransakcji";
            // 
            // Login
            // 
            Login.DataPropertyName = "Login";
            Login.FillWeight = 15F;
            Login.HeaderText = "Login";
            Login.Name = "Login";
            // 
            // Data
            // 
            Data.DataPropertyName = "Data";
            Data.FillWeight = 15F;
            Data.HeaderText = "Data";
            Data.Name = "Data";
            // 
            // Total
            // 
            Total.DataPropertyName = "Total";
            Total.FillWeight = 10F;
            Total.HeaderText = "Kwota";
            Total.Name = "Total";
            // 
            // Status
            // 
            Status.DataPropertyName = "Status";
            Status.FillWeight = 15F;
            Status.HeaderText = "Status";
            Status.Name = "Status";
            // 
            // NrDokSGT
            // 
            NrDokSGT.DataPropertyName = "NrDokSGT";
            NrDokSGT.FillWeight = 15F;
            NrDokSGT.HeaderText = "Dokument SGT";
            NrDokSGT.Name = "NrDokSGT";
            // 
            // BladTresc
            // 
            BladTresc.DataPropertyName = "BladTresc";
            BladTresc.FillWeight = 25F;
            BladTresc.HeaderText = "Błąd";
            BladTresc.Name = "BladTresc";
            // 
            // progressBar1
            // 
            progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            progressBar1.Name = "progressBar1";
            // 
            // logListBox
            // 
            logListBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            logListBox.HorizontalScrollbar = true;
            logListBox.Name = "logListBox";
            logListBox.Size = new System.Drawing.Size(600, 134);
            // 
            // backgroundWorker1
            // 
            backgroundWorker1.WorkerReportsProgress = true;
            backgroundWorker1.DoWork += backgroundWorker1_DoWork;
            backgroundWorker1.ProgressChanged += backgroundWorker1_ProgressChanged;
            backgroundWorker1.RunWorkerCompleted += backgroundWorker1_RunWorkerCompleted;
            // 
            // Wizard
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(1000, 720);
            Controls.Add(dataGridView1);
            Controls.Add(przyciskiPanel);
            Controls.Add(logListBox);
            Controls.Add(progressBar1);
            Controls.Add(ustawieniaPanel);
            MinimumSize = new System.Drawing.Size(800, 500);
            Name = "Wizard";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Import Zamówień z MS Allegro";
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            ustawieniaPanel.ResumeLayout(false);
            ustawieniaPanel.PerformLayout();
            przyciskiPanel.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel ustawieniaPanel;
        private System.Windows.Forms.FlowLayoutPanel przyciskiPanel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox typDokComboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox skutekMagComboBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox magazynComboBox;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox kategoriaComboBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox grupaKhComboBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox rodzajPlatnosciComboBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox rozpoznawanieTwComboBox;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.ComboBox gdyNieznalezionoTwComboBox;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox symbolTranspTextBox;
        private System.Windows.Forms.CheckBox rezerwujStanyCheckBox;
        private System.Windows.Forms.CheckBox pobierajTranspCheckBox;
        private System.Windows.Forms.CheckBox detaliczniCheckBox;
        private System.Windows.Forms.CheckBox kopiujNickCheckBox;
        private System.Windows.Forms.CheckBox kopiujFormePlatnCheckBox;
        private System.Windows.Forms.CheckBox kopiujTelefonCheckBox;
        private System.Windows.Forms.CheckBox dodajInfoFvPaCheckBox;
        private System.Windows.Forms.CheckBox kopiujWiadomoscCheckBox;
        private System.Windows.Forms.CheckBox kopiujTransportCheckBox;
        private System.Windows.Forms.CheckBox dataWlasnaCheckBox;
        private System.Windows.Forms.DateTimePicker dataDateTimePicker;
        private System.Windows.Forms.Button zapiszButton;
        private System.Windows.Forms.Button powiazaniaButton;
        private System.Windows.Forms.Button wczytajButton;
        private System.Windows.Forms.Button importujButton;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn IdTransakcji;
        private System.Windows.Forms.DataGridViewTextBoxColumn Login;
        private System.Windows.Forms.DataGridViewTextBoxColumn Data;
        private System.Windows.Forms.DataGridViewTextBoxColumn Total;
        private System.Windows.Forms.DataGridViewTextBoxColumn Status;
        private System.Windows.Forms.DataGridViewTextBoxColumn NrDokSGT;
        private System.Windows.Forms.DataGridViewTextBoxColumn BladTresc;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.ListBox logListBox;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
    }
}
