/*
 * Pages personal notes by giving the page parameters to BBS_PersonalNoteDataSourceHelper, which is
 * built on the DbHelper the pager passes to DoQuery, and returns its table unchanged.
 */
using System;
using System.Data;

using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.Utility;
using CarpaServer.Common;


namespace CarpaServer.NewOA
{
    [Serializable]
    public class BBS_PersonalNoteDataSource : XWDbPagerDataSource
    {
        public BBS_PersonalNoteDataSource(IHashObject pageParams)
            : base(AppUtils.ConnectionString)
        {
            queryParams = pageParams;
        }

        protected override DataTable DoQuery(DbHelper dbHelper)
        {
            BBS_PersonalNoteDataSourceHelper helper = new BBS_PersonalNoteDataSourceHelper(dbHelper);
            return helper.DoQuery(queryParams);
        }
    }
}
