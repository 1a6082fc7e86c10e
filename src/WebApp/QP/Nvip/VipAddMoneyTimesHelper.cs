/*
 * Two small helpers for bill pages. VipAddMoneyTimesHelper passes new bill numbers on to
 * AppServerUtils and looks up an employee's department through a join, using the DbHelper it was
 * given. UtilsHelper reads the bill id from the page parameters.
 */
using Carpa.Web.Script;

namespace CarpaServer.QP.Nvip
{
    /// <summary>
    /// 会员单据页面的助手
    /// </summary>
    public class VipAddMoneyTimesHelper
    {
        private readonly DbHelper dbHelper;

        /// <summary>
        /// The DbHelper is kept but never disposed here, so its owner must keep it open for as long
        /// as the helper is used.
        /// </summary>
        public VipAddMoneyTimesHelper(DbHelper dbHelper)
        {
            this.dbHelper = dbHelper;
        }

        /// <summary>单据的新编号（写入 billcode）</summary>
        public IHashObject GetNewBillcode(IHashObject bill)
        {
            return AppServerUtils.GetNewBillCode(bill);
        }

        /// <summary>职员所属的部门（dtypeid、dfullname）；没有时为空的哈希</summary>
        public IHashObject GetDepartment(string etypeid)
        {
            // A null etypeid is bound as an empty string.
            dbHelper.AddParameter("@etypeid", etypeid ?? string.Empty);
            return dbHelper.SelectFirstRow("SELECT d.typeid AS dtypeid,d.FullName AS dfullname FROM dbo.employee e INNER JOIN dbo.Department d ON d.typeid=e.DtypeID WHERE e.typeId=@etypeid") ?? new HashObject();
        }
    }
}

namespace CarpaServer.BillsHelper
{
    /// <summary>
    /// 单据页面的公共方法
    /// </summary>
    public static class UtilsHelper
    {
        /// <summary>页面参数中的单据内码（billnumberid）；新单为 -1</summary>
        public static int GetBillnumberId(IHashObject pageParams)
        {
            return pageParams.GetValue<int>("billnumberid", -1);
        }
    }
}
