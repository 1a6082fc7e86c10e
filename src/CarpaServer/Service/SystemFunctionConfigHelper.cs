/*
 * Loads, saves and looks up system and user configuration settings. The constructor reads
 * `sysdata` and `Userconfig` into one lower-cased key map, and uses the account-opened query to
 * decide whether settings may still be changed. `SaveConfigData` runs its side effects in a fixed
 * order: cached selector directories are cleared when `btypeall` changes, data is updated when
 * cargo space or costing changes, and then every key listed in the embedded
 * `FunctionConfigInfo.xml` is written through `Web_SaveConfig`. The same XML supplies both the
 * default values and each key's storage location.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Carpa.Web.Script;
using CarpaServer.Utils;
using CarpaServer.Common;

namespace CarpaServer.Service
{
    public class SystemFunctionConfigHelper
    {
        private const string cConfigInfoResource = "CarpaServer.Service.FunctionConfigInfo.xml";
        /// <summary>
        /// Returns a row when a store has config number 1 set to 1, which this code takes to mean
        /// the account has been opened.
        /// </summary>
        private const string cAccountOpenedSql = "SELECT Value FROM SType_UserConfig a INNER JOIN SType b ON  a.STypeID=b.TypeId WHERE a.ConfigNo=1 AND a.Value=1 ";

        private DbHelper dbHelper;
        private IHashObject sysSettingsList;
        /// <summary>
        /// Records which table each key was loaded from: true for `sysdata`, false for
        /// `Userconfig`.
        /// </summary>
        private Dictionary<string, bool> fieldTableMap;
        private bool canModify;

        public IHashObject SysSettingsList
        {
            get { return sysSettingsList; }
        }

        public bool CanModify
        {
            get { return canModify; }
        }

        public SystemFunctionConfigHelper(DbHelper objDbHelper)
        {
            dbHelper = objDbHelper;
            fieldTableMap = new Dictionary<string, bool>();
            sysSettingsList = new HashObject();

            IHashObject openedRow = dbHelper.SelectFirstRow(cAccountOpenedSql);
            // Settings may be modified only while the account-opened query returns no row.
            canModify = (openedRow == null);

            IHashObjectList sysRows = dbHelper.Select("select * from sysdata");
            foreach (IHashObject sysRow in sysRows)
            {
                string subName = sysRow["subname"].ToString().ToLower();
                // These three `sysdata` entries are never exposed in the settings list.
                if (subName == "ifqp" || subName == "qpedition" || subName == "dbguid")
                    continue;

                sysSettingsList[subName] = sysRow["subvalue"];
                fieldTableMap[subName] = true;
                if (subName == "btypeall")
                {
                    // `btypeall` is also published under "btypeall1". That way the `sysdata` value
                    // stays readable even after a `Userconfig` row with the same name overwrites
                    // "btypeall" below.
                    sysSettingsList["btypeall1"] = sysRow["subvalue"];
                    fieldTableMap[subName] = true;
                }
            }

            IHashObjectList userRows = dbHelper.Select("select * from Userconfig");
            foreach (IHashObject userRow in userRows)
            {
                string configName = userRow["configname"].ToString().ToLower();
                // User config rows are loaded second, so they overwrite `sysdata` values with the
                // same lower-cased name. A DBNull value becomes an empty string.
                sysSettingsList[configName] = (userRow["value"] is DBNull) ? string.Empty : userRow["value"].ToString();
                fieldTableMap[configName] = false;
            }
        }

        public IHashObject GetSettingDefaultValue()
        {
            return ReadConfigInfo("default");
        }

        public void SaveConfigData(IHashObject data)
        {
            IHashObject btypeAllRow = dbHelper.SelectFirstRow("select Value from Userconfig where ConfigName='btypeall'");
            // Cached selector output is cleared when there is no stored `btypeall` row or when the
            // new flag differs from the stored value (1 = true).
            if (btypeAllRow == null || data.GetValue<bool>("btypeall") != (btypeAllRow.GetValue<int>("value") == 1))
            {
                this.Test(AppDomain.CurrentDomain.BaseDirectory, "selector_");
                Settings.ClearConfigCache();
            }

            // `UpdateCargoIDDefault` runs only when cargo-space management is off and `flag` is
            // set.
            if (!data.GetValue<bool>("mngcargospace") && data.GetValue<bool>("flag"))
            {
                dbHelper.ExecuteNonQueryProcedure("UpdateCargoIDDefault");
            }

            int oldCosting = data.GetValue<int>("hdcosting", -1);
            int newCosting = data.GetValue<int>("costing");
            // `hdcosting` holds the previous costing method. For example, changing it from 0 to 2
            // resets `IfUseGoodsNum` on every product except the root "00000", and also clears the
            // valid and produce dates on draft purchase bills, because 2 is neither 3 nor 0.
            if (oldCosting != newCosting && (newCosting == 1 || newCosting == 2))
            {
                dbHelper.ExecuteNonQuerySQL("UPDATE dbo.ptype SET IfUseGoodsNum=0 WHERE Typeid!='00000'");
            }
            if (oldCosting != newCosting && newCosting != 3 && newCosting != 0)
            {
                dbHelper.ExecuteNonQuerySQL("UPDATE dbo.BuyBill SET ValidDate='',ProduceDate='' FROM  BuyBill a INNER JOIN dbo.BillIndex b ON a.BillNumberId = b.BillNumberId WHERE b.draft=1");
            }

            IHashObject openedRow = dbHelper.SelectFirstRow(cAccountOpenedSql);
            if (openedRow != null)
            {
                // Saving is refused when the account has been opened and the client still claims
                // it may modify the initial settings ("T").
                AppUtils.CheckError(openedRow.GetValue<string>("value") == "1" && data.GetValue<string>("inicanmodify") == "T", "系统已开账，请关闭该窗口后再重新设置！");
            }

            IHashObject locations = GetSettingLocation();
            foreach (KeyValuePair<string, object> item in data)
            {
                // Only keys with a location in the XML are saved. The full-print password is
                // skipped here.
                if (string.IsNullOrEmpty(locations.GetValue<string>(item.Key)))
                    continue;
                if (item.Key.ToLower() == "fullprintpassword")
                    continue;

                // Boolean values are stored as "1"/"0", and a null value counts as false.
                string value = item.Value == null ? "False" : item.Value.ToString();
                if (value == "True")
                    value = "1";
                else if (value == "False")
                    value = "0";

                if (item.Key.ToLower() == "ifbillcode")
                    value = (value == "1") ? "1" : "0";

                // Costing is compared as a string against the old value, and a missing `hdcosting`
                // counts as "-1". The date update runs only for the new methods 1 and 2, and it
                // runs before `Gp_CostingTypeChange`.
                if (item.Key == "costing" && data.GetValue<string>("hdcosting", "-1") != value)
                {
                    if (value == "1" || value == "2")
                        dbHelper.ExecuteNonQueryProcedure("Gp_UpdateProduceAndValidDateByConfig");
                    dbHelper.AddParameter("@costing", value);
                    dbHelper.ExecuteNonQueryProcedure("Gp_CostingTypeChange");
                }

                dbHelper.AddParameter("@szEtypeid", string.Empty);
                dbHelper.AddParameter("@ConfigName", item.Key);
                dbHelper.AddParameter("@value", value ?? string.Empty);
                dbHelper.AddParameter("@IsAll", string.Empty);
                // `@flag` tells `Web_SaveConfig` where the key is stored, using the `isSys`
                // attribute from the XML.
                dbHelper.AddParameter("@flag", locations[item.Key]);
                dbHelper.ExecuteNonQueryProcedure("Web_SaveConfig");
            }

            // The bill cargo update runs only when cargo-space management goes from on (1) to off
            // (0).
            if (data.GetValue<int>("hdmngcargospace", -1) == 1 && data.GetValue<int>("mngcargospace", -1) == 0)
            {
                dbHelper.ExecuteNonQueryProcedure("Gp_UpdateBillCargoByConfig");
            }
        }

        public void UpdateIniFactFlag()
        {
            dbHelper.ExecuteNonQueryProcedure("UpdateIniFactFlag");
        }

        /// <summary>
        /// Walks the directory tree under `path`. Any directory whose full path contains
        /// `pathFilter` is removed along with its contents, and the walk does not descend into it;
        /// other directories are searched recursively.
        /// </summary>
        public void Test(string path, string pathFilter)
        {
            foreach (string directory in Directory.GetDirectories(path))
            {
                if (directory.Contains(pathFilter))
                    DeleteSelectorFile(directory);
                else
                    this.Test(directory, pathFilter);
            }
        }

        /// <summary>
        /// Empties and removes each child directory, then removes `path` itself together with
        /// anything left in it.
        /// </summary>
        public void DeleteSelectorFile(string path)
        {
            foreach (string directory in Directory.GetDirectories(path))
            {
                string[] subDirectories = Directory.GetDirectories(directory);
                string[] files = Directory.GetFiles(directory);

                if (subDirectories.Length > 0)
                {
                    // The recursive call already deletes this child at its end, so `continue`
                    // skips the file deletion and the `Directory.Delete` call below.
                    DeleteSelectorFile(directory);
                    continue;
                }

                if (files.Length > 0)
                {
                    foreach (string file in files)
                    {
                        File.Delete(file);
                    }
                    Directory.Delete(directory);
                }
                else if (subDirectories.Length <= 0)
                {
                    Directory.Delete(directory);
                }
            }
            Directory.Delete(path, true);
        }

        private IHashObject GetSettingLocation()
        {
            return ReadConfigInfo("isSys");
        }

        /// <summary>
        /// Maps the "key" attribute of each element in the embedded XML to the value of the named
        /// attribute. Nodes with no attribute collection, such as comments, are skipped. Every
        /// element must have both attributes, otherwise `.Value` is read from a null attribute.
        /// </summary>
        private IHashObject ReadConfigInfo(string attributeName)
        {
            XmlDocument document = new XmlDocument();
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(cConfigInfoResource);
            XmlReader reader = XmlReader.Create(stream);
            document.Load(reader);

            IHashObject result = new HashObject();
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                if (node.Attributes != null)
                    result[node.Attributes["key"].Value] = node.Attributes[attributeName].Value;
            }
            return result;
        }

        /// <summary>
        /// Returns the loaded value, or `defaultValue` when the key is missing or null. Keys were
        /// stored in lower case.
        /// </summary>
        public object GetSettings(string config, object defaultValue)
        {
            if (sysSettingsList[config] == null)
                return defaultValue;
            return sysSettingsList[config];
        }

        /// <summary>
        /// Reads one setting straight from the database: `sysdata.subvalue` when `isSys` is true,
        /// `userconfig.value` otherwise. It returns `defaultValue` when no row matches.
        /// </summary>
        public static object GetSettingValue(DbHelper dbHelper, string config, object defaultValue, bool isSys)
        {
            string field = isSys ? "subvalue" : "value";
            string sql = isSys ? "select * from sysdata where subName = @value;" : "select * from userconfig where configname = @value;";
            dbHelper.AddParameter("@value", config);
            IHashObject row = dbHelper.SelectFirstRow(sql);
            if (row != null)
                return row[field];
            return defaultValue;
        }

        /// <summary>
        /// Returns the return value of `GP_GetBtypeAllUsage`, run on the helper the caller passes
        /// in.
        /// </summary>
        public int GetBtypeAllUsage(DbHelper helper)
        {
            return helper.ExecuteReturnValueProcedure("GP_GetBtypeAllUsage");
        }
    }
}
