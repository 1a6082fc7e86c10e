/*
 * Holds two public string fields, CruVer and CruText, both starting empty, in a class whose
 * constructor does nothing.
 */
using System.Data.SqlClient;
using System.Data.Common;
using Carpa.Web;
using Carpa.Web.Script;
using Carpa.Web.Services;
using Carpa.Web.Configuration;
using Carpa.XiWa.Core;
using CarpaInterface;
namespace CarpaServer
{
    public class VersionInfo
    {
        public string CruVer = string.Empty;
        public string CruText = string.Empty;

        public VersionInfo() { }
    }
}
