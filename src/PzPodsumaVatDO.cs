/*
 * One VAT-rate row of a summary, in which both gross figures are sums derived on read; for
 * example, Netto 100 and Vat 23 give Brutto 123.
 */
using System.Diagnostics;

namespace EksportDokument
{
    public class PzPodsumaVatDO
    {
        public decimal StawkaVat { get; set; }
        public string SymbolVat { get; set; }
        public decimal Netto { get; set; }
        public decimal Vat { get; set; }
        public decimal Brutto => Netto + Vat;

        /// <summary>
        /// Hidden from the debugger, so the advance amounts show only through their properties.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _zaliczkaNetto;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _zaliczkaVat;

        public decimal ZaliczkaNetto
        {
            get => _zaliczkaNetto;
            set => _zaliczkaNetto = value;
        }

        public decimal ZaliczkaVat
        {
            get => _zaliczkaVat;
            set => _zaliczkaVat = value;
        }

        public decimal ZaliczkaBrutto => ZaliczkaNetto + ZaliczkaVat;
    }
}
