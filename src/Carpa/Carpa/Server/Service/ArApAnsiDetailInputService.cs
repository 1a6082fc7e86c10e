/*
 * Sets up a page context holding a currency list and the foreign-currency switch. The list is
 * every AC_CURRENCY row, with an extra "all currencies" entry at the top.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Data;
using Carpa.Web.Script;

namespace CarpaServer.QP.Stat
{
    public class ArApAnsiDetailInputService : PageService
    {
         public override void Initialize()
         {
             base.Initialize();
             Context["accurrency"] = GetAC_CURRENCY();
             Context["IsForeignCurrency"] = SysData.IsForeignCurrency;
         }
         private IHashObjectList GetAC_CURRENCY()
         {
             using (DbHelper dbh = AppUtils.CreateDbHelper())
             {
                 IHashObjectList obj = dbh.Select("SELECT cid,fullname as cfullname,rate FROM AC_CURRENCY");
                 // The added entry has cid 0 and no rate, so the list has at least one item even
                 // when the table is empty.
                 obj.Insert(0, new HashObject {
                     { "cid",0},
                     { "cfullname","所有币种"}
                 });
                 return obj;
             }
         }
    }
}
