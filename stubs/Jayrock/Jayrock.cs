// 替身：Jayrock（JSON 库）的其余部分。产品文件 using 其命名空间而未调用其中的类型，这里只有命名空间。
namespace Jayrock.Collections { internal static class NamespaceMarker { } }
namespace Jayrock.Configuration { internal static class NamespaceMarker { } }
