// 替身：厂商的 GraspFx 库。产品文件 using 其命名空间而未调用其中的类型，这里只有命名空间。
namespace GraspFx.Common.Encrypt.AES { internal static class NamespaceMarker { } }
namespace GraspFx.Common.Encrypt.RSA { internal static class NamespaceMarker { } }
namespace GraspFx.Common.Encrypt.Sign { internal static class NamespaceMarker { } }
