// 替身：LitJson 库。产品文件 using LitJson 而未调用其中的类型，这里只有命名空间。
namespace LitJson { internal static class NamespaceMarker { } }
