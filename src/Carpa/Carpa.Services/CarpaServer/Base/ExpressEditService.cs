/*
 * Reads and maintains rows of the Express table for an edit page. Initialize loads the row named
 * by the "id" page parameter and turns its comma-separated managetype text into an int array. It
 * also sends the name and code list from ExpressSingleCompany to the page. The web methods fetch
 * one row or several, insert or update a row from a hash with lowercase keys, and check whether
 * another row not marked deleted already uses a name.
 */
using System;
using System.Collections.Generic;
using Carpa.Web.Ajax;
using Carpa.Web.Script;

namespace CarpaServer.Base
{
    public class ExpressEditService:PageService
    {
        public override void Initialize()
        {
            base.Initialize();
            // With no "id" the page gets an empty object, so managetype is not converted.
            string id = PageParams.GetValue<string>("id","");

            IHashObject data = new HashObject();
            if (!string.IsNullOrEmpty(id))
            {
                data = GetInfoById(id);

                int index=0;
                // This expects the row to exist and to have a managetype value.
                string mstr=data["managetype"].ToString();

                if(mstr.Length>0)
                {
                // Each comma-separated part must parse as an Int32. For example, "1,3" becomes [1,
                // 3], but an empty part such as in "1,,3" makes Convert.ToInt32 throw.
                string[] arr=mstr.Split(',');

                int[] arrint=new int[arr.Length];
                
                    for(index=0;index<arr.Length;index++)
                    {
                        arrint[index]=Convert.ToInt32(arr[index]);
                    }

                    data["managetype"]=arrint;
                }
                else
                {
                    // An empty managetype still becomes an empty array, so the page always gets an
                    // array for this key.
                    data["managetype"]=new int[]{};
                }

 

            }
            Context["initData"] = data;

            Context["shipperCodeData"]=ListExpressSingleCompanyCode();
        }

        private IHashObjectList ListExpressSingleCompanyCode()
        {
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                return dbHelper.Select("select name,code from ExpressSingleCompany");
            }
        }

        [WebMethod,NeedSyncProxyAttribute]
        public IHashObject GetInfoById(string id)
        {
            // top 1 returns a single row even if it is marked deleted. GetInfoByIds, unlike this
            // method, filters on deleted.
            string sql = "select top 1 * from Express where id=@id";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
		    {
                dbHelper.AddParameter("id", id);
                return dbHelper.SelectFirstRow(sql);
		    }
        }

        [NeedSyncProxyAttribute,WebMethod]
        public IHashObjectList GetInfoByIds(string ids){
            // A null or empty list returns an empty result without touching the database.
            if(string.IsNullOrEmpty(ids))return new HashObjectList();
            string[] idArr = ids.Split(',');
            List<string> paramNames = new List<string>();
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
		    { 
                for (int i = 0; i < idArr.Length; i++)
                {
                    // Each id, trimmed, becomes its own parameter. For example, "5, 7" gives @id0
                    // = "5", @id1 = "7" and "id in(@id0,@id1)", so only the generated names are
                    // joined into the SQL.
                    dbHelper.AddParameter("id" + i, idArr[i].Trim());
                    paramNames.Add("@id" + i);
                }
                string sql="select * from Express where id in("+string.Join(",", paramNames.ToArray())+") and deleted=0";
                return dbHelper.Select(sql);
            }
        }

        [NeedSyncProxyAttribute,WebMethod]
        public int SaveData(IHashObject data)
        {
           // The insert sets neither id nor deleted, so the table decides those values.
           string sql = "insert into Express(name,code,legalPerson,expressLicence,telephone,phone,registrationNumber,postal,manageType,serviceQuery,isKDN,printType,shipperCode,customerName,customerPwd,monthCode,sendSite)";
                  sql += " values(@name,@code,@legalPerson,@expressLicence,@telephone,@phone,@registrationNumber,@postal,@manageType,@serviceQuery,@isKDN,@printType,@shipperCode,@customerName,@customerPwd,@monthCode,@sendSite)";

           using (DbHelper dbHelper = AppUtils.CreateDbHelper())
		   {
               // Values are read with lowercase keys such as "legalperson", while the columns use
               // camelCase. name has no default. serviceQuery defaults to "0", isKDN to "1" and
               // printType to "0".
               dbHelper.AddParameter("name",data.GetValue<string>("name"));
		       dbHelper.AddParameter("code", data.GetValue<string>("code",""));
               dbHelper.AddParameter("legalPerson",data.GetValue<string>("legalperson",""));
               dbHelper.AddParameter("expressLicence", data.GetValue<string>("expresslicence",""));
               dbHelper.AddParameter("telephone",data.GetValue<string>("telephone",""));
               dbHelper.AddParameter("phone", data.GetValue<string>("phone",""));
               dbHelper.AddParameter("registrationNumber",data.GetValue<string>("registrationnumber",""));
               dbHelper.AddParameter("postal", data.GetValue<string>("postal",""));
               dbHelper.AddParameter("manageType",data.GetValue<string>("managetype",""));
               dbHelper.AddParameter("serviceQuery", data.GetValue<string>("servicequery","0"));
               dbHelper.AddParameter("isKDN",data.GetValue<string>("iskdn","1"));
               dbHelper.AddParameter("printType", data.GetValue<string>("printtype","0"));
               dbHelper.AddParameter("shipperCode",data.GetValue<string>("shippercode",""));
               dbHelper.AddParameter("customerName", data.GetValue<string>("customername",""));
               dbHelper.AddParameter("customerPwd",data.GetValue<string>("customerpwd",""));
               dbHelper.AddParameter("monthCode", data.GetValue<string>("monthcode",""));
               dbHelper.AddParameter("sendSite", data.GetValue<string>("sendsite",""));

               return dbHelper.ExecuteNonQuerySQL(sql);
           }
        }

        [NeedSyncProxyAttribute,WebMethod]
        public  int EditData(IHashObject data)
        {
            // Every listed column is overwritten. A key missing from data resets that column to
            // its default rather than keeping the stored value.
            string sql = "update  Express set name=@name,code=@code,legalPerson=@legalPerson,expressLicence=@expressLicence,telephone=@telephone,phone=@phone,registrationNumber=@registrationNumber,postal=@postal,manageType=@manageType,serviceQuery=@serviceQuery,isKDN=@isKDN,printType=@printType,shipperCode=@shipperCode,customerName=@customerName,customerPwd=@customerPwd,monthCode=@monthCode,sendSite=@sendSite";
            sql += " where id = @id";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                // id has no default and selects the single row to update.
                dbHelper.AddParameter("id", data.GetValue<string>("id"));
                dbHelper.AddParameter("name", data.GetValue<string>("name"));
                dbHelper.AddParameter("code", data.GetValue<string>("code", ""));
                dbHelper.AddParameter("legalPerson", data.GetValue<string>("legalperson", ""));
                dbHelper.AddParameter("expressLicence", data.GetValue<string>("expresslicence", ""));
                dbHelper.AddParameter("telephone", data.GetValue<string>("telephone", ""));
                dbHelper.AddParameter("phone", data.GetValue<string>("phone", ""));
                dbHelper.AddParameter("registrationNumber", data.GetValue<string>("registrationnumber", ""));
                dbHelper.AddParameter("postal", data.GetValue<string>("postal", ""));
                dbHelper.AddParameter("manageType", data.GetValue<string>("managetype", ""));
                dbHelper.AddParameter("serviceQuery", data.GetValue<string>("servicequery", "0"));
                dbHelper.AddParameter("isKDN", data.GetValue<string>("iskdn", "1"));
                dbHelper.AddParameter("printType", data.GetValue<string>("printtype", "0"));
                dbHelper.AddParameter("shipperCode", data.GetValue<string>("shippercode", ""));
                dbHelper.AddParameter("customerName", data.GetValue<string>("customername", ""));
                dbHelper.AddParameter("customerPwd", data.GetValue<string>("customerpwd", ""));
                dbHelper.AddParameter("monthCode", data.GetValue<string>("monthcode", ""));
                dbHelper.AddParameter("sendSite", data.GetValue<string>("sendsite", ""));

                return dbHelper.ExecuteNonQuerySQL(sql);

            }
        }

        [WebMethod,NeedSyncProxyAttribute]
        public bool ExistEqualName(string name, string id)
        {
            // Excluding the given id keeps a row's own name from counting against it while it is
            // edited. Rows marked deleted are ignored.
            string sql = "select count(1) from Express where name = @name and deleted = 0 and id != @id";
            using (DbHelper dbHelper = AppUtils.CreateDbHelper())
            {
                dbHelper.AddParameter("name", name);
                dbHelper.AddParameter("id", id);
                return Convert.ToInt32(dbHelper.ExecuteScalerSQL(sql)) > 0;
            }
        }
    }
}
