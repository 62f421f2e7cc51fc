namespace sollazo.Models.Enums
{
    /// <summary>
    /// 分选 and 寻向 share these switch bytes.
    /// </summary>
    public enum FunctionState
    {
        [System.ComponentModel.Description("关")]
        Off = 0x5A
    }
}
