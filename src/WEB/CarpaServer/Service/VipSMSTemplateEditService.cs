/*
 * Backs the SMS template edit page: Initialize gives the page context the incoming page parameters
 * and the template type list ordered by tempTypeId, and doSave writes a template through a stored
 * procedure, reporting the outcome in msg and error fields instead of throwing.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using System;
using System.Data;
using System.Linq;
using System.Web;

namespace CarpaServer.Service
{
    public class VipSMSTemplateEditService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            this.Context["data"] = this.PageParams;
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                IHashObjectList tempTypeList = dbHelper.Select(@"SELECT tempTypeId,fullName FROM SMSInfo_TempletType ORDER BY tempTypeId");//查询短信模板类型
                this.Context["tempTypeList"] = tempTypeList;
            }
        }

        /// <summary>
        /// 会员管理-会员短信模板 添加或修改
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [WebMethod]
        public IHashObject doSave(IHashObject data)
        {
            IHashObject ret = new HashObject();
            int result = 0;
            try
            {
                // Stamps the logged-in user as operator before the whole data object is passed to
                // the procedure as its parameters.
                data["opertiorid"] = UserInfo.UserID;//登录用户
                using (DbHelper dbHelper = AppUtils.CreateDbHelper())
                {
                    //执行存储过程
                    result = dbHelper.ExecuteReturnValueProcedure("Gp_UpdateVipSMSTemplate", data);
                }
                ret["msg"] = "ok";
                ret["error"] = "";
            }
            catch (Exception ex)
            {
                ret["msg"] = "error";
                ret["error"] = ex.Message;
                Carpa.Logging.Log.Error("修改会员短信模板信息报错：" + ex.StackTrace);
            }
            return ret;


        }
    }
}
