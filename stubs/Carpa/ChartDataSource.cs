// 替身：Carpa 框架的图表数据源 ChartDataSource、图表序列 ChartItem、图表参数 ChartParams 与 IChartParamsInit（Carpa.Web.Script）。
// 框架建图表数据源，页面要数据时调 DoRefresh 重取各序列；数据源实现 IChartParamsInit 时由它设坐标轴标题等参数。
using System;
using System.Collections.Generic;
using Carpa.Web.Script;

namespace Carpa.Web.Script
{
    [Serializable]
    public abstract class ChartDataSource
    {
        private readonly List<ChartItem> items = new List<ChartItem>();

        protected IHashObject queryParams = new HashObject();

        protected ChartDataSource()
        {
        }

        /// <summary>带一个开关建数据源（其含义文件中没有留下，这里不用）</summary>
        protected ChartDataSource(bool flag)
        {
        }

        /// <summary>图表的各序列</summary>
        public IList<ChartItem> Items
        {
            get { return items; }
        }

        /// <summary>重取各序列</summary>
        protected abstract void DoRefresh();

        /// <summary>框架在页面要数据时调用</summary>
        public void Refresh()
        {
            DoRefresh();
        }

        protected void ClearItems()
        {
            items.Clear();
        }

        protected ChartItem AddItem()
        {
            return AddItem(string.Empty);
        }

        /// <summary>加一个序列</summary>
        protected ChartItem AddItem(string name)
        {
            ChartItem item = new ChartItem(name);
            items.Add(item);
            return item;
        }
    }

    /// <summary>图表的一个序列：名称与各点（横轴的标签、纵轴的值）</summary>
    [Serializable]
    public class ChartItem
    {
        private readonly List<KeyValuePair<string, double>> coordinates = new List<KeyValuePair<string, double>>();

        public ChartItem(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IList<KeyValuePair<string, double>> Coordinates
        {
            get { return coordinates; }
        }

        public void AddCoordinate(string x, double y)
        {
            coordinates.Add(new KeyValuePair<string, double>(x, y));
        }

        public void AddCoordinate(string x, decimal y)
        {
            AddCoordinate(x, (double)y);
        }
    }

    /// <summary>图表的参数</summary>
    [Serializable]
    public class ChartParams
    {
        /// <summary>横轴标题</summary>
        public string AxisXTitle { get; set; }

        /// <summary>纵轴标题</summary>
        public string AxisYTitle { get; set; }
    }

    /// <summary>由数据源设定图表参数</summary>
    public interface IChartParamsInit
    {
        void SetChartParams(ChartParams chartParams);
    }
}
