/*
 * Reads receipt and order documents from files into PzDO objects. PZLewiatan reads a Windows-1250
 * text file line by line, where each line is a key, a colon and a value; header keys fill
 * Naglowek, issuer and recipient keys fill Wystawca and Odbiorca, and each "Linia" line becomes
 * one PzPozycjaDO. ComarchEcodZamowienie loads an XML Document-Order and maps its header, its
 * Buyer as payer, its DeliveryPoint as recipient and its Line elements as items. Both read
 * decimals with a Polish culture changed to take "." as the decimal point and no group separator.
 * PZLewiatan turns any exception into a null result, while ComarchEcodZamowienie lets exceptions
 * reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace EksportDokument
{
    public partial class EksportHelper
    {
        #region PZLewiatan

        private static PzDO PZLewiatan(string plik)
        {
            // The header and both parties are created up front so the switch below can assign into
            // them in whatever order the keys appear; Platnik and AdresDostawy are left null.
            PzDO pz = new PzDO();
            pz.Naglowek = new PzNaglowekDO();
            pz.Wystawca = new PzKontrahentDO();
            pz.Odbiorca = new PzKontrahentDO();
            List<PzPozycjaDO> pozycje = new List<PzPozycjaDO>();
            try
            {
                // The Polish culture normally writes decimals with a comma, so both separators are
                // overridden to let item values such as "2.5" parse as 2.5.
                CultureInfo ci = new CultureInfo("PL-pl");
                ci.NumberFormat.NumberDecimalSeparator = ".";
                ci.NumberFormat.NumberGroupSeparator = "";
                // Code page 1250 is the Windows Central European encoding, so Polish letters in
                // names and addresses decode correctly.
                using (StreamReader sr = new StreamReader(plik, Encoding.GetEncoding(1250)))
                {
                    string plik_linia;
                    while ((plik_linia = sr.ReadLine()) != null)
                    {
                        // Splitting into at most two parts keeps any further colons inside the
                        // value. A line without a colon gives a one-element array: that is
                        // harmless for ignored keys, but a handled key, including "Linia", then
                        // throws on linia[1] and the whole read returns null.
                        string[] linia = plik_linia.Split(new[] { ":" }, 2, StringSplitOptions.None);
                        switch (linia[0])
                        {
                            #region Nagłówek

                            case "NrDok":
                                pz.Naglowek.Numer = linia[1];
                                break;
                            case "TypDok":
                                break;
                            case "TypPolskichLiter":
                                break;
                            case "Data":
                                // The date must be a two-digit day, a two-digit month and a
                                // four-digit year separated by dots; any other form throws and the
                                // method returns null.
                                pz.Naglowek.DataWystawienia = DateTime.ParseExact(linia[1], "dd.MM.yyyy", null);
                                break;
                            case "Magazyn":
                                pz.Naglowek.Magazyn = linia[1];
                                break;
                            case "SposobPlatn":
                                // Only the exact value "TER" maps to "T"; every other value,
                                // including an empty one, becomes "N".
                                pz.Naglowek.FormaPlatnosci = linia[1] == "TER" ? "T" : "N";
                                break;
                            case "TerminPlatn":
                                pz.Naglowek.TerminZaplaty = pz.Naglowek.DataWystawienia.AddDays(Convert.ToDouble(linia[1]));
                                break;

                            #endregion Nagłówek

                            #region Wystawca / Sprzedający

                            case "NazwaWystawcy":
                                pz.Wystawca.Nazwa = linia[1];
                                break;
                            case "UlicaWystawcy":
                                pz.Wystawca.Ulica = linia[1];
                                break;
                            case "AdresWystawcy":
                                break;
                            case "MiastoWystawcy":
                                pz.Wystawca.Miasto = linia[1];
                                break;
                            case "KodWystawcy":
                                pz.Wystawca.KodPocztowy = linia[1];
                                break;
                            case "NIPWystawcy":
                                pz.Wystawca.Nip = linia[1];
                                break;
                            case "KontoWystawcy":
                                pz.Wystawca.NumerKonta = linia[1];
                                break;
                            case "BankWystawcy":
                                pz.Wystawca.Bank = linia[1];
                                break;
                            case "TelefonWystawcy":
                                pz.Wystawca.Telefon = linia[1];
                                break;
                            case "NrWystawcyWSieciSklepow":
                                break;

                            #endregion Wystawca / Sprzedający

                            #region Odbiorca / Kupiący

                            case "NazwaOdbiorcy":
                                pz.Odbiorca.Nazwa = linia[1];
                                break;
                            case "UlicaOdbiorcy":
                                pz.Odbiorca.Ulica = linia[1];
                                break;
                            case "AdresOdbiorcy":
                                break;
                            case "MiastoOdbiorcy":
                                pz.Odbiorca.Miasto = linia[1];
                                break;
                            case "KodOdbiorcy":
                                pz.Odbiorca.KodPocztowy = linia[1];
                                break;
                            case "NIPOdbiorcy":
                                pz.Odbiorca.Nip = linia[1];
                                break;
                            case "KontoOdbiorcy":
                                pz.Odbiorca.NumerKonta = linia[1];
                                break;
                            case "BankOdbiorcy":
                                pz.Odbiorca.Bank = linia[1];
                                break;
                            case "TelefonOdbiorcy":
                                pz.Odbiorca.Telefon = linia[1];
                                break;
                            case "NrOdbiorcyWSieciSklepow":
                                break;

                                #endregion Odbiorca / Kupiący
                        }

                        #region Wiersz

                        // Item lines are handled outside the switch; each "Linia" line adds
                        // exactly one item, even if none of its keys is recognised.
                        if (linia[0] == "Linia")
                        {
                            PzPozycjaDO pozycja = new PzPozycjaDO();
                            // Splitting on both braces yields alternating keys and values:
                            // "TowId{A1}Ilosc{2.5}" becomes ["TowId","A1","Ilosc","2.5",""], with
                            // keys at even indices and each value at the next odd index. The
                            // trailing empty token matches no case, so no value is read past the
                            // end for it. A brace inside a value would shift this pairing.
                            string[] b = linia[1].Split(new string[] { "{", "}" }, StringSplitOptions.None);
                            for (int j = 0; j < b.Length; j += 2)
                            {
                                switch (b[j])
                                {
                                    case "TowId":
                                        pozycja.Symbol = b[j + 1];
                                        break;
                                    case "Kod":
                                        pozycja.Ean = b[j + 1];
                                        break;
                                    case "Nazwa":
                                        pozycja.Nazwa = b[j + 1];
                                        break;
                                    case "Ilosc":
                                        pozycja.Ilosc = Convert.ToDecimal(b[j + 1], ci);
                                        break;
                                    case "Jm":
                                        pozycja.Jm = b[j + 1];
                                        break;
                                    case "Asortyment":
                                        break;
                                    case "Cena":
                                        // Cena, Wartosc and CenaSp skip the first character of
                                        // their value before parsing, so "x12.50" is read as
                                        // 12.50; an empty value makes Substring throw, which turns
                                        // the whole result into null.
                                        pozycja.Cena = Convert.ToDecimal(b[j + 1].Substring(1), ci);
                                        break;
                                    case "Vat":
                                        pozycja.Vat = Convert.ToDecimal(b[j + 1], ci);
                                        break;
                                    case "Wartosc":
                                        pozycja.WartoscNetto = Convert.ToDecimal(b[j + 1].Substring(1), ci);
                                        break;
                                    case "Sww":
                                        pozycja.Sww = b[j + 1];
                                        break;
                                    case "PKWiU":
                                        break;
                                    case "IleWOpak":
                                        break;
                                    case "CenaSp":
                                        pozycja.CenaSp = Convert.ToDecimal(b[j + 1].Substring(1), ci);
                                        break;
                                }
                            }
                            pozycje.Add(pozycja);
                        }

                        #endregion Wiersz

                        switch (linia[0])
                        {
                            case "IloscLinii":
                                break;
                            case "DoZaplaty":
                                break;
                        }
                    }
                }
                // Items are collected in a list while reading and turned into an array only after
                // the whole file has been read.
                pz.Pozycje = pozycje.ToArray();
                return pz;
            }
            catch (Exception)
            {
                // Any failure (a missing file, a bad date, a bad number or a missing value)
                // discards everything parsed so far; callers get null, never a partial document.
                return null;
            }
        }

        #endregion PZLewiatan

        private static PzDO PZSmallBuisness(string plik)
        {
            return null;
        }

        private static PzDO PZEldorado(string plik)
        {
            return null;
        }

        private static PzDO PZTeltalor(string plik)
        {
            return null;
        }

        private static PzDO PZDbf(string plik)
        {
            return null;
        }

        private static PzDO PZEcodXml(string plik)
        {
            return null;
        }

        public static PzDO ComarchEcodZamowienie(string plik)
        {
            CultureInfo ci = new CultureInfo("PL-pl");
            ci.NumberFormat.NumberDecimalSeparator = ".";
            ci.NumberFormat.NumberGroupSeparator = "";
            PzDO pz = new PzDO();
            XmlDocument doc = new XmlDocument();
            // Load throws on a missing file or malformed XML, and nothing in this method catches
            // it.
            doc.Load(plik);
            // The root element must be named "Document-Order"; otherwise the indexer returns null
            // and the next line throws a NullReferenceException.
            XmlElement order = doc["Document-Order"];
            XmlElement order_header = order["Order-Header"];

            pz.Naglowek = new PzNaglowekDO();
            // Elements indexed without ?. are required: OrderNumber, OrderDate, the ILN of Buyer
            // and DeliveryPoint, and each line's EAN and OrderedQuantity; if any of them is
            // missing, a NullReferenceException is thrown.
            pz.Naglowek.Numer = order_header["OrderNumber"].InnerText;
            pz.Naglowek.DataWystawienia = DateTime.ParseExact(order_header["OrderDate"].InnerText, "yyyy-MM-dd", null);
            // The expected delivery date is stored as DataSprzedazy only when the element exists;
            // otherwise the property keeps its default.
            if (order_header["ExpectedDeliveryDate"] != null) pz.Naglowek.DataSprzedazy = DateTime.ParseExact(order_header["ExpectedDeliveryDate"]?.InnerText, "yyyy-MM-dd", null);
            if (order_header["Remarks"] != null) pz.Naglowek.Opis = order_header["Remarks"].InnerText;

            XmlElement party = order["Order-Parties"];
            XmlElement Buyer = party["Buyer"];

            // The buyer fills Platnik, not Wystawca, and this method sets no issuer; optional
            // buyer fields stay null when their element is absent.
            PzKontrahentDO platnik = new PzKontrahentDO();
            platnik.Symbol = Buyer["ILN"].InnerText;
            platnik.NazwaPelna = Buyer["Name"]?.InnerText;
            platnik.Ulica = Buyer["StreetAndNumber"]?.InnerText;
            platnik.Miasto = Buyer["CityName"]?.InnerText;
            platnik.KodPocztowy = Buyer["PostalCode"]?.InnerText;
            platnik.Nip = Buyer["TaxID"]?.InnerText;
            pz.Platnik = platnik;

            XmlElement DeliveryPoint = party["DeliveryPoint"];

            PzKontrahentDO odbiorca = new PzKontrahentDO();
            odbiorca.Symbol = DeliveryPoint["ILN"].InnerText;
            odbiorca.NazwaPelna = DeliveryPoint["Name"]?.InnerText;
            odbiorca.Ulica = DeliveryPoint["StreetAndNumber"]?.InnerText;
            odbiorca.Miasto = DeliveryPoint["CityName"]?.InnerText;
            odbiorca.KodPocztowy = DeliveryPoint["PostalCode"]?.InnerText;
            odbiorca.Nip = DeliveryPoint["TaxID"]?.InnerText;
            pz.Odbiorca = odbiorca;

            XmlElement order_line = order["Order-Lines"];
            
            List<PzPozycjaDO> pozycje = new List<PzPozycjaDO>();
            // Only "Line" children count; comment and other nodes in the list are skipped.
            foreach (XmlNode line in order_line.ChildNodes)
            {
                if (line.Name != "Line") continue;
                XmlElement line_item = line["Line-Item"];
                PzPozycjaDO poz = new PzPozycjaDO();
                poz.Ean = line_item["EAN"].InnerText;
                // Optional item texts default to an empty string rather than to null, unlike the
                // party fields above.
                poz.Symbol = line_item["SupplierItemCode"]?.InnerText ?? "";
                poz.Nazwa = line_item["ItemDescription"]?.InnerText ?? "";
                poz.Ilosc = Convert.ToDecimal(line_item["OrderedQuantity"].InnerText, ci);
                // A missing net price gives a price of 0.
                poz.Cena = Convert.ToDecimal(line_item["OrderedUnitNetPrice"]?.InnerText ?? "0", ci);
                // The order carries no unit of measure here, so Jm is always empty.
                poz.Jm = "";
                poz.Opis = line_item["Remarks"]?.InnerText ?? "";
                pozycje.Add(poz);
            }
            pz.Pozycje = pozycje.ToArray();

            // Order-Summary is indexed without a null check, so it must exist; TotalLines is
            // parsed with the current culture and the amounts with ci.
            int totalOrderLines = Convert.ToInt32(order["Order-Summary"]["TotalLines"]?.InnerText ?? "0");
            decimal totalOrderAmount = Convert.ToDecimal(order["Order-Summary"]["TotalOrderedAmount"]?.InnerText ?? "0", ci);
            decimal totalNetAmount = Convert.ToDecimal(order["Order-Summary"]["TotalNetAmount"]?.InnerText ?? "0", ci);

            return pz;
        }

        #region PZOptimaXml

        private static PzDO PZOptimaXml(string plik)
        {
            return null;
        }

        #endregion PZOptimaXml

        private static PzDO PZCsv(string plik)
        {
            return null;
        }
    }
}
