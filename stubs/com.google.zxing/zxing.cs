// 替身：ZXing 的 Java 移植版（com.google.zxing）。产品文件 using 其命名空间而未调用其中的类型，这里只有命名空间。
namespace com.google.zxing { internal static class NamespaceMarker { } }
namespace com.google.zxing.common { internal static class NamespaceMarker { } }
