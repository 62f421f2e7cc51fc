namespace sollazo.Models.Enums
{
    /// <summary>
    /// 速度, the byte sent with the speed switch.
    /// </summary>
    public enum SpeedState
    {
        [System.ComponentModel.Description("慢")]
        Slow = 0x5A
    }
}
