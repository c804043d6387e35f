using System.Collections.Generic;

namespace TalneNia.EnumsDlaComboBox
{
    /// <summary>
    /// A fixed set of instances used as an enum that can be shown in a combo box, because ToString
    /// returns the display name.
    /// </summary>
    public sealed class TypyDokumentow
    {
        public TypyDokumentow Typ { get; set; }
        public string Nazwa { get; set; }
        public int Typ_GT { get; set; }

        public TypyDokumentow() { }

        /// <summary>
        /// The two automatic entries use negative Typ_GT values (-10, -20), so they never match a
        /// real document type code.
        /// </summary>
        public static readonly TypyDokumentow AutoFsPai = new TypyDokumentow(AutoFsPai, "Automatyczny (FS, PAi)", -10);
        public static readonly TypyDokumentow AutoFsPa = new TypyDokumentow(AutoFsPa, "Automatyczny (FS, PA)", -20);

        /// <summary>
        /// Typ_GT is not unique. PA and PAi share 21, and WZ and WZv share 11, so a Typ_GT value
        /// alone cannot tell those pairs apart.
        /// </summary>
        public static readonly TypyDokumentow FS = new TypyDokumentow(FS, "(FS) Faktura VAT Sprzedaży", 2);
        public static readonly TypyDokumentow PA = new TypyDokumentow(PA, "(PA) Paragon", 21);
        public static readonly TypyDokumentow PAi = new TypyDokumentow(PAi, "(PAi) Paragon imienny", 21);
        public static readonly TypyDokumentow ZK = new TypyDokumentow(ZK, "(ZK) Zamówienie od klienta", 16);
        public static readonly TypyDokumentow WZ = new TypyDokumentow(WZ, "(WZ) Wydanie zewnętrzne", 11);
        public static readonly TypyDokumentow WZv = new TypyDokumentow(WZv, "(WZv) Wydanie zewnętrzne z VAT", 11);

        /// <summary>
        /// The constructor is private, so the static fields below are the only instances apart from
        /// ones made with the public parameterless constructor. Each field passes itself while it is
        /// still null, so Typ then points at the instance being made.
        /// </summary>
        private TypyDokumentow(TypyDokumentow typ, string nazwa, int typGT)
        {
            this.Typ = typ ?? this;
            this.Nazwa = nazwa;
            this.Typ_GT = typGT;
        }

        public override string ToString()
        {
            return Nazwa;
        }

        /// <summary>
        /// The list order is the order shown in the combo box. A new static instance is left out of
        /// the list until it is added here.
        /// </summary>
        public static List<TypyDokumentow> Wszystkie()
        {
            return new List<TypyDokumentow>()
            {
                TypyDokumentow.AutoFsPai, TypyDokumentow.AutoFsPa,
                TypyDokumentow.ZK,        TypyDokumentow.FS,       
                TypyDokumentow.PA,        TypyDokumentow.PAi,      
                TypyDokumentow.WZ,        TypyDokumentow.WZv       
            };
        }
    }
}
