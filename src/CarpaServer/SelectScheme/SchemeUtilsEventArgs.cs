using System;

namespace CarpaServer.SelectScheme
{
    /// <summary>
    /// 方案工具事件的参数
    /// </summary>
    public class SchemeUtilsEventArgs : EventArgs
    {
    }
}
