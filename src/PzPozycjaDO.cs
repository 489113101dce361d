/*
 * Line item of a document in which only WartoscBrutto is computed, as WartoscNetto plus
 * WartoscVat; for example, 10.00 and 2.30 give 12.30.
 */
namespace EksportDokument
{
    public class PzPozycjaDO
    {
        public string Ean { get; set; }
        public string Symbol { get; set; }
        public string Nazwa { get; set; }
        public string Jm { get; set; }
        public decimal IleWOpakowaniu { get; set; }
        public string Sww { get; set; }
        public decimal Ilosc { get; set; }
        public decimal IloscZamawiana { get; set; }
        public decimal Cena { get; set; }
        public decimal CenaSp { get; set; }
        public string VatSymbol { get; set; }
        public decimal Vat { get; set; }
        /// <summary>
        /// Nothing here ties the line values to Cena times Ilosc, so callers set each amount
        /// themselves.
        /// </summary>
        public decimal WartoscNetto { get; set; }
        public decimal WartoscVat { get; set; }
        public decimal WartoscBrutto => WartoscNetto + WartoscVat;
        public string Grupa { get; set; }
        public string Opis { get; set; }
    }
}
