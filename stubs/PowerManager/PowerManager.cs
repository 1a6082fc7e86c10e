// 替身：厂商的 PowerManager 库。产品文件 using PowerManager 而未调用其中的类型，这里只有命名空间。
namespace PowerManager { internal static class NamespaceMarker { } }
