// 产品文件以 using 引入、而此版本中没有类型的命名空间：各放一个内部标记类型，使 using 得以编译。
namespace CarpaServer.BLL { internal static class NamespaceMarker { } }
namespace CarpaServer.BaseInfo { internal static class NamespaceMarker { } }
namespace CarpaServer.Common.Model { internal static class NamespaceMarker { } }
namespace CarpaServer.Common.Modules { internal static class NamespaceMarker { } }
namespace CarpaServer.DBUtility { internal static class NamespaceMarker { } }
namespace CarpaServer.Enum { internal static class NamespaceMarker { } }
namespace CarpaServer.Script { internal static class NamespaceMarker { } }
namespace CarpaServer.Utils.Controls { internal static class NamespaceMarker { } }
namespace CarpaServer.Vch.WXPlatForm { internal static class NamespaceMarker { } }
namespace CarpaServer.XiWa { internal static class NamespaceMarker { } }
