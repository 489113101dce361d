/*
 * Holds twelve independent flags, one for each procedure marker of the JPK_V7 file, from WSTO_EE
 * to B_MPV_PROWIZJA; each defaults to false.
 */
using System;

namespace EksportDokument
{
    public class JPK_V7_Proccedury
    {
        public Boolean WSTO_EE { get; set; }
        public Boolean IED { get; set; }
        public Boolean TP { get; set; }
        public Boolean TT_WNT { get; set; }
        public Boolean TT_D { get; set; }
        public Boolean MR_T { get; set; }
        public Boolean MR_UZ { get; set; }
        public Boolean I_42 { get; set; }
        public Boolean I_63 { get; set; }
        public Boolean B_SPV { get; set; }
        public Boolean B_SPV_DOSTAWA { get; set; }
        public Boolean B_MPV_PROWIZJA { get; set; }
    }
}
