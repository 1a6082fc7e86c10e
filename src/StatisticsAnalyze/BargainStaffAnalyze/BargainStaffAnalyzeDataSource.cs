/*
 * Serializable parameter holder: database name defaulting to Subsite, with an empty parent id and
 * filter.
 */
using System;
using Carpa.Web.Script;
using Carpa.XiWa;

namespace CarpaServer.Account
{
    [Serializable]
    public class StypeSelectorForAccountParams
    {
        public string dbname="Subsite";
        public string parid="";
        public string filter="";
    }
}
