/*
 * Creates objects by reflection from a concrete type and returns them as a base type or an
 * interface.
 */
using System;

namespace CarpaServer
{
    /// <summary>
    /// 对象工厂：按实现类型建对象，以基类或接口交给调用方
    /// </summary>
    public static class ObjFty
    {
        /// <summary>以给定的构造参数建 TImpl</summary>
        public static TBase New<TBase, TImpl>(params object[] args) where TImpl : TBase
        {
            // The arguments must match a public constructor of TImpl, or Activator.CreateInstance
            // throws.
            return (TBase)Activator.CreateInstance(typeof(TImpl), args);
        }
    }
}

namespace CarpaServer
{
    /// <summary>
    /// 对象工厂：按类型建对象
    /// </summary>
    public static class ObjectFactory
    {
        public static T Create<T>(Type type)
        {
            // Requires a public parameterless constructor, and the cast throws if the type is not
            // a T.
            return (T)Activator.CreateInstance(type);
        }
    }
}
