// 替身：加密狗（设备）的 COM 类型库中 IAction 所引用的接口 IParam、IActionCallback（CarpaServer.dog）。
// 产品文件只在 IAction 的声明里引用它们，不调用其成员；这里没有加密狗，也不实现 IAction。
namespace CarpaServer.dog
{
    /// <summary>加密狗参数</summary>
    public interface IParam
    {
    }

    /// <summary>加密狗动作的回调</summary>
    public interface IActionCallback
    {
    }
}
