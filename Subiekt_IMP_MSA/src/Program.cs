/*
 * Starts the application: a modal dialog first collects a demo flag and a tax number, then both go
 * to the Wizard form, which runs as the main window unless it reports an error.
 */
using System;
using System.Windows.Forms;

namespace Subiekt_IMP_MSA
{
    static class Program
    {
        /// <summary>
        /// Główny punkt wejścia dla programu.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            bool czy_demo = false;
            string nip = null;

            using (Form1 f_getData = new Form1())
            {
                // Any result other than OK ends the program before the wizard is built.
                DialogResult result = f_getData.ShowDialog();
                if (result != DialogResult.OK)
                {
                    // user cancelled
                    nip = "demo";
                    return;
                }
                else
                {
                    czy_demo = f_getData.demo;
                    nip = f_getData.nip;
                }
            }

            Wizard Wizard = new Wizard(czy_demo, nip);

            if (Wizard.bladSubiekta == false)
            {
                Application.Run(Wizard);
            }
        }
    }
}
