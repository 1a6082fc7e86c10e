/*
 * Manages file attachments stored as binary rows in the FileUpload table. Initialize puts the
 * attachment list into the page context. UpLoadSaveData checks the size limit, reads the posted
 * file into memory, inserts it in a transaction and returns the refreshed list; DeleteRowData
 * removes one row by id, and DelAttachFile removes the rows whose pid is -1.
 */
using System;
using System.Linq;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using System.IO;
using System.Configuration;

namespace CarpaServer.Vch
{
    public class FileUploadDownService : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // The web method is called directly so that the page opens with the current list.
            this.Context["baseAttachFilesList"] = GetBaseAttachFiles();
        }
        /// <summary>
        /// 获取附件信息
        /// </summary>
        [WebMethod]
        public IHashObjectList GetBaseAttachFiles() 
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // SizeK is Size divided by 1024 and cast to NUMERIC(18,0), so 2048 bytes shows as
                // 2. Every row is returned, with no filter.
                string sql = @"
                                  SELECT [ID] ,[FileName],[FileType] ,[Size] ,[AttachDate],[Annexcomment],
                                  [ETypeId],CAST(size/1024 AS NUMERIC(18,0)) AS SizeK FROM FileUpload 
                             ";
                IHashObjectList list = dbHelper.Select(sql);
                return list;
            }
        }
       /// <summary>
       /// 根据ID删除附件记录
       /// </summary>
        [WebMethod]
        public int DeleteRowData(IHashObject row)
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                int result = 0;
                try
                {
                    dbHelper.BeginTransaction();
                    dbHelper.AddParameter("@id", row.GetValue<int>("id"));
                    string sql = "DELETE FROM FileUpload WHERE id=@id";
                    // result is the affected row count, which is 0 when no row has that id. Any
                    // failure rolls back and returns -1 instead of throwing.
                    result = dbHelper.ExecuteIntSQL(sql);
                    dbHelper.CommitTransaction();
                }
                catch
                {
                    dbHelper.RollbackTransaction();
                    result = -1;
                }
                return result;
            }
        }
        /// <summary>
        /// 删除pid=-1的 附件记录
        /// </summary>
        [WebMethod]
        [NeedSyncProxy]
        public void DelAttachFile()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.ExecuteNonQuerySQL("delete FROM FileUpload WHERE pid=-1");
            }
        }
        /// <summary>
        /// 上传文件
        /// </summary>
        [WebMethod]
        public IHashObjectList UpLoadSaveData(CarpaServer.Base.BaseFileInfo fileInfo)
        {
            IHashObjectList list = new HashObjectList();
            System.Web.HttpPostedFile file = fileInfo.fileImg;
            int attLen = file.ContentLength;
            
            // The size check runs before any database work, so an empty or oversized file throws
            // without opening a connection.
            FileSizeError(attLen);
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // A very long command timeout is set for the insert that carries the file bytes.
                dbHelper.CommandTimeout = 999999;
                try
                {
                    int attLenB = 0;
                    byte[] content;
                    using (System.IO.Stream stream = file.InputStream)
                    {
                        // The stream is read into a single byte array and then disposed. The
                        // stored Size is ContentLength, not this stream length.
                        attLenB = (int)stream.Length;
                        content = new byte[attLenB];
                        stream.Read(content, 0, attLenB);
                    }
                    DateTime atDate = DateTime.Now;
                    dbHelper.AddParameter("@fillname", file.FileName);
                    dbHelper.AddParameter("@filltype", file.ContentType);
                    dbHelper.AddParameter("@size", attLen);
                    dbHelper.AddParameter("@annexcomment", fileInfo.annexcomment);
                    dbHelper.AddParameter("@etypeid", UserInfo.UserID);
                    dbHelper.AddParameter("@attachdate", atDate);
                    dbHelper.AddParameter("@Data", content);
                    dbHelper.BeginTransaction();
                    string sqlInsert = @"
                                           INSERT INTO [FileUpload]([FileName],[FileType],[Size],[Annexcomment],[ETypeId],[AttachDate],[Data])
                                           Values(@fillname,@filltype,@size,@annexcomment,@etypeid,@attachdate,@Data)

        
                             ";
                    dbHelper.ExecuteNonQuerySQL(sqlInsert);
                    dbHelper.CommitTransaction();
                }
                catch (Exception)
                {
                    // A failed insert is rolled back and the exception rethrown, so the list
                    // refresh below runs only after a commit.
                    dbHelper.RollbackTransaction();
                    throw;
                }
                list = UpLoadChangeDatasource(fileInfo);
            }
            return list;
        }

        private void FileSizeError(int size)
        {
            if (size == 0)
                throw new Exception("上传的文件不存在或没有内容");
            // The limit is the Carpa.MaxResponseMB setting in megabytes; for example, "10" allows
            // up to 10485760 bytes. A missing setting converts to 0, which rejects every non-empty
            // file, and a non-numeric value makes Convert.ToDecimal throw FormatException.
            string max = ConfigurationManager.AppSettings["Carpa.MaxResponseMB"];
            if (size > 1024 * 1024 * Convert.ToDecimal(max))
                throw new Exception(string.Format("上传文件大小不能超过{0}M字节！",max));
        }

        private IHashObjectList UpLoadChangeDatasource(CarpaServer.Base.BaseFileInfo fileInfo)
        {
            IHashObject queryParams = new HashObject();
            queryParams["pid"] = fileInfo.pid;
            queryParams["basetypeid"] = 0;
            // Returns the full list from GetBaseAttachFiles.
            return GetBaseAttachFiles();
        }
    }
}
