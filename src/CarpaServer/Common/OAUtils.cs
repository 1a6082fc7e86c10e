/*
 * Lists forum catalogs depth-first below a root with names indented by depth, and gives face image
 * names a default extension. DataTableOrder groups rows once by trimmed parentid. AddChildren then
 * recurses from rootId, copying rows into a clone of the input table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;

namespace CarpaServer.Common
{
    /// <summary>
    /// 办公（论坛）共用的方法：版块目录排成树、表情图片名
    /// </summary>
    public class OAUtils
    {
        /// <summary>
        /// 把版块（typeid、parentid、Name）从 rootId 的下级起按树的先序排好，每深一级名称前加一个 deep
        /// </summary>
        public DataTable DataTableOrder(DataTable olddt, string rootId, string deep)
        {
            DataTable result = olddt.Clone();
            // Parent ids that differ only in case share one group.
            Dictionary<string, List<DataRow>> children = new Dictionary<string, List<DataRow>>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow row in olddt.Rows)
            {
                string parentId = Convert.ToString(row["parentid"]).Trim();
                List<DataRow> list;
                if (!children.TryGetValue(parentId, out list)) children[parentId] = list = new List<DataRow>();
                list.Add(row);
            }
            AddChildren(result, children, rootId, "", deep);
            return result;
        }

        private void AddChildren(DataTable result, Dictionary<string, List<DataRow>> children, string parentId, string prefix, string deep)
        {
            List<DataRow> list;
            if (!children.TryGetValue(parentId, out list)) return;
            foreach (DataRow row in list)
            {
                DataRow added = result.Rows.Add(row.ItemArray);
                // With deep "--", children of rootId keep their name and grandchildren get "--"
                // before it.
                if (result.Columns.Contains("Name")) added["Name"] = prefix + Convert.ToString(row["Name"]);
                string typeId = Convert.ToString(row["typeid"]).Trim();
                // A row that is its own parent is not descended into, which stops endless
                // recursion; rows unreachable from rootId are dropped.
                if (typeId != parentId) AddChildren(result, children, typeId, prefix + deep, deep);
            }
        }

        /// <summary>
        /// 表情图片的文件名：没有扩展名时为 .gif
        /// </summary>
        public static string ProcessImgExtension(string img)
        {
            // "smile" becomes "smile.gif"; "smile.png", null and empty are returned as is.
            if (string.IsNullOrEmpty(img) || Path.HasExtension(img)) return img;
            return img + ".gif";
        }
    }
}
