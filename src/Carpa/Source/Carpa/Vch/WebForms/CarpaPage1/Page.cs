/*
 * Defines a page service that requires login and adds nothing to its base initialization, plus
 * BillInfo, a plain holder of three string values that callers set and read.
 */
using Carpa.Web.Ajax;
using Carpa.Web.Framework.PageForm;
using Carpa.XiWa.Query;
using Carpa.Expressions;
using Carpa.XiWa.Linq;
using Carpa.Data.Linq;
using CarpaServer.Carrier;
using CarpaServer.Xal;
using Carpa.XiWa.Linq.Expressions;
using Carpa.Data;
using Carpa.XiWa;
using Carpa.XiWa.Web;
using CarpaServer.Tray;
using CarpaServer.Products;
using CarpaServer.Bt;
using Carpa.Web.Script;
using Carpa.Web.Framework;
using Carpa.Security;

namespace CarpaServer.Vch
{
    [NeedLogin]
    public class CarpaPage1Service : PageService
    {
        public override void Initialize()
        {
            base.Initialize();
        }

    }
    /// <summary>
    /// 接受生产录入表单编号
    /// </summary>
    public class BillInfo 
    {
        /// <summary>
        /// Each backing field starts as an empty string, so the getters return a non-null value
        /// unless a caller assigns null.
        /// </summary>
        private string billnumberID = string.Empty;

        public string BillnumberID
        {
            get { return billnumberID; }
            set { billnumberID = value; }
        }

        private string billCode = string.Empty;

        public string BillCode
        {
            get { return billCode; }
            set { billCode = value; }
        }

        /// <summary>
        /// Nothing in this class writes this field, so callers must fill it.
        /// </summary>
        private string errorMsg = string.Empty;

        public string ErrorMsg
        {
            get { return errorMsg; }
            set { errorMsg = value; }
        }
    }
}
