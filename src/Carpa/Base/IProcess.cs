using System.Collections.Generic;
using CarpaServer.Common;
using Carpa.Common;
using ZALLEZA.Software.Base;
using Model;
using System.Data.SqlClient;

namespace CarpaServer.Base
{
    /// <summary>
    /// 查询公共枚举
    /// </summary>
    public enum BaseTypeOfSearch
    {
        /// <summary>
        /// 存货档案
        /// </summary>
        Ptype = 1,
        /// <summary>
        /// 往来单位（供应商）
        /// </summary>
        Btype1 = 2,
        /// <summary>
        /// 往来单位（客户）
        /// </summary>
        Btype2 = 3,
        /// <summary>
        /// 员工档案
        /// </summary>
        Etype = 4,
        /// <summary>
        /// 账户
        /// </summary>
        Atype1 = 5,
        /// <summary>
        /// 费用科目
        /// </summary>
        Ktype = 6,
        /// <summary>
        /// 收支类别（收入类）
        /// </summary>
        Atype2 = 7,
        /// <summary>
        /// 借贷类别
        /// </summary>
        Atype3 = 8,
        /// <summary>
        /// 固定资产类别
        /// </summary>
        Atype4 = 9,
        /// <summary>
        /// 物流公司
        /// </summary>
        Ltype = 10,
        /// <summary>
        /// 生产部门
        /// </summary>
        DeptType = 12,
        /// <summary>
        /// 账户
        /// </summary>
        Atype5 = 16,
        /// <summary>
        /// 存储区档案
        /// </summary>
        AreaType = 18,
        /// <summary>
        /// 门店档案
        /// </summary>
        Stype = 20
    }

    /// <summary>
    /// 删除基础信息类型枚举
    /// </summary>
    public enum BaseTypeOfDeleteBaseInfo
    {
        /// <summary>
        /// 账户
        /// </summary>
        Atype = 1,
        /// <summary>
        /// 往来单位
        /// </summary>
        Btype = 2,
        /// <summary>
        /// 人员
        /// </summary>
        Employee = 3,
        /// <summary>
        /// 存货档案
        /// </summary>
        Ptype = 4,
        /// <summary>
        /// 仓库
        /// </summary>
        Stock = 5,
        /// <summary>
        /// 物流公司
        /// </summary>
        Ltype = 6,
        /// <summary>
        /// 部门
        /// </summary>
        Department =7,
        /// <summary>
        /// 存储区档案
        /// </summary>
        AreaType = 8,
        /// <summary>
        /// 门店
        /// </summary>
        Stype = 9,
        /// <summary>
        /// 款项类型
        /// </summary>
        Ac_CashMoneyItems = 10
    }
}

namespace CarpaServer
{
    /// <summary>
    /// 计量单位价格设置接口
    /// </summary>
    public interface IPriceName
    {
        /// <summary>
        /// 获取价格设置集合
        /// </summary>
        /// <returns></returns>
        List<PriceNameSetModel> GetListData();
    }
}
