/*
 * Reads an operator's name or code from the employee table. It uses a helper passed to the
 * constructor and kept for the object's life, and it never disposes that helper.
 */
namespace CarpaServer.Service
{
    using Carpa.Web.Script;

    /// <summary>
    /// 操作员（职员表 employee）的名称与编号
    /// </summary>
    public class OperatorHelper
    {
        private DbHelper objDbHelper;

        public OperatorHelper(DbHelper obj)
        {
            this.objDbHelper = obj;
        }

        /// <summary>操作员名称，没有该操作员时为空串</summary>
        public string GetOperatorName(string etypeID)
        {
            return GetField(etypeID, "fullname");
        }

        /// <summary>操作员编号，没有该操作员时为空串</summary>
        public string GetOperatorUserCode(string etypeID)
        {
            return GetField(etypeID, "usercode");
        }

        private string GetField(string etypeID, string field)
        {
            objDbHelper.AddParameter("@etypeid", etypeID);
            // The column name is spliced into the SQL, and only the two fixed names passed by the
            // public methods reach it. A missing employee row yields an empty string.
            IHashObject obj = objDbHelper.SelectFirstRow("select " + field + " from employee where typeid = @etypeid");
            return obj == null ? string.Empty : obj[field].ToString();
        }
    }
}
