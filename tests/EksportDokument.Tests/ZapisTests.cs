/*
 * Each test saves Probka.Faktura in one TypyPZ format and checks the main fields of the result,
 * reading XML through Probka.Element(s) and text through Probka.Linie with the format's code page.
 * Together the tests show which party each format takes. Payer P1 is used by the .ini and
 * tab-indented text files and as order buyer, seller W1 by the invoice XML, the order response and
 * the colon lines, and receiver O1 as delivery point. The last test shows that a type with no
 * writer returns the path unchanged and creates no file.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace EksportDokument.Tests
{
    /// <summary>
    /// One test a format: the sample invoice saved through PzDO.Zapisz and read back.
    /// </summary>
    public class ZapisTests
    {
        [Fact]
        public void Insignum_zapisuje_fakture_xml()
        {
            XDocument xml = XDocument.Load(Probka.Zapisz(Probka.Faktura(), TypyPZ.Insignum, "xml"));

            Assert.Equal("FV/12/2024", Probka.Element(xml, "Number"));
            Assert.Equal("FV", Probka.Element(xml, "DocumentType"));
            // An ordinary invoice has no CorrectedInvoices element; RegulyZapisuTests covers the
            // correction case.
            Assert.Empty(Probka.Elementy(xml, "CorrectedInvoices"));
            Assert.Equal("5250000001", Probka.Element(xml.Root.Element("InvoiceParties").Element("Seller"), "TaxID"));
            // NetAmount values keep item order and two decimals.
            Assert.Equal(new[] { "100.00", "200.00", "50.00" }, Probka.Elementy(xml, "NetAmount").Select(e => e.Value));
            // There is one tax summary per rate. At 23%, 300.00 + 69.00 = 369.00 gross, and at 8%,
            // 50.00 + 4.00 = 54.00; TaxSymbol holds the rate with a percent sign.
            Assert.Equal(new[] { "23% 300.00 69.00 369.00", "8% 50.00 4.00 54.00" },
                Probka.Elementy(xml, "TaxSummaryLine").Select(e => string.Join(" ",
                    e.Element("TaxSymbol").Value, e.Element("TaxableAmount").Value, e.Element("TaxAmount").Value, e.Element("GrossAmount").Value)));
            Assert.Equal("423.00", Probka.Element(xml, "TotalGrossAmount"));
        }

        [Fact]
        public void MalaKsiegowosc_zapisuje_dokument_ksiegowy_ini()
        {
            // The party written is the payer, named by NazwaPelna. NETTO-/VAT- pairs appear per
            // rate, 23 before 8, and KWOTA is the gross.
            string[] linie = Probka.Linie(Probka.Zapisz(Probka.Faktura(), TypyPZ.MalaKsiegowosc, "ini"), 1250);

            Assert.Equal("[Dokument 1]", linie[0]);
            Assert.Contains("TYP=Dokument księgowy", linie);
            Assert.Contains("NUMER DOKUMENTU=FV/12/2024", linie);
            Assert.Contains("KONTRAHENT-NAZWA PELNA=Płatnik Spółka Akcyjna z Łodzi", linie);
            Assert.Contains("KONTRAHENT-NIP=5250000003", linie);
            Assert.Equal(new[] { "NETTO-23=300.00", "VAT-23=69.00", "NETTO-8=50.00", "VAT-8=4.00" },
                linie.Where(l => l.StartsWith("NETTO-") || l.StartsWith("VAT-")));
            Assert.Contains("KWOTA=423.00", linie);
        }

        [Fact]
        public void MalaKsiegowoscMagazyn_zapisuje_dokument_magazynowy_ini()
        {
            PzDO pz = Probka.Faktura();
            string sciezka = Probka.Sciezka();

            // The writer is called directly; it changes the ref path to the .ini file it wrote.
            Assert.True(EksportHelper.PZMalaKsiegowoscMagazyn(ref sciezka, pz));

            Assert.EndsWith(".ini", sciezka);
            string[] linie = Probka.Linie(sciezka, 1250);
            Assert.Contains("TYP=Dokument magazynowy", linie);
            Assert.Contains("NUMER DOKUMENTU=FV/12/2024", linie);
            Assert.Contains("NUMER FAKTURY=FV/12/2024", linie);
            Assert.Contains("KONTRAHENT-NIP=5250000003", linie);
            // Amounts here use N2, which follows the current culture's separators, so the expected
            // strings are formatted the same way, unlike the plain 300.00 of the document .ini.
            Assert.Equal(new[] { $"NETTO-23={300.00M:N2}", $"VAT-23={69.00M:N2}", $"NETTO-8={50.00M:N2}", $"VAT-8={4.00M:N2}" },
                linie.Where(l => l.StartsWith("NETTO-") || l.StartsWith("VAT-")));
        }

        [Fact]
        public void Symfonia_zapisuje_dokument_txt()
        {
            // nazwa names an FS document and kwota is the gross 423.00. The
            // brutto/netto/vat/stawka groups are numbered per rate: 369.00 = 300.00 + 69.00 and
            // 54.00 = 50.00 + 4.00.
            string[] linie = Probka.Linie(Probka.Zapisz(Probka.Faktura(), TypyPZ.Symfonia, "txt"), 1250);

            Assert.Contains("\tnumer_obcy =FV/12/2024", linie);
            Assert.Contains("\tnip =5250000003", linie);
            Assert.Contains("\tnazwa =Faktura Sprzedaży", linie);
            Assert.Contains("\tkwota =423.00", linie);
            Assert.Equal(new[] { "brutto1 =369.00", "netto1 =300.00", "vat1 =69.00", "stawka1 =23",
                    "brutto2 =54.00", "netto2 =50.00", "vat2 =4.00", "stawka2 =8" },
                linie.Where(l => Regex.IsMatch(l, @"^\t\t(brutto|netto|vat|stawka)\d")).Select(l => l.Trim()));
        }

        [Fact]
        public void OptimaXml2_zapisuje_rejestr_sprzedazy()
        {
            XDocument xml = XDocument.Load(Probka.Zapisz(Probka.Faktura(), TypyPZ.OptimaXml2, "xml"));

            // AKRONIM holds the NIPs of receiver and then payer, not their symbols. BAZA_ZRD_ID
            // and BAZA_DOC_ID repeat OptimaBazaZr and OptimaBazaDoc three times each.
            Assert.Equal(new[] { "5250000002", "5250000003" }, Probka.Elementy(xml, "AKRONIM").Select(e => e.Value));
            Assert.Equal(new[] { "BazaZrodlowa", "BazaZrodlowa", "BazaZrodlowa" }, Probka.Elementy(xml, "BAZA_ZRD_ID").Select(e => e.Value));
            Assert.Equal(new[] { "BazaDocelowa", "BazaDocelowa", "BazaDocelowa" }, Probka.Elementy(xml, "BAZA_DOC_ID").Select(e => e.Value));
            XElement rejestr = Probka.Elementy(xml, "REJESTR_SPRZEDAZY_VAT").Single();
            Assert.Equal("FV/12/2024", Probka.Element(rejestr, "NUMER"));
            Assert.Equal("Handel", Probka.Element(rejestr, "MODUL"));
            Assert.Equal("5250000002", Probka.Element(rejestr, "PODMIOT_NIP"));
            Assert.Equal("5250000003", Probka.Element(rejestr, "PLATNIK_NIP"));
            // The register lists every item line rather than rate sums: 100/200/50 net and 23/46/4
            // VAT.
            Assert.Equal(new[] { "100.00", "200.00", "50.00" }, Probka.Elementy(rejestr, "NETTO").Select(e => e.Value));
            Assert.Equal(new[] { "23.00", "46.00", "4.00" }, Probka.Elementy(rejestr, "VAT").Select(e => e.Value));
            Assert.Equal("423.00", Probka.Element(rejestr, "KWOTA_PLAT"));
        }

        [Fact]
        public void EcodXmlOrder_zapisuje_zamowienie()
        {
            XDocument xml = XDocument.Load(Probka.Zapisz(Probka.Faktura(), TypyPZ.EcodXmlOrder, "xml"));

            Assert.Equal("FV/12/2024", Probka.Element(xml, "OrderNumber"));
            // ExpectedDeliveryDate comes from DataDostawy with the time of day dropped, written as
            // year-month-day.
            Assert.Equal("2024-03-06", Probka.Element(xml, "ExpectedDeliveryDate"));
            Assert.Equal("P1", Probka.Element(xml.Root.Element("Order-Parties").Element("Buyer"), "ILN"));
            Assert.Equal("O1", Probka.Element(xml.Root.Element("Order-Parties").Element("DeliveryPoint"), "ILN"));
            Assert.Equal(new[] { "2", "4", "10" }, Probka.Elementy(xml, "OrderedQuantity").Select(e => e.Value));
            Assert.Equal("3", Probka.Element(xml, "TotalLines"));
            // TotalOrderedAmount sums the quantities: 2 + 4 + 10 = 16.
            Assert.Equal("16", Probka.Element(xml, "TotalOrderedAmount"));
        }

        [Fact]
        public void EcodXmlOrderResponse_zapisuje_potwierdzenie()
        {
            XDocument xml = XDocument.Load(Probka.Zapisz(Probka.Faktura(), TypyPZ.EcodXmlOrderResponse, "xml"));

            Assert.Equal("231", Probka.Element(xml, "OrderResponseType"));
            Assert.Equal("FV/12/2024", Probka.Element(xml, "OrderResponseNumber"));
            Assert.Equal("W1", Probka.Element(xml.Root.Element("OrderResponse-Parties").Element("Seller"), "ILN"));
            // OrderedQuantity takes IloscZamawiana (ilosc + 1: 3, 5, 11) and QuantityToBeDelivered
            // takes Ilosc. TotalOrderedAmount therefore sums the ordered figures: 3 + 5 + 11 = 19.
            Assert.Equal(new[] { "3", "5", "11" }, Probka.Elementy(xml, "OrderedQuantity").Select(e => e.Value));
            Assert.Equal(new[] { "2", "4", "10" }, Probka.Elementy(xml, "QuantityToBeDelivered").Select(e => e.Value));
            Assert.Equal(new[] { "50.00", "50.00", "5.00" }, Probka.Elementy(xml, "OrderedUnitNetPrice").Select(e => e.Value));
            Assert.Equal("19", Probka.Element(xml, "TotalOrderedAmount"));
        }

        [Fact]
        public void EcodXmlInventoryReport_zapisuje_stany()
        {
            XDocument xml = XDocument.Load(Probka.Zapisz(Probka.Faktura(), TypyPZ.EcodXmlInventoryReport, "xml"));

            Assert.Equal("FV/12/2024", Probka.Element(xml, "InventoryReportNumber"));
            Assert.Equal("P1", Probka.Element(xml.Root.Element("InventoryReport-Parties").Element("Buyer"), "ILN"));
            // Line names come out in item order, with Ilosc as QuantityOnHand.
            Assert.Equal(new[] { "Mąka pszenna", "Cukier biały", "Żurek" }, Probka.Elementy(xml, "ItemDescription").Select(e => e.Value));
            Assert.Equal(new[] { "2", "4", "10" }, Probka.Elementy(xml, "QuantityOnHand").Select(e => e.Value));
        }

        [Fact]
        public void SpolemHermes_zapisuje_linie_pozycji()
        {
            string[] linie = Probka.Linie(Probka.Zapisz(Probka.Faktura(), TypyPZ.SpolemHermes, "txt"), 1250);

            // Each line is colon-separated: seller symbol, DataSprzedazy as yyyyMMdd, EAN, Sww,
            // name, payment form, Cena, CenaSp, unit, and quantity to three decimals. Then come
            // the VAT rate, number, a + sign, kind F, the receiver's KodSieci1 and a trailing
            // field.
            Assert.Equal(new[]
            {
                "W1:20240304:5900000000011:10.61:Mąka pszenna:T:50.00:51.00:szt:2.000:23:FV/12/2024:+:F:SIEC-O1:3",
                "W1:20240304:5900000000028:10.61:Cukier biały:T:50.00:51.00:szt:4.000:23:FV/12/2024:+:F:SIEC-O1:3",
                "W1:20240304:5900000000035:10.61:Żurek:T:5.00:6.00:szt:10.000:8:FV/12/2024:+:F:SIEC-O1:3"
            }, linie);
        }

        [Fact]
        public void Magnat_zapisuje_plik_w_stronie_852()
        {
            // Read with code page 852, as the test name states. The file has an @ header line, a $
            // line for the seller, a %TOW line per item and a %ODB% line for the receiver, with
            // fields separated by |.
            string[] linie = Probka.Linie(Probka.Zapisz(Probka.Faktura(), TypyPZ.Magnat, "txt"), 852);

            Assert.Equal(new[]
            {
                "@|FV/12/2024|17|2024|03|05|2024|03|19|423.00|",
                "$|W1|Hurtownia Łąka z Łodzi|Łódź|Piotrkowska|90-001|5250000001|42 600 00 00||Bank Śląski|11 2222 3333||5250000001||",
                "%TOW|% 5900000000011|Mąka pszenna|2| |Mąka pszenna|50.00| | | |A|szt|0|10.61|",
                "%TOW|% 5900000000028|Cukier biały|4| |Cukier biały|50.00| | | |A|szt|0|10.61|",
                "%TOW|% 5900000000035|Żurek|10| |Żurek|5.00| | | |B|szt|0|10.61|",
                "%ODB%|O1|Sklep Żabka z Łodzi|Łódź|Piotrkowska|90-001|5250000002| | | | | | | | | |"
            }, linie);
        }

        [Fact]
        public void Typ_bez_zapisu_nie_tworzy_pliku()
        {
            string sciezka = Probka.Sciezka();

            // Csv has no writer here, so Zapisz returns the path unchanged and the folder stays
            // empty.
            Assert.Equal(sciezka, Probka.Faktura().Zapisz(sciezka, TypyPZ.Csv));
            Assert.Empty(Directory.GetFiles(Path.GetDirectoryName(sciezka)));
        }
    }
}
