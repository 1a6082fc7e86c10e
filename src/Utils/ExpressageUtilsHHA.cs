/*
 * Plain data holders for a logistics result. WLRsultEntity carries the request outcome, print
 * templates, sub-order arrays and masked phone numbers, and nests one WLRsultOrder with the order,
 * shipper, origin, destination and sorting codes. Field names are public so that a serializer can
 * map them by name.
 */
using System;
using Carpa.Logging;
using Carpa.Web.Script;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace CarpaServer.Expressage
{
    [Serializable]
    public class WLRsultEntity
    {
        public bool Success;
        public string ResultCode;
        public string Reason;
        public string UniquerRequestNumber;
        public string PrintTemplate;
        public string EstimatedDeliveryTime;
        public string Callback;
        public int SubCount;
        /// <summary>
        /// SubOrders and SubPrintTemplates are separate arrays, and SubCount is a separate field.
        /// </summary>
        public string[] SubOrders;
        public string[] SubPrintTemplates;
        public string ReceiverSafePhone;
        public string SenderSafePhone;
        public string DialPage;
        public WLRsultOrder Order;
    }

    public class WLRsultOrder
    {
        public string OrderCode;
        public string ShipperCode;
        public string LogisticCode;
        public string MarkDestination;
        public string OriginCode;
        public string OriginName;
        public string DestinatioCode;
        public string DestinatioName;
        public string SortingCode;
        public string PackageCode;
    }
}
