// 替身：支付宝开放平台 SDK（Aop.Api）。产品文件只以类型引用下列类（请求、解析器的接口），未调用其成员；
// 其余命名空间产品文件 using 而未调用其中的类型。
namespace Aop.Api
{
    /// <summary>接口调用的应答</summary>
    public abstract class AopResponse
    {
    }
}

namespace Aop.Api.Util
{
    /// <summary>上传的文件</summary>
    public class FileItem
    {
    }
}

namespace Aop.Api.Parser
{
    /// <summary>应答中的签名项</summary>
    public class SignItem
    {
    }
}
