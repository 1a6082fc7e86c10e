// 替身：AjaxPro 库。产品文件 using AjaxPro 而未调用其中的类型，这里只有命名空间。
namespace AjaxPro { internal static class NamespaceMarker { } }
