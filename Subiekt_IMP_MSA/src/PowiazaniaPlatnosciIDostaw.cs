using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using TalneNia;

namespace Subiekt_IMP_MSA
{
    /// <summary>
    /// Powiązanie nazwy dostawy z Allegro z terminem (formą) płatności w Subiekcie GT.
    /// </summary>
    public class PowiazanieMsSGT
    {
        public string DeliveryType { get; set; }
        public int TerminIdSGT { get; set; }
        public string TerminNazwaSGT { get; set; }
    }

    /// <summary>
    /// Lista powiązań dostaw z terminami płatności, zapisywana w pliku XML w danych aplikacji użytkownika.
    /// </summary>
    public static class PowiazaniaPlatnosciIDostaw
    {
        public static string PlikXml = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Subiekt_IMP_MSA", "PowiazaniaPlatnosciIDostaw.xml");

        /// <summary>
        /// Formy płatności z bazy podmiotu (tylko te z własnym ID - stałe formy SGT mają ID 0); pobierane przy każdym odczycie.
        /// </summary>
        public static List<FormaPlatnosci> FormyPlatnosciSGT => UstawieniaGlobalne.SgtHelper.FormyPlatnosci().Where(f => f.ID > 0).ToList();

        public static List<PowiazanieMsSGT> ListaPowiazan = new List<PowiazanieMsSGT>();

        public static bool CzyXmlPowiazanIstnieje() => File.Exists(PlikXml);

        public static void DeserializujPowiazaniaXML()
        {
            using (var plik = File.OpenRead(PlikXml))
                ListaPowiazan = (List<PowiazanieMsSGT>)new XmlSerializer(typeof(List<PowiazanieMsSGT>)).Deserialize(plik);
        }

        public static void SerializujPowiazaniaXML()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(PlikXml));
            using (var plik = File.Create(PlikXml))
                new XmlSerializer(typeof(List<PowiazanieMsSGT>)).Serialize(plik, ListaPowiazan);
        }
    }
}
