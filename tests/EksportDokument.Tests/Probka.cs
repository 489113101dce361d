/*
 * Shared sample data and file helpers for the format tests. Faktura builds a three-line invoice
 * whose totals agree by rate (300.00 net at 23%, 50.00 at 8%, 423.00 gross), with three distinct
 * parties whose symbols W1, O1 and P1 show which party a writer used. Sciezka and Zapisz give
 * every save its own empty folder and check the extension the writer chose. Linie and Elementy
 * then read the result back, by code page or by local element name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Xunit;

namespace EksportDokument.Tests
{
    /// <summary>
    /// The sample invoice that the tests save, and helpers that read back what was written.
    /// </summary>
    internal static class Probka
    {
        /// <summary>
        /// Every call builds a new object, so a test can change its copy without touching other
        /// tests.
        /// </summary>
        public static PzDO Faktura()
        {
            return new PzDO
            {
                OptimaBazaZr = "BazaZrodlowa",
                OptimaBazaDoc = "BazaDocelowa",
                OptimaModul = "Handel",
                Config = new PzConfigDO { Symfonia = new PZConfigSymfoniaModel { NazwaTowaru = "Usługa" } },
                Naglowek = new PzNaglowekDO
                {
                    Id = "77",
                    Numer = "FV/12/2024",
                    DataWystawienia = new DateTime(2024, 3, 5),
                    DataSprzedazy = new DateTime(2024, 3, 4),
                    DataDostawy = new DateTime(2024, 3, 6, 10, 30, 0),
                    TerminZaplaty = new DateTime(2024, 3, 19),
                    FormaPlatnosci = "T",
                    Magazyn = "1",
                    Waluta = "PLN",
                    TypDokumentu = TypDokumentu.FS,
                    WartoscNetto = 350.00M,
                    WartoscVat = 73.00M,
                    WartoscBrutto = 423.00M,
                    PodsumaVat = new[]
                    {
                        new PzPodsumaVatDO { StawkaVat = 23, SymbolVat = "A", Netto = 300.00M, Vat = 69.00M },
                        new PzPodsumaVatDO { StawkaVat = 8, SymbolVat = "B", Netto = 50.00M, Vat = 4.00M }
                    }
                },
                Wystawca = Kontrahent("W1", "Hurtownia Łąka", "5250000001"),
                Odbiorca = Kontrahent("O1", "Sklep Żabka", "5250000002"),
                Platnik = Kontrahent("P1", "Płatnik Spółka Akcyjna", "5250000003"),
                Pozycje = new[]
                {
                    Pozycja("5900000000011", "T1", "Mąka pszenna", 2, 50.00M, "A", 23, 100.00M, 23.00M),
                    Pozycja("5900000000028", "T2", "Cukier biały", 4, 50.00M, "A", 23, 200.00M, 46.00M),
                    Pozycja("5900000000035", "T3", "Żurek", 10, 5.00M, "B", 8, 50.00M, 4.00M)
                }
            };
        }

        /// <summary>
        /// The derived fields differ visibly from their inputs: NazwaPelna appends " z Łodzi" to
        /// the name and KodSieci1 prefixes "SIEC-" to the symbol. Outputs therefore show which
        /// field a writer took, e.g. SIEC-O1 in the colon lines.
        /// </summary>
        private static PzKontrahentDO Kontrahent(string symbol, string nazwa, string nip)
        {
            return new PzKontrahentDO
            {
                Symbol = symbol,
                Nazwa = nazwa,
                NazwaPelna = nazwa + " z Łodzi",
                NazwaL1 = nazwa,
                Ulica = "Piotrkowska",
                NumerDomu = "1",
                Adres = "Piotrkowska 1",
                Miasto = "Łódź",
                KodPocztowy = "90-001",
                Panstwo = "Polska",
                Nip = nip,
                NumerKonta = "11 2222 3333",
                Bank = "Bank Śląski",
                Telefon = "42 600 00 00",
                KodSieci1 = "SIEC-" + symbol
            };
        }

        /// <summary>
        /// IloscZamawiana is ilosc + 1 and CenaSp is cena + 1, so they differ from Ilosc and Cena.
        /// The first line therefore gives 3 ordered against 2 delivered, and 51.00 against 50.00.
        /// </summary>
        private static PzPozycjaDO Pozycja(string ean, string symbol, string nazwa, decimal ilosc, decimal cena,
            string vatSymbol, decimal vat, decimal netto, decimal wartoscVat)
        {
            return new PzPozycjaDO
            {
                Ean = ean, Symbol = symbol, Nazwa = nazwa, Jm = "szt", Sww = "10.61", Ilosc = ilosc,
                IloscZamawiana = ilosc + 1, Cena = cena, CenaSp = cena + 1, VatSymbol = vatSymbol, Vat = vat,
                WartoscNetto = netto, WartoscVat = wartoscVat
            };
        }

        /// <summary>
        /// A path with a ".dat" extension in a new empty folder, which the writers change.
        /// </summary>
        public static string Sciezka()
        {
            // A new GUID-named folder per call keeps tests apart and lets a test check that
            // nothing at all was written into it.
            string katalog = Path.Combine(Path.GetTempPath(), "eksport-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(katalog);
            return Path.Combine(katalog, "dokument.dat");
        }

        public static string Zapisz(PzDO pz, TypyPZ typ, string rozszerzenie)
        {
            string sciezka = Sciezka();
            string zapisana = pz.Zapisz(sciezka, typ);
            // Writers replace the .dat extension with their own and return the final path; this
            // assertion pins the extension expected for each format.
            Assert.Equal(Path.ChangeExtension(sciezka, rozszerzenie), zapisana);
            return zapisana;
        }

        public static string[] Linie(string plik, int stronaKodowa = 1250)
        {
            // Text files are read as code page 1250 by default; the Magnat test passes 852
            // instead.
            return File.ReadAllLines(plik, Encoding.GetEncoding(stronaKodowa));
        }

        public static IEnumerable<XElement> Elementy(XContainer xml, string nazwa)
        {
            // Matching on LocalName ignores XML namespaces, so the helper finds elements whatever
            // namespace a writer uses.
            return xml.Descendants().Where(e => e.Name.LocalName == nazwa);
        }

        public static string Element(XContainer xml, string nazwa)
        {
            // First throws when nothing matches, which makes the calling test fail.
            return Elementy(xml, nazwa).First().Value;
        }
    }
}
