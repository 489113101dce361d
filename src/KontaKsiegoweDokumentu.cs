/*
 * Struct pairing account strings with decimal totals; copies share the SymbolFaktury array
 * reference.
 */
namespace EksportDokument
{
    public struct KontaKsiegoweDokumentu
    {
        public string[] SymbolFaktury;

        public string Brutto;
        public string Netto;
        public string Vat;
        public decimal WartoscBrutto;
        public decimal WartoscNetto;
        public decimal WartoscVat;
    }
}
