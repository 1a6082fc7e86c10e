// 替身：Carpa 框架的树节点数据 TreeNodeData（Carpa.Web.Script）：页面树控件的一个节点，显示文字、所带数据与下级节点。
using System.Collections.Generic;

namespace Carpa.Web.Script
{
    public class TreeNodeData
    {
        /// <summary>节点显示的文字</summary>
        public string Text;

        /// <summary>节点所带的数据</summary>
        public object Data;

        /// <summary>下级节点</summary>
        public List<TreeNodeData> Children = new List<TreeNodeData>();

        public void AddChild(TreeNodeData node)
        {
            Children.Add(node);
        }
    }
}
