/*
 * Copies user-defined "sysdiy" field values from a bill's hash form into custom-field tables
 * through stored procedures. It does this for the bill header and for each detail row, in two
 * parallel variants: auto-draft, keyed by the bill GUID, and regular save, keyed by the bill
 * number id. GetCustomPrams turns a hash into a positional list that matches the sysdiy fields of
 * Bill or Detail, and returns null when no value is set so that nothing is written. Detail saving
 * walks the incoming rows first and then the outgoing rows. For each side it asks a procedure for
 * the first detail ID, may delete older custom rows below it, and then gives each row an ID either
 * by a new lookup per show order or by incrementing. Each write adds its parameters to the shared
 * DbHelper before the procedure or SQL call that uses them.
 */
using Carpa.Web.Script;
using CarpaServer.Common;
using CarpaServer.Vch;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace CarpaServer.AutoSaveDraftBill
{
    /// <summary>
    /// 自动保存草稿：根据IHashObject保存自定添加的单据字段数据
    /// 创建日期20170707
    /// </summary>
    public static class AutoCustomData
    {
        /// <summary>
        /// 自动保存草稿单据表头自定义参数
        /// </summary>
        /// <param name="temphashBill"></param>
        /// <param name="dbHelper"></param>
        /// <param name="bill"></param>
        public static void CustomBillColumnsSaveAutoDraft(IHashObject temphashBill, DbHelper dbHelper, Bill bill)
        {
            // Any exception, including a failed cast of the form data, is logged by message only
            // and is not rethrown to the caller.
            try
            {
                #region 单据自定义字段

                // The values come back in the order of Bill's sysdiy fields. A null list means no
                // field held a value, so no header row is written.
                List<string> customParams = GetCustomPrams(temphashBill, typeof(Bill));

                if (customParams == null) return;

                // The auto-draft header is keyed by billguid as well as the bill id and type.
                // CustomBillColumnsSave sends only the id and type.
                dbHelper.AddParameter("@BillGuid", bill.billguid);
                dbHelper.AddParameter("@BillId", bill.billnumberid);
                dbHelper.AddParameter("@billtype", bill.billtype);

                for (int i = 0; i < customParams.Count; i++)
                {
                    // Parameters are numbered by position in the list, not by field name: the
                    // third sysdiy field found on Bill becomes @SysDiy3.
                    dbHelper.AddParameter(string.Format("@SysDiy{0}", i + 1),
                        string.IsNullOrEmpty(customParams[i]) ? null : customParams[i]);
                }

                int rt = dbHelper.ExecuteReturnValueProcedure("GP_InsertCustom_BillIndexAutoDraft");
                #endregion
            }
            catch (Exception ex)
            {
                Carpa.Logging.Log.Error(string.Format("CustomBillColumnsSaveAutoDraft Error：{0}", ex.Message));
            }
        }

        /// <summary>
        /// 自动保存草稿单据表体自定义参数
        /// </summary>
        /// <param name="temphashBill"></param>
        /// <param name="bill"></param>
        /// <param name="dbHelper"></param>
        public static void CustomBillDetailColumnsSaveAutoDraft(IHashObject temphashBill, Bill bill, DbHelper dbHelper)
        {
            try
            {
                // isCombine switches on combination-transfer handling: rows are read from
                // "detailscombination", deletes are filtered by InOrOut, and @InOrOut is sent on
                // insert.
                bool isCombine = VchUtils.IsCombin(bill.BillType);
                string inOrOut;
                int detailID;
                int showOrder = 1;
                bool hashoworder = true;
                //组装入库
                if (!isCombine && bill.Details2 != null && bill.Details2.Count != 0 || bill.DetailsCombination != null && bill.DetailsCombination.Count != 0)
                {
                    // "I" marks the incoming side. Write-off bills (WLCancelAfterVerification) use
                    // an empty mode instead.
                    inOrOut = "I";
                    if (bill.BillType == BillType.WLCancelAfterVerification)
                    {
                        inOrOut = string.Empty;
                    }

                    // Gets the ID for show order 1. hashoworder comes back false once the
                    // procedure reports ShowOrder -1, and that decides how later row IDs are
                    // found.
                    detailID = getCustomBillDetailIdAutoDraft(inOrOut, showOrder, out hashoworder, bill, dbHelper);

                    // On the incoming side, old custom rows are cleared only for combination
                    // bills. The outgoing block below clears them for every bill type.
                    if (detailID != -1)
                    {
                        if (isCombine)
                        {
                            DeleteCustomBillDetailColumnsAutoDraft(detailID, inOrOut, bill, dbHelper);
                        }
                    }

                    IList details;
                    // Bill type 414 takes its incoming rows from "detailspick". Other bills use
                    // "detailscombination" when combined, else "detailsin".
                    if (bill.billtype == 414)
                        details = (IList)temphashBill["detailspick"];
                    else
                        details = (IList)(isCombine ? temphashBill["detailscombination"] : temphashBill["detailsin"]);

                    foreach (var item in details)
                    {
                        IHashObject hashDetail = (IHashObject)item;
                        // A null entry is skipped before the ID advances, so the next row reuses
                        // the same detailID and showOrder.
                        if (hashDetail == null)
                        {
                            continue;
                        }
                        // A row with no custom values writes nothing but still advances the ID
                        // below, which keeps IDs matched to row position.
                        List<string> customParamsDetail = GetCustomPrams(hashDetail, typeof(Detail));

                        if (customParamsDetail != null)
                        {
                            CustomBillDetailColumnsSaveAutoDraft(customParamsDetail, detailID, inOrOut, bill, dbHelper);
                        }

                        //第一次records<=1000，第二次records>1000
                        if (hashoworder)
                        {
                            // While the procedure keeps reporting show orders, each row's ID is
                            // looked up by its show order 1, 2, 3 and so on. Once it answers
                            // ShowOrder -1, IDs are taken as consecutive. Example: the first
                            // lookup returns 501 with ShowOrder -1, so the rows get 501, 502 and
                            // 503.
                            showOrder++;
                            detailID = getCustomBillDetailIdAutoDraft(inOrOut, showOrder, out hashoworder, bill, dbHelper);
                        }
                        else
                        {
                            detailID++;
                        }
                    }
                }

                //组装出库
                if (bill.Details != null && bill.Details.Count != 0)
                {
                    inOrOut = string.Empty;
                    // A bill with Details2 keeps separate in and out lists, so its outgoing rows
                    // come from "detailsout" with mode "O". Otherwise rows come from "details"
                    // with an empty mode, or "O" for combination bills.
                    string details = (bill.Details2 == null || bill.Details2.Count == 0) ? "details" : "detailsout";
                    inOrOut = (details == "details" && !isCombine) ? "" : "O";

                    // The bill-type overrides below replace both the list key and the mode chosen
                    // above.
                    if (bill.BillType == BillType.WLCancelAfterVerification || bill.BillType == BillType.WX_SELF_VCHTYPE)
                    {
                        details = "detailsout";
                        inOrOut = string.Empty;
                    }

                    if (bill.BillType == BillType.WX_GOTO_VCHTYPE)
                    {
                        details = "detailsout";
                        inOrOut = "O";
                    }

                    if (bill.billtype == 414)
                    {
                        details = "detailspick";
                        inOrOut = "O";
                    }

                    showOrder = 1;
                    hashoworder = true;
                    // In the auto-draft path, bill type 326 starts the outgoing lookup at show
                    // order 2. CustomBillDetailColumnsSave always starts at 1.
                    if (bill.billtype == 326)
                    {
                        showOrder = 2;
                    }
                    detailID = getCustomBillDetailIdAutoDraft(inOrOut, showOrder, out hashoworder, bill, dbHelper);
                    // On the outgoing side, custom rows with IDs below the first current ID are
                    // deleted whatever the bill type, unless the lookup returned -1.
                    if (detailID != -1)
                    {
                        DeleteCustomBillDetailColumnsAutoDraft(detailID, inOrOut, bill, dbHelper);
                    }

                    // The list is read by the key chosen above. If the cast or enumeration fails,
                    // the catch below logs it and skips the remaining rows, while rows already
                    // written stay.
                    foreach (var item in (IList)temphashBill[details])
                    {
                        IHashObject hashDetail = (IHashObject)item;
                        if (hashDetail == null)
                        {
                            continue;
                        }
                        List<string> customParamsDetail = GetCustomPrams(hashDetail, typeof(Detail));

                        if (customParamsDetail != null)
                        {
                            CustomBillDetailColumnsSaveAutoDraft(customParamsDetail, detailID, inOrOut, bill, dbHelper);
                        }

                        //第一次records<=1000，第二次records>1000
                        if (hashoworder)
                        {
                            showOrder++;
                            detailID = getCustomBillDetailIdAutoDraft(inOrOut, showOrder, out hashoworder, bill, dbHelper);
                        }
                        else
                        {
                            detailID++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Carpa.Logging.Log.Error(string.Format("CustomBillDetailColumnsSaveAutoDraft Error：{0}", ex.Message));
            }
        }
        /// <summary>
        /// 自动保存草稿保存自定义参数
        /// </summary>
        /// <param name="customParams"></param>
        /// <param name="detailID"></param>
        /// <param name="inOrOut"></param>
        /// <param name="bill"></param>
        /// <param name="dbHelper"></param>
        private static void CustomBillDetailColumnsSaveAutoDraft(IList<string> customParams, int detailID, string inOrOut, Bill bill, DbHelper dbHelper)
        {
            // Parameters build up on dbHelper and are used by the procedure call at the end.
            // @InOrOut is added only for combination bills, so other bill types send no such
            // parameter.
            dbHelper.AddParameter("@BillGuid", bill.billguid);
            dbHelper.AddParameter("@BillId", bill.billnumberid);
            dbHelper.AddParameter("@billtype", bill.billtype);
            dbHelper.AddParameter("@detailId", detailID);

            //组合调拨
            if (VchUtils.IsCombin(bill.BillType))
            {
                dbHelper.AddParameter("@InOrOut", inOrOut);
            }

            for (int i = 0; i < customParams.Count; i++)
            {
                dbHelper.AddParameter(string.Format("@SysDiy{0}", i + 1),
                    string.IsNullOrEmpty(customParams[i]) ? null : customParams[i]);
            }

            int rt = dbHelper.ExecuteReturnValueProcedure("GP_InsertCustom_BillDetailsAutoDraft");
        }
        /// <summary>
        /// 自动保存草稿获取最小表体ID
        /// </summary>
        /// <param name="inorout"></param>
        /// <param name="showOrder"></param>
        /// <param name="hashoworder"></param>
        /// <param name="bill"></param>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        private static int getCustomBillDetailIdAutoDraft(string inorout, int showOrder, out bool hashoworder, Bill bill, DbHelper dbHelper)
        {
            // param holds the lookup keys by name. result is seeded with ShowOrder and DetailID,
            // then replaced by the out argument of the procedure call.
            IHashObject param = new HashObject();
            IHashObject result = new HashObject();

            param["billguid"] = bill.billguid;
            param["billtype"] = bill.billtype;
            param["IOMode"] = inorout;
            param["ShowOrder"] = showOrder;
            param["detailID"] = -1;

            result["ShowOrder"] = showOrder;
            result["DetailID"] = 0;

            dbHelper.ExecuteOutputParameterProcedureAndReturnValue("Gp_GetBillItemsMinAutoIdAutoDraft", out result, param);

            // A returned ShowOrder of -1 switches callers to incrementing IDs. DetailID is
            // returned as is, and callers skip the delete when it is -1.
            hashoworder = result.GetValue<int>("ShowOrder") == -1 ? false : true;
            return result.GetValue<int>("DetailID");
        }
        //删除自定义字段历史记录
        private static void DeleteCustomBillDetailColumnsAutoDraft(int detailID, string inOrOut, Bill bill, DbHelper dbHelper)
        {
            StringBuilder sb = new StringBuilder();

            // Removes this bill's custom detail rows whose detailId is below the first current ID.
            // Values are bound as parameters, not joined into the SQL text.
            sb.Append("DELETE FROM Custom_BillDetailsAutoDraft WHERE billguid=@billguid AND billtype=@billtype AND detailId < @detailID");
            dbHelper.AddParameter("@billguid", bill.billguid);
            dbHelper.AddParameter("@billtype", bill.billtype);
            dbHelper.AddParameter("@detailID", detailID);

            //组合调拨
            if (VchUtils.IsCombin(bill.BillType))
            {
                // Combination bills narrow the delete to one InOrOut side, so clearing incoming
                // rows leaves outgoing ones untouched, and the reverse.
                sb.Append(" AND InOrOut=@InOrOut");
                dbHelper.AddParameter("@InOrOut", inOrOut);
            }

            dbHelper.ExecuteNonQuerySQL(sb.ToString());
        }

        /// <summary>
        /// 保存草稿单据表头自定义参数
        /// </summary>
        /// <param name="temphashBill"></param>
        /// <param name="dbHelper"></param>
        /// <param name="bill"></param>
        public static void CustomBillColumnsSave(IHashObject temphashBill, DbHelper dbHelper, Bill bill)
        {
            // Unlike the auto-draft variant, this method has no try/catch, so failures reach the
            // caller. The row is keyed only by billnumberid and billtype.
            List<string> customParams = GetCustomPrams(temphashBill, typeof(Bill));

            if (customParams == null) return;

            dbHelper.AddParameter("@BillId", bill.billnumberid);
            dbHelper.AddParameter("@billtype", bill.billtype);

            for (int i = 0; i < customParams.Count; i++)
            {
                dbHelper.AddParameter(string.Format("@SysDiy{0}", i + 1),
                    string.IsNullOrEmpty(customParams[i]) ? null : customParams[i]);
            }

            int rt = dbHelper.ExecuteReturnValueProcedure("GP_InsertCustom_BillIndex");
        }

        /// <summary>
        /// 保存草稿单据表体自定义参数
        /// </summary>
        /// <param name="temphashBill"></param>
        /// <param name="bill"></param>
        /// <param name="dbHelper"></param>
        public static void CustomBillDetailColumnsSave(IHashObject temphashBill, Bill bill, DbHelper dbHelper)
        {
            // Follows the same flow as CustomBillDetailColumnsSaveAutoDraft, with three
            // differences: lookups and deletes use the bill number id, exceptions propagate, and
            // bill type 326 gets no special start order.
            bool isCombine = VchUtils.IsCombin(bill.BillType);
            string inOrOut;
            int detailID;
            int showOrder = 1;
            bool hashoworder = true;
            //组装入库
            if (!isCombine && bill.Details2 != null && bill.Details2.Count != 0 || bill.DetailsCombination != null && bill.DetailsCombination.Count != 0)
            {
                inOrOut = "I";
                if (bill.BillType == BillType.WLCancelAfterVerification)
                {
                    inOrOut = string.Empty;
                }

                detailID = getCustomBillDetailId(inOrOut, showOrder, out hashoworder, bill, dbHelper);

                // On the incoming side, old custom rows are deleted only for combination bills, as
                // in the auto-draft path.
                if (detailID != -1)
                {
                    if (isCombine)
                    {
                        DeleteCustomBillDetailColumns(detailID, inOrOut, bill, dbHelper);
                    }
                }

                IList details;
                if (bill.billtype == 414)
                    details = (IList)temphashBill["detailspick"];
                else
                    details = (IList)(isCombine ? temphashBill["detailscombination"] : temphashBill["detailsin"]);

                foreach (var item in details)
                {
                    IHashObject hashDetail = (IHashObject)item;
                    if (hashDetail == null)
                    {
                        continue;
                    }
                    List<string> customParamsDetail = GetCustomPrams(hashDetail, typeof(Detail));

                    if (customParamsDetail != null)
                    {
                        CustomBillDetailColumnsSave(customParamsDetail, detailID, inOrOut, bill, dbHelper);
                    }

                    //第一次records<=1000，第二次records>1000
                    if (hashoworder)
                    {
                        showOrder++;
                        detailID = getCustomBillDetailId(inOrOut, showOrder, out hashoworder, bill, dbHelper);
                    }
                    else
                    {
                        detailID++;
                    }
                }
            }

            //组装出库
            if (bill.Details != null && bill.Details.Count != 0)
            {
                inOrOut = string.Empty;
                string details = (bill.Details2 == null || bill.Details2.Count == 0) ? "details" : "detailsout";
                inOrOut = (details == "details" && !isCombine) ? "" : "O";

                if (bill.BillType == BillType.WLCancelAfterVerification || bill.BillType == BillType.WX_SELF_VCHTYPE)
                {
                    details = "detailsout";
                    inOrOut = string.Empty;
                }

                if (bill.BillType == BillType.WX_GOTO_VCHTYPE)
                {
                    details = "detailsout";
                    inOrOut = "O";
                }

                if (bill.billtype == 414)
                {
                    details = "detailspick";
                    inOrOut = "O";
                }

                // Resets the counters so the outgoing side starts its own ID walk at show order 1,
                // independent of where the incoming loop stopped.
                showOrder = 1;
                hashoworder = true;
                detailID = getCustomBillDetailId(inOrOut, showOrder, out hashoworder, bill, dbHelper);
                if (detailID != -1)
                {
                    DeleteCustomBillDetailColumns(detailID, inOrOut, bill, dbHelper);
                }

                foreach (var item in (IList)temphashBill[details])
                {
                    IHashObject hashDetail = (IHashObject)item;
                    if (hashDetail == null)
                    {
                        continue;
                    }
                    List<string> customParamsDetail = GetCustomPrams(hashDetail, typeof(Detail));

                    if (customParamsDetail != null)
                    {
                        CustomBillDetailColumnsSave(customParamsDetail, detailID, inOrOut, bill, dbHelper);
                    }

                    //第一次records<=1000，第二次records>1000
                    if (hashoworder)
                    {
                        showOrder++;
                        detailID = getCustomBillDetailId(inOrOut, showOrder, out hashoworder, bill, dbHelper);
                    }
                    else
                    {
                        detailID++;
                    }
                }
            }
        }
        /// <summary>
        /// 保存自定义参数
        /// </summary>
        /// <param name="customParams"></param>
        /// <param name="detailID"></param>
        /// <param name="inOrOut"></param>
        /// <param name="bill"></param>
        /// <param name="dbHelper"></param>
        private static void CustomBillDetailColumnsSave(IList<string> customParams, int detailID, string inOrOut, Bill bill, DbHelper dbHelper)
        {
            // No @BillGuid is sent here. The procedure identifies the bill by id and type only.
            dbHelper.AddParameter("@BillId", bill.billnumberid);
            dbHelper.AddParameter("@billtype", bill.billtype);
            dbHelper.AddParameter("@detailId", detailID);

            //组合调拨
            if (VchUtils.IsCombin(bill.BillType))
            {
                dbHelper.AddParameter("@InOrOut", inOrOut);
            }

            for (int i = 0; i < customParams.Count; i++)
            {
                dbHelper.AddParameter(string.Format("@SysDiy{0}", i + 1),
                    string.IsNullOrEmpty(customParams[i]) ? null : customParams[i]);
            }

            int rt = dbHelper.ExecuteReturnValueProcedure("GP_InsertCustom_BillDetails");
        }
        /// <summary>
        /// 获取自定义参数
        /// </summary>
        /// <param name="hashBill"></param>
        /// <param name="tempType"></param>
        /// <returns></returns>
        private static List<string> GetCustomPrams(IHashObject hashBill, Type tempType)
        {
            // Each public field of tempType whose lowercase name contains "sysdiy" gets exactly
            // one slot, so slot i always lines up with @SysDiy{i+1}.
            bool hasCustom = false;
            var customParams = new List<string>();
            foreach (var item in tempType.GetFields().Where(item => item.Name.ToLower().Contains("sysdiy")))
            {
                // Keys are matched without regard to case, so a key "sysdiy1" fills field SysDiy1.
                // If several keys differ only in case, the first one found is used.
                string k = hashBill.Keys.FirstOrDefault(t => t.ToLower() == item.Name.ToLower());
                if (string.IsNullOrEmpty(k))
                {
                    // A missing key still takes its slot as null, so the positions of later fields
                    // do not shift.
                    customParams.Add(null);
                    continue;
                }

                // Converts the raw value through AppUtils.CustormConvert with its key, then turns
                // it into a string. Any non-empty result marks the list as worth saving.
                string temp = AppUtils.CustormConvert(k, hashBill[k]).ToString();
                if (string.IsNullOrEmpty(temp)) temp = null;
                else
                    hasCustom = true;
                customParams.Add(temp);
            }

            // Returns null when every slot is null. Example: three sysdiy fields with values "",
            // missing and "" give [null, null, null], then null, and the caller writes nothing.
            return hasCustom ? customParams : null;
        }
        /// <summary>
        /// 获取最小表体ID
        /// </summary>
        /// <param name="inorout"></param>
        /// <param name="showOrder"></param>
        /// <param name="hashoworder"></param>
        /// <param name="bill"></param>
        /// <param name="dbHelper"></param>
        /// <returns></returns>
        private static int getCustomBillDetailId(string inorout, int showOrder, out bool hashoworder, Bill bill, DbHelper dbHelper)
        {
            IHashObject param = new HashObject();
            IHashObject result = new HashObject();

            // Same lookup as the auto-draft variant, but keyed by billnumberid and served by
            // Gp_GetBillItemsMinAutoId.
            param["billnumberid"] = bill.billnumberid;
            param["billtype"] = bill.billtype;
            param["IOMode"] = inorout;
            param["ShowOrder"] = showOrder;
            param["detailID"] = -1;

            result["ShowOrder"] = showOrder;
            result["DetailID"] = 0;

            dbHelper.ExecuteOutputParameterProcedureAndReturnValue("Gp_GetBillItemsMinAutoId", out result, param);

            hashoworder = result.GetValue<int>("ShowOrder") == -1 ? false : true;
            return result.GetValue<int>("DetailID");
        }
        //删除自定义字段历史记录
        private static void DeleteCustomBillDetailColumns(int detailID, string inOrOut, Bill bill, DbHelper dbHelper)
        {
            StringBuilder sb = new StringBuilder();

            // Targets Custom_BillDetails by billid, the regular-save counterpart of the GUID-keyed
            // auto-draft delete.
            sb.Append("DELETE FROM Custom_BillDetails WHERE billid=@billnumberid AND billtype=@billtype AND detailId < @detailID");
            dbHelper.AddParameter("@billnumberid", bill.billnumberid);
            dbHelper.AddParameter("@billtype", bill.billtype);
            dbHelper.AddParameter("@detailID", detailID);

            //组合调拨
            if (VchUtils.IsCombin(bill.BillType))
            {
                sb.Append(" AND InOrOut=@InOrOut");
                dbHelper.AddParameter("@InOrOut", inOrOut);
            }

            dbHelper.ExecuteNonQuerySQL(sb.ToString());
        }
    }
}
