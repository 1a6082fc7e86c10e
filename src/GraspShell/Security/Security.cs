/*
 * Declares fixed-layout structs exchanged with native code for product, certificate, registration
 * and error data. Sequential layout with Pack = 1 places fields in declared order with no padding,
 * so field order and every SizeConst set the byte layout the native side expects.
 */
using System;
using System.Runtime.InteropServices;

namespace GraspSecurity
{
    //productioninfo
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProductInfo
    {
        /// <summary>
        /// ByValTStr stores the string inline in a buffer of SizeConst characters that includes a
        /// terminating null, so at most 19 characters survive here and longer values are truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String ProductSeries;//产品系列
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String ProductNO;//产品编号
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String DogNO;//加密锁编号
        /// <summary>
        /// Int32 fields sit directly after the preceding string buffer because Pack = 1 allows no
        /// alignment padding.
        /// </summary>
        public Int32 UserNumber;//客户定点数
        public Int32 AccountNumber;//客户帐套数
        /// <summary>
        /// Without MarshalAs this string is marshaled as a pointer to a separate buffer, not inline
        /// like the fields above.
        /// </summary>
        public String PosDno;//门店加密锁号
        public Int32 PosUserCount;//门店点数
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CertInfo
    {
        /// <summary>
        /// 这是非常重要的字段,一定要赋值,因为这个不赋值,将导致C++读不出来
        /// </summary>
        public Int32 Size;
        /// <summary>
        /// Six 128-character buffers follow Size, so the struct's size does not depend on string
        /// length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public String Region;//企业地区
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public String CompanyName;//企业名称
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public String CertCode;//证书编号
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public String SafeCode;//一次性验证码
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public String Tel;//企业电话
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public String DogNum;//加密锁号
    }

    //registerdata
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct RegisterData//自己做的
    {
        /// <summary>
        /// Each field reserves 255 characters, so at most 254 characters of text are kept.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String CorpName;//企业名称
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String CorpTel;//企业电话
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String Mobil;//手机
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String EMail;//电子邮件
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String Area;//注册地区
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String UserCardNo;//用户号
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String FirstUseDate;//首次使用日期
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String RegDate;//注册日期
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String DVersion;//开单版本
        public Int32 RegFlag;//自增
        public Int32 UseFlag;//最大值
        public Int32 IsSubmit;//是否提交
    }

    //errorinfo
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ErrorInfo
    {
        public Int32 ErrorCode;//错误码
        /// <summary>
        /// ErrorMsg is read inline from a 255-character buffer that comes straight after ErrorCode.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 255)]
        public String ErrorMsg;//错误信息
    }
}
