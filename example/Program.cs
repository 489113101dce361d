/*
 * Builds one fixed sample invoice in memory and saves it with PzDO.Zapisz in the TypyPZ format
 * named by the first argument, at the path given in the second. It then prints the returned path
 * and the gross amount in words.
 */
using System;
using EksportDokument;

namespace Example
{
    /// <summary>
    /// Builds one sample invoice and saves it in the format named on the command line:
    /// Example.exe TYP SCIEZKA, e.g. Example.exe Symfonia /tmp/faktura
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Użycie: Example.exe TYP SCIEZKA, np. Example.exe Symfonia /tmp/faktura");
                return 2;
            }
            // Enum.Parse matches member names case-sensitively and throws ArgumentException for an
            // unknown name, so a bad type ends in an exception rather than exit code 2.
            TypyPZ typ = (TypyPZ)Enum.Parse(typeof(TypyPZ), args[0]);

            // The same object is assigned to both Odbiorca and Platnik below, so receiver and
            // payer carry identical data.
            PzKontrahentDO nabywca = new PzKontrahentDO
            {
                Symbol = "SKLEP1", Nazwa = "Sklep Żabka", NazwaPelna = "Sklep Żabka Sp. z o.o.", Ulica = "Piotrkowska",
                Miasto = "Łódź", KodPocztowy = "90-001", Panstwo = "Polska", Nip = "5250000002"
            };
            // The header totals are the line sums: 10 × 4.00 = 40.00 net at 8% gives 3.20 VAT, and
            // 2 × 30.00 = 60.00 at 23% gives 13.80. Together that is 100.00 net, 17.00 VAT and
            // 117.00 gross.
            PzDO pz = new PzDO
            {
                Config = new PzConfigDO { Symfonia = new PZConfigSymfoniaModel { NazwaTowaru = "Towary handlowe" } },
                Wystawca = new PzKontrahentDO
                {
                    Symbol = "HURT", Nazwa = "Hurtownia Łąka", NazwaPelna = "Hurtownia Łąka S.A.", Ulica = "Polna",
                    Miasto = "Kraków", KodPocztowy = "30-001", Panstwo = "Polska", Nip = "5250000001"
                },
                Odbiorca = nabywca,
                Platnik = nabywca,
                Pozycje = new[]
                {
                    new PzPozycjaDO { Ean = "5900000000011", Symbol = "MAKA", Nazwa = "Mąka pszenna", Jm = "szt", Ilosc = 10,
                        Cena = 4.00M, VatSymbol = "B", Vat = 8, WartoscNetto = 40.00M, WartoscVat = 3.20M },
                    new PzPozycjaDO { Ean = "5900000000028", Symbol = "KAWA", Nazwa = "Kawa mielona", Jm = "szt", Ilosc = 2,
                        Cena = 30.00M, VatSymbol = "A", Vat = 23, WartoscNetto = 60.00M, WartoscVat = 13.80M }
                },
                Naglowek = new PzNaglowekDO
                {
                    Id = "1", Numer = "FV/1/2024", TypDokumentu = TypDokumentu.FS, FormaPlatnosci = "T",
                    DataWystawienia = new DateTime(2024, 3, 5), DataSprzedazy = new DateTime(2024, 3, 5),
                    TerminZaplaty = new DateTime(2024, 3, 19),
                    WartoscNetto = 100.00M, WartoscVat = 17.00M, WartoscBrutto = 117.00M
                }
            };

            // Zapisz returns the path it actually wrote, which can carry a different extension
            // than args[1].
            Console.WriteLine(pz.Zapisz(args[1], typ));
            Console.WriteLine(pz.Naglowek.Slownie);
            return 0;
        }
    }
}
