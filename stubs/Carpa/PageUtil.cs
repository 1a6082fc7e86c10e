// 替身：Carpa 框架的页面工具类 PageUtil（Carpa.Web.UI）。产品文件只以别名引用它，未调用其成员。
namespace Carpa.Web.UI
{
    public static class PageUtil
    {
    }
}
