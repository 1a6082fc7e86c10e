/*
 * Holds the serializable settings for an stype selector: dbname defaults to "Subsite", and parid
 * and filter default to empty strings.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Carpa.XiWa;
using System.Web;
using Carpa.Parts;
using Carpa.Web.Framework;
using Carpa.XiWa.Script.Report;
using CarpaServer.Utils;
using LiWoSon.SysCheck;
using System.Net.Sockets;
using LiWoSon.SysCheck.Models;
using LiWoSon.SysCheck.Common;
using System.Security.Cryptography;

namespace CarpaServer.Common
{
    [Serializable]
    public class StypeSelectorParams
    {
        public string dbname = "Subsite";
        public string parid = "";
        public string filter = "";
    }
}
