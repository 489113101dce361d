/*
 * Writes each PzDO document into one text file of brace-delimited records and reports success as a
 * bool. PZSymfonia swaps the target path's extension for .txt and returns that path through the
 * ref parameter. For every document it writes a contractor record, a goods record and a document
 * record; the document record nests buyer data, ledger postings, a VAT register and a payment
 * transaction. Numbers go through one culture copy with a dot decimal point and no digit grouping,
 * and dates use fixed yyyy-MM-dd patterns. Posting ids and position numbers are counters that
 * restart for each document and grow as postings are written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Globalization;

namespace EksportDokument
{
    public partial class EksportHelper
    {
        /// <summary>
        /// Eksport PZ do Symfonii
        /// </summary>
        /// <param name="plik"></param>
        /// <param name="dokumenty"></param>
        /// <returns></returns>
        public static bool PZSymfonia(ref string plik, params PzDO[] dokumenty)
        {
            bool result;
            // Everything below runs inside this try. A failure anywhere, from opening the file to
            // a null property on a document, makes the method return false instead of throwing.
            // Lines written before the failure still reach the file, because the using block
            // disposes the writer on the way out.
            try
            {
                // The current culture's number format can be read-only and is shared by the
                // thread, so the separators are changed on a clone. Every string.Format call below
                // receives this copy.
                CultureInfo numberSeparator = (CultureInfo)CultureInfo.CurrentCulture.Clone();

                // A dot decimal separator and an empty group separator make N2 output such as
                // 1234567.891 come out as 1234567.89 whatever the machine's regional settings are.
                // Without them it could come out as 1 234 567,89.
                numberSeparator.NumberFormat.NumberDecimalSeparator = ".";
                numberSeparator.NumberFormat.NumberGroupSeparator = "";
                numberSeparator.NumberFormat.CurrencyDecimalSeparator = ".";
                numberSeparator.NumberFormat.CurrencyGroupSeparator = "";
                // The extension is replaced before the file is opened, so the caller sees the new
                // path through ref even when the export later fails. For example, report.csv
                // becomes report.txt, and a name without an extension gets .txt added.
                plik = Path.ChangeExtension(plik, "txt");
                // Passing false overwrites an existing file instead of appending to it. Code page
                // 1250 writes the Polish letters in the data and in fixed texts such as the
                // posting descriptions as single bytes of that Windows encoding.
                using (StreamWriter writer = new StreamWriter(plik, false,
                    Encoding.GetEncoding(1250)))
                {
                    // With no documents passed, the loop is skipped and the result is an empty
                    // file and true. A null array throws here, and the catch turns that into
                    // false.
                    foreach (PzDO pz in dokumenty)
                    {
                        // This blank line starts each document group, so consecutive groups are
                        // separated by an empty line.
                        writer.WriteLine();
                        // The payer's Symbol is written here as both ID and kod. The same value
                        // appears again as kodKH, kodOdKH, khid and khkod in the document record,
                        // and as the suffix of accounts ending in K.
                        writer.WriteLine("Kontrahent {");
                        writer.WriteLine(string.Format(numberSeparator, "\tID ={0}", pz.Platnik.Symbol));
                        writer.WriteLine(string.Format(numberSeparator, "\tflag ={0}", 0));
                        writer.WriteLine(string.Format(numberSeparator, "\tsubtyp ={0}", 0));
                        writer.WriteLine(string.Format(numberSeparator, "\tznacznik ={0}", 0));
                        writer.WriteLine(string.Format(numberSeparator, "\tkod ={0}", pz.Platnik.Symbol));
                        writer.WriteLine(string.Format(numberSeparator, "\tnazwa ={0}", pz.Platnik.NazwaPelna));
                        writer.WriteLine(string.Format(numberSeparator, "\tmiejscowosc ={0}", pz.Platnik.Miasto));
                        writer.WriteLine(string.Format(numberSeparator, "\tulica ={0}", pz.Platnik.Ulica));
                        writer.WriteLine(string.Format(numberSeparator, "\tkodpocz ={0}", pz.Platnik.KodPocztowy));
                        writer.WriteLine(string.Format(numberSeparator, "\ttel1 ={0}", pz.Platnik.Telefon));
                        writer.WriteLine(string.Format(numberSeparator, "\ttel2 ={0}", ""));
                        writer.WriteLine(string.Format(numberSeparator, "\tfax ={0}", ""));
                        writer.WriteLine(string.Format(numberSeparator, "\tbkonto ={0}", pz.Platnik.NumerKonta));
                        writer.WriteLine(string.Format(numberSeparator, "\tbnazwa ={0}", ""));
                        writer.WriteLine(string.Format(numberSeparator, "\tnip ={0}", pz.Platnik.Nip));
                        // The country code is a fixed literal and does not depend on the Panstwo
                        // value written as the country name on the next line.
                        writer.WriteLine(string.Format(numberSeparator, "\tkrajKod ={0}", "PL"));
                        writer.WriteLine(string.Format(numberSeparator, "\tkrajNazwa ={0}", pz.Platnik.Panstwo));
                        writer.WriteLine(string.Format(numberSeparator, "\tAktywny ={0}", 1));
                        writer.WriteLine("}");

                        // The goods record is the same for every document: a fixed Id of 1, empty
                        // VAT rate and unit, and the configured NazwaTowaru as both code and name.
                        writer.WriteLine("Towar {");
                        writer.WriteLine(string.Format(numberSeparator, "\tId ={0}", 1));
                        writer.WriteLine(string.Format(numberSeparator, "\tflag ={0}", 0));
                        writer.WriteLine(string.Format(numberSeparator, "\tsubtyp ={0}", 0));
                        writer.WriteLine(string.Format(numberSeparator, "\tznacznik ={0}", 0));
                        writer.WriteLine(string.Format(numberSeparator, "\tinfo ={0}", "N"));
                        writer.WriteLine(string.Format(numberSeparator, "\tosoba ={0}", ""));
                        writer.WriteLine(string.Format(numberSeparator, "\tkod ={0}", pz.Config.Symfonia.NazwaTowaru));
                        writer.WriteLine(string.Format(numberSeparator, "\tnazwa ={0}", pz.Config.Symfonia.NazwaTowaru));
                        writer.WriteLine(string.Format(numberSeparator, "\tstawkaVAT ={0}", ""));
                        writer.WriteLine(string.Format(numberSeparator, "\tjm ={0}", ""));
                        writer.WriteLine("}");

                        // The document record stays open until the closing brace at the end of the
                        // loop body. Its nested blocks are indented by one tab and their fields by
                        // two.
                        writer.WriteLine("Dokument {");

                        writer.WriteLine(string.Format(numberSeparator, "\tkodKH ={0}", pz.Platnik.Symbol));
                        writer.WriteLine(string.Format(numberSeparator, "\tkodOdKH ={0}", pz.Platnik.Symbol));
                        // These contractor fields are built by concatenation, with a space on both
                        // sides of the equals sign, unlike the formatted lines around them. A null
                        // value prints as nothing after the sign.
                        writer.WriteLine("\tkhid = " + pz.Platnik.Symbol);
                        writer.WriteLine("\tkhkod = " + pz.Platnik.Symbol);
                        writer.WriteLine("\tkhnazwa = " + pz.Platnik.NazwaPelna);
                        writer.WriteLine("\tkhadres = " + pz.Platnik.Ulica);
                        writer.WriteLine("\tkhdom = " + pz.Platnik.NumerDomu);
                        writer.WriteLine("\tkhlokal = " + pz.Platnik.NumerLokalu);
                        writer.WriteLine("\tkhmiasto = " + pz.Platnik.Miasto);
                        writer.WriteLine("\tkhkodpocz = " + pz.Platnik.KodPocztowy);
                        writer.WriteLine("\tkhnip = " + pz.Platnik.Nip);

                        // The warehouse code is the literal prefix MAGAZYN and a space, followed
                        // by the header's Magazyn value.
                        writer.WriteLine(string.Format(numberSeparator, "\tkodMag =MAGAZYN {0}", pz.Naglowek.Magazyn));
                        writer.WriteLine(string.Format(numberSeparator, "\tnumer_obcy ={0}", pz.Naglowek.Numer));
                        writer.WriteLine(string.Format(numberSeparator, "\tforma_platnosci ={0}", pz.Naglowek.FormaPlatnosci));
                        writer.WriteLine(string.Format(numberSeparator, "\trejestr_platnosci ={0}", ""));
                        // Purchase date and sale date both come from DataSprzedazy, while data
                        // further down carries DataWystawienia.
                        writer.WriteLine(string.Format(numberSeparator, "\tdata_zakupu ={0:yyyy-MM-dd}", pz.Naglowek.DataSprzedazy));
                        // The document name is the same fixed literal for every document,
                        // correction or not.
                        writer.WriteLine(string.Format(numberSeparator, "\tnazwa ={0}", "Faktura Sprzedaży"));
                        writer.WriteLine(string.Format(numberSeparator, "\tdata ={0:yyyy-MM-dd}", pz.Naglowek.DataWystawienia));
                        writer.WriteLine(string.Format(numberSeparator, "\tdatasp ={0:yyyy-MM-dd}", pz.Naglowek.DataSprzedazy));
                        writer.WriteLine(string.Format(numberSeparator, "\tok ={0}", 1));
                        writer.WriteLine(string.Format(numberSeparator, "\tplattermin ={0:yyyy-MM-dd}", pz.Naglowek.TerminZaplaty));
                        // The boolean cancellation flag is written as 1 or 0.
                        writer.WriteLine(string.Format(numberSeparator, "\tanulowany ={0}", pz.Naglowek.Anlulowany ? 1 : 0));
                        // Header totals use N2 with the dot culture: two decimals, no grouping. A
                        // gross of 1230 prints as 1230.00 and a gross of 12345.678 as 12345.68.
                        writer.WriteLine(string.Format(numberSeparator, "\tkwota ={0:N2}", pz.Naglowek.WartoscBrutto));
                        writer.WriteLine(string.Format(numberSeparator, "\tnetto ={0:N2}", pz.Naglowek.WartoscNetto));
                        writer.WriteLine(string.Format(numberSeparator, "\tvat ={0:N2}", pz.Naglowek.WartoscVat));
                        writer.WriteLine(string.Format(numberSeparator, "\ttyp_dk ={0}", "FVS"));
                        writer.WriteLine(string.Format(numberSeparator, "\texp_fk ={0}", 0));
                        // For a correction, the original document's number and date are written.
                        // Otherwise both keys are still written with empty values, so every
                        // document record contains them.
                        if (pz.Naglowek.CzyKorekta)
                        {
                            writer.WriteLine(string.Format(numberSeparator, "\tNazwaKor ={0}", pz.Naglowek.PierwotnyNumer));
                            writer.WriteLine(string.Format(numberSeparator, "\tDataKor ={0:yyyy-MM-dd}", pz.Naglowek.PierwotnyData));
                        }
                        else
                        {
                            writer.WriteLine("\tNazwaKor =");
                            writer.WriteLine("\tDataKor =");
                        }
                        // A correction with non-negative net is registered on the sale date. A
                        // correction with negative net, or any non-correction, is registered on
                        // the issue date. For example, a correction with net -50 gets datarej from
                        // DataWystawienia.
                        if (pz.Naglowek.CzyKorekta && pz.Naglowek.WartoscNetto >= 0)
                        {
                            writer.WriteLine(string.Format(numberSeparator, "\tdatarej ={0:yyyy-MM-dd}", pz.Naglowek.DataSprzedazy));
                        }
                        else
                            writer.WriteLine(string.Format(numberSeparator, "\tdatarej ={0:yyyy-MM-dd}", pz.Naglowek.DataWystawienia));
                        // The payment date field is always filled from DataSprzedazy, whether or
                        // not the document is a correction.
                        writer.WriteLine(string.Format(numberSeparator, "\tDatawpl ={0:yyyy-MM-dd}", pz.Naglowek.DataSprzedazy));

                        // These FK fields are fixed literals, except the name and description,
                        // which repeat the header's Numer and Opis.
                        writer.WriteLine(string.Format(numberSeparator, "\tsymbol FK ={0}", "FVR"));
                        writer.WriteLine(string.Format(numberSeparator, "\tobsluguj jak ={0}", "FVS"));
                        writer.WriteLine(string.Format(numberSeparator, "\tFK nazwa ={0}", pz.Naglowek.Numer));
                        writer.WriteLine(string.Format(numberSeparator, "\topis FK ={0}", pz.Naglowek.Opis));

                        // A zero passed through N2 prints as 0.00.
                        writer.WriteLine(string.Format(numberSeparator, "\tKwotaPozaRej ={0:N2}", 0));




                        // The buyer block repeats the payer data. Its khadres comes from Adres,
                        // while the document-level khadres above is taken from Ulica.
                        writer.WriteLine("\tDane nabywcy {");
                        writer.WriteLine(string.Format(numberSeparator, "\t\tfk_ident ={0}", ""));
                        writer.WriteLine(string.Format(numberSeparator, "\t\tkhid ={0}", pz.Platnik.Symbol));
                        writer.WriteLine(string.Format(numberSeparator, "\t\tkhkod ={0}", pz.Platnik.Symbol));
                        writer.WriteLine(string.Format(numberSeparator, "\t\tkhnazwa ={0}", pz.Platnik.NazwaPelna));
                        writer.WriteLine(string.Format(numberSeparator, "\t\tkhadres ={0}", pz.Platnik.Adres));
                        writer.WriteLine(string.Format(numberSeparator, "\t\tkhmiasto ={0}", pz.Platnik.Miasto));
                        writer.WriteLine(string.Format(numberSeparator, "\t\tkhkodpocz ={0}", pz.Platnik.KodPocztowy));
                        writer.WriteLine(string.Format(numberSeparator, "\t\tkhnip ={0}", pz.Platnik.Nip));
                        writer.WriteLine("\t}");

                        // Advance lines are those whose Symbol SymbolTowaruZaliczki contains; when
                        // that setting is null, no line matches. The query is lazy, so Any and
                        // each Sum below walk Pozycje again.
                        IEnumerable<PzPozycjaDO> zaliczkiPozycje = pz.Pozycje.Where(x => pz.Naglowek.SymbolTowaruZaliczki != null && pz.Naglowek.SymbolTowaruZaliczki.Contains(x.Symbol));
                        // czySaZaliczki gates both the sums below and the parallel advance
                        // postings in both gross branches.
                        bool czySaZaliczki = zaliczkiPozycje.Any();

                        // The sums stay zero when no advance line exists. This lets the zero-gross
                        // branch subtract wartoscNettoZaliczki without checking first.
                        decimal wartoscBruttoZaliczki = 0;
                        decimal wartoscNettoZaliczki = 0;
                        decimal wartoscVatZaliczki = 0;
                        // nrRozl numbers the postings of one document from 1 and goes up by one
                        // per posting written. Pozycja starts at 0 and goes up once per group, on
                        // that group's last posting. Postings in one group therefore share a
                        // position and are told apart by Rozbicie 0, 1 and 2.
                        int nrRozl = 1;
                        int Pozycja = 0;
                        if (czySaZaliczki)
                        {
                            // The sums are computed only when at least one advance line exists.
                            wartoscBruttoZaliczki = zaliczkiPozycje.Sum(x => x.WartoscBrutto);
                            wartoscNettoZaliczki = zaliczkiPozycje.Sum(x => x.WartoscNetto);
                            wartoscVatZaliczki = zaliczkiPozycje.Sum(x => x.WartoscVat);

                        }
                        // Without a configured gross account, the document gets a single net
                        // posting from the else branch at the end and no settlement pair.
                        if (pz.Naglowek.KontaKsiegowe.Brutto != null)
                        {
                            // A non-zero gross produces a balanced trio: the gross on the WN side
                            // against net and VAT on the MA side.
                            if (pz.Naglowek.WartoscBrutto != 0)
                            {
                                var kontoBrutto = pz.Naglowek.KontaKsiegowe.Brutto;
                                // An account ending in K gets the payer's Symbol appended. For
                                // example, ABC-K with Symbol X1 becomes ABC-KX1. The outer null
                                // check ensures EndsWith has a string here.
                                if (kontoBrutto.EndsWith("K"))
                                    kontoBrutto += pz.Platnik.Symbol;


                                // In this branch the trio gets IdDlaRozliczen 1, 2 and 3, Pozycja
                                // 0 for all three, and Rozbicie 0, 1 and 2.
                                writer.WriteLine("\tZapis {");
                                writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =WN"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", pz.Naglowek.WartoscBrutto));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", kontoBrutto));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));
                                writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0}", "Usługa hotelowa"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =0"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =0"));
                                writer.WriteLine("\t}");

                                writer.WriteLine("\tZapis {");
                                writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =MA"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", pz.Naglowek.WartoscNetto));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", pz.Naglowek.KontaKsiegowe.Netto));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));
                                writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0}", "Usługa hotelowa"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =1"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =0"));
                                writer.WriteLine("\t}");

                                writer.WriteLine("\tZapis {");
                                writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =MA"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", pz.Naglowek.WartoscVat));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", pz.Naglowek.KontaKsiegowe.Vat));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));
                                writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0}", "Usługa hotelowa"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                // The post-increment prints 0 and then moves Pozycja to 1 for
                                // whatever group comes next.
                                writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja++));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =2"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =0"));
                                writer.WriteLine("\t}");

                                // Advance lines add a parallel pair with ZapisRownolegly 33 and
                                // the advance net sum on both sides. The pair takes ids 4 and 5
                                // and Pozycja 1, which then becomes 2. The trio above keeps the
                                // full header amounts.
                                if (czySaZaliczki)
                                {
                                    writer.WriteLine("\tZapis {");
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =WN"));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", wartoscNettoZaliczki));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", pz.Naglowek.KsiegowanieRownolegle.Brutto));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0}", "Usługa hotelowa - zaliczka"));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =0"));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =33"));
                                    writer.WriteLine("\t}");

                                    writer.WriteLine("\tZapis {");
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =MA"));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", wartoscNettoZaliczki));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", pz.Naglowek.KsiegowanieRownolegle.Netto));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0}", "Usługa hotelowa - zaliczka"));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja++));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =1"));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =33"));
                                    writer.WriteLine("\t}");
                                }

                            }
                            else
                            {
                                // With zero gross, four postings go to the fixed account 999: a WN
                                // and an MA of net minus advance net, then a WN and an MA of its
                                // negation. For example, net 0 with advance net 100 gives -100.00
                                // twice and then 100.00 twice, with ids 1 to 4 and positions 0, 0,
                                // 1, 1.
                                writer.WriteLine("\tZapis {");
                                writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =WN"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", (pz.Naglowek.WartoscNetto - wartoscNettoZaliczki)));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", "999"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));
                                writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0}", "Usługa hotelowa"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =0"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =0"));
                                writer.WriteLine("\t}");

                                writer.WriteLine("\tZapis {");
                                writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =MA"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", (pz.Naglowek.WartoscNetto - wartoscNettoZaliczki)));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", "999"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));
                                writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0}", "Usługa hotelowa"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja++));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =1"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =0"));
                                writer.WriteLine("\t}");

                                writer.WriteLine("\tZapis {");
                                writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =WN"));
                                // This second pair negates the first pair's amount, so each pair,
                                // and the four postings together, net to zero.
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", (-pz.Naglowek.WartoscNetto + wartoscNettoZaliczki)));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", "999"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));
                                writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0}", "Usługa hotelowa"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =0"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =0"));
                                writer.WriteLine("\t}");

                                writer.WriteLine("\tZapis {");
                                writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =MA"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", (-pz.Naglowek.WartoscNetto + wartoscNettoZaliczki)));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", "999"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));
                                writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0}", "Usługa hotelowa"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja++));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =1"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =0"));
                                writer.WriteLine("\t}");

                                // Here the advance pair carries the negated advance net sum. After
                                // the four postings above it takes ids 5 and 6 and Pozycja 2,
                                // which then becomes 3.
                                if (czySaZaliczki)
                                {
                                    writer.WriteLine("\tZapis {");
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =WN"));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", -wartoscNettoZaliczki));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", pz.Naglowek.KsiegowanieRownolegle.Brutto));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0}", "Usługa hotelowa - zaliczka"));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =0"));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =33"));
                                    writer.WriteLine("\t}");

                                    writer.WriteLine("\tZapis {");
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =MA"));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", -wartoscNettoZaliczki));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", pz.Naglowek.KsiegowanieRownolegle.Netto));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0}", "Usługa hotelowa - zaliczka"));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja++));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =1"));
                                    writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =33"));
                                    writer.WriteLine("\t}");
                                }
                            }

                            // A settlement pair is written only when the payment form is matched
                            // by SymbolFaktury, which is null when no cash or card posting is set.
                            // It is also only reached when a gross account is configured.
                            if (pz.Naglowek.KsiegowanieGotowkaKarta.SymbolFaktury != null && pz.Naglowek.KsiegowanieGotowkaKarta.SymbolFaktury.Contains(pz.Naglowek.FormaPlatnosci))
                            {

                                // Both settlement accounts follow the same K-suffix rule as the
                                // gross account above. A null account makes EndsWith throw, which
                                // the outer catch turns into a false result.
                                var kontoBrutto = pz.Naglowek.KsiegowanieGotowkaKarta.Brutto;
                                if (kontoBrutto.EndsWith("K"))
                                    kontoBrutto += pz.Platnik.Symbol;


                                var kontoNetto = pz.Naglowek.KsiegowanieGotowkaKarta.Netto;
                                if (kontoNetto.EndsWith("K"))
                                    kontoNetto += pz.Platnik.Symbol;

                                // The settlement pair moves the full gross from kontoBrutto to
                                // kontoNetto and does not advance Pozycja. It uses the value left
                                // by the last group, for example 1 after a non-zero gross trio
                                // without advance lines.
                                writer.WriteLine("\tZapis {");
                                writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =WN"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", pz.Naglowek.WartoscBrutto));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", kontoBrutto));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));
                                writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0} - rozliczenie", pz.Naglowek.Numer));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =0"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =33"));
                                writer.WriteLine("\t}");

                                writer.WriteLine("\tZapis {");
                                writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =MA"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", pz.Naglowek.WartoscBrutto));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", kontoNetto));
                                // The MA side uses nrRozl without incrementing it. After the WN
                                // side took id 4, this posting gets 5. Nothing later in the
                                // document reads the counter.
                                writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl));
                                writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0} - rozliczenie", pz.Naglowek.Numer));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =1"));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =33"));
                                writer.WriteLine("\t}");


                            }
                        }
                        else
                        {
                            // Without a gross account, a single WN posting of the net total goes
                            // to the fixed account 7, described by the configured goods name.
                            writer.WriteLine("\tZapis {");
                            writer.WriteLine(string.Format(numberSeparator, "\t\tstrona =WN"));
                            writer.WriteLine(string.Format(numberSeparator, "\t\tkwota ={0:N2}", pz.Naglowek.WartoscNetto));
                            writer.WriteLine(string.Format(numberSeparator, "\t\tkonto ={0}", 7));
                            writer.WriteLine(string.Format(numberSeparator, "\t\tIdDlaRozliczen ={0}", nrRozl++));//Id zapisu rozliczanego
                            writer.WriteLine(string.Format(numberSeparator, "\t\topis ={0}", pz.Config.Symfonia.NazwaTowaru));
                            writer.WriteLine(string.Format(numberSeparator, "\t\tNumerDok ={0}", pz.Naglowek.Numer));
                            writer.WriteLine(string.Format(numberSeparator, "\t\tPozycja ={0}", Pozycja));
                            writer.WriteLine(string.Format(numberSeparator, "\t\tRozbicie =0"));
                            writer.WriteLine(string.Format(numberSeparator, "\t\tZapisRownolegly =0"));
                            writer.WriteLine("\t}");
                        }
                        // The VAT register block lists numbered per-rate slots first and the
                        // header totals after them.
                        writer.WriteLine("\tRejestr {");
                        writer.WriteLine(string.Format(numberSeparator, "\t\tSkrot =rSPV"));
                        writer.WriteLine(string.Format(numberSeparator, "\t\tABC =1"));
                        // The period is the first day of the issue date's month, because the day
                        // part of the pattern is the literal 01.
                        writer.WriteLine(string.Format(numberSeparator, "\t\tokres ={0:yyyy-MM-01}", pz.Naglowek.DataWystawienia));
                        // iterator numbers the slots as brutto1, netto1 and so on, in both
                        // grouping branches. It is post-incremented only on the stawka line, so
                        // all four lines of a slot carry the same number.
                        int iterator = 1;
                        // A non-zero gross groups lines by VatSymbol alone. Slots follow the order
                        // in which each symbol first appears in Pozycje.
                        if (pz.Naglowek.WartoscBrutto != 0)
                            foreach (var grupa in pz.Pozycje.AsEnumerable().
                            GroupBy(x => x.VatSymbol, (key, value) => new { symbol = key, stawka = value.Max(x => x.Vat), netto = value.Sum(x => x.WartoscNetto), brutto = value.Sum(x => x.WartoscBrutto) }))
                            {
                                // Take two lines in one group with netto 100 and 50 and brutto 123
                                // and 61.50. This writes brutto 184.50, netto 150.00 and vat
                                // 34.50. The VAT is brutto minus netto, not a sum of the lines'
                                // own VAT.
                                writer.WriteLine(string.Format(numberSeparator, "\t\tbrutto{1} ={0:N2}", grupa.brutto, iterator));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tnetto{1} ={0:N2}", grupa.netto, iterator));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tvat{1} ={0:N2}", grupa.brutto - grupa.netto, iterator));
                                // The rate is the largest Vat value in the group, printed by N0
                                // without decimals.
                                writer.WriteLine(string.Format(numberSeparator, "\t\tstawka{1} ={0:N0}", grupa.stawka, iterator++));
                            }
                        else
                        {
                            // With zero gross, the key also records whether a line matches
                            // SymbolTowaruZaliczki. Advance and regular lines that share a VAT
                            // symbol therefore land in separate slots.
                            foreach (var grupa in
                            pz.Pozycje.AsEnumerable().
                            GroupBy(x => new { symbol = x.VatSymbol, isZaliczka = pz.Naglowek.SymbolTowaruZaliczki != null && pz.Naglowek.SymbolTowaruZaliczki.Contains(x.Symbol) },
                            (key, value) => new { klucz = key, stawka = value.Max(x => x.Vat), netto = value.Sum(x => x.WartoscNetto), brutto = value.Sum(x => x.WartoscBrutto) }))
                            {
                                // Slot lines are written exactly as in the branch above; only the
                                // grouping differs.
                                writer.WriteLine(string.Format(numberSeparator, "\t\tbrutto{1} ={0:N2}", grupa.brutto, iterator));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tnetto{1} ={0:N2}", grupa.netto, iterator));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tvat{1} ={0:N2}", grupa.brutto - grupa.netto, iterator));
                                writer.WriteLine(string.Format(numberSeparator, "\t\tstawka{1} ={0:N0}", grupa.stawka, iterator++));
                            }
                        }
                        // The closing totals are taken from the header rather than summed from the
                        // slots written above.
                        writer.WriteLine(string.Format(numberSeparator, "\t\tbrutto ={0:N2}", pz.Naglowek.WartoscBrutto));
                        writer.WriteLine(string.Format(numberSeparator, "\t\tsumanetto ={0:N2}", pz.Naglowek.WartoscNetto));
                        writer.WriteLine(string.Format(numberSeparator, "\t\tsumavat ={0:N2}", pz.Naglowek.WartoscVat));

                        writer.WriteLine("\t}");

                        // The transaction block carries a fixed idDlaRozliczen of -1, outside the
                        // ids 1 and up given to postings, and the payment due date.
                        writer.WriteLine("\tTransakcja {");
                        writer.WriteLine(string.Format(numberSeparator, "\t\tustawowe =1"));
                        writer.WriteLine(string.Format(numberSeparator, "\t\tidDlaRozliczen =-1"));
                        writer.WriteLine(string.Format(numberSeparator, "\t\ttermin ={0:yyyy-MM-dd}", pz.Naglowek.TerminZaplaty));
                        writer.WriteLine("\t}");

                        // Closes the document record opened before kodKH.
                        writer.WriteLine("}");
                    }
                }
                // This line is reached only when nothing threw. The using block has already
                // disposed the writer, so the file is flushed and closed before true is reported.
                result = true;
            }
            catch (Exception) { result = false; }
            return result;
        }
    }
}
