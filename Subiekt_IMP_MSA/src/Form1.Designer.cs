namespace Subiekt_IMP_MSA
{
    partial class Form1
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
            label1 = new System.Windows.Forms.Label();
            nipTextBox = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            kluczTextBox = new System.Windows.Forms.TextBox();
            okButton = new System.Windows.Forms.Button();
            demoButton = new System.Windows.Forms.Button();
            anulujButton = new System.Windows.Forms.Button();
            kupLinkLabel = new System.Windows.Forms.LinkLabel();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 15);
            label1.Name = "label1";
            label1.Text = "NIP podmiotu:";
            // 
            // nipTextBox
            // 
            nipTextBox.Location = new System.Drawing.Point(120, 12);
            nipTextBox.Name = "nipTextBox";
            nipTextBox.Size = new System.Drawing.Size(250, 20);
            nipTextBox.TabIndex = 0;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(12, 44);
            label2.Name = "label2";
            label2.Text = "Klucz licencji:";
            // 
            // kluczTextBox
            // 
            kluczTextBox.Location = new System.Drawing.Point(120, 41);
            kluczTextBox.Name = "kluczTextBox";
            kluczTextBox.Size = new System.Drawing.Size(250, 20);
            kluczTextBox.TabIndex = 1;
            // 
            // okButton
            // 
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Location = new System.Drawing.Point(120, 75);
            okButton.Name = "okButton";
            okButton.Size = new System.Drawing.Size(80, 28);
            okButton.TabIndex = 2;
            okButton.Text = "OK";
            okButton.Click += okButton_Click;
            // 
            // demoButton
            // 
            demoButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            demoButton.Location = new System.Drawing.Point(205, 75);
            demoButton.Name = "demoButton";
            demoButton.Size = new System.Drawing.Size(80, 28);
            demoButton.TabIndex = 3;
            demoButton.Text = "Demo";
            demoButton.Click += demoButton_Click;
            // 
            // anulujButton
            // 
            anulujButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            anulujButton.Location = new System.Drawing.Point(290, 75);
            anulujButton.Name = "anulujButton";
            anulujButton.Size = new System.Drawing.Size(80, 28);
            anulujButton.TabIndex = 4;
            anulujButton.Text = "Anuluj";
            // 
            // kupLinkLabel
            // 
            kupLinkLabel.AutoSize = true;
            kupLinkLabel.Location = new System.Drawing.Point(12, 112);
            kupLinkLabel.Name = "kupLinkLabel";
            kupLinkLabel.TabIndex = 5;
            kupLinkLabel.Text = "Nie masz licencji? Kup ją tutaj.";
            kupLinkLabel.LinkClicked += kupLinkLabel_LinkClicked;
            // 
            // Form1
            // 
            AcceptButton = okButton;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = anulujButton;
            ClientSize = new System.Drawing.Size(384, 136);
            Controls.Add(label1);
            Controls.Add(nipTextBox);
            Controls.Add(label2);
            Controls.Add(kluczTextBox);
            Controls.Add(okButton);
            Controls.Add(demoButton);
            Controls.Add(anulujButton);
            Controls.Add(kupLinkLabel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form1";
            ShowIcon = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Import Zamówień z MS Allegro - uruchomienie";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox nipTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox kluczTextBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button demoButton;
        private System.Windows.Forms.Button anulujButton;
        private System.Windows.Forms.LinkLabel kupLinkLabel;
    }
}
