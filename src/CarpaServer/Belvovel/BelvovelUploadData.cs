/*
 * Holds one sale upload: a mid value and quantity and money totals, all starting at zero, plus a
 * detail list that starts empty.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using XiWa.Net;
using CarpaServer.Help;
using CarpaServer.Dispatcher;

namespace CarpaServer.Belvovel
{
    public class UploadSaleDataModel
    {
        public UInt64 mid = 0;
        public decimal qty = 0;
        public decimal total = 0;
        public List<CarrierAPI.Entity.SalestatUpload> details = new List<CarrierAPI.Entity.SalestatUpload>();
    }
}
