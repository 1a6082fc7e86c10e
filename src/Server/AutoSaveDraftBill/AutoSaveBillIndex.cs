/*
 * Writes the header of an auto-saved draft bill. SaveBillIndex copies the bill's header fields
 * onto the caller's DbHelper as named parameters, runs the Gp_InsertBillIndexAutoDraft procedure,
 * and passes the procedure's return value back through billNumberID. Some parameters are fixed to
 * draft values rather than taken from the bill, and several are chosen by bill type or by
 * emptiness checks. The caller creates and disposes the DbHelper. Any failure surfaces as a new
 * Exception carrying only the original message.
 */
using System;
using Carpa;
using Carpa.Web.Script;
using CarpaServer.Common;
using CarpaServer.Vch;

namespace CarpaServer.AutoSaveDraftBill
{
    /// <summary>
    /// 自动保存草稿单据
    /// </summary>
    public static class AutoSaveBillIndex
    {
        /// <summary>
        /// SaveBillIndex     
        /// 单据表头处理
        /// </summary>       
        public static string SaveBillIndex(out int billNumberID, DbHelper dbHelper, Bill bill)
        {
            // Every AddParameter call must come before ExecuteReturnValueProcedure, because the
            // procedure is run with the parameters added to this helper.
            try
            {
                // returnValue starts at 0 but is overwritten by the procedure result before it is
                // used.
                int returnValue = 0;

                // checkSave is never changed and reaches @checkSave as an empty string.
                string checkSave = string.Empty;
                // Each @name must match a parameter of Gp_InsertBillIndexAutoDraft. Renaming one
                // here without the procedure would break the call.
                dbHelper.AddParameter("@BillGuid", bill.billguid);
                dbHelper.AddParameter("@BillDate", bill.billdate);
                dbHelper.AddParameter("@BillCode", bill.billcode);
                dbHelper.AddParameter("@BillType", bill.BillType);
                dbHelper.AddParameter("@Comment", bill.comment);
                // A zero nid is sent as an empty string rather than "0"; any other value is sent
                // as text, e.g. nid 15 becomes "15".
                dbHelper.AddParameter("@ATypeID", bill.nid == 0 ? "" : bill.nid.ToString());
                dbHelper.AddParameter("@PTypeID", bill.pTypeId);
                dbHelper.AddParameter("@BTypeID", bill.btypeid);
                dbHelper.AddParameter("@ETypeID", bill.etypeid);
                dbHelper.AddParameter("@KTypeID", bill.Ext.ktypeid);
                dbHelper.AddParameter("@KTypeID2", bill.Ext.ktypeid2);
                // IfCheck, CheckE, szPeriod, Draft, RedWord and OrderID are fixed rather than read
                // from the bill: the header is stored as an unchecked draft for the current user,
                // not red-worded, with order 0 and period 1.
                dbHelper.AddParameter("@IfCheck", "f");
                dbHelper.AddParameter("@CheckE", UserInfo.UserID);
                // For bill type QP_VIP_VIPCENTTOMONEY_VCHTYPE the total comes from totalInMoney,
                // and every other type uses Ext.totalMoney. The same switch decides @ntotalmoney
                // and @ntotalinmoney further down.
                dbHelper.AddParameter("@TotalMoney", BillType.QP_VIP_VIPCENTTOMONEY_VCHTYPE == bill.BillType ? bill.totalInMoney : bill.Ext.totalMoney);
                dbHelper.AddParameter("@TotalQty", bill.Ext.totalQty);
                dbHelper.AddParameter("@TotalInMoney", bill.totalInMoney);
                dbHelper.AddParameter("@Tax", bill.tax);
                dbHelper.AddParameter("@szPeriod", 1);
                dbHelper.AddParameter("@Explain", bill.explain);
                dbHelper.AddParameter("@Draft", "1");
                dbHelper.AddParameter("@RedWord", false);
                dbHelper.AddParameter("@OrderID", 0);
                dbHelper.AddParameter("@WayBillCode", bill.waybillcode);
                dbHelper.AddParameter("@Goodsnumber", bill.goodsnumber);
                dbHelper.AddParameter("@PackWay", bill.packway);
                dbHelper.AddParameter("@Tel", bill.tel);
                dbHelper.AddParameter("@preferencemoney", bill.preference);
                // When bill.alertDay is null or empty, 9999 is sent; otherwise bill.alertday is
                // sent. @WarehouseOutDay and @StockInDeadline below use the same 9999 default.
                dbHelper.AddParameter("@AlertDay", string.IsNullOrEmpty(bill.alertDay) ? 9999 : bill.alertday);
                // The audit fields start blank for a draft.
                dbHelper.AddParameter("@Assessor", string.Empty);
                dbHelper.AddParameter("@IfAudit", string.Empty);
                dbHelper.AddParameter("@Audit_Explain", string.Empty);
                dbHelper.AddParameter("@Dtypeid", bill.dtypeid);
                dbHelper.AddParameter("@VipCardID", bill.Ext.vipCardID);
                dbHelper.AddParameter("@KTypeID3", bill.Ext.ktypeid3);
                dbHelper.AddParameter("@LinkMan", bill.linkMan);
                dbHelper.AddParameter("@LinkTel", bill.linkTel);
                dbHelper.AddParameter("@LinkAddr", bill.linkAddr);
                dbHelper.AddParameter("@wxManID", bill.wxManID);
                dbHelper.AddParameter("@JieJianBillNumberID", bill.jieJianBillNumberID);
                dbHelper.AddParameter("@JieJianID", bill.jieJianID);
                dbHelper.AddParameter("@BaoXiuBillNumberID", bill.baoXiuBillNumberID);
                dbHelper.AddParameter("@BaoXiuID", bill.baoXiuID);
                dbHelper.AddParameter("@BuyDate", bill.buyDate);
                dbHelper.AddParameter("@Serial", bill.serial);
                dbHelper.AddParameter("@wxTotal", bill.wxTotal);
                dbHelper.AddParameter("@ErrDes", bill.errDes);
                dbHelper.AddParameter("@ifHideJieJian", bill.ReceiveVisible);
                dbHelper.AddParameter("@ifWX", bill.ifWX);
                dbHelper.AddParameter("@IfBargainOn", bill.IfBargainOn);

                dbHelper.AddParameter("@STypeID", bill.stypeid);
                dbHelper.AddParameter("@FromBillNumberID", bill.frombillnumberid);
                dbHelper.AddParameter("@CostSale", bill.costsale);
                dbHelper.AddParameter("@completedate", bill.completedate);
                dbHelper.AddParameter("@billstate", bill.billstate);
                dbHelper.AddParameter("@ifmulaccount", bill.ifmulaccount);
                dbHelper.AddParameter("@vipczmoney", bill.vipczmoney);
                dbHelper.AddParameter("@otherinouttype", bill.otherinouttype);
                dbHelper.AddParameter("@czbeforetimes", bill.czbeforetimes);
                dbHelper.AddParameter("@posbilltype", bill.posbilltype);
                dbHelper.AddParameter("@sharemode", bill.sharemode);
                // A null or empty transportid is sent as an empty string, so this parameter never
                // carries null.
                dbHelper.AddParameter("@TransportId", string.IsNullOrEmpty(bill.transportid) ? "" : bill.transportid);
                dbHelper.AddParameter("@IsFreightMoney", bill.isfreightmoney);
                dbHelper.AddParameter("@FreightAddr", bill.freightaddr);
                dbHelper.AddParameter("@freightperson", bill.freightperson);
                dbHelper.AddParameter("@freighttel", bill.freighttel);
                dbHelper.AddParameter("@uf1", bill.UF1);
                dbHelper.AddParameter("@uf2", bill.UF2);
                dbHelper.AddParameter("@uf3", bill.UF3);
                dbHelper.AddParameter("@uf4", bill.UF4);
                dbHelper.AddParameter("@uf5", bill.UF5);
                dbHelper.AddParameter("@DEALBTYPEID", bill.dealbtypeid);
                dbHelper.AddParameter("@cid", bill.cid);
                dbHelper.AddParameter("@rate", bill.rate);
                dbHelper.AddParameter("@ntotalmoney", (BillType.QP_VIP_VIPCENTTOMONEY_VCHTYPE == bill.BillType) ? bill.totalInMoney : bill.ntotalmoney);
                dbHelper.AddParameter("@ntotalinmoney", (BillType.QP_VIP_VIPCENTTOMONEY_VCHTYPE == bill.BillType) ? bill.totalInMoney : bill.ntotalinmoney);
                dbHelper.AddParameter("@npreferencemoney", bill.npreferencemoney);
                dbHelper.AddParameter("@nvipczmoney", bill.vipczmoney);
                dbHelper.AddParameter("@ATYPEID1", bill.AtypeId1);
                dbHelper.AddParameter("@billproperty", bill.billproperty);
                dbHelper.AddParameter("@ncompletetotal", bill.ncompletetotal);
                dbHelper.AddParameter("@isini", bill.isini);
                dbHelper.AddParameter("@ATID", bill.atid);
                dbHelper.AddParameter("@completetotal", bill.completetotal);
                dbHelper.AddParameter("@IfCargo", bill.IfCargo);
                // IfInvoice and importtype are always 0. Invoice amounts are carried only when
                // isini is 1; otherwise 0 is sent, e.g. isini 0 with invoicemoney 50 sends 0.
                dbHelper.AddParameter("@IfInvoice", 0);
                dbHelper.AddParameter("@invoicemoney", bill.isini == 1 ? bill.invoicemoney : 0);
                dbHelper.AddParameter("@ninvoicemoney", bill.isini == 1 ? bill.ninvoicemoney : 0);
                dbHelper.AddParameter("@importtype", 0);
                dbHelper.AddParameter("@AssetBusinessTypeId", bill.AssetBusinessTypeId);
                dbHelper.AddParameter("@promoruleid", bill.promoruleid);
                dbHelper.AddParameter("@beforepromobillnumberid", bill.beforepromobillnumberid);
                dbHelper.AddParameter("@promotionmsg", bill.PromotionMsg);

                dbHelper.AddParameter("@STypeID2", bill.stypeid2);
                dbHelper.AddParameter("@ifconfirm", bill.ifconfirm);
                dbHelper.AddParameter("@FeeDeductType", bill.feededucttype);
                dbHelper.AddParameter("@TransferType", bill.transfertype);
                dbHelper.AddParameter("@Discount", bill.discount);
                dbHelper.AddParameter("@isyapi", bill.isyapi);
                // An empty or null yapiorderid is sent as the string "0".
                dbHelper.AddParameter("@yapiorderid", (string.IsNullOrEmpty(bill.yapiorderid) ? "0" : bill.yapiorderid));
                dbHelper.AddParameter("@DeliveryAddress", bill.DeliveryAddress);
                dbHelper.AddParameter("@AdPriceType", bill.adpricetype);
                dbHelper.AddParameter("@checkSave", checkSave);
                dbHelper.AddParameter("@chargeoffbtypeid", bill.chargeoffbtypeid);
                dbHelper.AddParameter("@chargeofftype", bill.chargeofftype);
                dbHelper.AddParameter("@chargeofftotal", bill.ChargeOffTotal);
                dbHelper.AddParameter("@nchargeofftotal", bill.NChargeOffTotal);
                // Any positive Islend becomes 1, and zero or negative becomes 0, e.g. Islend 3
                // sends 1.
                dbHelper.AddParameter("@IsLend", bill.Islend > 0 ? 1 : 0);
                dbHelper.AddParameter("@WarehouseOutDay", string.IsNullOrEmpty(bill.warehouseOutDay) ? 9999 : bill.warehouseoutday);
                dbHelper.AddParameter("@StockInDeadline", string.IsNullOrEmpty(bill.StockInDeadline) ? 9999 : bill.stockindeadline);
                dbHelper.AddParameter("@IsNeedTransport", bill.IsNeedTransport);
                dbHelper.AddParameter("@iscombinationstyle", bill.iscombinationstyle);
                dbHelper.AddParameter("@transporterid", bill.transporterid);
                dbHelper.AddParameter("@transporterfullname", bill.transporterfullname);
                dbHelper.AddParameter("@shipperfullname", bill.shipperfullname);
                dbHelper.AddParameter("@shipperperson", bill.shipperperson);
                dbHelper.AddParameter("@shippertel", bill.shippertel);
                dbHelper.AddParameter("@transportno", bill.transportno);
                dbHelper.AddParameter("@totalfreight", bill.totalfreight);
                dbHelper.AddParameter("@ntotalfreight", bill.totalfreight);
                dbHelper.AddParameter("@PromonIds", bill.promonids);
                dbHelper.AddParameter("@isByLanvatoType", bill.isByLanvatoType);
                dbHelper.AddParameter("@NewPosBill", bill.newposbill);
                dbHelper.AddParameter("@PayOnTheSpot", bill.PayOnTheSpot);
                dbHelper.AddParameter("@posid", bill.posid);
                returnValue = dbHelper.ExecuteReturnValueProcedure("Gp_InsertBillIndexAutoDraft");
                billNumberID = returnValue;
                // Any negative return value is collapsed to -1, e.g. -2 yields -1, while 57 passes
                // through as 57.
                if (returnValue < 0)
                {
                    billNumberID = -1;
                }

            }
            catch (Exception e)
            {
                // Only the message is kept. The new Exception has no inner exception and does not
                // preserve the original type or stack trace, so callers see a plain Exception.
                string message = e.Message;
                throw new Exception(message);
            }
            // On success the method returns an empty string, and the useful result is
            // billNumberID.
            return string.Empty;
        }
    }
}	
