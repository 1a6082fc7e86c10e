/*
 * Pages rows produced by ChooseReceiptTypePagerSourceHelper. Unlike the pager sources built on
 * UserInfo.ConnectionString, it connects through AppUtils.ConnectionString.
 */
using System;
using System.Data;
using System.Web;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.BLL;
using CarpaServer.Utils;
using CarpaServer.Common;

namespace CarpaServer.Base
{
    [Serializable]
    public class ChooseReceiptTypePagerSource : XWDbPagerDataSource
    {
        public ChooseReceiptTypePagerSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            // Each query builds a fresh helper around the pager's DbHelper, so the helper's SQL
            // runs on the pager's connection with the caller's parameters.
            ChooseReceiptTypePagerSourceHelper chooseReceiptTypePagerSourceHelper = new ChooseReceiptTypePagerSourceHelper(dbHelper);
            return chooseReceiptTypePagerSourceHelper.DoQuery(queryParams);
        }
    }
}
