/*
 * Exposes the account-set settings that the posting checks read. Each property reads UserConfig or
 * SysData at the moment it is used.
 */
using Carpa.Web.Script;

namespace CarpaServer.Vch
{
    /// <summary>
    /// 过账时各项校验读取的账套设置：取自 SysData 与 Userconfig
    /// </summary>
    public class ParamBase
    {
        private readonly DbHelper dbHelper;

        public ParamBase(DbHelper dbHelper)
        {
            this.dbHelper = dbHelper;
        }

        /// <summary>摘要为空时自动生成</summary>
        public bool AutoCreateResume
        {
            // Reads the current UserConfig value on every access; nothing is cached here.
            get { return UserConfig.AutoCreateResume; }
        }

        /// <summary>退货数量不能大于原单数量</summary>
        public bool QtySaleBack
        {
            get { return UserConfig.QtySaleBack; }
        }

        /// <summary>成本计算方式（SysData 的 costing）</summary>
        public string costing
        {
            // Returned as text, in the same form as the costing entry that BillControlUtils adds
            // to the grid settings.
            get { return SysData.Costing.ToString(); }
        }
    }
}
