// 替身：厂商的 LiWoSon 库。产品文件 using 其命名空间而未调用其中的类型，这里只有命名空间。
namespace LiWoSon.Common { internal static class NamespaceMarker { } }
namespace LiWoSon.Common.Erp { internal static class NamespaceMarker { } }
namespace LiWoSon.Logic.Ac { internal static class NamespaceMarker { } }
namespace LiWoSon.ModuleConstants { internal static class NamespaceMarker { } }
namespace LiWoSon.SDIP.Utils { internal static class NamespaceMarker { } }
namespace LiWoSon.SysCheck { internal static class NamespaceMarker { } }
namespace LiWoSon.SysCheck.Common { internal static class NamespaceMarker { } }
namespace LiWoSon.SysCheck.Models { internal static class NamespaceMarker { } }
namespace LiWoSon.Utils { internal static class NamespaceMarker { } }
