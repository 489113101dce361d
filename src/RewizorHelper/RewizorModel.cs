/*
 * Nested classes form a tree of plain property holders for one document. Dokument holds a version,
 * a string-keyed header dictionary, positions, VAT tables, immediate payments and three namespace
 * URIs. Each plural wrapper holds a single child object, not a collection. The outer RewizorModel
 * class has no members of its own and only groups the types.
 */
namespace EksportDokument.RewizorHelper
{
    using System;
    using System.Collections.Generic;

    public class RewizorModel
    {
        public class Dokument
        {
            public string Wersja { get; set; }
            /// <summary>
            /// Header fields are free string pairs: keys are not checked here, and the dictionary
            /// stays null until it is set.
            /// </summary>
            public Dictionary<string, string> Naglowek { get; set; }
            public Pozycje Pozycje { get; set; }
            public TabeleVat TabeleVat { get; set; }

            public PlatnosciNatychmiastowe PlatnosciNatychmiastowe { get; set; }

            public Uri XmlnsXsi { get; set; }

            public Uri XmlnsXsd { get; set; }

            public Uri Xmlns { get; set; }
        }

        public class PlatnosciNatychmiastowe
        {
            public PlatnoscNatychmiastowa PlatnoscNatychmiastowa { get; set; }
        }

        public class PlatnoscNatychmiastowa
        {
            public long FormaPlatnosci { get; set; }

            public long Kwota { get; set; }

            public Guid Waluta { get; set; }

            public string PodmiotCesjiWskazany { get; set; }
        }

        /// <summary>
        /// Holds exactly one Pozycja, so a document built on this type carries one position.
        /// </summary>
        public class Pozycje
        {
            public Pozycja Pozycja { get; set; }
        }

        public class Pozycja
        {
            public Typ Typ { get; set; }

            public Asortyment Asortyment { get; set; }

            public Wartosc Wartosc { get; set; }

            public long GrupyAsortymentuJpk { get; set; }

            public Guid WalutaKosztow { get; set; }

            public long Pozostalo { get; set; }

            public long Magazyn { get; set; }

            public long KosztMagazynowy { get; set; }

            public Guid StawkaVat { get; set; }

            public long Lp { get; set; }

            public long Index { get; set; }

            public long KosztEwidencyjny { get; set; }
        }

        public class Asortyment
        {
            public string Symbol { get; set; }

            public string Nazwa { get; set; }

            public long Typ { get; set; }

            public long Rodzaj { get; set; }

            public string Grupa { get; set; }
        }

        public class Typ
        {
            public bool XsiNil { get; set; }
        }

        /// <summary>
        /// Gross amounts are long and hold whole numbers only, while net and VAT amounts are
        /// strings that keep any assigned text.
        /// </summary>
        public class Wartosc
        {
            public string NettoPoRabacie { get; set; }

            public long BruttoPoRabacie { get; set; }

            public string VatPoRabacie { get; set; }

            public string NettoPrzedRabatem { get; set; }

            public long BruttoPrzedRabatem { get; set; }

            public string VatPrzedRabatem { get; set; }
        }

        /// <summary>
        /// Same single-child shape as Pozycje, giving one TabelaVat per document.
        /// </summary>
        public class TabeleVat
        {
            public TabelaVat TabelaVat { get; set; }
        }

        /// <summary>
        /// Follows Wartosc's typing, with gross values as long and net and VAT values as strings,
        /// in both base and currency variants.
        /// </summary>
        public class TabelaVat
        {
            public long Index { get; set; }

            public Guid StawkaVat { get; set; }

            public string WartoscNetto { get; set; }

            public long WartoscBrutto { get; set; }

            public string WartoscVat { get; set; }

            public string WartoscNettoWWalucie { get; set; }

            public long WartoscBruttoWWalucie { get; set; }

            public string WartoscVatwWalucie { get; set; }

            public Guid Waluta { get; set; }
        }
    }
}
