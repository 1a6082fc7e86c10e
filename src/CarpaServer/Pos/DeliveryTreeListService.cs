/*
 * Prepares the delivery tree query page. Initialize fills in a default product category and turns
 * the chosen employee and stock ids into display labels for Context. It then builds the data
 * source. The data source adds the operator and a stype value to the shared parameters. On every
 * query it forces ifLine to 0 before calling Web_QueryDeliveryTree.
 */
using System;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.Data;
using Carpa.Web.Query;
using CarpaServer.Auditing;
using Carpa.XiWa.Script;
using CarpaServer.SelectScheme;
using CarpaServer.StatService;
using Carpa.Web.Data;
using System.Net.Mail;


namespace CarpaServer.Pos
{
    public class DeliveryTreeListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            #region 回写默认商品大类到参数类

            // An empty ptypeid is replaced by the user's PublicManPty before the data source is
            // built. The query and the ptype label at the end of Initialize therefore both use
            // this default.
            if (string.IsNullOrEmpty(PageParams["ptypeid"].ToString()))
                PageParams["ptypeid"] = UserInfo.PublicManPty;

            #endregion
            #region 经手人
            if (string.IsNullOrEmpty(PageParams["etypeid"].ToString()))
            {
                Context["etype"] = "全部经手人";
            }
            else
            {
                // A selected id is shown as the name found in the employee table; an empty id
                // shows a fixed all-employees label.
                Context["etype"] = AppUtils.GetUserSelectNameFromId(PageParams["etypeid"].ToString(), "employee");
            }
            #endregion
            #region 仓库
            if (string.IsNullOrEmpty(PageParams["ktypeid"].ToString()))
            {
                Context["ktype"] = "全部仓库";
            }
            else
            {
                // Stock ids are resolved against the stock table in the same way as employees.
                Context["ktype"] = AppUtils.GetUserSelectNameFromId(PageParams["ktypeid"].ToString(), "stock");
            }

            //提取仓库
            if (string.IsNullOrEmpty(PageParams["ktypeid1"].ToString()))
            {
                if (Limit.LIMIT_AUDITING_BILL_STOCK)
                {//仓库权限
                    Context["ktype1"] = "全部仓库";
                }
                else
                {
                    Context["ktype1"] = "全部仓库";
                }
            }
            else
            {
                Context["ktype1"] = AppUtils.GetUserSelectNameFromId(PageParams["ktypeid1"].ToString(), "stock");
            }
            #endregion

            // The data source is built after the defaults above, so it sees the filled ptypeid and
            // keeps the same parameter object.
            Context["DeliveryTreeDataSource"] = new DeliveryTreeDataSource(PageParams);

            // 显示查询参数
            Context["ptype"] = AppUtils.GetBaseFullName("ptype", PageParams["ptypeid"].ToString());

        }

    }

    [Serializable]
    public class DeliveryTreeDataSource : XWDbPagerDataSource
    {
        public DeliveryTreeDataSource(IHashObject pageParams)
            : base(UserInfo.ConnectionString)
        {
            this.queryParams = pageParams;
            queryParams["OperatorID"] = UserInfo.UserID;
            queryParams.CheckSetValue("stypeid", UserInfo.StypeID);
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // This is set on every query, so any ifLine value coming from the page is overwritten
            // with 0.
            queryParams["ifLine"] = "0";
            return AppUtilsFunction.ExecuteProcedure("Web_QueryDeliveryTree", queryParams);
        }

        public override void AddSummaryItems(SummaryItemCollection items)
        {
            // These are the delivery, check, return and in-transit quantity and total columns
            // summed for the footer row.
            items.Add("costtotal");
            items.Add("deliveryqty");
            items.Add("deliverytotal");
            items.Add("checkqty");
            items.Add("checktotal");
            items.Add("checkprice");
            items.Add("backqty");
            items.Add("backtotal");
            items.Add("onwayqty");
            items.Add("OnWayTotal");
        }
    }
}
