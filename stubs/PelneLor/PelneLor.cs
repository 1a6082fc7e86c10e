// 替身：厂商的 PelneLor 库。产品文件 using 其命名空间而未调用其中的类型，这里只有命名空间。
namespace PelneLor.CarpaServerLib.Transaction { internal static class NamespaceMarker { } }
namespace PelneLor.DataCenter { internal static class NamespaceMarker { } }
namespace PelneLor.DataReporter.DesEngine { internal static class NamespaceMarker { } }
