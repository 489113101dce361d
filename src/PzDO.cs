/*
 * PzDO carries one document for export: configuration, header, issuer, recipient, payer, delivery
 * address, items and cash operations, plus Optima database, module and register names with preset
 * defaults. Zapisz hands the object to EksportHelper.ZapiszDoPliku and returns the path as that
 * helper leaves it. PzConfigDO holds export switches and can nest a PZConfigSymfoniaModel with two
 * text settings.
 */
using System.Collections.Generic;

namespace EksportDokument
{
    public class PzDO
    {      
        public PzConfigDO Config { get; set; }
        public PzNaglowekDO Naglowek { get; set; }
        public PzKontrahentDO Wystawca { get; set; }
        public PzKontrahentDO Odbiorca { get; set; }
        public PzKontrahentDO Platnik { get; set; }
        public PzAdresDO AdresDostawy { get; set; }
        public PzPozycjaDO[] Pozycje { get; set; }
        public IEnumerable<PzKasaModel> OperacjeKasowe { get; set; }

        public string OptimaBazaZr { get; set; } = "Ksieg";
        public string OptimaBazaDoc { get; set; } = "Ksieg";
        public string OptimaModul { get; set; } = "";
        public string OptimaRejestrSprzedaz { get; set; } = "SPRZEDAŻ";
        public string OptimaRejestrZakup { get; set; } = "ZAKUP";

        /// <summary>
        /// Zapisuje PZ we wskazany wyżej format
        /// </summary>
        /// <param name="typ">Typ PZ</param>
        /// <returns></returns>
        public string Zapisz( string sciezka, TypyPZ typ)
        {
            // The path is passed by ref, so ZapiszDoPliku may replace it; the returned value is
            // the one after that call, which need not be the one passed in.
            EksportHelper.ZapiszDoPliku(typ,  ref sciezka, this);
            return sciezka;
        }
    }

    public class PzConfigDO
    {
        public bool TylkoPodsumaVat { get; set; }
        public bool DolaczZaplaty { get; set; } = false;
        public PZConfigSymfoniaModel Symfonia { get; set; }
        public string KolumnaDatyDostawy { get; set; }
        public PZConfigNumerDokumentuE NumerDokumentu { get; set; }
    }

    public class PZConfigSymfoniaModel
    {
        public string NazwaTowaru { get; set; }
        public string OpisDokumentu { get; set; }
        
    }
}
