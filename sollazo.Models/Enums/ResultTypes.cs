/*
 * Judgement outcomes coded from 0xB0, with Null at 0xB4, so 0xB3 has no member.
 */
namespace sollazo.Models.Enums
{
    public enum ResultTypes
    {
        [System.ComponentModel.Description("HIGH")]
        High = 0xB0,
        [System.ComponentModel.Description("PASS")]
        Pass = 0xB1,
        [System.ComponentModel.Description("LOW")]
        Low = 0xB2,
        [System.ComponentModel.Description("NULL")]
        Null = 0xB4
    }
}
