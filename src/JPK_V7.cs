/*
 * Two enums; JPK_V7 values start at zero, so GTU_13 equals 12.
 */
namespace EksportDokument
{
    public enum TypDokKasE
    {
        KP,
        KW,
        BP,
        BW
    }

    public enum JPK_V7 { GTU_01=0, GTU_02, GTU_03,GTU_04,GTU_05, GTU_06,GTU_07,GTU_08,GTU_09,GTU_10,GTU_11,GTU_12,GTU_13  }
}
