// 替身：Enyim.Caching（memcached 客户端）。产品文件 using 其命名空间而未调用其中的类型，这里只有命名空间。
namespace Enyim.Caching { internal static class NamespaceMarker { } }
namespace Enyim.Caching.Configuration { internal static class NamespaceMarker { } }
namespace Enyim.Caching.Memcached { internal static class NamespaceMarker { } }
