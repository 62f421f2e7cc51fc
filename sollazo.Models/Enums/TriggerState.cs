namespace sollazo.Models.Enums
{
    /// <summary>
    /// 触发方式, the byte sent with the trigger switch.
    /// </summary>
    public enum TriggerState
    {
        [System.ComponentModel.Description("单次")]
        Single = 0x55,
        [System.ComponentModel.Description("自动")]
        Auto = 0x5A
    }
}
