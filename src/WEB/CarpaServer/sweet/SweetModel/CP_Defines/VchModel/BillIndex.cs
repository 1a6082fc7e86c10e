/*
 * Holds one bill's header fields in a sequentially laid out struct, so its field order is also its
 * unmanaged layout when marshaled. CharSet.Auto marshals the plain string fields as
 * platform-default character pointers, while ERR_MSG alone is forced to an ANSI pointer.
 */
using System.Runtime.InteropServices;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 单据主表信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    public struct BillIndex
    {
        /// <summary>
        /// Field order must stay as declared: inserting, removing or reordering a member shifts the
        /// offsets seen by any native code that reads this struct.
        /// </summary>
        public int billnumberid;
        public string billdate;
        public string billcode;
        public int BillType;
        public string comment;
        public int nid;
        public string pTypeId;
        public string btypeid;
        public string etypeid;
        public string ktypeid;
        public string ktypeid2;
        /// <summary>
        /// bool fields marshal by default as 4-byte Win32 BOOL values, not single bytes.
        /// </summary>
        public bool ifcheck;
        public string checkeID;
        /// <summary>
        /// decimal fields marshal as 16-byte DECIMAL values.
        /// </summary>
        public decimal totalMoney;
        public decimal totalQty;
        public decimal totalInMoney;
        public decimal tax;
        public string explain;
        public bool Draft;
        public string waybillcode;
        public string goodsnumber;
        public string packway;
        public string tel;
        public decimal preference;
        public int alertday;
        public string dtypeid;
        public int vipCardID;
        public string ktypeid3;
        public string linkMan;
        public string linkTel;
        public string linkAddr;
        public string wxManID;
        public int jieJianBillNumberID;
        public int jieJianID;
        public int baoXiuBillNumberID;
        public int baoXiuID;
        public string buyDate;
        public string serial;
        public decimal wxTotal;
        public string errDes;
        public int ReceiveVisible;
        public int ifWX;
        public int IfBargainOn;
        public string stypeid;
        public int frombillnumberid;
        public int costsale;
        public string completedate;
        public int billstate;
        public int ifmulaccount;
        public decimal vipczmoney;
        public int otherinouttype;
        public decimal czbeforetimes;
        public int posbilltype;
        public int sharemode;
        public string transportid;
        public int isfreightmoney;
        public string freightaddr;
        public string freightperson;
        public string freighttel;
        public string UF1;
        public string UF2;
        public string UF3;
        public string UF4;
        public string UF5;
        public string dealbtypeid;
        public int cid;
        public decimal rate;
        public decimal ntotalmoney;
        public decimal ntotalinmoney;
        public decimal npreferencemoney;
        public string AtypeId1;
        public int billproperty;
        public decimal ncompletetotal;
        public int isini;
        public int atid;
        public decimal completetotal;
        public bool IfCargo;
        public int ifInvoice;
        public decimal invoicemoney;
        public decimal ninvoicemoney;
        public int AssetBusinessTypeId;
        public int promoruleid;
        public int beforepromobillnumberid;
        public string PromotionMsg;
        public string stypeid2;
        public int ifconfirm;
        public int feededucttype;
        public int transfertype;
        public decimal discount;
        public int isyapi;
        public string yapiorderid;
        public string DeliveryAddress;
        public int adpricetype;
        /// <summary>
        /// LPStr overrides CharSet.Auto for this one field, so ERR_MSG crosses as a null-terminated
        /// ANSI string pointer while the other strings follow the platform default.
        /// </summary>
        [MarshalAs(UnmanagedType.LPStr)]
        public string ERR_MSG;
    }
}
