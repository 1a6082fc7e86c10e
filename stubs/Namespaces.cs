// 替身：产品文件以 using 引入、而其中没有一个类型被调用的命名空间（Carpa 框架与厂商其他库的）。
// 每个命名空间只放一个内部的标记类型，使 using 得以编译。
namespace Carpa.Common { internal static class NamespaceMarker { } }
namespace Carpa.Data.Entity { internal static class NamespaceMarker { } }
namespace Carpa.Json { internal static class NamespaceMarker { } }
namespace Carpa.Web.Base { internal static class NamespaceMarker { } }
namespace Carpa.Web.Common { internal static class NamespaceMarker { } }
namespace Carpa.Web.Framework { internal static class NamespaceMarker { } }
namespace Carpa.Web.Script.BLL { internal static class NamespaceMarker { } }
namespace Carpa.Web.Script.Data { internal static class NamespaceMarker { } }
namespace Carpa.Web.Utils { internal static class NamespaceMarker { } }
namespace Carpa.XiWa.DataEnv { internal static class NamespaceMarker { } }
namespace Carpa.XiWa.Handhold { internal static class NamespaceMarker { } }
namespace Carpa.XiWa.Script.Web { internal static class NamespaceMarker { } }
namespace GraspFx.Common.DatabaseProxy { internal static class NamespaceMarker { } }
namespace System.Web.Ajax { internal static class NamespaceMarker { } }
namespace ZALLEZA.Software.Base { internal static class NamespaceMarker { } }
