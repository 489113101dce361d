/*
 * Holds thirteen independent flags, GTU_01 to GTU_13, one for each GTU marker of the JPK_V7 file;
 * each defaults to false, and none depends on another.
 */
using System;

namespace EksportDokument
{
    public class JPK_V7_Asortyment
    {
        public Boolean GTU_01 { get; set; }
        public Boolean GTU_02 { get; set; }
        public Boolean GTU_03 { get; set; }
        public Boolean GTU_04 { get; set; }
        public Boolean GTU_05 { get; set; }
        public Boolean GTU_06 { get; set; }
        public Boolean GTU_07 { get; set; }
        public Boolean GTU_08 { get; set; }
        public Boolean GTU_09 { get; set; }
        public Boolean GTU_10 { get; set; }
        public Boolean GTU_11 { get; set; }
        public Boolean GTU_12 { get; set; }
        public Boolean GTU_13 { get; set; }
    }
}
