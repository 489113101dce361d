/*
 * Writes documents held in PzDO to files for other programs: an invoice-shaped XML file and two
 * INI layouts, each writer changing the extension of the caller's path in place through a ref
 * parameter. ZapiszDoPliku picks a writer by TypyPZ and passes the same ref path on, so the caller
 * ends up with the final file name. The writers shown read the header (Naglowek), the party
 * records and the Pozycje lines, and build their VAT summaries by grouping lines on VatSymbol and
 * summing net, tax and gross values per group. The XML writer turns any exception into a false
 * result, while both INI writers let exceptions reach the caller.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace EksportDokument
{
    public partial class EksportHelper
    {
        #region Metody prywatne

        /// <summary>
        /// Ekport PZ do pliku XML.
        /// </summary>
        /// <param name="plik">Nazwa pliku.</param>
        /// <param name="pz">Obiekt PZ.</param>
        /// <returns>Czy ekport zakończony sukcesem.</returns>
        private static bool PZInfoverXml(ref string plik, PzDO pz)
        {
            // Polish culture with two number settings replaced: a dot as decimal separator and no
            // group separator, so 1234567.891m.ToString("N2", ci) gives 1234567.89 rather than a
            // grouped, comma-decimal figure. Only calls that pass ci use it; the dates and
            // PaymentTerms below go through the current culture.
            CultureInfo ci = new CultureInfo("PL-pl");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";

            // Every exception in this block ends in the catch and a false result. That includes a
            // null header, party or line list, and a file that cannot be created.
            try
            {
                //Zmiana nazwy pliku
                plik = Path.ChangeExtension(plik, "xml");

                //Tworzenie pliku
                // UTF8Encoding(false) writes no byte-order mark. CheckCharacters makes the writer
                // throw on characters that are not legal in XML, and the catch below turns that
                // into a false result.
                XmlWriterSettings settings = new XmlWriterSettings()
                {
                    Encoding = new UTF8Encoding(false),
                    CheckCharacters = true
                };
                // XmlWriter.Create creates or overwrites the file. The using block disposes the
                // writer, which flushes and closes the file, whether the block ends normally or by
                // an exception.
                using (XmlWriter writer = XmlWriter.Create(plik, settings))
                {
                    // Elements are written strictly in nesting order, with each WriteStartElement
                    // matched by a WriteEndElement, and the trailing comments name the element
                    // being closed. Moving or dropping a single line therefore shifts everything
                    // after it into a different parent.
                    writer.WriteStartDocument();
                    // DocumentInvoice is the single root; InvoiceHeader, InvoiceParties,
                    // InvoiceLines and InvoiceSummary follow as its children in that order.
                    writer.WriteStartElement("DocumentInvoice");

                    #region Nagłówek

                    writer.WriteStartElement("InvoiceHeader");
                    //Aplikacja
                    writer.WriteStartElement("Application");
                    writer.WriteStartElement("Name");
                    // The Application block holds only fixed literals; nothing from pz goes into
                    // it.
                    writer.WriteString("RemScan");
                    writer.WriteEndElement(); //Name
                    writer.WriteStartElement("Version");
                    writer.WriteString("1");
                    writer.WriteEndElement(); //Version
                    writer.WriteStartElement("FormatVersion");
                    writer.WriteString("1");
                    writer.WriteEndElement(); //FormatVersion
                    writer.WriteStartElement("OperatorName");
                    writer.WriteString("RemScan");
                    writer.WriteEndElement(); //OperatorName
                    writer.WriteEndElement(); //Application
                    //GUID
                    writer.WriteStartElement("DocumentID");
                    // A new GUID is made on each call, so exporting the same document twice
                    // produces two different DocumentID values.
                    writer.WriteString($"{Guid.NewGuid()}");
                    writer.WriteEndElement(); //DocumentID
                    writer.WriteStartElement("PriceType");
                    writer.WriteString("NETTO");
                    writer.WriteEndElement(); //PriceType
                    writer.WriteStartElement("Number");
                    // A null number becomes an empty Number element instead of reaching the writer
                    // as null; the same ?? "" pattern is used for every text field taken from pz.
                    writer.WriteString(pz.Naglowek.Numer ?? "");
                    writer.WriteEndElement(); //Number
                    writer.WriteStartElement("InvoiceDate");
                    // In the custom format yyyy-MM-dd the hyphens are literal characters, so the
                    // date always has that shape, unlike the dd/MM/yyyy dates of the bookkeeping
                    // INI.
                    writer.WriteString(string.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataWystawienia));
                    writer.WriteEndElement(); //InvoiceDate
                    writer.WriteStartElement("SalesDate");
                    writer.WriteString(string.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataSprzedazy));
                    writer.WriteEndElement(); //SalesDate
                    writer.WriteStartElement("Currency");
                    writer.WriteString(pz.Naglowek.Waluta ?? "");
                    writer.WriteEndElement(); //Currency
                    writer.WriteStartElement("PaymentDueDate");
                    writer.WriteString(string.Format("{0:yyyy-MM-dd}", pz.Naglowek.TerminZaplaty));
                    writer.WriteEndElement(); //PaymentDueDate
                    writer.WriteStartElement("PaymentTerms");
                    // Payment terms in days are computed as the TimeSpan between the due date and
                    // the issue date, shown with N0 as a whole number. A due date 14 days after
                    // issue gives 14, and a due date before the issue date gives a negative value.
                    writer.WriteString(string.Format("{0:N0}", (pz.Naglowek.TerminZaplaty - pz.Naglowek.DataWystawienia).TotalDays));
                    writer.WriteEndElement(); //PaymentTerms
                    writer.WriteStartElement("DocumentType");
                    // Correction documents are typed FK and all others FV. The same CzyKorekta
                    // flag also adds the correction blocks in the header, the lines and the
                    // summary.
                    writer.WriteString(pz.Naglowek.CzyKorekta ? "FK" : "FV");
                    writer.WriteEndElement(); //DocumentType
                    writer.WriteStartElement("DocumentFunctionCode");
                    writer.WriteString("RemScan");
                    writer.WriteEndElement(); //DocumentFunctionCode
                    writer.WriteStartElement("PaymentName");
                    writer.WriteString("");
                    writer.WriteEndElement(); //PaymentName
                    //Korekta
                    if (pz.Naglowek.CzyKorekta)
                    {
                        writer.WriteStartElement("CorrectedInvoices");
                        writer.WriteStartElement("CorrectedInvoice");
                        writer.WriteStartElement("DocumentID");
                        writer.WriteEndElement(); //DocumentID
                        writer.WriteStartElement("Number");
                        writer.WriteEndElement(); //Number
                        writer.WriteStartElement("InvoiceDate");
                        writer.WriteEndElement(); //InvoiceDate
                        writer.WriteStartElement("SalesDate");
                        writer.WriteEndElement(); //SalesDate
                        writer.WriteStartElement("DocumentType");
                        writer.WriteEndElement(); //DocumentType
                        writer.WriteStartElement("ReferenceInvoiceID");
                        writer.WriteEndElement(); //ReferenceInvoiceID
                        writer.WriteEndElement(); //CorrectedInvoice
                        writer.WriteEndElement(); //CorrectedInvoices
                    }
                    writer.WriteEndElement(); //InvoiceHeader

                    #endregion

                    #region Strony faktury

                    // The three parties come from three PzDO properties: Seller from Wystawca,
                    // Buyer from Odbiorca and Payer from Platnik. Fields with no source are
                    // written as empty elements, so each party always has the same children.
                    writer.WriteStartElement("InvoiceParties");
                    //Wystawca faktury
                    writer.WriteStartElement("Seller");
                    // Only Seller wraps its fields in a Company element; Buyer and Payer hold
                    // theirs directly, and their child sets differ, for example only Buyer has
                    // PersonaldentityNumber.
                    writer.WriteStartElement("Company");
                    writer.WriteStartElement("ILN");
                    writer.WriteString("");
                    writer.WriteEndElement(); //ILN
                    writer.WriteStartElement("TaxID");
                    writer.WriteString(pz.Wystawca.Nip ?? "");
                    writer.WriteEndElement(); //TaxID
                    writer.WriteStartElement("IDByBuyer");
                    writer.WriteString("");
                    writer.WriteEndElement(); //IDByBuyer
                    writer.WriteStartElement("BankName");
                    writer.WriteString("");
                    writer.WriteEndElement(); //BankName
                    writer.WriteStartElement("AccountNumber");
                    writer.WriteString(pz.Wystawca.NumerKonta ?? "");
                    writer.WriteEndElement(); //AccountNumber
                    writer.WriteStartElement("Name");
                    writer.WriteString(pz.Wystawca.Nazwa ?? "");
                    writer.WriteEndElement(); //Name
                    writer.WriteStartElement("Address1");
                    writer.WriteString(pz.Wystawca.Adres ?? "");
                    writer.WriteEndElement(); //Address1
                    writer.WriteStartElement("Address2");
                    writer.WriteString("");
                    writer.WriteEndElement(); //Address2
                    writer.WriteStartElement("CityName");
                    writer.WriteString(pz.Wystawca.Miasto ?? "");
                    writer.WriteEndElement(); //CityName
                    writer.WriteStartElement("PostalCode");
                    writer.WriteString(pz.Wystawca.KodPocztowy ?? "");
                    writer.WriteEndElement(); //PostalCode
                    writer.WriteStartElement("Country");
                    writer.WriteString(pz.Wystawca.Panstwo ?? "");
                    writer.WriteEndElement(); //Country
                    writer.WriteStartElement("CSK");
                    writer.WriteString("");
                    writer.WriteEndElement(); //CSK
                    writer.WriteStartElement("RegisterInformation");
                    writer.WriteString("");
                    writer.WriteEndElement(); //RegisterInformation
                    writer.WriteEndElement(); //Company
                    writer.WriteEndElement(); //Seller

                    //Nabywca faktury
                    writer.WriteStartElement("Buyer");
                    writer.WriteStartElement("ILN");
                    writer.WriteString("");
                    writer.WriteEndElement(); //ILN
                    writer.WriteStartElement("TaxID");
                    writer.WriteString(pz.Odbiorca.Nip ?? "");
                    writer.WriteEndElement(); //TaxID
                    writer.WriteStartElement("PersonaldentityNumber");
                    writer.WriteString("");
                    writer.WriteEndElement(); //PersonaldentityNumber
                    writer.WriteStartElement("Name");
                    writer.WriteString(pz.Odbiorca.Nazwa ?? "");
                    writer.WriteEndElement(); //Name
                    writer.WriteStartElement("Address1");
                    writer.WriteString(pz.Odbiorca.Adres ?? "");
                    writer.WriteEndElement(); //Address1
                    writer.WriteStartElement("Address2");
                    writer.WriteString("");
                    writer.WriteEndElement(); //Address2
                    writer.WriteStartElement("CityName");
                    writer.WriteString(pz.Odbiorca.Miasto ?? "");
                    writer.WriteEndElement(); //CityName
                    writer.WriteStartElement("PostalCode");
                    writer.WriteString(pz.Odbiorca.KodPocztowy ?? "");
                    writer.WriteEndElement(); //PostalCode
                    writer.WriteStartElement("Country");
                    writer.WriteString(pz.Odbiorca.Panstwo ?? "");
                    writer.WriteEndElement(); //Country
                    writer.WriteStartElement("CSK");
                    writer.WriteString("");
                    writer.WriteEndElement(); //CSK
                    writer.WriteEndElement(); //Buyer

                    //Nabywca płatności
                    writer.WriteStartElement("Payer");
                    writer.WriteStartElement("ILN");
                    writer.WriteString("");
                    writer.WriteEndElement(); //ILN
                    writer.WriteStartElement("TaxID");
                    writer.WriteString(pz.Platnik.Nip ?? "");
                    writer.WriteEndElement(); //TaxID
                    writer.WriteStartElement("Name");
                    writer.WriteString(pz.Platnik.Nazwa ?? "");
                    writer.WriteEndElement(); //Name
                    writer.WriteStartElement("Address1");
                    writer.WriteString(pz.Platnik.Adres ?? "");
                    writer.WriteEndElement(); //Address1
                    writer.WriteStartElement("Address2");
                    writer.WriteString("");
                    writer.WriteEndElement(); //Address2
                    writer.WriteStartElement("CityName");
                    writer.WriteString(pz.Platnik.Miasto ?? "");
                    writer.WriteEndElement(); //CityName
                    writer.WriteStartElement("PostalCode");
                    writer.WriteString(pz.Platnik.KodPocztowy ?? "");
                    writer.WriteEndElement(); //PostalCode
                    writer.WriteStartElement("Country");
                    writer.WriteString(pz.Platnik.Panstwo ?? "");
                    writer.WriteEndElement(); //Country
                    writer.WriteStartElement("CSK");
                    writer.WriteString("");
                    writer.WriteEndElement(); //CSK
                    writer.WriteEndElement(); //Payer
                    writer.WriteEndElement(); //InvoiceParties

                    #endregion

                    #region Pozycje faktury

                    // Lines are numbered from 1 in the order Pozycje enumerates them. An empty
                    // list gives an empty InvoiceLines element with no Line children.
                    writer.WriteStartElement("InvoiceLines");
                    // lp is incremented before use, so the first Line gets LineNumber 1 and the
                    // count matches the number of Line elements.
                    int lp = 0;
                    foreach (var pozycja in pz.Pozycje)
                    {
                        lp++;
                        writer.WriteStartElement("Line");
                        writer.WriteStartElement("Detail");
                        writer.WriteStartElement("LineNumber");
                        writer.WriteString($"{lp}");
                        writer.WriteEndElement(); //LineNumber
                        writer.WriteStartElement("EAN");
                        writer.WriteString(pozycja.Ean ?? "");
                        writer.WriteEndElement(); //EAN
                        writer.WriteStartElement("BuyerItemCode");
                        writer.WriteString("");
                        writer.WriteEndElement(); //BuyerItemCode
                        writer.WriteStartElement("SupplierItemCode");
                        writer.WriteString(pozycja.Symbol ?? "");
                        writer.WriteEndElement(); //SupplierItemCode
                        writer.WriteStartElement("Description");
                        writer.WriteString(pozycja.Nazwa ?? "");
                        writer.WriteEndElement(); //Description
                        writer.WriteStartElement("ItemType");
                        writer.WriteString("CU");
                        writer.WriteEndElement(); //ItemType
                        writer.WriteStartElement("Quantity");
                        // Quantity is written with four decimals through ci: 2.5 becomes 2.5000,
                        // and 1500 becomes 1500.0000 with no group separator.
                        writer.WriteString(pozycja.Ilosc.ToString("N4", ci));
                        writer.WriteEndElement(); //Quantity
                        writer.WriteStartElement("UnitOfMeasure");
                        writer.WriteString(pozycja.Jm ?? "");
                        writer.WriteEndElement(); //UnitOfMeasure
                        writer.WriteStartElement("UnitPrice");
                        // UnitPrice and UnitPriceAfterDiscount both come from Cena because
                        // PercentDiscount is written as a fixed 0.
                        writer.WriteString(pozycja.Cena.ToString("N2", ci));
                        writer.WriteEndElement(); //UnitPrice
                        writer.WriteStartElement("PercentDiscount");
                        writer.WriteString("0");
                        writer.WriteEndElement(); //PercentDiscount
                        writer.WriteStartElement("UnitPriceAfterDiscount");
                        writer.WriteString(pozycja.Cena.ToString("N2", ci));
                        writer.WriteEndElement(); //UnitPriceAfterDiscount
                        writer.WriteStartElement("TaxRate");
                        // Vat is the numeric rate, printed with two decimals (23 becomes 23.00).
                        // TaxSymbol below is taken from VatSymbol on its own, so the two values
                        // are not checked against each other.
                        writer.WriteString(pozycja.Vat.ToString("N2", ci));
                        writer.WriteEndElement();//Tax Rate
                        //TaxSymbol
                        switch (pozycja.VatSymbol)
                        {
                            case "A":
                                writer.WriteStartElement("TaxSymbol");
                                writer.WriteString("23%");
                                writer.WriteEndElement();
                                break;
                            case "B":
                                writer.WriteStartElement("TaxSymbol");
                                writer.WriteString("8%");
                                writer.WriteEndElement();
                                break;
                            case "C":
                                writer.WriteStartElement("TaxSymbol");
                                writer.WriteString("5%");
                                writer.WriteEndElement();
                                break;
                            case "F":
                                writer.WriteStartElement("TaxSymbol");
                                writer.WriteString("0%");
                                writer.WriteEndElement();
                                break;
                            default:
                                writer.WriteStartElement("TaxSymbol");
                                writer.WriteString($"{pozycja.VatSymbol}");
                                writer.WriteEndElement();
                                break;
                        }
                        writer.WriteStartElement("TaxCategoryCode");
                        writer.WriteString("S");
                        writer.WriteEndElement(); //TaxCategoryCode
                        writer.WriteStartElement("TaxAmount");
                        // TaxAmount and NetAmount are the line's own WartoscVat and WartoscNetto,
                        // not recomputed from quantity and price. The summary sums the unrounded
                        // values and rounds once, so its totals can differ by a cent from adding
                        // up the printed line amounts.
                        writer.WriteString($"{pozycja.WartoscVat.ToString("N2", ci)}");
                        writer.WriteEndElement(); //TaxAmount
                        writer.WriteStartElement("NetAmount");
                        writer.WriteString($"{pozycja.WartoscNetto.ToString("N2", ci)}");
                        writer.WriteEndElement(); //NetAmount
                        //Korekta pozycji
                        if (pz.Naglowek.CzyKorekta)
                        {
                            writer.WriteStartElement("BeforeCorrection");
                            writer.WriteStartElement("Quantity");
                            writer.WriteString($"{pozycja.Ilosc.ToString("N3", ci)}");
                            writer.WriteEndElement(); //Quantity
                            writer.WriteStartElement("UnitPrice");
                            writer.WriteString($"{pozycja.Cena.ToString("N2", ci)}");
                            writer.WriteEndElement(); //UnitPrice
                            writer.WriteStartElement("PercentDiscount");
                            writer.WriteString("0");
                            writer.WriteEndElement(); //PercentDiscount
                            writer.WriteStartElement("UnitPriceAfterDiscount");
                            writer.WriteString($"{pozycja.Cena.ToString("N2", ci)}");
                            writer.WriteEndElement(); //UnitPriceAfterDiscount
                            writer.WriteStartElement("TaxRate");
                            writer.WriteString($"{pozycja.Vat.ToString("N2", ci)}");
                            writer.WriteEndElement(); //Tax Rate
                            //TaxSymbol
                            switch (pozycja.VatSymbol)
                            {
                                case "A":
                                    writer.WriteStartElement("TaxSymbol");
                                    writer.WriteString("23%");
                                    writer.WriteEndElement();
                                    break;
                                case "B":
                                    writer.WriteStartElement("TaxSymbol");
                                    writer.WriteString("8%");
                                    writer.WriteEndElement();
                                    break;
                                case "C":
                                    writer.WriteStartElement("TaxSymbol");
                                    writer.WriteString("5%");
                                    writer.WriteEndElement();
                                    break;
                                case "F":
                                    writer.WriteStartElement("TaxSymbol");
                                    writer.WriteString("0%");
                                    writer.WriteEndElement();
                                    break;
                                default:
                                    writer.WriteStartElement("TaxSymbol");
                                    writer.WriteString($"{pozycja.VatSymbol}");
                                    writer.WriteEndElement();
                                    break;
                            }
                            writer.WriteStartElement("TaxCategoryCode");
                            writer.WriteString("S");
                            writer.WriteEndElement(); //TaxCategoryCode
                            writer.WriteStartElement("TaxAmount");
                            writer.WriteString($"{pozycja.WartoscVat.ToString("N2", ci)}");
                            writer.WriteEndElement(); //TaxAmount
                            writer.WriteStartElement("NetAmount");
                            writer.WriteString($"{pozycja.WartoscNetto.ToString("N2", ci)}");
                            writer.WriteEndElement(); //NetAmount
                            writer.WriteEndElement(); //BeforeCorrection
                        }

                        writer.WriteEndElement(); //Detail
                        writer.WriteEndElement(); //Line
                    }
                    writer.WriteEndElement(); //InvoiceLines

                    #endregion

                    #region Podsumowanie faktury

                    // The totals are three separate passes over Pozycje, each summing one field.
                    // With no lines, every total is written as 0.00.
                    writer.WriteStartElement("InvoiceSummary");
                    writer.WriteStartElement("TotalNetAmount");
                    writer.WriteString($"{pz.Pozycje.AsEnumerable().Sum(x => x.WartoscNetto).ToString("N2", ci)}");
                    writer.WriteEndElement(); //TotalNetAmount
                    writer.WriteStartElement("TotalTaxAmount");
                    writer.WriteString($"{pz.Pozycje.AsEnumerable().Sum(x => x.WartoscVat).ToString("N2", ci)}");
                    writer.WriteEndElement(); //TotalTaxAmount
                    writer.WriteStartElement("TotalGrossAmount");
                    // The gross total sums each line's WartoscBrutto rather than adding net and
                    // tax, so it matches the lines' own gross values.
                    writer.WriteString($"{pz.Pozycje.AsEnumerable().Sum(x => x.WartoscBrutto).ToString("N2", ci)}");
                    writer.WriteEndElement(); //TotalGrossAmount
                    //Korekta 
                    if (pz.Naglowek.CzyKorekta)
                    {
                        writer.WriteStartElement("TotalBeforeCorrection");
                        writer.WriteStartElement("TotalNetAmount");
                        writer.WriteEndElement(); //TotalNetAmount
                        writer.WriteStartElement("TotalTaxAmount");
                        writer.WriteEndElement(); //TotalTaxAmount
                        writer.WriteStartElement("TotalGrossAmount");
                        writer.WriteEndElement(); //TotalGrossAmount
                        writer.WriteEndElement(); //TotalBeforeCorrection
                        writer.WriteStartElement("TotalAfterCorrection");
                        writer.WriteStartElement("TotalNetAmount");
                        writer.WriteEndElement(); //TotalNetAmount
                        writer.WriteStartElement("TotalTaxAmount");
                        writer.WriteEndElement(); //TotalTaxAmount
                        writer.WriteStartElement("TotalGrossAmount");
                        writer.WriteEndElement(); //TotalGrossAmount
                        writer.WriteEndElement(); //TotalAfterCorrection
                    }
                    //Stawki VAT
                    writer.WriteStartElement("TaxSummaryLines");
                    // This writes one TaxSummaryLine per distinct VatSymbol, in order of first
                    // appearance. For example, lines A/23/100.00, B/8/50.00 and A/23/20.00 give an
                    // A group with net 120.00 followed by a B group with net 50.00. A group's rate
                    // is the largest Vat among its lines. GroupBy accepts a null key, so lines
                    // without a symbol form a group of their own.
                    foreach (var stawkaVat in pz.Pozycje
                      .AsEnumerable()
                      .GroupBy(key => key.VatSymbol, value => value, (key, value) => new {
                         symbol = key,
                         stawka = value.Max(x => x.Vat),
                         netto = value.Sum(x => x.WartoscNetto),
                         vat = value.Sum(x => x.WartoscVat),
                         brutto = value.Sum(x => x.WartoscBrutto)
                      }))
                   {
                        writer.WriteStartElement("TaxSummaryLine");
                        writer.WriteStartElement("TaxRate");
                        // The rate is the group's maximum Vat with two decimals, so 23 becomes
                        // 23.00.
                        writer.WriteString($"{stawkaVat.stawka.ToString("N2", ci)}");
                        writer.WriteEndElement(); //TaxRate
                        //TaxSymbol
                        switch (stawkaVat.symbol)
                        {
                            // This is the same symbol-to-label mapping as on the lines, applied to
                            // the group key. A null key writes an empty TaxSymbol.
                            case "A":
                                writer.WriteStartElement("TaxSymbol");
                                writer.WriteString("23%");
                                writer.WriteEndElement();
                                break;
                            case "B":
                                writer.WriteStartElement("TaxSymbol");
                                writer.WriteString("8%");
                                writer.WriteEndElement();
                                break;
                            case "C":
                                writer.WriteStartElement("TaxSymbol");
                                writer.WriteString("5%");
                                writer.WriteEndElement();
                                break;
                            case "F":
                                writer.WriteStartElement("TaxSymbol");
                                writer.WriteString("0%");
                                writer.WriteEndElement();
                                break;
                            default:
                                writer.WriteStartElement("TaxSymbol");
                                writer.WriteString($"{stawkaVat.symbol}");
                                writer.WriteEndElement();
                                break;
                        }
                        writer.WriteStartElement("TaxCategoryCode");
                        writer.WriteString("S");
                        writer.WriteEndElement(); //TaxCategoryCode
                        writer.WriteStartElement("TaxAmount");
                        // TaxAmount, TaxableAmount and GrossAmount are the group's summed
                        // WartoscVat, WartoscNetto and WartoscBrutto. The group's net, for
                        // example, fills TaxableAmount.
                        writer.WriteString($"{stawkaVat.vat.ToString("N2", ci)}");
                        writer.WriteEndElement(); //TaxAmount
                        writer.WriteStartElement("TaxableAmount");
                        writer.WriteString($"{stawkaVat.netto.ToString("N2", ci)}");
                        writer.WriteEndElement(); //TaxableAmount
                        writer.WriteStartElement("GrossAmount");
                        writer.WriteString($"{stawkaVat.brutto.ToString("N2", ci)}");
                        writer.WriteEndElement(); //GrossAmount
                        //Korekta 
                        if (pz.Naglowek.CzyKorekta)
                        {
                            writer.WriteStartElement("TaxSummaryLineBeforeCorrection");
                            writer.WriteStartElement("TaxAmount");
                            writer.WriteEndElement(); //TaxAmount
                            writer.WriteStartElement("TaxableAmount");
                            writer.WriteEndElement(); //TaxableAmount
                            writer.WriteStartElement("GrossAmount");
                            writer.WriteEndElement(); //GrossAmount
                            writer.WriteEndElement(); //TaxSummaryLineBeforeCorrection
                            writer.WriteStartElement("TaxSummaryLineAfterCorrection");
                            writer.WriteStartElement("TaxAmount");
                            writer.WriteEndElement(); //TaxAmount
                            writer.WriteStartElement("TaxableAmount");
                            writer.WriteEndElement(); //TaxableAmount
                            writer.WriteStartElement("GrossAmount");
                            writer.WriteEndElement(); //GrossAmount
                            writer.WriteEndElement(); //TaxSummaryLineAfterCorrection
                        }
                        writer.WriteEndElement(); //TaxSummaryLine
                    }
                    writer.WriteEndElement(); //TaxSummaryLines

                    writer.WriteEndElement(); //InvoiceSummary

                    #endregion

                    // DocumentInvoice must be closed before WriteEndDocument. The using block then
                    // closes the file.
                    writer.WriteEndElement(); //DocumentInvoice
                    writer.WriteEndDocument();
                }

                // This is reached only after the writer has been disposed, so true means the whole
                // tree was written and the file closed without an exception.
                return true;
            }
            catch (Exception)
            {
                // The exception is dropped and the caller gets only false. By then plik already
                // holds the .xml name, and nothing here removes a file that was created before the
                // failure.
                return false;
            }


        }

        #endregion

        /// <summary>
        /// Saves one document with the writer of the given format. The path is passed on by ref,
        /// so it comes back as the writer changed it.
        /// </summary>
        /// <returns>The writer's result; false for a format that has no writer, which writes
        /// nothing and leaves the path as given.</returns>
        internal static bool ZapiszDoPliku(TypyPZ typ, ref string sciezka, PzDO pz)
        {
            // Each case passes the caller's ref path straight on, so the chosen writer's extension
            // change reaches the caller.
            switch (typ)
            {
                case TypyPZ.Insignum:
                    return PZInfoverXml(ref sciezka, pz);
                case TypyPZ.MalaKsiegowosc:
                    // The single document goes into the params array, so the INI file holds one
                    // [Dokument 1] section.
                    return PZMalaKsiegowoscKsiegowe(ref sciezka, pz);
                case TypyPZ.Symfonia:
                    return PZSymfonia(ref sciezka, pz);
                case TypyPZ.OptimaXml2:
                    return PZOptimaXml2(ref sciezka, pz);
                case TypyPZ.EcodXmlOrder:
                    return PZComarchEcodZamowienie(ref sciezka, pz);
                case TypyPZ.EcodXmlOrderResponse:
                    return ComarchEcodPotwierdzenieZamowienia(ref sciezka, pz);
                case TypyPZ.EcodXmlInventoryReport:
                    return ComarchEcodInventoryReport(ref sciezka, pz);
                case TypyPZ.SpolemHermes:
                    // The outcome of PZSpolem and PZMagnat is not used here; true is returned
                    // whenever the call completes, and an exception thrown there is not caught in
                    // this method.
                    PZSpolem(ref sciezka, pz);
                    return true;
                case TypyPZ.Magnat:
                    PZMagnat(ref sciezka, pz);
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Eksport PZ do programu Mała Księgowość - Magazyn.
        /// </summary>
        public static bool PZMalaKsiegowoscMagazyn(ref string plik, params PzDO[] dokumenty)
        {
            //Zmiana nazwy pliku
            plik = Path.ChangeExtension(plik, "ini");

            //Tworzenie pliku
            using (StreamWriter file = new StreamWriter(plik, false, Encoding.GetEncoding(1250)))
            {
                // The file opened above replaces any earlier content (append is false) and is
                // written in the Windows-1250 code page. Sections are numbered from 1 across the
                // params array, so three documents give [Dokument 1] to [Dokument 3], and an empty
                // array leaves an empty file and still returns true.
                int dok = 1;
                foreach (var pz in dokumenty)
                {
                    file.WriteLine($"[Dokument {dok++}]");
                    file.WriteLine("TYP=Dokument magazynowy");
                    // The contractor fields all come from Platnik and are interpolated as they
                    // stand, so a null property gives an empty value after the equals sign.
                    file.WriteLine($"KONTRAHENT={pz.Platnik.Nazwa}");
                    file.WriteLine($"KONTRAHENT-NAZWA PELNA={pz.Platnik.NazwaPelna}");
                    file.WriteLine($"KONTRAHENT-ULICA={pz.Platnik.Ulica}");
                    file.WriteLine($"KONTRAHENT-MIEJSCOWOSC={pz.Platnik.Miasto}");
                    file.WriteLine($"KONTRAHENT-KOD POCZTOWY={pz.Platnik.KodPocztowy}");
                    file.WriteLine($"KONTRAHENT-KRAJ={pz.Platnik.Panstwo}");
                    file.WriteLine($"KONTRAHENT-NIP={pz.Platnik.Nip}");
                    // Trim throws on a null number. With no catch in this method, the exception
                    // reaches the caller after the using block has closed the partly written file.
                    file.WriteLine($"NUMER DOKUMENTU={pz.Naglowek.Numer.Trim()}");
                    file.WriteLine($"SYMBOL DOKUMENTU=WZ");
                    // Interpolated dates with no format use the current culture's default date and
                    // time text, so the form of these values follows the machine's regional
                    // settings.
                    file.WriteLine($"DATA DOKUMENTU={pz.Naglowek.DataWystawienia}");
                    file.WriteLine($"DATA DOSTAWY={pz.Naglowek.DataSprzedazy}");
                    // The flags are written as tak or nie.
                    file.WriteLine($"FAKTURA={(pz.Naglowek.CzyFaktura ? "tak" : "nie")}");
                    file.WriteLine($"KOREKTA={(pz.Naglowek.CzyKorekta ? "tak" : "nie")}");
                    file.WriteLine($"NUMER FAKTURY={pz.Naglowek.Numer}");
                    file.WriteLine($"DATA FAKTURY={pz.Naglowek.DataWystawienia}");
                    //Sumy stawek VAT
                    foreach (var grupa in pz.Pozycje
                      .AsEnumerable()
                      .GroupBy(key => key.VatSymbol, value => value, (key, value) => new
                      {
                          symbol = key,
                          stawka = value.Max(x => x.Vat),
                          netto = value.Sum(x => x.WartoscNetto),
                          vat = value.Sum(x => x.WartoscVat),
                          brutto = value.Sum(x => x.WartoscBrutto)
                      }))
                    {
                        // Symbols A to E become a NETTO and VAT pair keyed by the group's highest
                        // Vat shown as a whole number, so rate 23 gives NETTO-23 and VAT-23. F
                        // writes only NETTO-00 and G only NETTO ZWOLNIONE. Any other symbol, null
                        // included, adds no line.
                        switch (grupa.symbol)
                        {
                            case "A":
                            case "B":
                            case "C":
                            case "D":
                            case "E":
                                // N2 here goes through the current culture rather than ci, so the
                                // group and decimal separators of these amounts, and of ZAPŁACONO
                                // below, depend on the machine.
                                file.WriteLine($"NETTO-{grupa.stawka:N0}={grupa.netto:N2}");
                                file.WriteLine($"VAT-{grupa.stawka:N0}={grupa.vat:N2}");
                                break;
                            case "F":
                                file.WriteLine($"NETTO-00={grupa.netto:N2}");
                                break;
                            case "G":
                                file.WriteLine($"NETTO ZWOLNIONE={grupa.netto:N2}");
                                break;
                        }
                    }
                    //Termin i forma płatności
                    file.WriteLine($"ZAPŁACONO={pz.Naglowek.Zaplata:N2}");
                    file.WriteLine($"FORMA ZAPŁATY={pz.Naglowek.FormaPlatnosci}");
                    file.WriteLine($"TERMIN ZAPŁATY={pz.Naglowek.TerminZaplaty}");
                }
            }

            // This is the only return, so the method never returns false. Every failure surfaces
            // as an exception instead.
            return true;
        }

        /// <summary>
        /// Writes one accounting section per document to an INI file: number, dates, account and
        /// register, VAT sums per rate, the gross amount and the contractor. The path is changed to
        /// .ini through ref, and true is returned once the file is closed; exceptions, such as a
        /// null Numer at Trim, reach the caller.
        /// </summary>
        public static bool PZMalaKsiegowoscKsiegowe(ref string plik, params PzDO[] dokumenty)
        {
            // This is the same altered culture as in the XML export; culture names match
            // case-insensitively, so pl-PL and PL-pl name the same culture.
            CultureInfo ci = new CultureInfo("pl-PL");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            //Zmiana nazwy pliku
            plik = Path.ChangeExtension(plik, "ini");

            //Tworzenie pliku
            using (StreamWriter file = new StreamWriter(plik, false, Encoding.GetEncoding(1250)))
            {
                int dok = 1;
                foreach (var pz in dokumenty)
                {
                    file.WriteLine($"[Dokument {dok++}]");
                    file.WriteLine("TYP=Dokument księgowy");
                    file.WriteLine($"NUMER DOKUMENTU={pz.Naglowek.Numer.Trim()}");
                    // In an interpolation, dd/MM/yyyy uses the current culture, where / stands for
                    // that culture's date separator, so the separator written depends on the
                    // machine.
                    file.WriteLine($"DATA={pz.Naglowek.DataWystawienia:dd/MM/yyyy}");
                    file.WriteLine("OPIS=");
                    file.WriteLine("UWAGI=");
                    // The account, register and invoice type come straight from the header, and a
                    // null one gives an empty value.
                    file.WriteLine($"KONTO={pz.Naglowek.KontoKsiegowe}");
                    file.WriteLine($"REJESTR={pz.Naglowek.Rejestr}");
                    file.WriteLine($"TYP FAKTURY={pz.Naglowek.TypFaktury}");
                    // The taxation country and the empty description, notes and column keys are
                    // fixed; no document field feeds them.
                    file.WriteLine("OPODATKOWANO W=PL");
                    file.WriteLine("KOLUMNA=");
                    //Sumy stawek VAT
                    foreach (var grupa in pz.Pozycje
                      .AsEnumerable()
                      .GroupBy(key => key.VatSymbol, value => value, (key, value) => new
                      {
                          symbol = key,
                          stawka = value.Max(x => x.Vat),
                          netto = value.Sum(x => x.WartoscNetto),
                          vat = value.Sum(x => x.WartoscVat),
                          brutto = value.Sum(x => x.WartoscBrutto)
                      }))
                    {
                        // A to G follow the warehouse export, but the amounts go through ci; the
                        // rate in each key is still N0 in the current culture. Unlisted symbols,
                        // null included, are not dropped here but fall to the default branch. For
                        // example, net 1234.5 and VAT 283.94 at rate 23 give NETTO-23=1234.50 and
                        // VAT-23=283.94.
                        switch (grupa.symbol)
                        {
                            case "A":
                            case "B":
                            case "C":
                            case "D":
                            case "E":
                                file.WriteLine($"NETTO-{grupa.stawka:N0}={grupa.netto.ToString("N2",ci)}");
                                file.WriteLine($"VAT-{grupa.stawka:N0}={grupa.vat.ToString("N2", ci)}");
                                break;
                            case "F":
                                file.WriteLine($"NETTO-00={grupa.netto.ToString("N2", ci)}");
                                break;
                            case "G":
                                file.WriteLine($"NETTO ZWOLNIONE={grupa.netto.ToString("N2", ci)}");
                                break;
                            default:
                                // A zero rate writes only a net line, keyed NETTO-0, which differs
                                // from the NETTO-00 written for symbol F.
                                if (grupa.stawka == decimal.Zero)
                                {
                                    file.WriteLine($"NETTO-{grupa.stawka:N0}={grupa.netto.ToString("N2", ci)}");
                                }
                                else
                                {
                                    // A non-zero rate writes net and VAT under that rate rounded
                                    // to a whole number, so rate 7 gives NETTO-7 and VAT-7.
                                    file.WriteLine($"NETTO-{grupa.stawka:N0}={grupa.netto.ToString("N2", ci)}");
                                    file.WriteLine($"VAT-{grupa.stawka:N0}={grupa.vat.ToString("N2", ci)}");
                                }
                                break;
                        }
                    }
                    // KWOTA is the header's own gross value, not the sum of line grosses used in
                    // the VAT groups, so the two can disagree if the header and lines differ.
                    file.WriteLine($"KWOTA={pz.Naglowek.WartoscBrutto.ToString("N2", ci)}");
                    file.WriteLine($"KOREKTA={(pz.Naglowek.CzyKorekta ? "tak" : "nie")}");
                    file.WriteLine($"DATA OTRZYMANIA={pz.Naglowek.DataWystawienia:dd/MM/yyyy}");
                    file.WriteLine($"DATA DOSTAWY={pz.Naglowek.DataSprzedazy:dd/MM/yyyy}");
                    // Only invoices carry the payer's details. Other documents get the fixed
                    // contractor DETALISTA, with every other contractor key present but empty, so
                    // each section has the same key set.
                    if (pz.Naglowek.CzyFaktura)
                    {
                        file.WriteLine($"KONTRAHENT={pz.Platnik.Nazwa}");
                        file.WriteLine($"KONTRAHENT-NAZWA PELNA={pz.Platnik.NazwaPelna}");
                        file.WriteLine($"KONTRAHENT-ULICA={pz.Platnik.Ulica}");
                        file.WriteLine($"KONTRAHENT-MIEJSCOWOSC={pz.Platnik.Miasto}");
                        file.WriteLine($"KONTRAHENT-KOD POCZTOWY={pz.Platnik.KodPocztowy}");
                        file.WriteLine($"KONTRAHENT-KRAJ={pz.Platnik.Panstwo}");
                        file.WriteLine($"KONTRAHENT-NIP={pz.Platnik.Nip}");
                    }
                    else
                    {
                        file.WriteLine($"KONTRAHENT=DETALISTA");
                        file.WriteLine($"KONTRAHENT-NAZWA PELNA=");
                        file.WriteLine($"KONTRAHENT-ULICA=");
                        file.WriteLine($"KONTRAHENT-MIEJSCOWOSC=");
                        file.WriteLine($"KONTRAHENT-KOD POCZTOWY=");
                        file.WriteLine($"KONTRAHENT-KRAJ=");
                        file.WriteLine($"KONTRAHENT-NIP=");
                    }                    
                }
            }

            // Returns true only after the using block has closed the file; any exception before
            // that propagates instead of producing false.
            return true;
        }

    }
}
