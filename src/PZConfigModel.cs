/*
 * Three enums of fixed numeric codes for configuration and document types. TypyPZ carries a
 * Description attribute on each member, readable through System.ComponentModel, so display text
 * comes from the attribute rather than from the member name.
 */
using System.ComponentModel;

namespace EksportDokument
{
    public enum PZConfigNumerDokumentuE
    {
        dokument,
        dowod_dowodnr
    }

    /// <summary>
    /// Values run without gaps from 0 to 26. Labels can differ from names, as Lewiatan = 2 shows,
    /// so any lookup by text must read the Description attribute.
    /// </summary>
    public enum TypyPZ
    {
        [Description("Infostar - Scan")]
        Infostar = 0,
        [Description("Insert - Subiekt")]
        Insert = 1,
        [Description("Insoft - PC Market")]
        Lewiatan = 2,
        [Description("Symplex - Small Buisness")]
        SmallBuisness = 3,
        [Description("Eldorado 2000")]
        Eldorado = 4,
        [Description("Kucharski - KC firma")]
        Kucharski = 5,
        [Description("Dbf")]
        Dbf = 6,
        [Description("Comarch - EcodXml")]
        EcodXml = 7,
        [Description("Comarch - OptimaXml")]
        OptimaXml = 8,
        [Description("Csv")]
        Csv = 9,
        [Description("Fpp")]
        Fpp = 10,
        [Description("Infover - Insignum")]
        Insignum = 11,
        [Description("Mała księgowość")]
        MalaKsiegowosc = 12,
        [Description("Mercalys")]
        Mercalys = 13,
        [Description("Symfonia")]
        Symfonia = 14,
        [Description("dbf2")]
        Dbf2 = 15,
        [Description("Rewizor - Insert")]
        RewizorGT = 16,
        [Description("Księga podatkowa - FORMSOFT")]
        KsiegaPodatkowa = 17,
        [Description("Elinor")]
        Elinor = 18,
        [Description("Sylvia KP")]
        SylviaKP = 19,
        [Description("Comarch - Optima 2")]
        OptimaXml2 = 20,
        [Description("Comarch - Zamówienia XML")]
        EcodXmlOrder = 21,
        [Description("Spolem Hermes")]
        SpolemHermes = 22,
        [Description("Comarch - Potwierdzenie Zamówienia XML")]
        EcodXmlOrderResponse = 23,
        [Description("Cenniki")]
        Cenniki = 24,
        [Description("Comarch - stany magazynowe")]
        EcodXmlInventoryReport = 25,
        [Description("Magnat")]
        Magnat = 26
    }

    /// <summary>
    /// Numbering starts at 1 and the rest follow in order, so PZ is 11 and DS is 26; the default
    /// value 0 matches no member.
    /// </summary>
    public enum TypDokumentu
    {
        FZ = 1, FR, FS, RZ, RS, KFZ, KFS, KRZ, KRS, MMW, PZ, WZ, VPZ, VWZ, PW, RW, ZW, ZD, ZK, PA, FWN, FWO, KWN, KWO,
        FM, DS
    };
}
