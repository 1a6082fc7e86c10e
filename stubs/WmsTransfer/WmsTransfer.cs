// 替身：厂商的 WmsTransfer 库。产品文件 using 其命名空间而未调用其中的类型，这里只有命名空间。
namespace WmsTransfer { internal static class NamespaceMarker { } }
namespace WmsTransfer.BaseSync { internal static class NamespaceMarker { } }
