/*
 * Backs a page for editing rows of the Express table. Initialize loads one row when the page gets
 * an id and publishes it, plus the name/code list from ExpressCompany, through Context. The web
 * methods read rows by id or by a comma-separated id list, insert or fully overwrite a row, and
 * count other non-deleted rows with the same name. Each method opens and disposes its own
 * DbHelper, so no connection or state is shared between calls.
 */
using System;
using System.Collections.Generic;
using Carpa.Web.Script;
using Carpa.Web.Ajax;
using System.Data;
using CarpaServer;
using System.Data.SqlClient;

namespace CarpaServer.Expressage
{
    [NeedLogin]
    public class ExpressCompanyEditService : PageService
    {
        /// <summary>
        /// Fills Context["pds"] with the row for the "id" page parameter, or with an empty
        /// HashObject for a new record, and fills Context["shipperCodeData"] with the company code
        /// list.
        /// </summary>
        public override void Initialize()
        {
            // The base initialization runs before PageParams and Context are used here.
            base.Initialize();

            string id = PageParams.GetValue<string>("id", "");
            IHashObject pds = new HashObject();

            if (!string.IsNullOrEmpty(id))//id不为空加载数据
            {
                // GetInfoById is reused here as a plain method call as well as being exposed as a
                // web method.
                pds = GetInfoById(id);
                string managetype = pds["managetype"].ToString();
                // The stored manageType text is turned into an int array for the page, e.g. "1,3"
                // becomes {1, 3}; every part goes through Convert.ToInt32, so a non-numeric or
                // empty part such as in "1,,3" throws FormatException.
                if (managetype.Length > 0)
                {
                    string[] ArrId = managetype.Split(',');
                    int[] typeids = new int[ArrId.Length];
                    for (int i = 0; i < ArrId.Length; i++)
                    {
                        typeids[i] = Convert.ToInt32(ArrId[i]);
                    }
                    pds["managetype"] = typeids;
                }
                else
                {
                    // An empty stored value becomes an empty array, so the page sees the same
                    // array shape whether or not anything was selected.
                    pds["managetype"] = new int[] { };
                }

            }
            this.Context["pds"] = pds;
            this.Context["shipperCodeData"] = getExpressCompanyCodeList();
        }
        /// <summary>
        /// Returns the name and code of every ExpressCompany row, with no filter or ordering.
        /// </summary>
        private IHashObjectList getExpressCompanyCodeList()
        {
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                return db.Select("select name,code from ExpressCompany");
            }
        }
        /// <summary>
        /// Returns the first row whose id matches, whatever its deleted flag.
        /// </summary>
        [WebMethod, NeedSyncProxy()]
        public IHashObject GetInfoById(string id)
        {
            String sql = "select top 1 * from Express where id=@id";
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("id", id);
                return db.SelectFirstRow(sql);
            }
          
        }
        /// <summary>
        /// Returns the non-deleted Express rows for a comma-separated id list, using one SQL
        /// parameter per id rather than splicing the ids into the text.
        /// </summary>
        [WebMethod, NeedSyncProxy()]
        public IHashObjectList GetInfoByIds(string ids)
        {
            // Null or empty input gives an empty list without opening a database connection.
            if (String.IsNullOrEmpty(ids))
            {
                return new HashObjectList();
            }
            string[] idList = ids.Split(',');
            List<string> paramNames = new List<string>();
           
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                for (int i = 0; i < idList.Length; i++)
                {
                    // Entries are trimmed, and blank ones are skipped.
                    string item = idList[i].Trim();
                    if (item.Length == 0)
                    {
                        continue;
                    }
                    // The parameter name uses the entry's position in the split list, so names
                    // stay unique when entries are skipped: for "a, ,b" the parameters are @id0
                    // and @id2 and the query ends "id in(@id0,@id2)".
                    string paramName = "id" + i;
                    db.AddParameter(paramName, item);
                    paramNames.Add("@" + paramName);
                }
                // If every entry was blank, an empty list is returned, because "in()" would not be
                // valid SQL.
                if (paramNames.Count == 0)
                {
                    return new HashObjectList();
                }
                String sql = "select * from Express where id in(" + string.Join(",", paramNames.ToArray()) + ") and deleted=0";
                return db.Select(sql);
            }
        }
        /// <summary>
        /// Inserts a new Express row from the posted values and returns the result of
        /// ExecuteNonQuerySQL; the name is not checked for duplicates here, since that check is the
        /// separate ExistEqualName call.
        /// </summary>
        [WebMethod, NeedSyncProxy()]//保存数据
        public int SaveData(IHashObject data)
        {
            string sql = "insert into Express(name,code,legalPerson,expressLicence,telephone,phone,registrationNumber,postal,manageType,serviceQuery,isKDN,printType,shipperCode,customerName,customerPwd,monthCode,sendSite,templatesize)";
            sql += " values(@name,@code,@legalPerson,@expressLicence,@telephone,@phone,@registrationNumber,@postal,@manageType,@serviceQuery,@isKDN,@printType,@shipperCode,@customerName,@customerPwd,@monthCode,@sendSite,@templatesize)";

            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                // Input keys are read in lower case while SQL parameters are camel case. Name has
                // no default. Missing text fields become "", while servicequery and printtype
                // default to "0" and iskdn to "1". manageType is stored as the raw comma-separated
                // text that Initialize later splits.
                db.AddParameter("name", data.GetValue<string>("name"));
                db.AddParameter("code", data.GetValue<string>("code", ""));
                db.AddParameter("legalPerson", data.GetValue<string>("legalperson", ""));
                db.AddParameter("expressLicence", data.GetValue<string>("expresslicence", ""));
                db.AddParameter("telephone", data.GetValue<string>("telephone", ""));
                db.AddParameter("phone", data.GetValue<string>("phone", ""));
                db.AddParameter("registrationNumber", data.GetValue<string>("registrationnumber", ""));
                db.AddParameter("postal", data.GetValue<string>("postal", ""));
                db.AddParameter("manageType", data.GetValue<string>("managetype", ""));
                db.AddParameter("serviceQuery", data.GetValue<string>("servicequery", "0"));
                db.AddParameter("isKDN", data.GetValue<string>("iskdn", "1"));
                db.AddParameter("printType", data.GetValue<string>("printtype", "0"));
                db.AddParameter("shipperCode", data.GetValue<string>("shippercode", ""));
                db.AddParameter("customerName", data.GetValue<string>("customername", ""));
                db.AddParameter("customerPwd", data.GetValue<string>("customerpwd", ""));
                db.AddParameter("monthCode", data.GetValue<string>("monthcode", ""));
                db.AddParameter("sendSite", data.GetValue<string>("sendsite", ""));
                db.AddParameter("templatesize", data.GetValue<string>("templatesize", ""));
                return db.ExecuteNonQuerySQL(sql);
            }
        }

        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        [WebMethod, NeedSyncProxy()]
        public int EditData(IHashObject data)
        {
            string sql = " update  Express " +
                            "set     name=@name," +
                                    "code=@code," +
                                    "legalPerson=@legalPerson," +
                                    "expressLicence=@expressLicence," +
                                    "telephone=@telephone," +
                                    "phone=@phone," +
                                    "registrationNumber=@registrationNumber," +
                                    "postal=@postal," +
                                    "manageType=@manageType," +
                                    "serviceQuery=@serviceQuery," +
                                    "isKDN=@isKDN," +
                                    "printType=@printType," +
                                    "shipperCode=@shipperCode," +
                                    "customerName=@customerName," +
                                    "customerPwd=@customerPwd," +
                                    "monthCode=@monthCode," +
                                    "sendSite=@sendSite," +
                                    "templatesize=@templatesize";
            // The match is on id alone and does not test deleted, unlike GetInfoByIds and
            // ExistEqualName.
            sql += " where  id = @id";
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("id", data.GetValue<string>("id"));
                db.AddParameter("name", data.GetValue<string>("name"));
                db.AddParameter("code", data.GetValue<string>("code", ""));
                db.AddParameter("legalPerson", data.GetValue<string>("legalperson", ""));
                db.AddParameter("expressLicence", data.GetValue<string>("expresslicence", ""));
                db.AddParameter("telephone", data.GetValue<string>("telephone", ""));
                db.AddParameter("phone", data.GetValue<string>("phone", ""));
                db.AddParameter("registrationNumber", data.GetValue<string>("registrationnumber", ""));
                db.AddParameter("postal", data.GetValue<string>("postal", ""));
                db.AddParameter("manageType", data.GetValue<string>("managetype", ""));
                db.AddParameter("serviceQuery", data.GetValue<string>("servicequery", "0"));
                db.AddParameter("isKDN", data.GetValue<string>("iskdn", "1"));
                db.AddParameter("printType", data.GetValue<string>("printtype", "0"));
                db.AddParameter("shipperCode", data.GetValue<string>("shippercode", ""));
                db.AddParameter("customerName", data.GetValue<string>("customername", ""));
                db.AddParameter("customerPwd", data.GetValue<string>("customerpwd", ""));
                db.AddParameter("monthCode", data.GetValue<string>("monthcode", ""));
                db.AddParameter("sendSite", data.GetValue<string>("sendsite", ""));
                db.AddParameter("templatesize", data.GetValue<string>("templatesize", ""));
                return db.ExecuteNonQuerySQL(sql);
            }
        }
        /// <summary>
        /// 名称重复判断 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="id"></param>
        [WebMethod, NeedSyncProxy()]
        public bool ExistEqualName(string name, string id)
        {
            String sql = "select count(1) from Express where name = @name and deleted = 0 and id != @id";
            using (DbHelper db = AppUtils.CreateDbHelper())
            {
                db.AddParameter("name", name);
                db.AddParameter("id", id);
                // count(1) always yields one scalar row, so the Convert.ToInt32 result is 0 when
                // there is no match.
                return Convert.ToInt32(db.ExecuteScalerSQL(sql)) > 0;
            }
        }

    }
}
