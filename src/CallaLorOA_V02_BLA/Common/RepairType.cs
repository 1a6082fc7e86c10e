using Carpa.Web.Ajax;

namespace CarpaServer.Common
{
    /// <summary>
    /// Normally is 0 and Bespoke is 1 by position, so reordering changes both values.
    /// </summary>
    [WebType]
    public enum RepairType
    {
        /// <summary>
        /// 常规
        /// </summary>
        Normally,
        /// <summary>
        /// 定制
        /// </summary>
        Bespoke
    }
}
