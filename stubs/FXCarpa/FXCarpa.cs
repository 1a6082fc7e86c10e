// 替身：厂商的 FXCarpa 库。产品文件 using 其命名空间而未调用其中的类型，这里只有命名空间。
namespace FXCarpa.Monitor { internal static class NamespaceMarker { } }
