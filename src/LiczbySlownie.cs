using System;
using System.Collections.Generic;

namespace EksportDokument
{
    /// <summary>
    /// Spells money amounts in Polish words, the way an invoice prints them: the złoty part in
    /// words, then the grosze as two digits over 100.
    /// </summary>
    public static class LiczbySlownie
    {
        private static readonly string[] Jednosci =
            { "", "jeden", "dwa", "trzy", "cztery", "pięć", "sześć", "siedem", "osiem", "dziewięć" };
        private static readonly string[] Nastki =
            { "dziesięć", "jedenaście", "dwanaście", "trzynaście", "czternaście", "piętnaście", "szesnaście", "siedemnaście", "osiemnaście", "dziewiętnaście" };
        private static readonly string[] Dziesiatki =
            { "", "", "dwadzieścia", "trzydzieści", "czterdzieści", "pięćdziesiąt", "sześćdziesiąt", "siedemdziesiąt", "osiemdziesiąt", "dziewięćdziesiąt" };
        private static readonly string[] Setki =
            { "", "sto", "dwieście", "trzysta", "czterysta", "pięćset", "sześćset", "siedemset", "osiemset", "dziewięćset" };

        /// <summary>
        /// Each noun in three forms: for one, for 2-4 (but not 12-14) and for all other counts.
        /// </summary>
        private static readonly string[] Zlote = { "złoty", "złote", "złotych" };
        private static readonly string[] Tysiace = { "tysiąc", "tysiące", "tysięcy" };
        private static readonly string[] Miliony = { "milion", "miliony", "milionów" };
        private static readonly string[] Miliardy = { "miliard", "miliardy", "miliardów" };

        /// <summary>
        /// Spells an amount, e.g. 22.50 gives "dwadzieścia dwa złote 50/100". The amount is first
        /// rounded to whole grosze; a negative amount starts with "minus".
        /// </summary>
        public static string KwotaSlownie(decimal kwota)
        {
            decimal wartosc = Math.Abs(Math.Round(kwota, 2, MidpointRounding.AwayFromZero));
            decimal zlote = Math.Truncate(wartosc);
            int grosze = (int)((wartosc - zlote) * 100);

            return string.Format("{0}{1} {2} {3:00}/100",
                kwota < 0 && wartosc > 0 ? "minus " : "",
                zlote == 0 ? "zero" : LiczbaSlownie(zlote),
                Forma(zlote, Zlote),
                grosze);
        }

        /// <summary>
        /// Spells a whole number above zero. More than 999 billions are spelled by the same rule,
        /// as a count of billions.
        /// </summary>
        private static string LiczbaSlownie(decimal liczba)
        {
            List<string> slowa = new List<string>();
            decimal miliardy = Math.Truncate(liczba / 1000000000M);
            if (miliardy > 0)
            {
                slowa.Add(LiczbaSlownie(miliardy) + " " + Forma(miliardy, Miliardy));
            }

            int reszta = (int)(liczba % 1000000000M);
            int[] dzielniki = { 1000000, 1000 };
            string[][] nazwy = { Miliony, Tysiace };
            for (int i = 0; i < dzielniki.Length; i++)
            {
                int grupa = reszta / dzielniki[i];
                reszta %= dzielniki[i];
                if (grupa > 0)
                {
                    slowa.Add(SetkiSlownie(grupa) + " " + Forma(grupa, nazwy[i]));
                }
            }
            if (reszta > 0)
            {
                slowa.Add(SetkiSlownie(reszta));
            }
            return string.Join(" ", slowa);
        }

        /// <summary>
        /// Spells a number from 1 to 999.
        /// </summary>
        private static string SetkiSlownie(int liczba)
        {
            int dziesiatki = liczba / 10 % 10;
            string[] slowa =
            {
                Setki[liczba / 100],
                dziesiatki == 1 ? Nastki[liczba % 10] : Dziesiatki[dziesiatki],
                dziesiatki == 1 ? "" : Jednosci[liczba % 10]
            };
            return string.Join(" ", Array.FindAll(slowa, s => s != ""));
        }

        /// <summary>
        /// Picks the form of a noun for a count: 1 złoty, 2-4 złote (but 12-14 złotych), otherwise
        /// złotych.
        /// </summary>
        private static string Forma(decimal liczba, string[] formy)
        {
            if (liczba == 1)
            {
                return formy[0];
            }
            decimal jednosci = liczba % 10;
            decimal nastki = liczba % 100;
            return jednosci >= 2 && jednosci <= 4 && (nastki < 12 || nastki > 14) ? formy[1] : formy[2];
        }
    }
}
