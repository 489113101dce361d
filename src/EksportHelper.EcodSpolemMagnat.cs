/*
 * Writes purchase documents (PzDO) to files in five layouts: three XML documents (order, order
 * response, inventory report) and two delimited text files, one colon-separated in code page 1250
 * and one pipe-separated in code page 852. Each writer swaps the extension of the path passed by
 * ref, so the caller gets back the name of the file actually written, and opens that file for
 * overwriting. przeliczObroty prepares a document before export: it strips marker characters from
 * names, fills Vat from VatSymbol through obliczWartoscVat, and can turn packs into single units,
 * adding extra lines so totals still match. None of the methods keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace EksportDokument
{
    public partial class EksportHelper
    {
        /// <summary>
        /// Writes each document as an order: a header with number, dates and payment description,
        /// four party blocks whose identifiers come from Symbol, one Line per item numbered from 1,
        /// and a summary. Returns true on every path that does not throw.
        /// </summary>
        private static bool PZComarchEcodZamowienie(ref string plik, params PzDO[] pzty)
        {
            plik = Path.ChangeExtension(plik, "xml");

            // UTF-8 without a byte order mark. CheckCharacters makes the writer throw when a value
            // holds characters that XML does not allow.
            using (XmlWriter xml = XmlWriter.Create(plik,new XmlWriterSettings { Encoding = new UTF8Encoding(false), CheckCharacters = true }))
            {
                // The file has already been created by XmlWriter.Create at this point, so with no
                // documents an empty file is left behind and true is returned.
                if (pzty.Length == 0) return true;
                xml.WriteStartDocument();
                foreach (var dokument in pzty)
                {
                    #region PZ - Nagłówek
                    xml.WriteStartElement("Document-Order");
                    xml.WriteStartElement("Order-Header");
                    xml.WriteStartElement("OrderNumber");
                    xml.WriteString(dokument.Naglowek.Numer);
                    xml.WriteEndElement();
                    xml.WriteStartElement("OrderDate");
                    xml.WriteValue(dokument.Naglowek.DataWystawienia.ToString(@"yyyy-MM-dd"));
                    xml.WriteEndElement();
                    xml.WriteStartElement("ExpectedDeliveryDate");
                    // string.Format turns a null DataDostawy into an empty string, so a missing
                    // delivery date gives an empty element rather than an exception.
                    xml.WriteValue(string.Format("{0:yyyy-MM-dd}", dokument.Naglowek.DataDostawy));
                    xml.WriteEndElement();
                    xml.WriteStartElement("ExpectedDeliveryTime");
                    // ToShortTimeString follows the current culture, so the time text depends on
                    // the machine's culture settings.
                    xml.WriteValue(dokument.Naglowek.DataDostawy?.ToShortTimeString());
                    xml.WriteEndElement();
                    xml.WriteStartElement("PromotionReference");
                    xml.WriteString(@"");
                    xml.WriteEndElement();
                    xml.WriteStartElement("DocumentFunctionCode");
                    xml.WriteString(@"O"); //O = Oryginał
                    xml.WriteEndElement();
                    xml.WriteStartElement("Remarks");
                    xml.WriteString(@""); //pole uwag, dopuszczalne nie atapcja
                    xml.WriteEndElement();
                    xml.WriteStartElement("Payment");
                    xml.WriteStartElement("PaymentTerms");
                    xml.WriteStartElement("PaymentDescription");
                    xml.WriteString(dokument.Naglowek.FormaPlatnosci);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    #endregion

                    #region PZ - Kontrahenci
                    xml.WriteStartElement("Order-Parties");
                    xml.WriteStartElement("Buyer");
                    xml.WriteStartElement("ILN");
                    // With a missing party, ?. yields null, and WriteString with null writes the
                    // element with no content.
                    xml.WriteString(dokument.Platnik?.Symbol);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteStartElement("Seller");
                    xml.WriteStartElement("ILN");
                    xml.WriteString(dokument.Wystawca?.Symbol);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteStartElement("DeliveryPoint");
                    xml.WriteStartElement("ILN");
                    xml.WriteString(dokument.Odbiorca?.Symbol);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteStartElement("ShipFrom");
                    xml.WriteStartElement("ILN");
                    xml.WriteString(dokument.Wystawca?.Symbol);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    #endregion

                    #region PZ - Pozycje
                    // counter is incremented before each write, so line numbers start at 1. After
                    // the loop it equals the number of items and is reused for TotalLines.
                    var counter = 0;
                    xml.WriteStartElement("Order-Lines");
                    foreach (var item in dokument.Pozycje)
                    {
                        xml.WriteStartElement("Line");
                        xml.WriteStartElement("Line-Item");

                        xml.WriteStartElement("LineNumber");
                        xml.WriteValue(++counter);
                        xml.WriteEndElement();

                        xml.WriteStartElement("EAN");
                        xml.WriteString(item.Ean);
                        xml.WriteEndElement();

                        xml.WriteStartElement("SupplierItemCode");
                        xml.WriteString("");
                        xml.WriteEndElement();

                        xml.WriteStartElement("ItemDescription");
                        xml.WriteCData(item.Nazwa);
                        xml.WriteEndElement();

                        // Item type, pack size and unit are fixed for every line whatever the item
                        // data. The order response writer takes the unit from Jm instead.
                        xml.WriteStartElement("ItemType"); //CU-szt./ CA-zbiorcze/ BX-wewnetrze/ CS-(CU = Sztuki, CA = Zbiorcze, CS = Wlasnosc)
                        xml.WriteString("CU");
                        xml.WriteEndElement();

                        xml.WriteStartElement("OrderedQuantity"); //zamawiana ilość
                        xml.WriteValue(item.Ilosc);
                        xml.WriteEndElement();

                        xml.WriteStartElement("OrderedUnitPacksize");
                        xml.WriteValue(1);
                        xml.WriteEndElement();

                        xml.WriteStartElement("UnitOfMeasure"); // CS-Packs    PCE - Jednostki  
                        xml.WriteString("CS");
                        xml.WriteEndElement();

                        xml.WriteStartElement("PromotionReference");
                        xml.WriteString("");
                        xml.WriteEndElement();

                        xml.WriteEndElement();
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                    #endregion

                    #region PZ - Podsumowanie
                    xml.WriteStartElement("Order-Summary");
                    xml.WriteStartElement("TotalLines");
                    xml.WriteValue(counter);
                    xml.WriteEndElement();
                    xml.WriteStartElement("TotalOrderedAmount");
                    // Sums quantities, not values. For example, lines with Ilosc 2 and 3.5 give
                    // 5.5.
                    xml.WriteValue(dokument.Pozycje.Sum(s => s.Ilosc));
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    #endregion

                    // Closes the Document-Order element opened at the start of this iteration.
                    xml.WriteEndElement();
                }
            }
            return true;
        }

        /// <summary>
        /// Writes each document as an order response. The document number fills both
        /// OrderResponseNumber and OrderNumber, and each line carries both the ordered quantity and
        /// the quantity to be delivered. Returns true on every path that does not throw.
        /// </summary>
        private static bool ComarchEcodPotwierdzenieZamowienia(ref string plik, params PzDO[] pzty)
        {
            plik = Path.ChangeExtension(plik, "xml");

            using (XmlWriter xml = XmlWriter.Create(plik, new XmlWriterSettings {Encoding = new UTF8Encoding(false), CheckCharacters = true}))
            {
                if (pzty.Length == 0) return true;
                xml.WriteStartDocument();
                foreach (var dokument in pzty)
                {
                    #region PZ - Nagłówek
                    xml.WriteStartElement("Document-OrderResponse");
                    xml.WriteStartElement("OrderResponse-Header");
                    xml.WriteStartElement("OrderResponseType");
                    xml.WriteString(@"231"); //231 = odpowiedź na zamówienie
                    xml.WriteEndElement();
                    xml.WriteStartElement("OrderResponseNumber");
                    xml.WriteString(dokument.Naglowek.Numer);
                    xml.WriteEndElement();
                    xml.WriteStartElement("OrderNumber");
                    xml.WriteString(dokument.Naglowek.Numer);
                    xml.WriteEndElement();
                    xml.WriteStartElement("OrderDate");
                    // WriteValue with a DateTime writes the XML Schema dateTime form, including
                    // the time part. The other writers format this date as yyyy-MM-dd only.
                    xml.WriteValue(dokument.Naglowek.DataWystawienia);
                    xml.WriteEndElement();
                    xml.WriteStartElement("DocumentFunctionCode");
                    xml.WriteString(@"O");
                    xml.WriteEndElement();
                    xml.WriteStartElement("Remarks"); //pole uwag, dopuszczalne nie atapcja
                    xml.WriteString(@"");
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    #endregion

                    #region PZ - Kontrahenci 
                    xml.WriteStartElement("OrderResponse-Parties");
                    xml.WriteStartElement("Buyer");
                    xml.WriteStartElement("ILN");
                    // Party symbols are read without ?., so Platnik, Wystawca and Odbiorca must
                    // all be non-null here, or a NullReferenceException ends the export partway
                    // through the file.
                    xml.WriteString(dokument.Platnik.Symbol);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteStartElement("Seller");
                    xml.WriteStartElement("ILN");
                    xml.WriteString(dokument.Wystawca.Symbol);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteStartElement("DeliveryPoint");
                    xml.WriteStartElement("ILN");
                    xml.WriteString(dokument.Odbiorca.Symbol);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteStartElement("ShipFrom");
                    xml.WriteStartElement("ILN");
                    xml.WriteString(dokument.Wystawca.Symbol);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    #endregion

                    #region PZ - Pozycje 
                    var counter = 0;
                    xml.WriteStartElement("OrderResponse-Lines");
                    foreach (var item in dokument.Pozycje)
                    {
                        xml.WriteStartElement("Line");
                        xml.WriteStartElement("Line-Item");

                        xml.WriteStartElement("LineNumber");
                        xml.WriteValue(++counter);
                        xml.WriteEndElement();

                        xml.WriteStartElement("EAN");
                        xml.WriteString(item.Ean);
                        xml.WriteEndElement();

                        xml.WriteStartElement("BuyerItemCode");
                        xml.WriteString(item.Symbol);
                        xml.WriteEndElement();

                        xml.WriteStartElement("SupplierItemCode");
                        xml.WriteString("");
                        xml.WriteEndElement();

                        xml.WriteStartElement("ItemDescription");
                        xml.WriteCData(item.Nazwa);
                        xml.WriteEndElement();

                        xml.WriteStartElement("ItemType"); //CU-szt./ CA-zbiorcze/ BX-wewnetrze
                        xml.WriteString("CU");
                        xml.WriteEndElement();

                        xml.WriteStartElement("OrderedQuantity"); //zamawiana ilość
                        // IloscZamawiana is the ordered amount and Ilosc the amount to be
                        // delivered. The summary below totals only the ordered amount.
                        xml.WriteValue(item.IloscZamawiana);
                        xml.WriteEndElement();

                        xml.WriteStartElement("QuantityToBeDelivered");
                        xml.WriteValue(item.Ilosc);
                        xml.WriteEndElement();

                        xml.WriteStartElement("OrderedUnitPacksize");
                        xml.WriteValue(1);
                        xml.WriteEndElement();

                        xml.WriteStartElement("UnitOfMeasure");
                        xml.WriteString(item.Jm);
                        xml.WriteEndElement();

                        xml.WriteStartElement("OrderedUnitNetPrice");
                        xml.WriteValue(item.Cena);
                        xml.WriteEndElement();

                        xml.WriteStartElement("PromotionReference");
                        xml.WriteString("");
                        xml.WriteEndElement();

                        xml.WriteEndElement();
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                    #endregion

                    #region PZ - Podsumowanie 
                    xml.WriteStartElement("Order-Summary");
                    xml.WriteStartElement("TotalLines");
                    xml.WriteValue(counter);
                    xml.WriteEndElement();
                    xml.WriteStartElement("TotalOrderedAmount");
                    // Totals IloscZamawiana, so a partly confirmed order still reports the full
                    // ordered quantity here.
                    xml.WriteValue(dokument.Pozycje.Sum(s => s.IloscZamawiana));
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    #endregion

                    xml.WriteEndElement();
                }
            }
            return true;
        }

        /// <summary>
        /// Writes each document as an inventory report: a header whose creation date and time come
        /// from DataDostawy, only Buyer and Seller parties, and lines giving EAN, name and Ilosc as
        /// QuantityOnHand. Unlike the two other XML writers, it writes no summary block.
        /// </summary>
        private static bool ComarchEcodInventoryReport(ref string plik, params PzDO[] pzty)
        {
            plik = Path.ChangeExtension(plik, "xml");
            using (XmlWriter xml = XmlWriter.Create(plik, new XmlWriterSettings { Encoding = new UTF8Encoding(false), CheckCharacters = true }))
            {
                if (pzty.Length == 0) return true;
                xml.WriteStartDocument();
                foreach (var dokument in pzty)
                {
                    #region PZ - Nagłówek
                    xml.WriteStartElement("Document-InventoryReport");
                    xml.WriteStartElement("InventoryReport-Header");
                    xml.WriteStartElement("InventoryReportNumber");
                    xml.WriteString(dokument.Naglowek.Numer);
                    xml.WriteEndElement();
                    xml.WriteStartElement("InventoryReportDate");
                    // The issue date appears in two forms: the date as yyyy-MM-dd and the time in
                    // the culture-dependent short time format. DataWystawienia is read without ?.,
                    // unlike DataDostawy below.
                    xml.WriteValue(dokument.Naglowek.DataWystawienia.ToString(@"yyyy-MM-dd"));
                    xml.WriteEndElement();
                    xml.WriteStartElement("InventoryReportTime");
                    xml.WriteValue(dokument.Naglowek.DataWystawienia.ToShortTimeString());
                    xml.WriteEndElement();
                    xml.WriteStartElement("InventoryCreationDate");
                    xml.WriteValue(string.Format("{0:yyyy-MM-dd}", dokument.Naglowek.DataDostawy));
                    xml.WriteEndElement();
                    xml.WriteStartElement("InventoryCreationTime");
                    // WriteString accepts null and then writes an empty element, so a missing
                    // DataDostawy leaves InventoryCreationTime empty.
                    xml.WriteString(dokument.Naglowek.DataDostawy?.ToShortTimeString());
                    xml.WriteEndElement();
                    xml.WriteStartElement("DocumentFunctionCode");
                    xml.WriteString(@"O"); //O = Oryginał
                    xml.WriteEndElement();
                    xml.WriteStartElement("Remarks");
                    xml.WriteString(@""); //pole uwag, dopuszczalne nie atapcja
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    #endregion

                    #region PZ - Kontrahenci
                    xml.WriteStartElement("InventoryReport-Parties");
                    xml.WriteStartElement("Buyer");
                    xml.WriteStartElement("ILN");
                    xml.WriteString(dokument.Platnik?.Symbol);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteStartElement("Seller");
                    xml.WriteStartElement("ILN");
                    xml.WriteString(dokument.Wystawca?.Symbol);
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                    #endregion

                    #region PZ - Pozycje
                    var counter = 0;
                    xml.WriteStartElement("InventoryReport-Lines");
                    foreach (var item in dokument.Pozycje)
                    {
                        xml.WriteStartElement("Line");
                        xml.WriteStartElement("Line-Item");

                        xml.WriteStartElement("LineNumber");
                        xml.WriteValue(++counter);
                        xml.WriteEndElement();

                        xml.WriteStartElement("EAN");
                        xml.WriteString(item.Ean);
                        xml.WriteEndElement();

                        xml.WriteStartElement("ItemDescription");
                        xml.WriteCData(item.Nazwa);
                        xml.WriteEndElement();

                        xml.WriteStartElement("QuantityOnHand");
                        xml.WriteValue(item.Ilosc);
                        xml.WriteEndElement();

                        xml.WriteEndElement();
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                    #endregion
                    
                    xml.WriteEndElement();
                }
            }
            return true;
        }

        /// <summary>
        /// Writes one colon-separated line per item, with no header line. Document-level values
        /// such as the issuer, number and recipient network code are repeated on every line of that
        /// document.
        /// </summary>
        private static void PZSpolem(ref string plik, params PzDO[] pzty)
        {
            plik = Path.ChangeExtension(plik, "txt");
            // Polish culture with a dot as decimal separator and no grouping. With these changes,
            // 1234.5 under N2 becomes "1234.50", where the unchanged culture would group the
            // thousands and use a comma.
            var ci = new CultureInfo("PL-pl");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            using (var sw = new StreamWriter(plik, false, Encoding.GetEncoding(1250)))
            {
                foreach (var pz in pzty)
                {
                    foreach (var pozycja in pz.Pozycje)
                    {
                        string nrRumuSped;
                        // WZ and any type without its own case give "F". Only DS gives "D".
                        switch (pz.Naglowek.TypDokumentu)
                        {
                            case TypDokumentu.WZ: nrRumuSped = "F"; break;
                            case TypDokumentu.DS: nrRumuSped = "D"; break;
                            default: nrRumuSped = "F"; break;
                        }
                        // Field order: issuer symbol, sale date as yyyyMMdd, EAN, Sww, name,
                        // constant T, net price with 2 decimals, CenaSp, unit, quantity with 3
                        // decimals (2 becomes "2.000"), VAT rate with no decimals (23 becomes
                        // "23"), document number, "+", type letter, recipient KodSieci1, and the
                        // constant 3. Wystawca and Odbiorca must be non-null.
                        sw.WriteLine(string.Format(ci, "{0}:{1:yyyyMMdd}:{2}:{3}:{4}:{5}:{6:N2}:{7}:{8}:{9:N3}:{10:N0}:{11}:{12}:{13}:{14}:{15}",
                                                    pz.Wystawca.Symbol,
                                                    pz.Naglowek.DataSprzedazy,
                                                    pozycja.Ean,
                                                    pozycja.Sww,
                                                    pozycja.Nazwa,
                                                    "T",
                                                    pozycja.Cena,
                                                    pozycja.CenaSp,
                                                    pozycja.Jm,
                                                    pozycja.Ilosc,
                                                    pozycja.Vat,
                                                    pz.Naglowek.Numer,
                                                    "+",
                                                    nrRumuSped,
                                                    pz.Odbiorca.KodSieci1,
                                                    3));
                    }
                }
            }
        }

        /// <summary>
        /// Writes each document as a block of pipe-separated lines in code page 852, in this order:
        /// an "@" header, a "$" issuer line, one "%TOW" line per item, and a closing "%ODB%"
        /// recipient line.
        /// </summary>
        private static void PZMagnat(ref string plik, params PzDO[] pzty)
        {
            plik = Path.ChangeExtension(plik, "txt");
            var ci = new CultureInfo("PL-pl");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            using (var sw = new StreamWriter(plik, false, Encoding.GetEncoding(852)))
            {
                foreach (var pz in pzty)
                {
                    var naglowek = pz.Naglowek;
                    // The date parts are integers, so D4 and D2 zero-pad them; month 3 becomes
                    // "03". WartoscBrutto uses the general format with the dot separator, so
                    // 1234.5 prints as "1234.5".
                    sw.WriteLine(string.Format(ci, "@|{0}|{1}|{2:D4}|{3:D2}|{4:D2}|{5:D4}|{6:D2}|{7:D2}|{8}|",
                        naglowek.Numer,
                        17, //liczba z tablicy 17-PZ, 22 -PZ faktura, 10 - FV, 3 - KS
                        naglowek.DataWystawienia.Year,
                        naglowek.DataWystawienia.Month,
                        naglowek.DataWystawienia.Day,
                        naglowek.TerminZaplaty.Year,
                        naglowek.TerminZaplaty.Month,
                        naglowek.TerminZaplaty.Day,
                        naglowek.WartoscBrutto));

                    var wystawca = pz.Wystawca;
                    // The issuer's Nip is written twice, and empty strings hold the unused
                    // positions. All 13 fields are followed by a pipe.
                    sw.WriteLine(string.Format(ci, "$|{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}|{11}|{12}|",
                        wystawca.Symbol,
                        wystawca.NazwaPelna,
                        wystawca.Miasto,
                        wystawca.Ulica,
                        wystawca.KodPocztowy,
                        wystawca.Nip,
                        wystawca.Telefon,
                        "",
                        wystawca.Bank,
                        wystawca.NumerKonta,
                        "",
                        wystawca.Nip,
                        ""));

                    foreach (var pozycja in pz.Pozycje)
                    {
                        // The EAN follows "% " inside the same field as the TOW marker. The name
                        // is written twice, and single spaces fill unused positions. Quantity and
                        // price use the general format with a dot.
                        sw.WriteLine(string.Format(ci, "%TOW|% {0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}|{10}|{11}|{12}|",
                            pozycja.Ean,
                            pozycja.Nazwa,
                            pozycja.Ilosc,
                            " ",
                            pozycja.Nazwa,
                            pozycja.Cena,
                            " ",
                            " ",
                            " ",
                            pozycja.VatSymbol,
                            pozycja.Jm,
                            "0", //upust
                            pozycja.Sww));
                    }

                    var odbiorca = pz.Odbiorca;
                    // After the six recipient fields, every remaining position holds a single
                    // space.
                    sw.WriteLine(string.Format(ci, "%ODB%|{0}|{1}|{2}|{3}|{4}|{5}| | | | | | | | | |",
                        odbiorca.Symbol,
                        odbiorca.NazwaPelna,
                        odbiorca.Miasto,
                        odbiorca.Ulica,
                        odbiorca.KodPocztowy,
                        odbiorca.Nip));
                }
            }
        }

        /// <summary>
        /// Normalises the item lines of one document in place and then replaces pz.Pozycje with a
        /// sorted array that may hold extra lines. czyDzielicOpakowania turns pack quantities into
        /// pieces. czyRozbijacCene also keeps prices to whole cents by splitting a line across two
        /// prices.
        /// </summary>
        private static void przeliczObroty(PzDO pz, bool czyDzielicOpakowania, bool czyRozbijacCene)
        {
            // Collects the extra lines created by price splitting. They are merged with the
            // original lines after the loop, so the collection being iterated is not changed
            // during the loop.
            var doRozdzielenia = new List<PzPozycjaDO>();
            foreach (var pozycja in pz.Pozycje)
            {
                // The pattern removes only a leading run of the marker characters *, $ and -.
                // Characters later in the name are kept.
                var regex = new Regex(@"^[\*\$\-]*");
                pozycja.Nazwa = regex.Replace(pozycja.Nazwa, "");
                if (pozycja.VatSymbol != null)
                {
                    // Vat is replaced by the rate for the symbol, valid on the issue date. Lines
                    // without a VatSymbol keep their existing Vat.
                    pozycja.Vat = obliczWartoscVat(pozycja.VatSymbol, pz.Naglowek.DataWystawienia);
                }
                
                // Only lines whose pack size differs from 1 are converted, and only when
                // conversion is requested.
                if (czyDzielicOpakowania && pozycja.IleWOpakowaniu != 1M)
                {
                    if (czyRozbijacCene)
                    {
                        var ilosc = pozycja.Ilosc;
                        var cena = pozycja.Cena;
                        // The unit price is rounded down to whole cents. For example, price 10.00
                        // per pack of 3 gives floor(1000 / 3) / 100 = 3.33.
                        var nowaCena = Math.Floor(cena * 100 / pozycja.IleWOpakowaniu) / 100;
                        var wartoscVat = pozycja.WartoscVat;
                        // nowaIle is how many pieces per pack are sold at nowaCena so that the
                        // remaining pieces, at one cent more, restore the pack price. Example: 100
                        // * 3.33 * 3 + 3 - 1000 = 2, and 2 * 3.33 + 1 * 3.34 = 10.00.
                        var nowaIle = (100 * nowaCena * pozycja.IleWOpakowaniu + pozycja.IleWOpakowaniu - (100 * cena));

                        // The line now covers only the pieces at the lower price. With 2 packs in
                        // the example, that is 4 pieces at 3.33, and the extra line carries 2
                        // pieces at 3.34.
                        pozycja.Ilosc = Math.Round(ilosc * nowaIle, 4);
                        pozycja.Cena = nowaCena;
                        pozycja.WartoscNetto = ilosc * nowaIle * nowaCena;
                        // VAT is recomputed from the unrounded net value and rounded to 2 places.
                        // The extra line receives the difference from the old VAT, so the VAT
                        // total of the two lines equals the original.
                        pozycja.WartoscVat = Math.Round((pozycja.WartoscNetto*pozycja.Vat)/100,2);
                        // Jm is set before the extra line copies it, so both lines end up in
                        // pieces.
                        pozycja.Jm = "szt";

                        // When the price divides exactly into whole cents, nowaIle equals the pack
                        // size and no extra line is needed. For example, 9.00 per 3 gives 3.00 and
                        // nowaIle 3.
                        if (nowaIle != pozycja.IleWOpakowaniu)
                            doRozdzielenia.Add(new PzPozycjaDO //wartość dotychczasowa - wartość nowa
                            {
                                Cena = nowaCena + 0.01M,
                                Ean = pozycja.Ean,
                                Grupa = pozycja.Grupa,
                                Ilosc = ilosc * (pozycja.IleWOpakowaniu - nowaIle),
                                Jm = pozycja.Jm,
                                Nazwa = pozycja.Nazwa,
                                Sww = pozycja.Sww,
                                Symbol = pozycja.Symbol,
                                Vat = pozycja.Vat,
                                VatSymbol = pozycja.VatSymbol,
                                WartoscNetto = (ilosc * (pozycja.IleWOpakowaniu - nowaIle)) * (nowaCena + 0.01M),
                                IleWOpakowaniu = 1M,
                                WartoscVat = wartoscVat - pozycja.WartoscVat
                            });

                        // After splitting, the line counts single pieces, so its pack size becomes
                        // 1, like the extra line's.
                        pozycja.IleWOpakowaniu = 1M;
                    }
                    else
                    {
                        // Without price splitting, the quantity is multiplied and the price
                        // divided. For example, 2 packs of 6 at 12.00 become 12 pieces at 2.00.
                        // The price is not rounded here, so 10.00 per 3 keeps all its decimals.
                        pozycja.Ilosc = Math.Round(pozycja.Ilosc * pozycja.IleWOpakowaniu, 4);
                        pozycja.Cena = pozycja.Cena / pozycja.IleWOpakowaniu;
                        pozycja.Jm = "szt";
                    }
                }
            }

            // Extra lines come first, then the originals. The stable sort by Symbol, then Cena,
            // puts each extra line (one cent dearer) after the main line with the same Symbol.
            doRozdzielenia.AddRange(pz.Pozycje);
            pz.Pozycje = doRozdzielenia.OrderBy(x => x.Symbol).ThenBy(x => x.Cena).ToArray();
        }

        /// <summary>
        /// Maps a VAT symbol to a percentage rate, using one table for invoices dated before the
        /// cutoff in the code and another from then on.
        /// </summary>
        private static decimal obliczWartoscVat(string vat, DateTime dataWystawieniaFaktury)
        {
            //stawki VAT do 31.12.2010
            if (dataWystawieniaFaktury < new DateTime(2011, 1, 1))
            {
                // ToUpper makes the symbol case-insensitive; "b" on an invoice before the cutoff
                // gives 7. Any other symbol gives 0, and vat must not be null, which the caller
                // checks before calling.
                switch (vat.ToUpper())
                {
                    case "A": return 22;
                    case "B": return 7;
                    case "C": return 3;
                    default: return 0;
                }
            }
            //stawki VAT od 01.01.2011
            else
            {
                switch (vat.ToUpper())
                {
                    case "A": return 23;
                    case "B": return 8;
                    case "C": return 5;
                    default: return 0;
                }
            }
        }
        
        private static PzDO PZInfostar(string plik)
        {
            return null;
        }

        private static PzDO PZInsert(string plik)
        {
            return null;
        }

    }
}
