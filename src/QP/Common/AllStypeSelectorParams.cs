/*
 * Carries selector settings: database name Subsite, with an empty parent id and an empty filter by
 * default.
 */
using System;
using System.Web;

namespace CarpaServer.Common
{
    [Serializable]
    public class AllStypeSelectorParams
    {
        public string dbname = "Subsite";
        public string parid = "";
        public string filter = "";
    }
}
