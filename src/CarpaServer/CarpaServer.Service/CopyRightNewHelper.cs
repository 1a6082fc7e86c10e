/*
 * Copies the loginUserCol rows of one operator to each target operator. For every target it first
 * deletes the target's rows and then inserts copies of the source's rows under the target's ID,
 * all inside one transaction on the DbHelper passed in. Any failure rolls back every target and
 * raises a generic exception.
 */
namespace CarpaServer.Service
{
    using Carpa.Web.Script;
    using System;

    public class CopyRightNewHelper
    {
        private DbHelper objDbHelper;

        public CopyRightNewHelper(DbHelper obj)
        {
            this.objDbHelper = obj;
        }

        public void Copy(string srcID, string idListString)
        {
            // "a;b" gives two targets; a trailing semicolon or an empty string yields an empty ID,
            // which is still processed.
            string[] strArray = idListString.Split(new char[] { ';' });
            objDbHelper.BeginTransaction();
            try
            {
                for (int i = 0; i < strArray.Length; i++)
                {
                    objDbHelper.AddParameter("@etypeid", strArray[i]);
                    this.objDbHelper.ExecuteNonQuerySQL("delete from loginUserCol where etypeID = @etypeid");
                    objDbHelper.AddParameter("@srcID", srcID);
                    objDbHelper.AddParameter("@descID", strArray[i]);
                    this.objDbHelper.ExecuteNonQuerySQL("insert into loginUserCol (etypeid, billtype, coldatafield, display) select @descID as ETypeID, a.billtype, a.coldatafield, a.display FROM loginUserCol a WHERE a.ETypeID = @srcID");
                }
                objDbHelper.CommitTransaction();
            }
            catch (Exception)
            {
                objDbHelper.RollbackTransaction();
                // Callers see only this message; the original exception is not attached.
                throw new Exception("权限复制失败");
            }
        }
    }
}
