// 替身：支付宝开放平台 SDK（Aop.Api）。产品文件 using 其命名空间而未调用其中的类型，这里只有命名空间。
namespace Aop.Api.Util { internal static class NamespaceMarker { } }
