/*
 * Gets two opening totals from a stored procedure for the signed-in user and stores them in the
 * page parameters as decimals and in the view context as formatted text. It then passes those
 * parameters to the grid's data source and copies the filter values into the context. The totals
 * call runs before the data source is built, so the data source is created with parameters that
 * already hold both totals.
 */
using System;
using System.Data;
using DocumentViewerWeb.Core;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Account
{
    [NeedLogin]
    public class LanvaToCx_DetailService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            IHashObject d = GetPreLanvaToTotal(PageParams);
            // Missing keys fall back to "0", so an absent total becomes zero.
            decimal m_pretotal = Convert.ToDecimal(d.GetValue("pretotal", "0"));
            decimal m_npretotal = Convert.ToDecimal(d.GetValue("npretotal", "0"));
            PageParams["pretotal"] = m_pretotal;
            PageParams["npretotal"] = m_npretotal;

            Context["pretotal"] = DigitConfig.FormattingData(m_pretotal, DigitType.Total);
            Context["npretotal"] = DigitConfig.FormattingData(m_npretotal, DigitType.Total);
            Context["LanvaToCx_DetailDataSource"] = new LanvaToCx_DetailDataSource(PageParams);


            // True only when the product name, uppercased, equals "A8".
            Context["stypeIsVisible"] = AppUtils.productName.ToUpper() == "A8" ? true : false;
            Context["IsForeignCurrency"] = SysData.IsForeignCurrency;
            Context["includepre"] = Convert.ToBoolean(PageParams.GetValue("includepre", "False"));
            Context["startdate"] = PageParams.GetValue("startdate", string.Empty);
            Context["enddate"] = PageParams.GetValue("enddate", string.Empty);
            Context["bfullname"] = PageParams.GetValue("bfullname", string.Empty);
        }

        [WebMethod]
        public IHashObject GetPreLanvaToTotal(IHashObject data)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObject m_postData = new HashObject();
                // The new HashObject is replaced at once, so the operator id and zeroed totals are
                // written into the caller's own object, here PageParams.
                m_postData = data;
                m_postData["OperatorId"] = UserInfo.UserID;
                m_postData["pretotal"] = 0;
                m_postData["npretotal"] = 0;
                string ProceduceName = "Gp_GetPreLanvaToTotal";
                // Initialize reads pretotal and npretotal from the returned hash.
                IHashObject m_hash = dbHelper.ExecuteOutputParameterProcedure(ProceduceName, m_postData);
                return m_hash;
            }
        }
    }
}
