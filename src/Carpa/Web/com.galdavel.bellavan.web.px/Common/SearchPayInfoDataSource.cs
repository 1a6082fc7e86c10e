/*
 * Backs a paged picker of settlement methods that are filtered by receive or pay type. The
 * constructor stores the page parameters, and the pager calls DoQuery with a DbHelper to run the
 * SQL. DoQuery first joins pay configs to the operator's managed types and accounts. If that
 * returns no rows, it falls back to the default configs of the same type.
 */
using System;
using System.Data;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using CarpaServer;
using Carpa.Data;


using Carpa;


namespace CarpaServer.Common
{
    /// <summary>
    /// 结算方式选择器数据源
    /// </summary>

    [Serializable]
    public class SearchPayInfoDataSource : XWDbPagerDataSource
    {


        /// <summary>
        /// 构造方法
        /// </summary>
        public SearchPayInfoDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)//连接数据库
        {
            // DoQuery later reads "filter" and "paytype" from these stored parameters.
            queryParams = pageParams;
        }

        /// <summary>
        /// The pay type is formatted into the SQL as an int. A missing paytype string converts to
        /// 0, which matches no A.PayType of 1 or 2.
        /// </summary>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            //单据上的结算方式：1、只查询单据上满足科目的结算方式数据  2、数据范围是单据上选择的结算账户   3、基础档案的设置里的结算方式是应用在单据上（即结算账户设置）
            //这里参数定义，
            string keyStr = queryParams.GetValue<string>("filter");  //查询关键字
            string stypeid = queryParams.GetValue<string>("stypeid"); //stypeid A8业务体系  如果A6版本，传递过来的参数视为提供给了GetComboSelectorPayTypeInfo存储
            // 所以queryParams里必须包含这两个参数
            int paytype = Convert.ToInt32(queryParams.GetValue<string>("paytype")); // 1 收款， 2 付款

            //A8 交易体系转为基础体系
            // 存储过程：F_GetManDetailAllAType 传递的账户体系，需要转换为基础体系的账户ID，这样有的基础资料设置的账户中ID无法关联上
            // 所以，改变了此种写法，采用了三层联动找账户  效率低
            string sql = string.Format("SELECT DISTINCT A.ID AS 'payinfoid',A.UserCode,A.FullName FROM PayConfigInfo A " +
                                        "INNER JOIN StypePayConfigInfo B ON A.ID=B.PayConfigID OR A.IsDefault=1 " +
                                        "INNER JOIN (SELECT TypeId FROM DBO.F_GetAllManagerBaseTypeId('',11,@operatorid)) C ON C.TypeId=B.StypeID " +
                                        "INNER JOIN" +
                                        "(SELECT D.nId FROM Ac_Items D INNER JOIN F_GetManDetailAllAType(@operatorid) E ON E.nid=D.nId) F" +
                                        " ON F.nId=A.BankCardID OR (A.BankCardID IS NULL OR A.BankCardID='') WHERE A.PayType={0}", paytype);
            // Both table functions in the join take the same @operatorid, so one parameter serves
            // both.
            dbHelper.AddParameter("@operatorid", UserInfo.UserID);

            // The keyword is only added when it is non-empty, as a contains match on code or name.
            // For example, "cash" becomes "%cash%".
            if (!string.IsNullOrEmpty(keyStr))
            {
                sql += " AND (A.UserCode LIKE @filter OR A.FullName LIKE @filter)";
                dbHelper.AddParameter("@filter", "%" + keyStr + "%");
            }

            sql += " order by A.usercode,A.fullname ";

            //返回结果
            DataTable retVal = dbHelper.ExecuteSQL(sql);

            // When the joined query finds nothing, the fallback lists only the IsDefault=1 configs
            // of the same pay type, keeping the same keyword rule and order.
            if (retVal.Rows.Count == 0)
            {
                //以防万一，还是以上几层关联找不到结算方式的，结算账户都没查询出来
                sql = string.Format("SELECT DISTINCT A.ID AS 'payinfoid',A.UserCode,A.FullName "+
                                    "FROM PayConfigInfo A WHERE A.PayType={0} AND A.IsDefault=1", paytype);
                if (!string.IsNullOrEmpty(keyStr))
                {
                    sql += " AND (A.UserCode LIKE @filter OR A.FullName LIKE @filter)";
                    dbHelper.AddParameter("@filter", "%" + keyStr + "%");
                }

                sql += " order by A.usercode,A.fullname ";

                //返回结果
                retVal = dbHelper.ExecuteSQL(sql);
            }


            // The returned table has the columns payinfoid, UserCode and FullName, in whichever of
            // the two queries produced it.
            return retVal;
         }

    }
}
