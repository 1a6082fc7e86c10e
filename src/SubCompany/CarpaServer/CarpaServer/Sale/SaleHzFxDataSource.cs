/*
 * Runs the web_saledistributing procedure and returns its table to the pager, expanding
 * per-customer columns at display time. DoQuery fills the table, counts the detail rows and reads
 * the customer total from the 合计 row. DoSum and AddSummaryItems report those counts, so they rely
 * on DoQuery having run first. ExpandColumn reads the column names of the same table, which is
 * kept in a field.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Carpa.XiWa.Script;
using Carpa.Web.Script;


namespace CarpaServer.Sale
{
    [Serializable]
    public class SaleHzFxDataSource : XWSpPagerDataSource, IPagerDataColumnExpand, IPagerDataSourceSupportsShowAll
    {
        private const int cCustomerColumnStartIndex = 3;
        /// <summary>
        /// Not serialized, so after deserialization it is null until DoQuery runs again, and
        /// ExpandColumn needs it.
        /// </summary>
        [NonSerialized]
        public DataTable table;
        public int intBillCount = 0;
        public int sumCount = 0;

        public SaleHzFxDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {

            FieldNameIgnoreCase = false;
            queryParams = pageParams;
            // Page number and page size are fixed here whatever the caller passed.
            queryParams["mPageNo"] = 1;
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams["flag"] = "2";
            queryParams["intPageSize"] = 10;
            if (!UserConfig.BtypeAll)
                queryParams["btypeid"] = "00001";
            else
            queryParams["btypeid"] = "00000";

        }
        protected override DataTable DoQuery(DbHelper dbHelper, int first, int count)
        {

            table =dbHelper.ExecuteProcedure("web_saledistributing", queryParams);
            table.Columns.Add("sonnum", typeof(int));
            intBillCount = 0;
            sumCount = 0;
            foreach (DataRow dr in table.Rows) {
                if (dr["片区"].ToString()!="合计")
                    dr["sonnum"] = AppUtils.GetSonnumbyTypeId(dr["btypeid"].ToString());
                else
                {
                    dr["sonnum"] = 0;
                    // The 合计 row carries the customer count in its btypeid column rather than an
                    // id.
                    sumCount = Convert.ToInt32(dr["Btypeid"]);
                }
                    
                
            }
            // Leaves out the one total row, so 5 rows give a count of 4; an empty table keeps 0.
            if (table.Rows.Count >0)
            intBillCount = table.Rows.Count-1;

          
            return table;
        }

        

        protected override IHashObject DoSum(DbHelper dbHelper, out int itemCount)
        {
            
            IHashObject ret = new HashObject();
          
            itemCount = intBillCount;
            return ret;
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            items.Add("_customercount", Convert.ToInt32(sumCount));
        }

        public void ExpandColumn(ColumnExpandInfo info)
        {
             info.Name = "Customer";
            int index = cCustomerColumnStartIndex;
            // Columns are read in groups of three from index 3, and the last three columns are
            // skipped. A name like A数量 loses its last two characters to give caption A, which
            // yields fields A数量, A金额 and A比例. A repeated caption is added only once.
            while (index < table.Columns.Count  - 3) {
                string COLUMN_NAME = table.Columns[index].ColumnName;
                COLUMN_NAME = COLUMN_NAME.Substring(0,COLUMN_NAME.Length-2);
                if (info.Captions.Contains(COLUMN_NAME)) {

                } else {
                    info.Captions.Add(COLUMN_NAME);
                    info.DataFields.Add(COLUMN_NAME + "数量");
                    info.DataFields.Add(COLUMN_NAME + "金额");
                    info.DataFields.Add(COLUMN_NAME + "比例");
                    
                }
                index += 3;
            }
           

                

            
        }
        
    }
}
