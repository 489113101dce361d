/*
 * Writes a batch of documents into one UTF-8 XML file with three sections under a single
 * namespaced ROOT: a deduplicated contractor list, a sales VAT register built from FS documents
 * and a purchase VAT register built from FZ documents. The work is one forward pass over an
 * XmlWriter, so the order of the Start and End calls alone defines the nesting, and every
 * WriteEndElement must pair with the open element above it. All contractors are collected from
 * every document and written before any register entry; register entries refer back to them only
 * by NIP. Each register entry takes its VAT rows either from the document's item lines or, when
 * those are null, from its per-rate VAT summary, and gets at most one payment derived from the
 * gross value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace EksportDokument {
public partial class EksportHelper {
    /// <summary>
    /// Writes the whole batch to the file named by plik. The method always reports true: its two
    /// return statements both return true, and any failure comes out as an exception from the
    /// writer or from missing data. Because plik is passed by ref, the caller gets back the path
    /// with its extension switched to xml, which is the name of the file actually written.
    /// </summary>
    private static bool PZOptimaXml2(ref string plik, params PzDO[] pzty) {
        // Path.ChangeExtension replaces the existing extension, or appends one if there is none,
        // so export/pz.csv becomes export/pz.xml and export/pz also becomes export/pz.xml.
        // XmlWriter.Create below overwrites any existing file with the resulting name.
        plik = Path.ChangeExtension(plik, "xml");
        // UTF8Encoding(false) suppresses the byte-order mark, so the file starts directly with the
        // XML declaration. With CheckCharacters on, the writer throws when any copied field
        // contains a character that XML does not allow, such as most control characters, rather
        // than writing it.
        var xmlWriterSettings = new XmlWriterSettings() {
            Encoding = new UTF8Encoding(false),
            CheckCharacters = true
        };

        // Creating the writer already creates or truncates the file. The using block releases the
        // file handle on every exit, including the early return and exceptions.
        using (XmlWriter xml = XmlWriter.Create(plik, xmlWriterSettings)) {
            // An empty batch returns before WriteStartDocument, so the file is left with no
            // content at all, not even an empty ROOT. Returning here also guards every later
            // pzty[0] access, which would throw on an empty array.
            if (pzty.Length == 0) return true;

            xml.WriteStartDocument();
            // ROOT is the only element given a namespace. Every element below is started by local
            // name only, so none of them carries a namespace declaration of its own.
            xml.WriteStartElement("ROOT", "http://www.comarch.pl/cdn/optima/offline");
            // KONTRAHENCI is the first of three sibling sections under ROOT; it is closed after
            // the contractor loop, before the sales register opens.
            xml.WriteStartElement("KONTRAHENCI");

            // Each of the three sections repeats the same header of WERSJA, BAZA_ZRD_ID and
            // BAZA_DOC_ID, with the version fixed at 2.00 rather than read from any document.
            xml.WriteStartElement("WERSJA");
            xml.WriteString("2.00");
            xml.WriteEndElement();

            xml.WriteStartElement("BAZA_ZRD_ID");
            // The source and document database identifiers both come from the first document only.
            // Any other OptimaBazaZr and OptimaBazaDoc values in the batch are never written.
            xml.WriteString(pzty[0].OptimaBazaZr);
            xml.WriteEndElement();

            xml.WriteStartElement("BAZA_DOC_ID");
            xml.WriteString(pzty[0].OptimaBazaDoc);
            xml.WriteEndElement();

            // Contractors are keyed by Symbol, so the dictionary holds one record per distinct
            // Symbol however many documents or roles share it. A null Symbol makes ContainsKey
            // throw ArgumentNullException.
            var UniqueKontrahenci = new Dictionary<string, PzKontrahentDO>();
            // Every document contributes its recipient and payer here, whatever its TypDokumentu.
            // A document that is neither FS nor FZ therefore still adds its contractors to
            // KONTRAHENCI, even though it gets no register entry.
            var allKontrahenci = pzty.Select(x => new { o = x.Odbiorca, p = x.Platnik });
            foreach (var k in allKontrahenci) {
                // For each document the recipient is checked before the payer, and the first
                // record seen for a Symbol wins; later records with that Symbol are ignored even
                // if their names or addresses differ. Example: document A (recipient S1, payer S2)
                // and document B (recipient S2, payer S3) give three entries, S1, S2 and S3, with
                // S2's data taken from A's payer. A null Odbiorca or Platnik throws
                // NullReferenceException here.
                if (!UniqueKontrahenci.ContainsKey(k.o.Symbol)) UniqueKontrahenci.Add(k.o.Symbol, k.o);
                if (!UniqueKontrahenci.ContainsKey(k.p.Symbol)) UniqueKontrahenci.Add(k.p.Symbol, k.p);
            }

            // Each unique contractor becomes one KONTRAHENT with one address. It is written with
            // RODZAJ odbiorca and EKSPORT krajowy even if it appears only as a payer or only on
            // purchase documents.
            foreach (PzKontrahentDO kontrahentDo in UniqueKontrahenci.Values) {
                xml.WriteStartElement("KONTRAHENT");

                xml.WriteStartElement("ID_ZRODLA");
                // ID_ZRODLA stays empty for contractors. The empty CDATA block keeps the element
                // present, with empty content.
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("AKRONIM");
                // AKRONIM is filled from Nip, not from Symbol. The register sections write the
                // same Nip into PODMIOT and PLATNIK, so NIP is the value shared between the two
                // sides. Two records with different Symbols but the same Nip therefore give two
                // KONTRAHENT elements with the same AKRONIM. This value has no null fallback.
                xml.WriteString(kontrahentDo.Nip);
                xml.WriteEndElement();

                xml.WriteStartElement("ZEZWOLENIE");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("OPIS");
                xml.WriteCData("");
                xml.WriteEndElement();

                // The flags from CHRONIONY through KOMORNIK are constant for every contractor;
                // none of them is read from PzKontrahentDO.
                xml.WriteStartElement("CHRONIONY");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("RODZAJ");
                xml.WriteString("odbiorca");
                xml.WriteEndElement();

                xml.WriteStartElement("EKSPORT");
                xml.WriteString("krajowy");
                xml.WriteEndElement();

                xml.WriteStartElement("FINALNY");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("PLATNIK_VAT");
                xml.WriteString("Tak");
                xml.WriteEndElement();

                xml.WriteStartElement("MEDIALNY");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("POWIAZANY_UOV");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("NIEAKTYWNY");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("ROLNIK");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("NIE_NALICZAJ_ODSETEK");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("METODA_KASOWA");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("METODA_KASOWA_SPR");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("KONTOODB");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("KONTODOST");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("FORMA_PLATNOSCI");
                // A contractor's default payment form is always gotówka. The per-document mapping
                // of FormaPlatnosci applies only to register entries, not to this record.
                xml.WriteCData("gotówka");
                xml.WriteEndElement();

                xml.WriteStartElement("FORMA_PLATNOSCI_ID");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("MAX_ZWLOKA");
                xml.WriteValue(0);
                xml.WriteEndElement();

                xml.WriteStartElement("CENY");
                xml.WriteString("domyślna");
                xml.WriteEndElement();

                xml.WriteStartElement("JEST_LIMIT_KREDYTU");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                // The limit is 0, matching JEST_LIMIT_KREDYTU set to Nie just above; MAX_ZWLOKA is
                // likewise fixed at 0.
                xml.WriteStartElement("LIMIT_KREDYTU");
                xml.WriteValue(0);
                xml.WriteEndElement();

                xml.WriteStartElement("NIE_PODLEGA_ROZLICZENIU");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("KOMORNIK");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                // Exactly one ADRES, with STATUS aktualny, is written inside ADRESY for each
                // contractor.
                xml.WriteStartElement("ADRESY");
                xml.WriteStartElement("ADRES");

                xml.WriteStartElement("STATUS");
                xml.WriteString("aktualny");
                xml.WriteEndElement();

                xml.WriteStartElement("EAN");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("GLN");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("NAZWA1");
                // Each name line falls back to an empty string when it is null.
                xml.WriteCData(kontrahentDo.NazwaL1 ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NAZWA2");
                xml.WriteCData(kontrahentDo.NazwaL2 ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NAZWA3");
                xml.WriteCData(kontrahentDo.NazwaL3 ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("KRAJ");
                // Country is fixed to Polska for every contractor, and NIP_KRAJ below is left
                // empty. The sales register writes PL for its own NIP_KRAJ.
                xml.WriteCData("Polska");
                xml.WriteEndElement();

                xml.WriteStartElement("WOJEWODZTWO");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("POWIAT");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("GMINA");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("ULICA");
                // Street, house number, flat number, city and postcode are passed to WriteCData as
                // they are, without the ?? "" fallback used for the names here and for the same
                // fields in both register sections.
                xml.WriteCData(kontrahentDo.Ulica);
                xml.WriteEndElement();

                xml.WriteStartElement("NR_DOMU");
                xml.WriteCData(kontrahentDo.NumerDomu);
                xml.WriteEndElement();

                xml.WriteStartElement("NR_LOKALU");
                xml.WriteCData(kontrahentDo.NumerLokalu);
                xml.WriteEndElement();

                xml.WriteStartElement("MIASTO");
                xml.WriteCData(kontrahentDo.Miasto);
                xml.WriteEndElement();

                xml.WriteStartElement("KOD_POCZTOWY");
                xml.WriteCData(kontrahentDo.KodPocztowy);
                xml.WriteEndElement();

                xml.WriteStartElement("DODATKOWE");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("NIP_KRAJ");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("NIP");
                // Each contractor record carries the same Nip twice, once as AKRONIM and once as
                // NIP inside the address.
                xml.WriteCData(kontrahentDo.Nip);
                xml.WriteEndElement();

                xml.WriteStartElement("REGON");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("PESEL");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("TELEFON1");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("TELEFON2");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("FAX");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("URL");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("EMAIL");
                xml.WriteCData("");
                xml.WriteEndElement();

                // These three closes must stay in this order: ADRES, then ADRESY, then KONTRAHENT.
                // Adding a start element inside the loop without a matching close here would shift
                // the nesting of every following contractor and of the register sections.
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.WriteEndElement();
            }


            // Closes KONTRAHENCI. Because the whole contractor list is complete at this point,
            // each contractor appears in the file before any register entry that names it.
            xml.WriteEndElement();

            // The sales register always opens, even when no document is FS; it then holds only its
            // three header elements.
            xml.WriteStartElement("REJESTRY_SPRZEDAZY_VAT");

            xml.WriteStartElement("WERSJA");
            xml.WriteString("2.00");
            xml.WriteEndElement();

            xml.WriteStartElement("BAZA_ZRD_ID");
            xml.WriteString(pzty[0].OptimaBazaZr);
            xml.WriteEndElement();

            xml.WriteStartElement("BAZA_DOC_ID");
            xml.WriteString(pzty[0].OptimaBazaDoc);
            xml.WriteEndElement();

            // Entries are written in the order the FS documents appear in pzty. The filter reads
            // Naglowek on every document, so a null header throws here.
            foreach (var pz in pzty.AsEnumerable().Where(x => x.Naglowek.TypDokumentu == TypDokumentu.FS)) {
                // Only "T" maps to "przelew"; every other value, including null, becomes "gotówka".
                // The document's own field is left as it is.
                string formaPlatnosci = pz.Naglowek.FormaPlatnosci == "T" ? "przelew" : "gotówka";
                xml.WriteStartElement("REJESTR_SPRZEDAZY_VAT");

                xml.WriteStartElement("ID_ZRODLA");
                // The document's own Id goes into ID_ZRODLA, whereas contractor records leave
                // theirs empty.
                xml.WriteCData(pz.Naglowek.Id);
                xml.WriteEndElement();

                xml.WriteStartElement("MODUL");
                xml.WriteString(pz.OptimaModul);
                xml.WriteEndElement();

                xml.WriteStartElement("REJESTR");
                // MODUL and REJESTR are read from each document, so documents in one batch can
                // name different registers. Sales entries use OptimaRejestrSprzedaz; the purchase
                // section uses OptimaRejestrZakup for the same element.
                xml.WriteCData(pz.OptimaRejestrSprzedaz);
                xml.WriteEndElement();

                xml.WriteStartElement("DATA_WYSTAWIENIA");
                // The yyyy-MM-dd pattern gives a four-digit year, then a two-digit month and day.
                // The hyphens are literal characters in a custom format string, so they do not
                // change with the culture of the machine.
                xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataWystawienia));
                xml.WriteEndElement();

                xml.WriteStartElement("DATA_SPRZEDAZY");
                xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataSprzedazy));
                xml.WriteEndElement();

                xml.WriteStartElement("TERMIN");
                // TERMIN comes from TerminZaplaty and is written again as TERMIN_PLAT on the
                // payment, so an entry and its payment always share one due date.
                xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.TerminZaplaty));
                xml.WriteEndElement();

                xml.WriteStartElement("NUMER");
                // NUMER and IDENTYFIKATOR_KSIEGOWY below both come from Numer, each with an
                // empty-string fallback.
                xml.WriteCData(pz.Naglowek.Numer ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("KOREKTA");
                xml.WriteString(pz.Naglowek.CzyKorekta ? "Tak" : "Nie");
                xml.WriteEndElement();

                // KOREKTA_NUMER is written only for corrections, directly after KOREKTA; for any
                // other document the element is absent rather than empty. PierwotnyNumer has no
                // null fallback.
                if (pz.Naglowek.CzyKorekta) {
                    xml.WriteStartElement("KOREKTA_NUMER");
                    xml.WriteCData(pz.Naglowek.PierwotnyNumer);
                    xml.WriteEndElement();
                }

                // The flags from METODA_KASOWA through EKSPORT are fixed at Nie for every sales
                // entry; none of them is read from the document.
                xml.WriteStartElement("METODA_KASOWA");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("FISKALNA");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("DETALICZNA");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("WEWNETRZNA");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("EKSPORT");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("IDENTYFIKATOR_KSIEGOWY");
                xml.WriteCData(pz.Naglowek.Numer ?? "");
                xml.WriteEndElement();

                // The subject is a contractor identified by NIP. PODMIOT and PODMIOT_NIP both
                // carry Odbiorca.Nip, the value written as AKRONIM in KONTRAHENCI, and PODMIOT_ID
                // stays empty.
                xml.WriteStartElement("TYP_PODMIOTU");
                xml.WriteCData("kontrahent");
                xml.WriteEndElement();

                xml.WriteStartElement("PODMIOT");
                xml.WriteCData(pz.Odbiorca.Nip ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("PODMIOT_ID");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("PODMIOT_NIP");
                xml.WriteCData(pz.Odbiorca.Nip ?? "");
                xml.WriteEndElement();

                // Name and address are copied straight from this document's Odbiorca. The entry
                // therefore carries this document's data, even when deduplication kept another
                // document's record for the same Symbol in KONTRAHENCI.
                xml.WriteStartElement("NAZWA1");
                xml.WriteCData(pz.Odbiorca.NazwaL1 ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NAZWA2");
                xml.WriteCData(pz.Odbiorca.NazwaL2 ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NAZWA3");
                xml.WriteCData(pz.Odbiorca.NazwaL3 ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NIP_KRAJ");
                // Sales entries set NIP_KRAJ to PL, while purchase entries and contractor records
                // leave it empty.
                xml.WriteCData("PL");
                xml.WriteEndElement();

                xml.WriteStartElement("NIP");
                xml.WriteCData(pz.Odbiorca.Nip ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("KRAJ");
                xml.WriteCData("Polska");
                xml.WriteEndElement();

                xml.WriteStartElement("WOJEWODZTWO");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("POWIAT");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("GMINA");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("ULICA");
                xml.WriteCData(pz.Odbiorca.Ulica ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NR_DOMU");
                xml.WriteCData(pz.Odbiorca.NumerDomu ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NR_LOKALU");
                xml.WriteCData(pz.Odbiorca.NumerLokalu ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("MIASTO");
                xml.WriteCData(pz.Odbiorca.Miasto ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("KOD_POCZTOWY");
                xml.WriteCData(pz.Odbiorca.KodPocztowy ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("POCZTA");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("DODATKOWE");
                xml.WriteCData("");
                xml.WriteEndElement();

                // The payer is referenced in the same way as the subject, through Platnik.Nip.
                // Platnik may differ from Odbiorca, and both were added to KONTRAHENCI.
                xml.WriteStartElement("TYP_PLATNIKA");
                xml.WriteCData("kontrahent");
                xml.WriteEndElement();

                xml.WriteStartElement("PLATNIK");
                xml.WriteCData(pz.Platnik.Nip ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("PLATNIK_ID");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("PLATNIK_NIP");
                xml.WriteCData(pz.Platnik.Nip ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("OPIS");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("FORMA_PLATNOSCI");
                // Because of the mapping at the start of this loop, this is always "przelew" or
                // "gotówka".
                xml.WriteCData(formaPlatnosci);
                xml.WriteEndElement();

                xml.WriteStartElement("FORMA_PLATNOSCI_ID");
                xml.WriteCData("");
                xml.WriteEndElement();

                // WALUTA is empty and both quotation pairs below are 1 to 1. Matching that, the
                // rows copy the same net and VAT amounts unchanged into their _SYS and _SYS2
                // columns.
                xml.WriteStartElement("WALUTA");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("KURS_WALUTY");
                xml.WriteCData("NIE");
                xml.WriteEndElement();

                xml.WriteStartElement("NOTOWANIE_WALUTY_ILE");
                xml.WriteString("1");
                xml.WriteEndElement();

                xml.WriteStartElement("NOTOWANIE_WALUTY_ZA_ILE");
                xml.WriteString("1");
                xml.WriteEndElement();

                xml.WriteStartElement("DATA_KURSU");
                // Both exchange-rate dates, DATA_KURSU and DATA_KURSU_2, use the issue date
                // DataWystawienia, not the sale date.
                xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataWystawienia));
                xml.WriteEndElement();

                xml.WriteStartElement("KURS_DO_KSIEGOWANIA");
                xml.WriteString("NIE");
                xml.WriteEndElement();

                xml.WriteStartElement("KURS_WALUTY_2");
                xml.WriteCData("NIE");
                xml.WriteEndElement();

                xml.WriteStartElement("NOTOWANIE_WALUTY_ILE_2");
                xml.WriteString("1");
                xml.WriteEndElement();

                xml.WriteStartElement("NOTOWANIE_WALUTY_ZA_ILE_2");
                xml.WriteString("1");
                xml.WriteEndElement();

                xml.WriteStartElement("DATA_KURSU_2");
                xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataWystawienia));
                xml.WriteEndElement();

                xml.WriteStartElement("PLATNOSC_VAT_W_PLN");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                // AKCYZA_NA_WEGIEL is the fixed text 0, written as a string rather than a typed
                // value.
                xml.WriteStartElement("AKCYZA_NA_WEGIEL");
                xml.WriteString("0");
                xml.WriteEndElement();

                // POZYCJE always opens, and its rows come from exactly one source: the item list
                // when Pozycje is not null, otherwise the VAT summary in the header.
                xml.WriteStartElement("POZYCJE");

                // The test is for null only. A non-null but empty Pozycje gives an empty POZYCJE
                // and does not fall back to PodsumaVat.
                if (pz.Pozycje != null) {
                    foreach (PzPozycjaDO item in pz.Pozycje) {
                        xml.WriteStartElement("POZYCJA");

                        xml.WriteStartElement("STAWKA_VAT");
                        // For numeric values, WriteValue uses XML Schema formatting, so the
                        // decimal separator is always a dot whatever the machine's culture. The
                        // item's Vat field fills STAWKA_VAT, the rate, while WartoscVat fills the
                        // VAT amount.
                        xml.WriteValue(item.Vat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("STATUS_VAT");
                        xml.WriteString("opodatkowana");
                        xml.WriteEndElement();

                        xml.WriteStartElement("NETTO");
                        // Net and VAT are each written three times, as NETTO/VAT,
                        // NETTO_SYS/VAT_SYS and NETTO_SYS2/VAT_SYS2, all from the same two fields.
                        // An item with net 100 and VAT 23 puts 100 in all three net columns and 23
                        // in all three VAT columns.
                        xml.WriteValue(item.WartoscNetto);
                        xml.WriteEndElement();

                        xml.WriteStartElement("VAT");
                        xml.WriteValue(item.WartoscVat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("NETTO_SYS");
                        xml.WriteValue(item.WartoscNetto);
                        xml.WriteEndElement();

                        xml.WriteStartElement("VAT_SYS");
                        xml.WriteValue(item.WartoscVat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("NETTO_SYS2");
                        xml.WriteValue(item.WartoscNetto);
                        xml.WriteEndElement();

                        xml.WriteStartElement("VAT_SYS2");
                        xml.WriteValue(item.WartoscVat);
                        xml.WriteEndElement();

                        // Every row from either source gets RODZAJ_SPRZEDAZY towary and STATUS_VAT
                        // opodatkowana, whatever its rate.
                        xml.WriteStartElement("RODZAJ_SPRZEDAZY");
                        xml.WriteString("towary");

                        xml.WriteEndElement();

                        xml.WriteStartElement("UWZ_W_PROPORCJI");
                        xml.WriteCData("Tak");
                        xml.WriteEndElement();

                        xml.WriteEndElement();
                    }
                }
                else {
                    // This fallback is for documents without item lines and writes one row per
                    // PodsumaVat entry, using its rate, net and VAT totals. PodsumaVat is read
                    // without a null check, so a document with neither list throws
                    // NullReferenceException.
                    foreach (PzPodsumaVatDO podsuma in pz.Naglowek.PodsumaVat) {
                        xml.WriteStartElement("POZYCJA");

                        xml.WriteStartElement("STAWKA_VAT");
                        xml.WriteValue(podsuma.StawkaVat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("STATUS_VAT");
                        xml.WriteString("opodatkowana");
                        xml.WriteEndElement();

                        xml.WriteStartElement("NETTO");
                        xml.WriteValue(podsuma.Netto);
                        xml.WriteEndElement();

                        xml.WriteStartElement("VAT");
                        xml.WriteValue(podsuma.Vat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("NETTO_SYS");
                        xml.WriteValue(podsuma.Netto);
                        xml.WriteEndElement();

                        xml.WriteStartElement("VAT_SYS");
                        xml.WriteValue(podsuma.Vat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("NETTO_SYS2");
                        xml.WriteValue(podsuma.Netto);
                        xml.WriteEndElement();

                        xml.WriteStartElement("VAT_SYS2");
                        xml.WriteValue(podsuma.Vat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("RODZAJ_SPRZEDAZY");
                        xml.WriteString("towary");

                        xml.WriteEndElement();

                        xml.WriteStartElement("UWZ_W_PROPORCJI");
                        xml.WriteCData("Tak");
                        xml.WriteEndElement();

                        xml.WriteEndElement();
                    }
                }

                // Closes POZYCJE whichever branch ran. Each branch closes only its own POZYCJA, so
                // this close must stay outside the if/else.
                xml.WriteEndElement(); //pozycje

                // PLATNOSCI always opens but holds at most one PLATNOSC, built from the header's
                // gross total; the row amounts are not summed for it.
                xml.WriteStartElement("PLATNOSCI");
                // A zero gross value leaves PLATNOSCI empty. Otherwise the sign picks the
                // direction and the amount is written as a positive number: a gross of 123.45
                // gives przychód and 123.45, and a correction with gross -123.45 gives rozchód and
                // 123.45.
                if (pz.Naglowek.WartoscBrutto != 0) {
                    string kierunek = pz.Naglowek.WartoscBrutto > 0 ? "przychód" : "rozchód";
                    // Multiplying a negative gross by -1 yields its absolute value, so kwota is
                    // never negative.
                    decimal kwota = pz.Naglowek.WartoscBrutto > 0 ? pz.Naglowek.WartoscBrutto : pz.Naglowek.WartoscBrutto * -1;

                    xml.WriteStartElement("PLATNOSC");

                    xml.WriteStartElement("ID_ZRODLA_PLAT");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("TERMIN_PLAT");
                    xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.TerminZaplaty));
                    xml.WriteEndElement();

                    xml.WriteStartElement("FORMA_PLATNOSCI_PLAT");
                    xml.WriteCData(formaPlatnosci);
                    xml.WriteEndElement();

                    xml.WriteStartElement("FORMA_PLATNOSCI_ID_PLAT");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("KWOTA_PLAT");
                    // KWOTA_PLAT and KWOTA_PLN_PLAT below both get kwota, in line with the empty
                    // currency and the 1 to 1 quotation.
                    xml.WriteValue(kwota);
                    xml.WriteEndElement();

                    xml.WriteStartElement("WALUTA_PLAT");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("KURS_WALUTY_PLAT");
                    xml.WriteCData("NIE");
                    xml.WriteEndElement();

                    xml.WriteStartElement("NOTOWANIE_WALUTY_ILE_PLAT");
                    xml.WriteString("1");
                    xml.WriteEndElement();

                    xml.WriteStartElement("NOTOWANIE_WALUTY_ZA_ILE_PLAT");
                    xml.WriteString("1");
                    xml.WriteEndElement();

                    xml.WriteStartElement("KWOTA_PLN_PLAT");
                    xml.WriteValue(kwota);
                    xml.WriteEndElement();

                    xml.WriteStartElement("KIERUNEK");
                    xml.WriteString(kierunek);
                    xml.WriteEndElement();

                    xml.WriteStartElement("PODLEGA_ROZLICZENIU");
                    // PODLEGA_ROZLICZENIU is written with empty text rather than Tak or Nie.
                    xml.WriteString("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("KONTO");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("NIE_NALICZAJ_ODSETEK");
                    xml.WriteString("Nie");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PRZELEW_SEPA");
                    xml.WriteString("Nie");
                    xml.WriteEndElement();

                    xml.WriteStartElement("DATA_KURSU_PLAT");
                    xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataWystawienia));
                    xml.WriteEndElement();

                    xml.WriteStartElement("WALUTA_DOK");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLATNOSC_TYP_PODMIOTU");
                    xml.WriteCData("kontrahent");
                    xml.WriteEndElement();

                    // The payment is assigned to the payer, Platnik, which may be a different
                    // contractor from the entry's subject.
                    xml.WriteStartElement("PLATNOSC_PODMIOT");
                    xml.WriteCData(pz.Platnik.Nip ?? "");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLATNOSC_PODMIOT_ID");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLATNOSC_PODMIOT_NIP");
                    xml.WriteCData(pz.Platnik.Nip ?? "");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLAT_ELIXIR_O1");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLAT_ELIXIR_O2");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLAT_ELIXIR_O3");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLAT_ELIXIR_O4");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteEndElement(); //platnosc
                }
                xml.WriteEndElement(); //platnosci

                // KODY_JPK is written only when the JPK_V7 list has entries, so a document without
                // codes has no KODY_JPK element at all. The list is read without a null check, so
                // a null list throws.
                if (pz.Naglowek.JPK_V7.Count > 0) {
                    xml.WriteStartElement("KODY_JPK");
                    foreach (JPK_V7 jpkV7 in pz.Naglowek.JPK_V7) {
                        xml.WriteStartElement("KOD_JPK");
                        xml.WriteStartElement("KOD");
                        // The interpolation writes each code's ToString text; for an enum value
                        // that is the member name.
                        xml.WriteCData($"{jpkV7}");
                        xml.WriteEndElement();
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                }

                // ATRYBUTY is always written and always empty, as the last child of each sales
                // entry.
                xml.WriteStartElement("ATRYBUTY");
                xml.WriteEndElement();

                xml.WriteEndElement(); //rejestr_sprzedazy_vat
            }

            // Closes the sales section. The purchase section follows as the third and last child
            // of ROOT.
            xml.WriteEndElement(); // REJESTRY_SPRZEDAZY_VAT

            // Like the sales register, this section always opens, even when no document is FZ.
            xml.WriteStartElement("REJESTRY_ZAKUPU_VAT");

            xml.WriteStartElement("WERSJA");
            xml.WriteString("2.00");
            xml.WriteEndElement();

            xml.WriteStartElement("BAZA_ZRD_ID");
            xml.WriteString(pzty[0].OptimaBazaZr);
            xml.WriteEndElement();

            xml.WriteStartElement("BAZA_DOC_ID");
            xml.WriteString(pzty[0].OptimaBazaDoc);
            xml.WriteEndElement();

            // Only FZ documents become purchase entries. The payment-form mapping that follows
            // is the same as in the sales section.
            foreach (var pz in pzty.AsEnumerable().Where(x => x.Naglowek.TypDokumentu == TypDokumentu.FZ)) {
                string formaPlatnosci = pz.Naglowek.FormaPlatnosci == "T" ? "przelew" : "gotówka";
                xml.WriteStartElement("REJESTR_ZAKUPU_VAT");

                xml.WriteStartElement("ID_ZRODLA");
                xml.WriteCData(pz.Naglowek.Id);
                xml.WriteEndElement();

                xml.WriteStartElement("MODUL");
                xml.WriteString(pz.OptimaModul);
                xml.WriteEndElement();

                xml.WriteStartElement("REJESTR");
                // Purchase entries take their register from OptimaRejestrZakup instead of
                // OptimaRejestrSprzedaz.
                xml.WriteCData(pz.OptimaRejestrZakup);
                xml.WriteEndElement();

                xml.WriteStartElement("DATA_WYSTAWIENIA");
                xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataWystawienia));
                xml.WriteEndElement();

                // DATA_ZAKUPU takes the header's DataSprzedazy, and the next element, DATA_WPLYWU,
                // takes the issue date DataWystawienia. DATA_WPLYWU is written as plain text,
                // while the other dates are CDATA.
                xml.WriteStartElement("DATA_ZAKUPU");
                xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataSprzedazy));
                xml.WriteEndElement();

                xml.WriteStartElement("DATA_WPLYWU");
                xml.WriteString(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataWystawienia));
                xml.WriteEndElement();

                xml.WriteStartElement("TERMIN");
                xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.TerminZaplaty));
                xml.WriteEndElement();

                xml.WriteStartElement("NUMER");
                xml.WriteCData(pz.Naglowek.Numer ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("KOREKTA");
                xml.WriteString(pz.Naglowek.CzyKorekta ? "Tak" : "Nie");
                xml.WriteEndElement();

                // The rule is the same as in the sales section: KOREKTA_NUMER exists only for
                // corrections.
                if (pz.Naglowek.CzyKorekta) {
                    xml.WriteStartElement("KOREKTA_NUMER");
                    xml.WriteCData(pz.Naglowek.PierwotnyNumer);
                    xml.WriteEndElement();
                }

                xml.WriteStartElement("METODA_KASOWA");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("FISKALNA");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("DETALICZNA");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("WEWNETRZNA");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("EKSPORT");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("IDENTYFIKATOR_KSIEGOWY");
                xml.WriteCData(pz.Naglowek.Numer ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("TYP_PODMIOTU");
                xml.WriteCData("kontrahent");
                xml.WriteEndElement();

                // The purchase entry's subject is also taken from Odbiorca, the same property the
                // sales section uses, and its payer from Platnik.
                xml.WriteStartElement("PODMIOT");
                xml.WriteCData(pz.Odbiorca.Nip ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("PODMIOT_ID");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("PODMIOT_NIP");
                xml.WriteCData(pz.Odbiorca.Nip ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NAZWA1");
                xml.WriteCData(pz.Odbiorca.NazwaL1 ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NAZWA2");
                xml.WriteCData(pz.Odbiorca.NazwaL2 ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NAZWA3");
                xml.WriteCData(pz.Odbiorca.NazwaL3 ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NIP_KRAJ");
                // Unlike in the sales section, NIP_KRAJ is left empty for purchase entries.
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("NIP");
                xml.WriteCData(pz.Odbiorca.Nip ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("KRAJ");
                xml.WriteCData("Polska");
                xml.WriteEndElement();

                xml.WriteStartElement("WOJEWODZTWO");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("POWIAT");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("GMINA");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("ULICA");
                xml.WriteCData(pz.Odbiorca.Ulica ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NR_DOMU");
                xml.WriteCData(pz.Odbiorca.NumerDomu ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("NR_LOKALU");
                xml.WriteCData(pz.Odbiorca.NumerLokalu ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("MIASTO");
                xml.WriteCData(pz.Odbiorca.Miasto ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("KOD_POCZTOWY");
                xml.WriteCData(pz.Odbiorca.KodPocztowy ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("POCZTA");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("DODATKOWE");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("TYP_PLATNIKA");
                xml.WriteCData("kontrahent");
                xml.WriteEndElement();

                xml.WriteStartElement("PLATNIK");
                xml.WriteCData(pz.Platnik.Nip ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("PLATNIK_ID");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("PLATNIK_NIP");
                xml.WriteCData(pz.Platnik.Nip ?? "");
                xml.WriteEndElement();

                xml.WriteStartElement("OPIS");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("FORMA_PLATNOSCI");
                xml.WriteCData(formaPlatnosci);
                xml.WriteEndElement();

                xml.WriteStartElement("FORMA_PLATNOSCI_ID");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("WALUTA");
                xml.WriteCData("");
                xml.WriteEndElement();

                xml.WriteStartElement("KURS_WALUTY");
                xml.WriteCData("NIE");
                xml.WriteEndElement();

                xml.WriteStartElement("NOTOWANIE_WALUTY_ILE");
                xml.WriteString("1");
                xml.WriteEndElement();

                xml.WriteStartElement("NOTOWANIE_WALUTY_ZA_ILE");
                xml.WriteString("1");
                xml.WriteEndElement();

                xml.WriteStartElement("DATA_KURSU");
                xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataWystawienia));
                xml.WriteEndElement();

                xml.WriteStartElement("KURS_DO_KSIEGOWANIA");
                xml.WriteString("NIE");
                xml.WriteEndElement();

                xml.WriteStartElement("KURS_WALUTY_2");
                xml.WriteCData("NIE");
                xml.WriteEndElement();

                xml.WriteStartElement("NOTOWANIE_WALUTY_ILE_2");
                xml.WriteString("1");
                xml.WriteEndElement();

                xml.WriteStartElement("NOTOWANIE_WALUTY_ZA_ILE_2");
                xml.WriteString("1");
                xml.WriteEndElement();

                xml.WriteStartElement("DATA_KURSU_2");
                xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataWystawienia));
                xml.WriteEndElement();

                xml.WriteStartElement("PLATNOSC_VAT_W_PLN");
                xml.WriteString("Nie");
                xml.WriteEndElement();

                xml.WriteStartElement("AKCYZA_NA_WEGIEL");
                xml.WriteString("0");
                xml.WriteEndElement();

                // The source is chosen as in the sales section: item rows when Pozycje is not
                // null, otherwise PodsumaVat rows. An empty non-null list gives no rows.
                xml.WriteStartElement("POZYCJE");

                if (pz.Pozycje != null) {
                    foreach (PzPozycjaDO item in pz.Pozycje) {
                        xml.WriteStartElement("POZYCJA");

                        xml.WriteStartElement("STAWKA_VAT");
                        xml.WriteValue(item.Vat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("STATUS_VAT");
                        xml.WriteString("opodatkowana");
                        xml.WriteEndElement();

                        xml.WriteStartElement("NETTO");
                        xml.WriteValue(item.WartoscNetto);
                        xml.WriteEndElement();

                        xml.WriteStartElement("VAT");
                        xml.WriteValue(item.WartoscVat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("NETTO_SYS");
                        xml.WriteValue(item.WartoscNetto);
                        xml.WriteEndElement();

                        xml.WriteStartElement("VAT_SYS");
                        xml.WriteValue(item.WartoscVat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("NETTO_SYS2");
                        xml.WriteValue(item.WartoscNetto);
                        xml.WriteEndElement();

                        xml.WriteStartElement("VAT_SYS2");
                        xml.WriteValue(item.WartoscVat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("RODZAJ_SPRZEDAZY");
                        xml.WriteString("towary");
                        xml.WriteEndElement();

                        xml.WriteStartElement("UWZ_W_PROPORCJI");
                        xml.WriteCData("Tak");
                        xml.WriteEndElement();

                        // Purchase item rows add ODLICZENIA_VAT set to Tak; sales rows never have
                        // this element.
                        xml.WriteStartElement("ODLICZENIA_VAT");
                        xml.WriteCData("Tak");
                        xml.WriteEndElement();

                        xml.WriteEndElement(); //pozycja
                    }
                }
                else {
                    // The summary-based rows write the same elements as the item branch above,
                    // except ODLICZENIA_VAT, which they do not emit.
                    foreach (PzPodsumaVatDO podsuma in pz.Naglowek.PodsumaVat) {
                        xml.WriteStartElement("POZYCJA");

                        xml.WriteStartElement("STAWKA_VAT");
                        xml.WriteValue(podsuma.StawkaVat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("STATUS_VAT");
                        xml.WriteString("opodatkowana");
                        xml.WriteEndElement();

                        xml.WriteStartElement("NETTO");
                        xml.WriteValue(podsuma.Netto);
                        xml.WriteEndElement();

                        xml.WriteStartElement("VAT");
                        xml.WriteValue(podsuma.Vat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("NETTO_SYS");
                        xml.WriteValue(podsuma.Netto);
                        xml.WriteEndElement();

                        xml.WriteStartElement("VAT_SYS");
                        xml.WriteValue(podsuma.Vat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("NETTO_SYS2");
                        xml.WriteValue(podsuma.Netto);
                        xml.WriteEndElement();

                        xml.WriteStartElement("VAT_SYS2");
                        xml.WriteValue(podsuma.Vat);
                        xml.WriteEndElement();

                        xml.WriteStartElement("RODZAJ_SPRZEDAZY");
                        xml.WriteString("towary");
                        xml.WriteEndElement();

                        xml.WriteStartElement("UWZ_W_PROPORCJI");
                        xml.WriteCData("Tak");
                        xml.WriteEndElement();

                        xml.WriteEndElement(); //pozycja
                    }
                }

                xml.WriteEndElement(); //pozycje

                xml.WriteStartElement("PLATNOSCI");
                // For purchases the direction is reversed. A gross of 200 gives rozchód and a
                // correction of -200 gives przychód, both with an amount of 200, and a gross of
                // zero again leaves PLATNOSCI empty.
                if (pz.Naglowek.WartoscBrutto != 0) {
                    string kierunek = pz.Naglowek.WartoscBrutto > 0 ? "rozchód" : "przychód";
                    decimal kwota = pz.Naglowek.WartoscBrutto > 0 ? pz.Naglowek.WartoscBrutto : pz.Naglowek.WartoscBrutto * -1;

                    xml.WriteStartElement("PLATNOSC");

                    xml.WriteStartElement("ID_ZRODLA_PLAT");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("TERMIN_PLAT");
                    xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.TerminZaplaty));
                    xml.WriteEndElement();

                    xml.WriteStartElement("FORMA_PLATNOSCI_PLAT");
                    xml.WriteCData(formaPlatnosci);
                    xml.WriteEndElement();

                    xml.WriteStartElement("FORMA_PLATNOSCI_ID_PLAT");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("KWOTA_PLAT");
                    xml.WriteValue(kwota);
                    xml.WriteEndElement();

                    xml.WriteStartElement("WALUTA_PLAT");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("KURS_WALUTY_PLAT");
                    xml.WriteCData("NIE");
                    xml.WriteEndElement();

                    xml.WriteStartElement("NOTOWANIE_WALUTY_ILE_PLAT");
                    xml.WriteString("1");
                    xml.WriteEndElement();

                    xml.WriteStartElement("NOTOWANIE_WALUTY_ZA_ILE_PLAT");
                    xml.WriteString("1");
                    xml.WriteEndElement();

                    xml.WriteStartElement("KWOTA_PLN_PLAT");
                    xml.WriteValue(kwota);
                    xml.WriteEndElement();

                    xml.WriteStartElement("KIERUNEK");
                    xml.WriteString(kierunek);
                    xml.WriteEndElement();

                    xml.WriteStartElement("PODLEGA_ROZLICZENIU");
                    xml.WriteString("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("KONTO");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    // In purchase payments NIE_NALICZAJ_ODSETEK and PRZELEW_SEPA are written with
                    // empty text, where sales payments write Nie.
                    xml.WriteStartElement("NIE_NALICZAJ_ODSETEK");
                    xml.WriteString("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PRZELEW_SEPA");
                    xml.WriteString("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("DATA_KURSU_PLAT");
                    xml.WriteCData(String.Format("{0:yyyy-MM-dd}", pz.Naglowek.DataWystawienia));
                    xml.WriteEndElement();

                    xml.WriteStartElement("WALUTA_DOK");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLATNOSC_TYP_PODMIOTU");
                    xml.WriteCData("kontrahent");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLATNOSC_PODMIOT");
                    xml.WriteCData(pz.Platnik.Nip ?? "");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLATNOSC_PODMIOT_ID");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLATNOSC_PODMIOT_NIP");
                    xml.WriteCData(pz.Platnik.Nip ?? "");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLAT_ELIXIR_O1");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLAT_ELIXIR_O2");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLAT_ELIXIR_O3");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteStartElement("PLAT_ELIXIR_O4");
                    xml.WriteCData("");
                    xml.WriteEndElement();

                    xml.WriteEndElement(); //platnosc
                }
                xml.WriteEndElement(); //platnosci

                // Purchase entries get an empty ATRYBUTY but no KODY_JPK, because JPK_V7 codes are
                // written only for sales entries.
                xml.WriteStartElement("ATRYBUTY");
                xml.WriteEndElement();

                xml.WriteEndElement(); //rejestr_zakupu
            }

            xml.WriteEndElement(); //rejestry_zakupu_vat

            // Closes ROOT, the last open element. The using block then disposes the writer, which
            // flushes any buffered output to the file.
            xml.WriteEndElement(); //root
        }

        // This line is reached only after the writer has been disposed, so returning true here
        // means every section was written. An exception raised above skips it entirely.
        return true;
    }
}
}
