// 替身：厂商的 Enterprise 库。产品文件 using 其命名空间，并为其导入导出工具 AppUtilsImportExport 起了别名而未调用其成员。
namespace Enterprise.General
{
    /// <summary>导入导出工具</summary>
    public static class AppUtilsImportExport
    {
    }
}
