// 替身：Carpa 框架 XiWa 的基本信息（Carpa.XiWa.Script）：基本信息配置 XWBaseInfoConfig 描述一种基本信息（商品、往来单位……）
// 的键、显示列与层级，并给出取数的 IXWBaseInfoCacheDataProvider；XWSettings 按名登记各配置（宿主启动时登记），
// 用户缓存 XWProfileCache 按名建出 XWBaseInfoCache（取自数据提供者的全部行）。
// 另有列权限 IXWColumnPermitProvider 与数值格式的存取 IXWNumberTypeConfigStoreProvider。
using System;
using System.Collections;
using System.Collections.Generic;
using Carpa.Web.Script;

namespace Carpa.XiWa.Script
{
    /// <summary>显示列的类型</summary>
    public enum XWFieldType
    {
        String,
        Float,
        DateTime
    }

    /// <summary>数值的显示格式</summary>
    public enum XWNumberFormat
    {
    }

    /// <summary>一种数值保存的位数与格式</summary>
    public class XWNumberTypeStoreInfo
    {
        public int Digits { get; set; }

        public XWNumberFormat NumberFormat { get; set; }
    }

    /// <summary>数值格式的存取</summary>
    public interface IXWNumberTypeConfigStoreProvider
    {
        XWNumberTypeStoreInfo LoadInfo(string typeName);

        void SaveInfo(string typeName, XWNumberTypeStoreInfo info);
    }

    /// <summary>基本信息的数据：版本号大于等于 lastMaxVersion 的行</summary>
    public interface IXWBaseInfoCacheDataProvider
    {
        IHashObjectList GetDelta(int lastMaxVersion);
    }

    /// <summary>当前操作员不可见的列</summary>
    public interface IXWColumnPermitProvider
    {
        string[] GetDisallowFields(string groupName);
    }

    /// <summary>基本信息的一个显示列</summary>
    public class XWDisplayField
    {
        public XWFieldType FieldType { get; set; }

        public string Name { get; set; }

        public string Caption { get; set; }

        public int Width { get; set; }

        /// <summary>数值格式（qty、price、tax……）</summary>
        public string Format { get; set; }
    }

    public abstract class XWBaseInfoConfig
    {
        private readonly List<XWDisplayField> displayFields = new List<XWDisplayField>();
        private readonly List<string> fixedCacheFields = new List<string>();

        /// <summary>键列</summary>
        public string KeyField { get; set; }

        /// <summary>另一个标识列（如 ntypeid）</summary>
        public string KeyId { get; set; }

        /// <summary>是否以 KeyId 为标识</summary>
        public bool UseKeyId { get; set; }

        /// <summary>基本信息的名称</summary>
        public string DisplayName { get; set; }

        /// <summary>显示的列</summary>
        public string DisplayField { get; set; }

        /// <summary>最多的层数</summary>
        public int MaxLayer { get; set; }

        /// <summary>第一层编号的长度</summary>
        public int RootLayerIdLength { get; set; }

        /// <summary>每下一层编号增加的长度</summary>
        public int LayerGrowthLength { get; set; }

        /// <summary>版本号列</summary>
        public string BaseInfoMaxVersionField { get; set; }

        public IList<XWDisplayField> DisplayFields
        {
            get { return displayFields; }
        }

        /// <summary>总在缓存中的列</summary>
        public IList<string> FixedCacheFields
        {
            get { return fixedCacheFields; }
        }

        protected void AddDisplayField(XWFieldType fieldType, string name, string caption, int width)
        {
            AddDisplayField(fieldType, name, caption, width, null);
        }

        protected void AddDisplayField(XWFieldType fieldType, string name, string caption, int width, string format)
        {
            displayFields.Add(new XWDisplayField { FieldType = fieldType, Name = name, Caption = caption, Width = width, Format = format });
        }

        protected void AddFixedCacheField(string name)
        {
            fixedCacheFields.Add(name);
        }

        /// <summary>取数的提供者</summary>
        public virtual IXWBaseInfoCacheDataProvider GetCacheDataProvider()
        {
            return null;
        }

    }

    /// <summary>XiWa 的设置：按名登记的基本信息配置</summary>
    public static class XWSettings
    {
        private static readonly Dictionary<string, Type> registered = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        /// <summary>会话中存放用户缓存（XWProfileCache）的变量名</summary>
        public const string ProfileKeySessionVarName = "XWProfileCache";

        /// <summary>数值格式（位数与格式）的存取：框架从其配置读出提供者，这里由宿主启动时登记</summary>
        public static IXWNumberTypeConfigStoreProvider NumberTypeConfigStoreProvider { get; set; }

        /// <summary>该类数值的位数与格式：经登记的提供者读出；没有提供者或没有设置时为 null</summary>
        public static XWNumberTypeStoreInfo GetNumberTypeInfo(string typeName)
        {
            return NumberTypeConfigStoreProvider == null ? null : NumberTypeConfigStoreProvider.LoadInfo(typeName);
        }

        /// <summary>经登记的提供者保存该类数值的位数与格式</summary>
        public static void SaveNumberTypeInfo(string typeName, XWNumberTypeStoreInfo info)
        {
            if (NumberTypeConfigStoreProvider == null) throw new InvalidOperationException("没有登记数值格式的提供者");
            NumberTypeConfigStoreProvider.SaveInfo(typeName, info);
        }

        /// <summary>框架按名登记配置（取自框架的配置；这里由宿主启动时登记）</summary>
        public static void RegisterBaseInfo(string name, Type configType)
        {
            lock (registered) registered[name] = configType;
        }

        /// <summary>为当前用户登记该名的配置（优先于框架登记的）</summary>
        public static void RegisterProfileBaseInfo(string name, XWBaseInfoConfig config)
        {
            XWProfileCache.Current.ProfileBaseInfo[name] = config;
        }

        /// <summary>按名找配置：先找当前用户登记的，再按框架登记的建出；都没有时为 null</summary>
        public static XWBaseInfoConfig FindBaseInfo(string name)
        {
            XWBaseInfoConfig config;
            if (System.Web.HttpContext.Current != null && XWProfileCache.Current.ProfileBaseInfo.TryGetValue(name, out config)) return config;
            Type type;
            lock (registered)
                if (!registered.TryGetValue(name, out type)) return null;
            return (XWBaseInfoConfig)Activator.CreateInstance(type);
        }
    }

    /// <summary>一种基本信息在用户缓存中的全部行，按键取</summary>
    public class XWBaseInfoCache
    {
        private readonly Hashtable records = new Hashtable(StringComparer.OrdinalIgnoreCase);

        public XWBaseInfoCache(XWBaseInfoConfig config, IHashObjectList rows)
        {
            Config = config;
            string key = config.UseKeyId && !string.IsNullOrEmpty(config.KeyId) ? config.KeyId : config.KeyField;
            foreach (IHashObject row in rows)
                records[Convert.ToString(row[key])] = row;
        }

        public XWBaseInfoConfig Config { get; private set; }

        /// <summary>键到行的表</summary>
        public Hashtable BaseInfoCache
        {
            get { return records; }
        }

        /// <summary>该键的行；没有时为 null</summary>
        public IHashObject GetRecord(string key)
        {
            return key == null ? null : records[key] as IHashObject;
        }
    }
}
