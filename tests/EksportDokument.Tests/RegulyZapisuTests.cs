/*
 * Tests that pin single rules of the writers on the shared sample. They cover account numbers and
 * register splits in the tab-indented text format, and how the register XML divides by document
 * type and payment form. They also cover how the .ini writer treats non-invoices and zero or
 * exempt rates, correction blocks in the invoice XML, and the kind letter in the colon format.
 * Each test changes one or two fields of Probka.Faktura and checks only the lines its rule
 * touches.
 */
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace EksportDokument.Tests
{
    /// <summary>
    /// The rules that the writers rest on, grouped by format.
    /// </summary>
    public class RegulyZapisuTests
    {
        [Fact]
        public void Symfonia_konto_na_K_dostaje_symbol_platnika()
        {
            PzDO pz = Probka.Faktura();
            // An account ending in K gets the payer's symbol appended: "201-K" becomes "201-KP1"
            // because Platnik.Symbol is P1. This happens in the main entries and in the cash
            // booking alike; other accounts stay as given.
            pz.Naglowek.KontaKsiegowe = new KontaKsiegoweDokumentu { Brutto = "201-K", Netto = "730", Vat = "221" };
            // SymbolFaktury lists "T", which is also the sample's FormaPlatnosci.
            pz.Naglowek.KsiegowanieGotowkaKarta = new KontaKsiegoweDokumentu { SymbolFaktury = new[] { "T" }, Brutto = "100", Netto = "201-K" };

            string[] linie = Probka.Linie(Probka.Zapisz(pz, TypyPZ.Symfonia, "txt"));

            // Five entries come out: the gross, net and VAT accounts from KontaKsiegowe, then the
            // cash booking's gross and net accounts. Net posts 350.00 and VAT 73.00, while the
            // three others each post the full gross of 423.00.
            Assert.Equal(new[] { "201-KP1", "730", "221", "100", "201-KP1" },
                linie.Where(l => l.StartsWith("\t\tkonto =")).Select(l => l.Substring(9)));
            Assert.Equal(new[] { "423.00", "350.00", "73.00", "423.00", "423.00" },
                linie.Where(l => l.StartsWith("\t\tkwota =")).Select(l => l.Substring(9)));
        }

        [Fact]
        public void Symfonia_konto_brutto_bez_ksiegowania_gotowki_nie_zapisuje_rozliczenia()
        {
            PzDO pz = Probka.Faktura();
            pz.Naglowek.KontaKsiegowe = new KontaKsiegoweDokumentu { Brutto = "201", Netto = "730", Vat = "221" };
            string plik = Probka.Sciezka();

            // The writer takes the path by ref and replaces it with the file it wrote, which is
            // why Linie can read plik afterwards.
            Assert.True(EksportHelper.PZSymfonia(ref plik, pz));
            Assert.Equal(new[] { "201", "730", "221" },
                Probka.Linie(plik).Where(l => l.StartsWith("\t\tkonto =")).Select(l => l.Substring(9)));
        }

        [Fact]
        public void Symfonia_bez_konta_brutto_zapisuje_jeden_zapis_netto()
        {
            // With no accounts set, a single Zapis entry is written: account 7 with the net
            // 350.00, described by Config.Symfonia.NazwaTowaru.
            string[] linie = Probka.Linie(Probka.Zapisz(Probka.Faktura(), TypyPZ.Symfonia, "txt"));

            Assert.Single(linie, "\tZapis {");
            Assert.Contains("\t\tkonto =7", linie);
            Assert.Contains("\t\tkwota =350.00", linie);
            Assert.Contains("\t\topis =Usługa", linie);
        }

        [Fact]
        public void Symfonia_zerowe_brutto_dzieli_rejestr_na_zaliczki_i_reszte()
        {
            PzDO pz = Probka.Faktura();
            // At zero gross the register splits into advance and rest. T1 (listed as an advance)
            // gives 100.00 at 23, and the remaining lines give 200.00 at 23 and 50.00 at 8,
            // numbered 1 to 3, instead of the 300.00/50.00 rate sums.
            pz.Naglowek.WartoscBrutto = 0;
            pz.Naglowek.SymbolTowaruZaliczki = new[] { "T1" };

            string[] linie = Probka.Linie(Probka.Zapisz(pz, TypyPZ.Symfonia, "txt"));

            Assert.Equal(new[] { "netto1 =100.00", "stawka1 =23", "netto2 =200.00", "stawka2 =23", "netto3 =50.00", "stawka3 =8" },
                linie.Where(l => l.StartsWith("\t\tnetto") || l.StartsWith("\t\tstawka")).Select(l => l.Trim()));
        }

        /// <summary>
        /// FS goes to the sales register and FZ to the purchase one. Payment form "T" is written as
        /// przelew, while null and "G" become gotówka. A negative gross and FZ both give rozchód,
        /// yet KWOTA_PLAT stays 423 in every row.
        /// </summary>
        [Theory]
        [InlineData(TypDokumentu.FS, "T", 423, "REJESTR_SPRZEDAZY_VAT", "przelew", "przychód")]
        [InlineData(TypDokumentu.FS, null, -423, "REJESTR_SPRZEDAZY_VAT", "gotówka", "rozchód")]
        [InlineData(TypDokumentu.FZ, "G", 423, "REJESTR_ZAKUPU_VAT", "gotówka", "rozchód")]
        public void OptimaXml2_dzieli_FS_i_FZ_i_mapuje_forme_platnosci(TypDokumentu typ, string forma, int brutto,
            string rejestr, string formaZapisana, string kierunek)
        {
            PzDO pz = Probka.Faktura();
            pz.Naglowek.TypDokumentu = typ;
            pz.Naglowek.FormaPlatnosci = forma;
            pz.Naglowek.WartoscBrutto = brutto;

            XDocument xml = XDocument.Load(Probka.Zapisz(pz, TypyPZ.OptimaXml2, "xml"));

            XElement wpis = Probka.Elementy(xml, rejestr).Single();
            // In each case exactly one register element exists across both kinds, so a document is
            // not written to both registers.
            Assert.Single(Probka.Elementy(xml, "REJESTR_SPRZEDAZY_VAT").Concat(Probka.Elementy(xml, "REJESTR_ZAKUPU_VAT")));
            Assert.Equal("Handel", Probka.Element(wpis, "MODUL"));
            Assert.Equal(formaZapisana, Probka.Element(wpis, "FORMA_PLATNOSCI"));
            Assert.Equal(kierunek, Probka.Element(wpis, "KIERUNEK"));
            Assert.Equal("423", Probka.Element(wpis, "KWOTA_PLAT"));
        }

        [Fact]
        public void OptimaXml2_inny_typ_zapisuje_tylko_kontrahentow()
        {
            PzDO pz = Probka.Faktura();
            // PA is neither FS nor FZ, so only the two KONTRAHENT entries for receiver and payer
            // are written.
            pz.Naglowek.TypDokumentu = TypDokumentu.PA;

            XDocument xml = XDocument.Load(Probka.Zapisz(pz, TypyPZ.OptimaXml2, "xml"));

            Assert.Equal(2, Probka.Elementy(xml, "KONTRAHENT").Count());
            Assert.Empty(Probka.Elementy(xml, "REJESTR_SPRZEDAZY_VAT"));
            Assert.Empty(Probka.Elementy(xml, "REJESTR_ZAKUPU_VAT"));
        }

        [Fact]
        public void MalaKsiegowosc_dokument_nie_faktura_idzie_na_detaliste()
        {
            PzDO pz = Probka.Faktura();
            // With CzyFaktura false, the party is written as DETALISTA with an empty NIP, and the
            // payer's NIP appears nowhere in the file.
            pz.Naglowek.CzyFaktura = false;

            string[] linie = Probka.Linie(Probka.Zapisz(pz, TypyPZ.MalaKsiegowosc, "ini"));

            Assert.Contains("KONTRAHENT=DETALISTA", linie);
            Assert.Contains("KONTRAHENT-NIP=", linie);
            Assert.DoesNotContain(linie, l => l.Contains("5250000003"));
        }

        [Fact]
        public void MalaKsiegowosc_stawki_zero_i_zwolnione()
        {
            PzDO pz = Probka.Faktura();
            // VatSymbol F gives NETTO-00 and G gives NETTO ZWOLNIONE, even though Vat is still 23.
            // Z with rate 0 gives NETTO-0, and none of the three writes a VAT- line.
            pz.Pozycje[0].VatSymbol = "F";
            pz.Pozycje[1].VatSymbol = "G";
            pz.Pozycje[2].VatSymbol = "Z";
            pz.Pozycje[2].Vat = 0;

            string[] linie = Probka.Linie(Probka.Zapisz(pz, TypyPZ.MalaKsiegowosc, "ini"));

            Assert.Equal(new[] { "NETTO-00=100.00", "NETTO ZWOLNIONE=200.00", "NETTO-0=50.00" },
                linie.Where(l => l.StartsWith("NETTO")));
            Assert.DoesNotContain(linie, l => l.StartsWith("VAT-"));
        }

        [Fact]
        public void Insignum_korekta_zapisuje_bloki_korekty()
        {
            PzDO pz = Probka.Faktura();
            // CzyKorekta changes the type to FK and adds one CorrectedInvoice and a
            // BeforeCorrection per line, holding the original quantities to three decimals. It
            // also adds one TotalBeforeCorrection and an after-correction tax summary per rate.
            pz.Naglowek.CzyKorekta = true;

            XDocument xml = XDocument.Load(Probka.Zapisz(pz, TypyPZ.Insignum, "xml"));

            Assert.Equal("FK", Probka.Element(xml, "DocumentType"));
            Assert.Single(Probka.Elementy(xml, "CorrectedInvoice"));
            Assert.Equal(new[] { "2.000", "4.000", "10.000" },
                Probka.Elementy(xml, "BeforeCorrection").Select(e => e.Element("Quantity").Value));
            Assert.Single(Probka.Elementy(xml, "TotalBeforeCorrection"));
            Assert.Equal(2, Probka.Elementy(xml, "TaxSummaryLineAfterCorrection").Count());
        }

        [Fact]
        public void SpolemHermes_dokument_DS_ma_rodzaj_D()
        {
            PzDO pz = Probka.Faktura();
            // For DS every line carries the kind letter D, where an invoice carries F (see
            // ZapisTests).
            pz.Naglowek.TypDokumentu = TypDokumentu.DS;

            Assert.All(Probka.Linie(Probka.Zapisz(pz, TypyPZ.SpolemHermes, "txt")), l => Assert.Contains(":+:D:", l));
        }
    }
}
