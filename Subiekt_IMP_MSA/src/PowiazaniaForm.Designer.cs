namespace Subiekt_IMP_MSA
{
    partial class PowiazaniaForm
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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            lp = new System.Windows.Forms.DataGridViewTextBoxColumn();
            NazwaAllegro = new System.Windows.Forms.DataGridViewTextBoxColumn();
            NazwaSGT = new System.Windows.Forms.DataGridViewComboBoxColumn();
            Usun = new System.Windows.Forms.DataGridViewButtonColumn();
            label1 = new System.Windows.Forms.Label();
            groupBox1 = new System.Windows.Forms.GroupBox();
            dodajButton = new System.Windows.Forms.Button();
            nazwaAllegroTextBox = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            zapiszButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { lp, NazwaAllegro, NazwaSGT, Usun });
            dataGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            dataGridView1.Location = new System.Drawing.Point(12, 25);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.Size = new System.Drawing.Size(398, 255);
            dataGridView1.TabIndex = 0;
            dataGridView1.CellContentClick += dataGridView1_CellContentClick;
            dataGridView1.RowPostPaint += dataGridView1_RowPostPaint;
            // 
            // lp
            // 
            lp.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            lp.FillWeight = 10F;
            lp.HeaderText = "Lp.";
            lp.Name = "lp";
            lp.ReadOnly = true;
            lp.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // NazwaAllegro
            // 
            NazwaAllegro.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            NazwaAllegro.FillWeight = 35F;
            NazwaAllegro.HeaderText = "Nazwa Dostawy z Allegro";
            NazwaAllegro.Name = "NazwaAllegro";
            NazwaAllegro.ReadOnly = true;
            NazwaAllegro.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // NazwaSGT
            // 
            NazwaSGT.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            NazwaSGT.FillWeight = 35F;
            NazwaSGT.HeaderText = "Nazwa Terminu SGT";
            NazwaSGT.Name = "NazwaSGT";
            // 
            // Usun
            // 
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.DarkRed;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            Usun.DefaultCellStyle = dataGridViewCellStyle1;
            Usun.FillWeight = 15F;
            Usun.HeaderText = "Usuń";
            Usun.MinimumWidth = 30;
            Usun.Name = "Usun";
            Usun.ReadOnly = true;
            Usun.Text = "X";
            Usun.UseColumnTextForButtonValue = true;
            Usun.Width = 50;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(9, 9);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(64, 13);
            label1.TabIndex = 1;
            label1.Text = "Powiązania:";
            // 
            // groupBox1
            // 
            groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupBox1.Controls.Add(dodajButton);
            groupBox1.Controls.Add(nazwaAllegroTextBox);
            groupBox1.Controls.Add(label2);
            groupBox1.Location = new System.Drawing.Point(12, 286);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(398, 68);
            groupBox1.TabIndex = 2;
            groupBox1.TabStop = false;
            groupBox1.Text = "Dodaj nowe";
            // 
            // dodajButton
            // 
            dodajButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            dodajButton.Location = new System.Drawing.Point(296, 29);
            dodajButton.Name = "dodajButton";
            dodajButton.Size = new System.Drawing.Size(90, 30);
            dodajButton.TabIndex = 2;
            dodajButton.Text = "Dodaj do listy";
            dodajButton.UseVisualStyleBackColor = true;
            dodajButton.Click += dodajButton_Click;
            // 
            // nazwaAllegroTextBox
            // 
            nazwaAllegroTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            nazwaAllegroTextBox.Location = new System.Drawing.Point(6, 35);
            nazwaAllegroTextBox.Name = "nazwaAllegroTextBox";
            nazwaAllegroTextBox.Size = new System.Drawing.Size(284, 20);
            nazwaAllegroTextBox.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(3, 19);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(120, 13);
            label2.TabIndex = 0;
            label2.Text = "Nazwa dostawy Allegro:";
            // 
            // zapiszButton
            // 
            zapiszButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            zapiszButton.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 238);
            zapiszButton.ForeColor = System.Drawing.Color.DarkRed;
            zapiszButton.Location = new System.Drawing.Point(431, 25);
            zapiszButton.Name = "zapiszButton";
            zapiszButton.Size = new System.Drawing.Size(146, 59);
            zapiszButton.TabIndex = 3;
            zapiszButton.Text = "ZAPISZ POWIĄZANIA";
            zapiszButton.UseVisualStyleBackColor = true;
            zapiszButton.Click += zapiszButton_Click;
            // 
            // PowiazaniaForm
            // 
            AcceptButton = dodajButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(589, 366);
            Controls.Add(zapiszButton);
            Controls.Add(groupBox1);
            Controls.Add(label1);
            Controls.Add(dataGridView1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            MinimumSize = new System.Drawing.Size(605, 210);
            Name = "PowiazaniaForm";
            ShowIcon = false;
            Text = "Powiazania Terminów i Dostaw";
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button dodajButton;
        private System.Windows.Forms.TextBox nazwaAllegroTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button zapiszButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn lp;
        private System.Windows.Forms.DataGridViewTextBoxColumn NazwaAllegro;
        private System.Windows.Forms.DataGridViewComboBoxColumn NazwaSGT;
        private System.Windows.Forms.DataGridViewButtonColumn Usun;
    }
}
