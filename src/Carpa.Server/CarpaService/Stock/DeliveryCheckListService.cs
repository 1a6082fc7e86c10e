/*
 * Prepares the delivery check list page. It defaults ptypeid to the user's PublicManPty when empty
 * and copies the date range into the context. It turns the employee, out-stock and in-stock ids
 * into display names, using "all" labels when an id is empty. Last, it stores a
 * DeliveryCheckListDataSource built from the page parameters, along with the product name.
 */
using System;
using CarpaServer.Base;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Carpa.Web.Script;
using System.Data;
using System.Data.SqlClient;
using CarpaServer.Utils;
using CarpaServer.Service;

namespace CarpaServer.Stock
{
    public class DeliveryCheckListService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // The default is written into PageParams before the data source and the ptype name
            // lookup at the end read it.
            if (String.IsNullOrEmpty(this.PageParams["ptypeid"].ToString())) this.PageParams["ptypeid"] = UserInfo.PublicManPty;
            this.Context["startdate"] = this.PageParams.GetValue<string>("startdate", "");
            this.Context["enddate"] = this.PageParams.GetValue<string>("enddate", "");
            if (string.IsNullOrEmpty(this.PageParams["etypeid"].ToString()))
            {
                this.Context["etype"] = "全部经手人";
            }
            else
            {
                // Non-empty ids are turned into names by table: "employee" here, "stock" for both
                // warehouses.
                this.Context["etype"] = AppUtils.GetUserSelectNameFromId(this.PageParams["etypeid"].ToString(), "employee");
            }
            if (string.IsNullOrEmpty(this.PageParams["outktypeid"].ToString()))
            {
                this.Context["ktype"] = "全部仓库";
            }
            else
            {
                this.Context["ktype"] = AppUtils.GetUserSelectNameFromId(this.PageParams["outktypeid"].ToString(), "stock");
            }
            if (string.IsNullOrEmpty(this.PageParams["inktypeid"].ToString()))
            {
                this.Context["ktype1"] = "全部仓库";
            }
            else
            {
                this.Context["ktype1"] = AppUtils.GetUserSelectNameFromId(this.PageParams["inktypeid"].ToString(), "stock");
            }
            // Receives PageParams after ptypeid has been defaulted.
            this.Context["DeliveryCheckDataSource"] = new DeliveryCheckListDataSource(this.PageParams);
            this.Context["ptype"] = AppUtils.GetBaseFullName("ptype", this.PageParams["ptypeid"].ToString());
        }


    }
}
