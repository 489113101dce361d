/*
 * Checks PzNaglowekDO.Slownie, the gross amount in words, across the Polish noun forms. A count of
 * 1 takes złoty, 2–4 take złote except 12–14, and all others take złotych; the same rule picks the
 * tysiąc, milion and miliard forms. The amount is rounded to whole grosze first, so 0.999 reads as
 * one złoty.
 */
using System.Globalization;
using Xunit;

namespace EksportDokument.Tests
{
    public class SlownieTests
    {
        [Theory]
        [InlineData("0", "zero złotych 00/100")]
        [InlineData("1", "jeden złoty 00/100")]
        [InlineData("22.50", "dwadzieścia dwa złote 50/100")]
        [InlineData("12", "dwanaście złotych 00/100")]
        [InlineData("105.07", "sto pięć złotych 07/100")]
        [InlineData("1234.56", "jeden tysiąc dwieście trzydzieści cztery złote 56/100")]
        [InlineData("15000", "piętnaście tysięcy złotych 00/100")]
        [InlineData("24000", "dwadzieścia cztery tysiące złotych 00/100")]
        [InlineData("1001001", "jeden milion jeden tysiąc jeden złotych 00/100")]
        [InlineData("3000000", "trzy miliony złotych 00/100")]
        [InlineData("2000000000", "dwa miliardy złotych 00/100")]
        [InlineData("11000000000", "jedenaście miliardów złotych 00/100")]
        [InlineData("-45.10", "minus czterdzieści pięć złotych 10/100")]
        [InlineData("0.999", "jeden złoty 00/100")]
        public void Slownie_podaje_kwote_brutto_slowami(string kwota, string slownie)
        {
            // Parsing with InvariantCulture keeps "22.50" a decimal point whatever the machine's
            // locale.
            PzNaglowekDO naglowek = new PzNaglowekDO { WartoscBrutto = decimal.Parse(kwota, CultureInfo.InvariantCulture) };

            Assert.Equal(slownie, naglowek.Slownie);
        }
    }
}
