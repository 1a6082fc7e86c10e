using Carpa.XiWa;
using Carpa.Web.Script;
using CarpaServer.SqlCode;
using System.Web;
using Carpa.Web.Generic;
using Carpa.Web.Ajax;

namespace CarpaServer.QP.Base
{ 
    /// <summary>
    ///<ID>要查询的基本信息类型(注意:与文件BaseTypeOfNew.cs的顺序是一样的,可以互换,可大致上复用)</ID> 	
    /// </summary>
    public enum BaseTypeOfSearch
    {
        /// <summary>
        ///商品
        ///</summary>   
        Ptype=1,

        /// <summary>
        ///客户2
        ///</summary>   
        Btype1=2,

        /// <summary>
        ///供应商2
        ///</summary>   
        Btype2=3,        

        /// <summary>
        ///员工
        ///</summary>   
        Etype=4,

        /// <summary>
        ///单位类型1
        ///</summary>   
        Atype1=5,

        /// <summary>
        ///仓库2
        ///</summary>   
        Ktype=6,

        /// <summary>
        ///账户1
        ///</summary>   
        Atype2=7,

        /// <summary>
        ///账户2
        ///</summary>   
        Atype3=8,

        /// <summary>
        ///账户3
        ///</summary>   
        Atype4=9,

        /// <summary>
        ///物流公司
        ///</summary>   
        Ltype=10,


        /// <summary>
        ///部门2
        ///</summary>   
        DeptType=12,

        /// <summary>
        ///账户5
        ///</summary>   
        Atype5=16,

        /// <summary>
        //地区
        ///</summary>
        AreaType = 18,
        //促销方案
        Stype = 20,

        //自动编码
        AutoType = 22
    }
}
