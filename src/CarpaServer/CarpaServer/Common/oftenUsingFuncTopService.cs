/*
 * Manages the current user's frequently used menu list in OftenMenu. Initialize exposes the saved
 * entries ordered by showOrder, the navtag value, and a tree of the menus available to the user.
 * RemoveData deletes the chosen entries and Addmenu replaces the whole list; both return the
 * refreshed list from GetDataTable. Their type argument is passed on to GetDataTable, which does
 * not use it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using CarpaServer.Utils;
using System.Data;
using System.Collections;

namespace CarpaServer.Common
{
    [NeedLogin]
    public class oftenUsingFuncTopService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            int type = base.PageParams.GetValue<int>("type", 0);
            base.Context["menuDataSource"] = GetDataTable(type);
            base.Context["navtag"] = base.PageParams.GetValue<int>("navtag", 0);
            base.Context["TreeDataBind"] = rootBind();
        }


        public TreeNodeData rootBind()
        {
            TreeNodeData rootNode = new TreeNodeData();
            // When MenuHelper returns null, the root node is returned with no children.
            List<Menu> menus = MenuHelper.GetMenus(MenuHelper.CreateMenuItemForOfterMenu(UserInfo.UserID, 500), 500);
            if (menus != null)
                FillMenus(menus, rootNode);

            return rootNode;
        }

        [WebMethod]
        public DataTable RemoveData(string menuidList,int type)
        {
            // Null is treated as empty. Each ID is trimmed of spaces and single quotes and empty
            // ones are skipped, so "'a', b,," binds @menuid0=a and @menuid1=b. Parameter numbers
            // follow the original positions, so gaps are possible.
            string[] menuIds = (menuidList ?? string.Empty).Split(',');
            List<string> menuIdParams = new List<string>();
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                for (int i = 0; i < menuIds.Length; i++)
                {
                    string menuId = menuIds[i].Trim().Trim('\'');
                    if (menuId.Length == 0)
                        continue;
                    string paramName = "@menuid" + i;
                    helper.AddParameter(paramName, menuId);
                    menuIdParams.Add(paramName);
                }
                // When no ID survives, nothing is deleted and the current list is still returned.
                if (menuIdParams.Count > 0)
                {
                    helper.AddParameter("@etypeid", UserInfo.UserID);
                    string removeSql = string.Format(@"delete FROM OftenMenu where Menuid IN({0}) AND Etypeid=@etypeid", string.Join(",", menuIdParams));
                    helper.ExecuteNonQuerySQL(removeSql);
                }
            }
            return GetDataTable(type);
        }

        [WebMethod]
        public DataTable Addmenu(IList _params ,int type)
        {
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                // A missing user ID stops here, before the user's list is cleared.
                if (string.IsNullOrEmpty(UserInfo.UserID))
                    throw new Exception("用户ID为空，请重新登录!");
                helper.AddParameter("@etypeid", UserInfo.UserID);
                // The whole list is cleared first so that the posted items, in posted order,
                // become the complete list.
                string sql = "DELETE FROM OftenMenu WHERE etypeid=@etypeid ";
                helper.ExecuteIntSQL(sql);

                for (int i = 0; i < _params.Count; i++)
                {
                    IHashObject params_ = (IHashObject)_params[i];
                    helper.AddParameter("@etypeid", UserInfo.UserID);
                    helper.AddParameter("@menuid", Convert.ToString(params_["menuid"]));
                    helper.AddParameter("@menuname", Convert.ToString(params_["menuname"]));
                    helper.AddParameter("@limitname", Convert.ToString(params_["limitname"]));
                    // showOrder counts from 1 in posted order, which is the order GetDataTable
                    // sorts by.
                    helper.AddParameter("@showOrder", (i + 1).ToString());
                    string sqlText = "INSERT INTO OftenMenu(etypeid,menuid,menuname,limitname,showOrder,NavTag) Values(@etypeid,@menuid,@menuname,@limitname,@showOrder,'')";
                    helper.ExecuteIntSQL(sqlText);
                }
                return GetDataTable(type);
            }
        }

        DataTable GetDataTable(int type)
        {
            using (DbHelper helper = AppUtils.CreateDbHelper())
            {
                helper.AddParameter("@etypeid", UserInfo.UserID);
                string SQL = "SELECT * FROM OftenMenu WHERE etypeid=@etypeid order by showOrder asc ";
                return helper.ExecuteSQL(SQL);
            }
        }

        /// <summary>
        /// Depth-first: each menu becomes a child node carrying the menu as Data and its Caption as
        /// Text. Null entries are skipped, and submenus are followed only when IsSubMenu is set and
        /// SubMenu is not null.
        /// </summary>
        private void FillMenus(List<Menu> menus, TreeNodeData parNode)
        {
            if (menus == null) return;
            TreeNodeData node;
            foreach (Menu menu in menus)
            {
                if (menu == null) continue;
                node = new TreeNodeData();
                node.Data = menu;
                node.Text = menu.Caption;
                parNode.AddChild(node);
                if (menu.IsSubMenu)
                {
                    if (menu.SubMenu != null)
                        FillMenus(menu.SubMenu, node);
                }
            }
        }
    }
}
