/*
 * Serves a search page for product custom items. The paged data source builds its result table and
 * its column headers from the same customitemfrom setting, so both must agree on column names. For
 * source 1, values come from CustomReferenceValue rows whose Fullname packs several values
 * separated by commas and by the я character, and header names come from xw_SelfDataType. For
 * source 0, each xw_SelfData row becomes one row under a single column named by customitemname.
 * Any other source gives an empty table and no columns.
 */
using System;
using System.Linq;
using AjaxPro;
using Carpa.Web;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.Web;
using Carpa.Web.Script;
using System.Data;
using Carpa;

namespace CarpaServer.Common
{
    /// <summary>
    /// 搜索货品自由项
    /// </summary>
    [NeedLogin]
    public class SearchPTypeFreeCustomItemService : PageService
    {
        /// <summary>
        /// 页面初始化方法，用来初始化页面显示数据
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.Context["grid1"] = new PtypeCustomItemData(PageParams);
        }
    }
    /// <summary>
    /// 查询自由项数据源
    /// </summary>
    [Serializable]
    public class PtypeCustomItemData : Carpa.XiWa.Script.XWDbPagerDataSource, IPagerDataColumnExpand
    {
        public PtypeCustomItemData(IHashObject param)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = param;
        }
        /// <summary>
        /// 从数据库里获取数据
        /// </summary>
        /// <param name="dbHelper">SQL Server 数据库访问对象</param>
        /// <returns>表格中的数据记录</returns>
        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            DataTable resultData = new DataTable();//最后要返回的表
            string strSql="";
            switch(this.queryParams["customitemfrom"].ToString())
            {
                case "1":
                    {
                        // Parsing to long and back limits customitemid to an integer before it is
                        // joined into the SQL. A non-numeric value throws here.
                        string customItemId = long.Parse(this.queryParams["customitemid"].ToString()).ToString();
                        strSql="select ReferenId,Fullname,id from CustomReferenceValue where itemsid="+customItemId;
                        // An empty or missing fullnamevalue keeps the unfiltered query. Otherwise
                        // '/' is mapped to я and quotes are doubled before the LIKE filter is
                        // applied.
                        if (queryParams.GetValue<string>("fullnamevalue","")!="")
                        {
                            string k=queryParams.GetValue<string>("fullnamevalue").Replace('/','я').Replace("'", "''");
                            strSql = "select ReferenId,Fullname,id from CustomReferenceValue where itemsid=" + customItemId + " and Fullname like '%" + k + "%' ";
                        }
                        DataTable dtFullNameValue=dbHelper.ExecuteSQL(strSql);
                        // The column list comes from the ReferenId of the first matching row only.
                        // Its я-separated IDs are turned into a comma list for the IN clause.
                        if(dtFullNameValue.Rows.Count>0)
                        {
                            strSql = "select a._id as [id] ,a.name as colname " +
                                 " from xw_SelfDataType a where a._Id in (" + dtFullNameValue.Rows[0]["ReferenId"].ToString().Replace('я', ',') + ")";
                            DataTable dt=new DataTable();
                            dt = dbHelper.ExecuteSQL(strSql);

                            // id and datafrom come first, then one column per referenced type, so
                            // value positions start at index 2.
                            resultData.Columns.Add("id");
                            resultData.Columns.Add("datafrom");
                            foreach (DataRow dr in dt.Rows)
                            {
                                resultData.Columns.Add(dr["colname"].ToString());
                            }

                            // Every comma-separated entry of every row's Fullname becomes its own
                            // result row.
                            for(int i=0;i<dtFullNameValue.Rows.Count;i++)
                            {
                                //此行数据原始值，格式是：(1я故障不能进行路测/1я原始值1,4я故障不能进行路测/1я原始值1,3я故障不能进行路测/2я原始值2);(1я故障不能进行路测/1я原始值1,4я故障不能进行路测/1я原始值1,3я故障不能进行路测/2я原始值2)
                                string[] arry = dtFullNameValue.Rows[i]["Fullname"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                //拆分成每个值
                                foreach (string s in arry)
                                { //拆开父及enum对应的值各自拆分
                                    // Parts split on я are written left to right from column 2, so
                                    // 'aяbяc' fills columns 2, 3 and 4. An entry must not have
                                    // more parts than there are type columns.
                                    string[] str =s.Split(new char[] { 'я' }, StringSplitOptions.RemoveEmptyEntries);
                                    int dtsubscript = 2;
                                    DataRow dtrow = resultData.NewRow();
                                    foreach(string z in str)
                                    {
                                        // id and datafrom are set inside the loop, so an entry
                                        // made only of я separators is added with both left empty.
                                        dtrow[0] = dtFullNameValue.Rows[i]["id"].ToString();
                                        dtrow[1]=this.queryParams["customitemfrom"].ToString();
                                        dtrow[dtsubscript] = z;
                                        dtsubscript++;
                                    }
                                    resultData.Rows.Add(dtrow);
                                }
                            }
                        }
                    }
                    break;
                case "0":
                    {
                        string customItemId = long.Parse(this.queryParams["customitemid"].ToString()).ToString();
                        // Deleted rows and rows whose ParTypeId is root are left out.
                        strSql = "select _id,FullName,_id as id from xw_SelfData where Deleted=0 and ParTypeId <> 'root' and DataTypeId=" + customItemId;
                        // This filter applies whenever fullnamevalue is non-null, so an empty
                        // string still adds LIKE '%%', which matches any non-null FullName.
                        if (this.queryParams.GetValue<string>("fullnamevalue") != null)
                        {
                            strSql = "select _id,FullName,_id as id from xw_SelfData where Deleted=0 and ParTypeId <> 'root' and DataTypeId=" + customItemId + " and FullName like '%" + this.queryParams["fullnamevalue"].ToString().Replace("'", "''") + "%'";
                        }
                        DataTable  dtFullDataValue = dbHelper.ExecuteSQL(strSql);
                        if (dtFullDataValue.Rows.Count > 0)
                        {
                            resultData.Columns.Add("id");
                            resultData.Columns.Add("datafrom");
                            // customitemname names the single value column. ExpandColumn uses the
                            // same name as caption and data field, so the two stay aligned.
                            resultData.Columns.Add(this.queryParams["customitemname"].ToString());
                            for (int i = 0; i < dtFullDataValue.Rows.Count; i++)
                            {
                                DataRow dtrow = resultData.NewRow();
                                dtrow["id"] = dtFullDataValue.Rows[i]["_id"];
                                dtrow["datafrom"] = this.queryParams["customitemfrom"].ToString();
                                dtrow[this.queryParams["customitemname"].ToString()] = dtFullDataValue.Rows[i]["FullName"];
                                resultData.Rows.Add(dtrow);
                            }
                        }
                    }
                    break;
                default :
                    break;
            }
            return resultData;
        }
        /// <summary>
        /// 设置列
        /// </summary>
        /// <param name="info"></param>
        public void ExpandColumn(ColumnExpandInfo info)
        {
            // With no parameters, or no customitemfrom, no columns are expanded.
            if (this.queryParams.Count == 0) return;
            if (this.queryParams["customitemfrom"] == null) return;
            info.Name = "customitem";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                switch (this.queryParams["customitemfrom"].ToString())
                {
                    case "1":
                        {
                            // Header names come from customPtypeItems.referenceidlist, while
                            // DoQuery builds its data columns from ReferenId. Captions match data
                            // only when both lists name the same types.
                            PtypeCustomItemHelper pcih = new PtypeCustomItemHelper(dbHelper);
                            DataTable dtFROMCOLUMNS = pcih.GetGridDataByID(this.queryParams["customitemid"].ToString());
                            foreach (DataRow dr in dtFROMCOLUMNS.Rows)
                            {
                                info.Captions.Add(dr["colname"].ToString());
                                info.DataFields.Add(dr["colname"].ToString());
                            }
                        }
                        break;
                    case "0":
                        {
                            info.Captions.Add(this.queryParams["customitemname"].ToString());
                            info.DataFields.Add(this.queryParams["customitemname"].ToString());
                        }
                        break;
                    default :
                        break;                }
            }
        }
    }
    /// <summary>
    /// 自由项表头值
    /// </summary>
    public class PtypeCustomItemHelper
    {
        /// <summary>
        /// The connection is supplied by the caller and is not disposed here.
        /// </summary>
        private DbHelper objDbHelper;

        //构造方法
        public PtypeCustomItemHelper(DbHelper obj)
        {
            this.objDbHelper = obj;
        }
        /// <summary>
        /// 根据传入的自由项ID获取表头列
        /// </summary>
        /// <param name="parms">自由项ID</param>
        /// <returns></returns>
        public DataTable GetGridDataByID(string parms)
        {
            // The id is parsed as a long. The first row's referenceidlist, separated by я, becomes
            // the IN list. With no matching row, Rows[0] throws.
            string strsql="select * from customPtypeItems where id="+long.Parse(parms).ToString();
            DataTable dt1 = objDbHelper.ExecuteSQL(strsql);

            strsql = "select a._id as [id] ,a.name as colname " +
                                 " from xw_SelfDataType a where a._Id in (" + dt1.Rows[0]["referenceidlist"].ToString().Replace('я', ',') + ")";
            DataTable dt=objDbHelper.ExecuteSQL(strsql);

            return dt;
        }
    }
}
