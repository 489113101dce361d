/*
 * Mutable header record for one document, holding totals, dates, a payment split, VAT summary rows
 * and accounting structs, with a few computed or preset values. Slownie is derived from
 * WartoscBrutto on every read, and the JPK_V7 list is created with the object, so callers fill in
 * the rest before the header is used.
 */
using System;
using System.Diagnostics;


namespace EksportDokument
{
    public class PzNaglowekDO
    {
        public string Id { get; set; }
        public string Numer { get; set; }
        /// <summary>
        /// The defaults mark a new header as a non-correction invoice, with TypFaktury and Rejestr
        /// both 1 and an empty account string.
        /// </summary>
        public bool CzyKorekta { get; set; } = false;
        public bool CzyFaktura { get; set; } = true;
        public bool CzyRozliczenieZaliczki { get; set; } = false;
        public string KontoKsiegowe { get; set; } = "";
        public string NumerDostawy { get; set; }
        public string Opis { get; set; }
        public DateTime DataWystawienia { get; set; }
        public DateTime DataSprzedazy { get; set; }
        /// <summary>
        /// Nullable, so an absent date stays null, unlike the non-nullable dates here, which fall
        /// back to DateTime.MinValue when never set.
        /// </summary>
        public DateTime? DataDostawy { get; set; }
        public DateTime TerminZaplaty { get; set; }
        public string FormaPlatnosci { get; set; }
        public string Filia { get; set; }
        public string Magazyn { get; set; }
        public int TypFaktury { get; set; } = 1;
        public int Rejestr { get; set; } = 1;

        public decimal WartoscNetto { get; set; }
        public decimal WartoscVat { get; set; }
        public decimal WartoscBrutto { get; set; }

        /// <summary>
        /// The backing fields are hidden from the debugger, so each amount appears only once,
        /// through its property, in watch windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _zaplataGotowka;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _zaplataKarta1;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _zaplataKarta2;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private decimal _zaplataReszta;

        public decimal ZaplataGotowka
        {
            get => _zaplataGotowka;
            set => _zaplataGotowka = value;
        }

        public decimal ZaplataKarta1
        {
            get => _zaplataKarta1;
            set => _zaplataKarta1 = value;
        }

        public decimal ZaplataKarta2
        {
            get => _zaplataKarta2;
            set => _zaplataKarta2 = value;
        }

        public decimal ZaplataReszta
        {
            get => _zaplataReszta;
            set => _zaplataReszta = value;
        }

        /// <summary>
        /// Recomputed on each read, so it always follows the current WartoscBrutto.
        /// </summary>
        public string Slownie => LiczbySlownie.KwotaSlownie(WartoscBrutto);

        public decimal Zaplata { get; set; }
        public string Waluta { get; set; }
        public string PierwotnyNumer { get; set; }
        public DateTime? PierwotnyData { get; set; }
        public TypDokumentu TypDokumentu { get; set; }
        public PzPodsumaVatDO[] PodsumaVat { get; set; }
        public bool Anlulowany { get; set; } = false;
        public int RozszerzonyStatusDokumentu { get; set; } = 0;

        /// <summary>
        /// Get-only and built at construction, so it is never null; callers add codes to it, and
        /// nothing here blocks duplicates.
        /// </summary>
        public System.Collections.Generic.List<JPK_V7> JPK_V7 { get; } = new System.Collections.Generic.List<JPK_V7>();
        public JPK_V7_Asortyment JpkV7Asortyment { get; set; }
        public JPK_V7_Proccedury JpkV7Procedury { get; set; }

        public string ZamowienieNumer { get; set; }
        public DateTime ZamowienieData { get; set; }
        public bool CzySprzedaz { get; set; }
        /// <summary>
        /// These struct properties return copies, and assigning to a field through the property
        /// does not compile, so copy the value, change it and set the whole value back.
        /// </summary>
        public KontaKsiegoweDokumentu KontaKsiegowe { get; set; }
        public string[] SymbolTowaruZaliczki { get; set; }
        public KontaKsiegoweDokumentu KsiegowanieRownolegle { get; set; }
        public KontaKsiegoweDokumentu KsiegowanieGotowkaKarta { get; set; }
        public string TypKsiegowosci { get; set; }
    }
}
