/*
 * One party's data, held as plain settable strings with no checks, so any field left unset stays
 * null. The tests show writers reading Symbol as the party's identifier, along with Nip, the names
 * and KodSieci1.
 */
namespace EksportDokument
{
    /// <summary>
    /// One party of a document: issuer, buyer or payer.
    /// </summary>
    public class PzKontrahentDO
    {
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string NazwaPelna { get; set; }
        public string NazwaL1 { get; set; }
        public string NazwaL2 { get; set; }
        public string NazwaL3 { get; set; }
        public string Ulica { get; set; }
        public string NumerDomu { get; set; }
        public string NumerLokalu { get; set; }
        public string Adres { get; set; }
        public string Miasto { get; set; }
        public string KodPocztowy { get; set; }
        public string Panstwo { get; set; }
        public string Nip { get; set; }
        public string NumerKonta { get; set; }
        public string Bank { get; set; }
        public string Telefon { get; set; }
        /// <summary>
        /// The receiver's KodSieci1 is written into every colon-separated line (SIEC-O1 in
        /// ZapisTests).
        /// </summary>
        public string KodSieci1 { get; set; }
    }
}
