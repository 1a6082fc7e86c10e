// 替身：Carpa 框架的 SummaryItemCollection（Carpa.Web.Script），分页数据源要合计的列。
using System.Collections.Generic;

namespace Carpa.Web.Script
{
    public class SummaryItemCollection : List<string>
    {
    }
}
