/*
 * Five serializable string fields, each null until set: a procedure name, a bill id, an operator,
 * a bill type and ptypeid.
 */
using System;

namespace CarpaServer.Common
{
    /// <summary>
    /// OldLendOrBorrowPtypePagerSource 的查询参数
    /// </summary>
    [Serializable]
    public class OldLendOrBorrowPtypeParams
    {
        public string strProcName1;
        public string billnumberid1;
        public string chvOperatorID1;
        public string billType1;
        public string ptypeid;
    }
}
