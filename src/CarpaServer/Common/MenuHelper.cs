/*
 * Loads an operator's often-used menu rows from a stored procedure and builds such rows into a
 * menu tree. GetMenus turns the first maxCount rows into Menu objects and indexes them by MenuId.
 * It then appends each to its parent's SubMenu, making it a root when the parent is empty, absent
 * or itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Carpa.Web.Script;

namespace CarpaServer.Common
{
    /// <summary>
    /// 功能菜单的一项：有下级时为子菜单
    /// </summary>
    [Serializable]
    public class Menu
    {
        public string MenuId;
        public string ParentId;
        public string Caption;
        public string LimitName;
        public List<Menu> SubMenu;

        /// <summary>有下级菜单</summary>
        public bool IsSubMenu
        {
            get { return SubMenu != null && SubMenu.Count > 0; }
        }
    }

    /// <summary>
    /// 功能菜单
    /// </summary>
    public static class MenuHelper
    {
        /// <summary>操作员可用的功能菜单各项（Web_GetOftenMenuItems：menuid、parentid、menuname、limitname），至多 maxCount 项</summary>
        public static IHashObjectList CreateMenuItemForOfterMenu(string etypeid, int maxCount)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("@etypeid", etypeid);
                dbHelper.AddParameter("@maxcount", maxCount);
                return dbHelper.ProcedureSelect("Web_GetOftenMenuItems");
            }
        }

        /// <summary>各项按上级（parentid）组成菜单树：没有上级或上级不在其中的为根；至多取前 maxCount 项</summary>
        public static List<Menu> GetMenus(IHashObjectList items, int maxCount)
        {
            // Truncation comes before linking, so a row whose parent lies past maxCount ends up as
            // a root.
            List<Menu> menus = items.Take(maxCount).Select(item => new Menu
            {
                MenuId = item.GetValue<string>("menuid", string.Empty),
                ParentId = item.GetValue<string>("parentid", string.Empty),
                Caption = item.GetValue<string>("menuname", string.Empty),
                LimitName = item.GetValue<string>("limitname", string.Empty),
            }).ToList();
            Dictionary<string, Menu> byId = new Dictionary<string, Menu>();
            // A repeated MenuId keeps the last row in the index, so children attach to that row,
            // yet every row still lands in the tree.
            foreach (Menu menu in menus) byId[menu.MenuId] = menu;
            List<Menu> roots = new List<Menu>();
            foreach (Menu menu in menus)
            {
                Menu parent;
                // Example: A (no parent), B (parent A) and C (parent X, not loaded) give roots A
                // and C, with B under A.
                if (!string.IsNullOrEmpty(menu.ParentId) && byId.TryGetValue(menu.ParentId, out parent) && parent != menu)
                    (parent.SubMenu ?? (parent.SubMenu = new List<Menu>())).Add(menu);
                else
                    roots.Add(menu);
            }
            return roots;
        }
    }
}
