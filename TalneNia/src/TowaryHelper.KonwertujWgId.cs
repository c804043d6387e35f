/*
 * Loads a product by id through TwManager and converts it with the other Konwertuj overload. It
 * returns null on failure, reporting the error through Worker. Closing the loaded object is
 * attempted in every case.
 */
using InsERT;
using LinkerObjects;
using System;

namespace TalneNia
{
    public partial class TowaryHelper
    {
        public LinkerProductBase Konwertuj(int idTw, bool pobierzZdjecia = true)
        {
            Towar tw = null;
            LinkerProductBase lprod = null;
            try
            {
                tw = TwManager.Wczytaj(idTw);
                lprod = Konwertuj(tw, pobierzZdjecia);
            }
            catch (Exception e)
            {
                // Without a Worker the error is not reported anywhere, and null is returned.
                if (Worker != null)
                {
                    Worker.ReportProgress(-1, new WiadomoscLoga(("Błąd podczas wczytywania towaru z Subiekta o ID=" + idTw + ": " + e.Message), ERodzajInfo.Blad));
                }

            }
            finally
            {
                // If Wczytaj threw, tw is null and Zamknij fails. The empty catch swallows that.
                try
                {
                    tw.Zamknij();
                }
                catch { }
                tw = null;
            }
            return lprod;
        }
    }
}
