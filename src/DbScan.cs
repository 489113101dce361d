/*
 * Reads one document header and its goods movement lines from an ODBC database into named
 * DataTables, using the connection passed to the constructor. Each read binds the document id as
 * its only query parameter. Each read returns null if anything throws.
 */
using System;
using System.Data;
using System.Data.Odbc;

namespace EksportDokument
{
    public class DbScan
    {
        private readonly OdbcConnection polaczenie;

        /// <summary>
        /// Reads the store database through the caller's connection; a closed connection is
        /// opened and closed again by each read.
        /// </summary>
        public DbScan(OdbcConnection polaczenie)
        {
            this.polaczenie = polaczenie;
        }

        public DataTable Dokument_Get(int id)
        {
            try
            {
                OdbcCommand command = new OdbcCommand
                {
                    Connection = polaczenie,
                    CommandText =
                    @"
SELECT CONCAT(DOWOD, DOWODNR) AS numer, data, datz AS terminzaplaty, d.kwota, d.formapl AS formaplatnosci
FROM dokument d WHERE id = ?"
                };

                {
                    // ODBC binds "?" markers by position, so this parameter is matched by its
                    // order, not by the name "@id".
                    OdbcParameter p = command.Parameters.Add("@id", OdbcType.Int);
                    p.Value = id;
                }

                DataTable table = new DataTable("dokument");
                OdbcDataAdapter adapter = new OdbcDataAdapter(command);

                adapter.Fill(table);

                return table;
            }
            catch (Exception)
            {
                // Any exception, including a failed connection, gives null; an id with no row
                // gives an empty table instead.
                return null;
            }
        }

        public DataTable Obroty_Get(int idDokumentu, bool czyRozbijac)
        {
            try
            {
                // Quantity is receipts minus issues, and price is value divided by quantity:
                // receipts 5, issues 2 and value 30 give quantity 3 and price 10. The WHERE clause
                // filters out rows whose quantity would be zero.
                OdbcCommand command = new OdbcCommand
                {
                    Connection = polaczenie,
                    CommandText =
                    @"SELECT
o.idd, o.data, o.ind_typ, o.przych - o.rozch AS ilosc, o.rozwart / (o.przych - o.rozch) AS cena, o.rozwart, t.nazw_mat, t.grupa, t.jm, t.sww, t.pasek, o.vat
FROM obroty o JOIN sltowarow t ON o.ind_mat = t.ind_mat WHERE idd = ? AND o.przych - o.rozch <> 0"
                };

                {
                    OdbcParameter p = command.Parameters.Add("@id", OdbcType.Int);
                    p.Value = idDokumentu;
                }

                DataTable table = new DataTable("obroty");
                OdbcDataAdapter adapter = new OdbcDataAdapter(command);

                adapter.Fill(table);

                return table;
            }
            catch (Exception)
            {
                // As with the document read, null means failure, while a document without lines
                // yields an empty table.
                return null;
            }
        }
    }
}
