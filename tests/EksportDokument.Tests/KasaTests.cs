/*
 * Checks how UstawTypBribera maps a payment form and amount to a cash document type: "p" and null
 * give KP, "r" gives KW, and "a" gives BP, or BW at a zero amount.
 */
using Xunit;

namespace EksportDokument.Tests
{
    public class KasaTests
    {
        [Theory]
        [InlineData("p", 10, TypDokKasE.KP)]
        [InlineData("a", 10, TypDokKasE.BP)]
        [InlineData("a", 0, TypDokKasE.BW)]
        [InlineData("r", 10, TypDokKasE.KW)]
        [InlineData(null, 10, TypDokKasE.KP)]
        public void UstawTypBribera_mapuje_forme_platnosci(string formapl, int kwota, TypDokKasE typ)
        {
            Assert.Equal(typ, PzKasaModel.UstawTypBribera(formapl, kwota));
        }
    }
}
