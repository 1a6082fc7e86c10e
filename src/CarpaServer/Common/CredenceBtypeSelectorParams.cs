/*
 * Serializable set of public fields carrying selector query settings, with dbname preset to
 * "btype".
 */
using System;
using Carpa.Web.Script;

namespace CarpaServer.Common
{
    [Serializable]
    public class CredenceBtypeSelectorParams
    {
        public string dbname = "btype";
        public string parid = "";
        public string btypelx = "";
        public string filter = "";
        public string stypeid = "";
    }
}
