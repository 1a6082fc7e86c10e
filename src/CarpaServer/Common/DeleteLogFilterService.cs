/*
 * Backs a deleted-log filter page: it fills in a default date range and looks up base records by
 * code or name for the filter selector.
 */
using Carpa.Web.Script;
using CarpaServer.Service;
using Carpa.Web.Ajax;
using CarpaServer.Vch;
using CarpaServer.Common;


namespace CarpaServer.Common
{
    [NeedLogin]
    public class DeleteLogFilterService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();

            IHashObject params_ = new HashObject();

            // The default range runs from the first day of the current month through the current
            // date.
            params_["startdate"] = SysData.MothFirstDay;
            params_["enddate"] = AppUtils.GetCruDate();
           
            this.Context["pds"] = params_;

        }

        [WebMethod, NeedSyncProxy]
        public IHashObject Search(string dbname, string usercodeOrfullname,string billtype)
        {
            string type = "";

            // Only "employee" is a known type, and it maps to base-info type "1". Any other name
            // is passed to `AppUtils.CheckError` with a true condition and the "no such base info
            // type" message.
            switch (dbname)
            {
                case "employee":
                    type = "1";
                    break;
                default: AppUtils.CheckError(true, "无此基本信息类型！", ""); break;
            }
            return BillUtils.QueryBaseInfo(type, usercodeOrfullname);
        }


    }
}
