/*
 * Server code for a page that needs a login: on initialization it puts the currency list and the
 * foreign-currency flag into the page context, and it offers a web method that checks opening
 * balances for rows with a blank DTypeId.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Web.Framework;
using PowerManager;
using CarpaServer.Script;
using Newtonsoft.Json;
using Carpa.Web.Script.Serialization;
using Carpa.Web.Script.Resources;
using System.Linq;
using Carpa.Web.Util;
using Carpa.Data.Schema;
using Carpa;
using LitJson;
using CarpaServer.Utils;

namespace CarpaServer.Account
{
	[NeedLogin]
	public class LanvaToCx_InputService : PageService
	{
		public override void Initialize()
		{
			base.Initialize();
            Context["accurrency"] = GetAC_CURRENCY();
			Context["IsForeignCurrency"] = SysData.IsForeignCurrency;
		}

		[WebMethod]
		public bool IniDtypeIsEmpty(string stypeid)
		{
			using (DbHelper helper = AppUtils.CreateDbHelper())
			{
				// TOP 1 1 returns at most one row, so the method returns true exactly when some
				// IniBType_ArApTotal row, for a type that F_GetAllManagerBaseTypeId returns for
				// this stype and operator, has an empty or null DTypeId.
				string strsql = @"SELECT TOP 1 1
                    FROM IniBType_ArApTotal I
                    INNER JOIN F_GetAllManagerBaseTypeId(@Stypeid,11,@OperatorId) F ON F.Typeid = I.Stypeid
                    WHERE I.DTypeId = '' OR I.DTypeId IS NULL";
				helper.AddParameter("@Stypeid", stypeid);
				helper.AddParameter("@OperatorId", UserInfo.UserID);
				// A null result becomes an empty list, so the count check returns false instead of
				// throwing.
				IHashObjectList list = helper.Select(strsql) ?? new HashObjectList();
				return list.Count == 1;
			}
		}

        private IHashObjectList GetAC_CURRENCY()
		{
			using (DbHelper helper = AppUtils.CreateDbHelper())
			{
                IHashObjectList dateList = helper.Select("SELECT cid,fullname as cfullname,rate FROM AC_CURRENCY");

                // The cid 0 "all currencies" entry goes first in the list and has no rate; the
                // line data source treats cid 0 as no single currency.
                dateList.Insert(0, new HashObject() { { "cid", 0 }, { "cfullname", "所有币种" } });
                return dateList;
			}
		}
	}
}
