/*
 * Tests that EksportHelper's order reader, ComarchEcodZamowienie, turns an order XML file into a
 * PzDO. Plik writes a fixed order with a buyer, a delivery point and two lines into a fresh .xml
 * file. Only the header contents are passed in, so each test can vary which header fields are
 * present.
 */
using System;
using System.IO;
using Xunit;

namespace EksportDokument.Tests
{
    public class ZamowienieTests
    {
        private static string Plik(string naglowek)
        {
            // The unique .dat path from Sciezka becomes .xml, giving every call its own file.
            string plik = Path.ChangeExtension(Probka.Sciezka(), "xml");
            File.WriteAllText(plik, @"<?xml version=""1.0"" encoding=""utf-8""?>
<Document-Order>
  <Order-Header>" + naglowek + @"</Order-Header>
  <Order-Parties>
    <Buyer><ILN>5900000000100</ILN><TaxID>5250000003</TaxID><Name>Płatnik Łódź</Name><CityName>Łódź</CityName></Buyer>
    <DeliveryPoint><ILN>5900000000200</ILN><Name>Sklep</Name></DeliveryPoint>
  </Order-Parties>
  <Order-Lines>
    <Line><Line-Item><EAN>5900000000011</EAN><SupplierItemCode>T1</SupplierItemCode><ItemDescription>Mąka</ItemDescription>
      <OrderedQuantity>2.5</OrderedQuantity><OrderedUnitNetPrice>3.20</OrderedUnitNetPrice></Line-Item></Line>
    <Line><Line-Item><EAN>5900000000028</EAN><OrderedQuantity>4</OrderedQuantity></Line-Item></Line>
  </Order-Lines>
  <Order-Summary><TotalLines>2</TotalLines><TotalOrderedAmount>6.5</TotalOrderedAmount></Order-Summary>
</Document-Order>");
            return plik;
        }

        [Fact]
        public void ComarchEcodZamowienie_czyta_zamowienie()
        {
            // Buyer maps to Platnik and DeliveryPoint to Odbiorca, each with its ILN as Symbol.
            // ExpectedDeliveryDate fills DataSprzedazy and Remarks fills Opis.
            PzDO pz = EksportHelper.ComarchEcodZamowienie(Plik(
                "<OrderNumber>ZAM/5/2024</OrderNumber><OrderDate>2024-03-05</OrderDate>" +
                "<ExpectedDeliveryDate>2024-03-08</ExpectedDeliveryDate><Remarks>Rano</Remarks>"));

            Assert.Equal("ZAM/5/2024", pz.Naglowek.Numer);
            Assert.Equal(new DateTime(2024, 3, 5), pz.Naglowek.DataWystawienia);
            Assert.Equal(new DateTime(2024, 3, 8), pz.Naglowek.DataSprzedazy);
            Assert.Equal("Rano", pz.Naglowek.Opis);
            Assert.Equal("5900000000100", pz.Platnik.Symbol);
            Assert.Equal("5250000003", pz.Platnik.Nip);
            Assert.Equal("Płatnik Łódź", pz.Platnik.NazwaPelna);
            Assert.Equal("5900000000200", pz.Odbiorca.Symbol);
            // The file names no seller, so Wystawca stays null.
            Assert.Null(pz.Wystawca);
            Assert.Equal(2, pz.Pozycje.Length);
            Assert.Equal("5900000000011", pz.Pozycje[0].Ean);
            Assert.Equal("T1", pz.Pozycje[0].Symbol);
            Assert.Equal("Mąka", pz.Pozycje[0].Nazwa);
            Assert.Equal(2.5M, pz.Pozycje[0].Ilosc);
            Assert.Equal(3.20M, pz.Pozycje[0].Cena);
            // The second line lacks SupplierItemCode and a price, so Symbol becomes an empty
            // string and Cena becomes 0.
            Assert.Equal("", pz.Pozycje[1].Symbol);
            Assert.Equal(0M, pz.Pozycje[1].Cena);
        }

        [Fact]
        public void ComarchEcodZamowienie_data_dostawy_jest_opcjonalna_a_numer_wymagany()
        {
            PzDO pz = EksportHelper.ComarchEcodZamowienie(Plik("<OrderNumber>Z1</OrderNumber><OrderDate>2024-03-05</OrderDate>"));
            // Without ExpectedDeliveryDate, DataSprzedazy stays default(DateTime); without
            // Remarks, Opis stays null.
            Assert.Equal(default(DateTime), pz.Naglowek.DataSprzedazy);
            Assert.Null(pz.Naglowek.Opis);

            // A header without OrderNumber makes the reader throw NullReferenceException.
            Assert.Throws<NullReferenceException>(() => EksportHelper.ComarchEcodZamowienie(Plik("<OrderDate>2024-03-05</OrderDate>")));
        }
    }
}
