/*
 * Payment data for one document, grouping payer, cash, bank and header objects.
 * PzKasaModel.UstawTypBribera picks the cash document type from a payment form code and an amount.
 */
using System;

namespace EksportDokument
{
    public class PzZaplataModel
    {
        public PzKontrahentDO Platnik { get; set; }
        public PzKasaModel Kasa { get; set; }
        public PzBank Bank { get; set; }
        public int? IdDokumentu { get; set; }
        public PzNaglowekDO Naglowek { get; set; }
    }

    public class PzKasaModel
    {
        public string Id { get; set; }
        public TypDokKasE Typ { get; set; }
        public int Status { get; set; }
        public string Dokument { get; set; }
        public string Tytul { get; set; }
        public decimal Kwota { get; set; }
        public string Waluta { get; set; }
        public DateTime Data { get; set; }
        public string Wystawil { get; set; }
        public string Odebral { get; set; }

        /// <summary>
        /// Matching is case-sensitive, and the guarded "a" case must stay before the plain "a"
        /// case. So ("a", 50) gives BP, while ("a", 0) or ("a", -50) gives BW, and null or unknown
        /// codes fall through to KP.
        /// </summary>
        public static TypDokKasE UstawTypBribera(string formapl, decimal kwota)
        {
            switch (formapl)
            {
                case "p":
                    return TypDokKasE.KP;
                case "a" when kwota > 0:
                    return TypDokKasE.BP;
                case "a":
                    return TypDokKasE.BW;
                case "r":
                    return TypDokKasE.KW;
                default: return TypDokKasE.KP;
            }
        }

    }

    public class PzBank
    {
        public string NrKonta { get; set; }

        public string Nazwa { get; set; }
    }
}
