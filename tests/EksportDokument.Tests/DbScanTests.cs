/*
 * Integration tests that run DbScan against a live ODBC database named scan. Each test deletes and
 * inserts its own rows under fixed ids, then reads them back through Dokument_Get or Obroty_Get.
 * Wykonaj runs every setup statement on its own connection, which it closes before DbScan reads. A
 * final test checks what happens when the connection cannot open.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using Xunit;

namespace EksportDokument.Tests
{
    /// <summary>
    /// DbScan on rows that each test inserts into the MariaDB stand-in (stubs/scan.sql).
    /// </summary>
    public class DbScanTests
    {
        /// <summary>
        /// SCAN_ODBC is read on every call; when it is unset, the fallback string points at a local
        /// database scan.
        /// </summary>
        private static OdbcConnection Polaczenie()
        {
            return new OdbcConnection(Environment.GetEnvironmentVariable("SCAN_ODBC")
                ?? "Driver={MariaDB Unicode};Server=localhost;Database=scan;User=scan;Password=scan;");
        }

        private static void Wykonaj(string sql, params object[] wartosci)
        {
            using (OdbcConnection polaczenie = Polaczenie())
            using (OdbcCommand command = new OdbcCommand(sql, polaczenie))
            {
                foreach (object wartosc in wartosci)
                {
                    // ODBC binds by position to the ? markers, so the name "?" carries no meaning:
                    // values bind in the order given, and their count must match the markers.
                    command.Parameters.AddWithValue("?", wartosc);
                }
                polaczenie.Open();
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void Dokument_Get_czyta_naglowek_dokumentu()
        {
            // Deleting first keeps reruns repeatable. A leftover 9101 row would be duplicated, and
            // 9102 must be absent for the empty-result check below.
            Wykonaj("DELETE FROM dokument WHERE id IN (?, ?)", 9101, 9102);
            Wykonaj("INSERT INTO dokument (id, dowod, dowodnr, data, datz, kwota, formapl) VALUES (?, ?, ?, ?, ?, ?, ?)",
                9101, "FV", "0012", new DateTime(2024, 3, 5), new DateTime(2024, 3, 19), 123.45M, "p");

            using (OdbcConnection polaczenie = Polaczenie())
            {
                DbScan scan = new DbScan(polaczenie);
                DataTable dokument = scan.Dokument_Get(9101);

                DataRow wiersz = Assert.Single(dokument.Rows.Cast<DataRow>());
                // The expected row shows numer built from dowod and dowodnr: "FV" + "0012" gives
                // "FV0012", with the leading zeros kept.
                Assert.Equal("FV0012", wiersz["numer"]);
                Assert.Equal(new DateTime(2024, 3, 5), wiersz["data"]);
                Assert.Equal(new DateTime(2024, 3, 19), wiersz["terminzaplaty"]);
                // Convert.ToDecimal makes the check independent of which numeric type the provider
                // returns for kwota.
                Assert.Equal(123.45M, Convert.ToDecimal(wiersz["kwota"]));
                Assert.Equal("p", wiersz["formaplatnosci"]);

                // An id with no row yields an empty table, not null; null is reserved for the
                // failed-connection case in the last test.
                Assert.Empty(scan.Dokument_Get(9102).Rows);
            }
        }

        [Fact]
        public void Obroty_Get_czyta_pozycje_bez_zerowej_ilosci()
        {
            Wykonaj("DELETE FROM obroty WHERE idd IN (?, ?)", 9201, 9202);
            // Items are cleared too, because the returned rows carry item columns (nazw_mat, jm,
            // pasek) from sltowarow.
            Wykonaj("DELETE FROM sltowarow WHERE ind_mat IN (?, ?)", 9201, 9202);
            Wykonaj("INSERT INTO sltowarow (ind_mat, nazw_mat, grupa, jm, sww, pasek) VALUES (?, ?, ?, ?, ?, ?), (?, ?, ?, ?, ?, ?)",
                9201, "Mąka pszenna", "SPOZ", "kg", "10.61", "5900000000011",
                9202, "Żurek", "SPOZ", "szt", "10.89", "5900000000035");
            string wstaw = "INSERT INTO obroty (idd, data, ind_typ, przych, rozch, rozwart, ind_mat, vat) VALUES (?, ?, ?, ?, ?, ?, ?, ?)";
            DateTime data = new DateTime(2024, 3, 5);
            // Document 9201 gets a receipt of 10 worth 45.00, an issue of 4 worth 100.00, and a
            // row with 3 in and 3 out; the 9202 row belongs to another document.
            Wykonaj(wstaw, 9201, data, "P", 10M, 0M, 45.00M, 9201, "B");
            Wykonaj(wstaw, 9201, data, "W", 0M, 4M, 100.00M, 9202, "A");
            Wykonaj(wstaw, 9201, data, "P", 3M, 3M, 9.00M, 9202, "A");
            Wykonaj(wstaw, 9202, data, "P", 1M, 0M, 1.00M, 9201, "B");

            using (OdbcConnection polaczenie = Polaczenie())
            {
                // Sorting by name removes any dependence on the order in which the query returns
                // rows.
                DataRow[] wiersze = new DbScan(polaczenie).Obroty_Get(9201, false).Rows.Cast<DataRow>()
                    .OrderBy(w => w["nazw_mat"]).ToArray();

                // Only two rows remain: the 3-in/3-out row nets to zero quantity and is dropped,
                // and document 9202 is filtered out.
                Assert.Equal(2, wiersze.Length);
                Assert.Equal("Mąka pszenna", wiersze[0]["nazw_mat"]);
                Assert.Equal(10M, Convert.ToDecimal(wiersze[0]["ilosc"]));
                // cena is value over quantity: 45.00 / 10 = 4.5.
                Assert.Equal(4.5M, Convert.ToDecimal(wiersze[0]["cena"]));
                Assert.Equal("kg", wiersze[0]["jm"]);
                Assert.Equal("5900000000011", wiersze[0]["pasek"]);
                Assert.Equal("Żurek", wiersze[1]["nazw_mat"]);
                // An issue counts as negative: ilosc = przych − rozch = 0 − 4 = −4, and cena =
                // 100.00 / −4 = −25.
                Assert.Equal(-4M, Convert.ToDecimal(wiersze[1]["ilosc"]));
                Assert.Equal(-25M, Convert.ToDecimal(wiersze[1]["cena"]));
            }
        }

        [Fact]
        public void Polaczenie_ktore_sie_nie_otwiera_daje_null()
        {
            // The wrong password makes Open fail, and DbScan then returns null from both reads
            // instead of throwing.
            using (OdbcConnection polaczenie = new OdbcConnection("Driver={MariaDB Unicode};Server=localhost;Database=scan;User=scan;Password=zle;"))
            {
                DbScan scan = new DbScan(polaczenie);

                Assert.Null(scan.Dokument_Get(9101));
                Assert.Null(scan.Obroty_Get(9201, false));
            }
        }
    }
}
