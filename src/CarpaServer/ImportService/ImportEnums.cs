namespace CarpaServer.ImportService
{
    /// <summary>
    /// 导入检查方式
    /// </summary>
    public enum CheckFlag
    {
        Code = 1,
        Name = 2,
        /// <summary>
        /// All is 3, the bitwise OR of Code 1 and Name 2.
        /// </summary>
        All = 3
    }

    /// <summary>
    /// 往来单位类型
    /// </summary>
    public enum bTypeType
    {
        All = 0,
        Supply = 1,
        Customer = 2
    }
}
