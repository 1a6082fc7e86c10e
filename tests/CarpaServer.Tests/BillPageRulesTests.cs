/*
 * Each test sets the recording factory's answers, logs in as operator 00002 and calls one page
 * service. It then checks the answer, the commands sent, or what the service wrote elsewhere: an
 * image file under the site, or a request to a listener on 127.0.0.1. Failures are checked by
 * their 500 status and message. The pay code test reads the saved image back with ZXing, and the
 * waybill test rebuilds the signature from the captured request.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>The rules of bill and stock pages: bill checks, the audit button, assistant units, the electronic waybill</summary>
    [Collection("host")]
    public class BillPageRulesTests
    {
        private readonly HostClient host;

        public BillPageRulesTests(HostFixture fixture)
        {
            host = fixture.Host;
        }

        [Fact]
        public void AFailedAccountItemsQueryAnswersTheBillCheckMessage()
        {
            // Only the account items query throws, and the page must answer its fixed check
            // message, not the exception text.
            RecordingFactory.Reset(c => { if (c.Text == "Web_QueryAcItemsQuery") throw new InvalidOperationException("timeout"); return null; });
            host.Login("00002");
            JToken answer;
            Assert.Equal(HttpStatusCode.InternalServerError, host.Post("Ac_itemsListQuery/pager", new { }, out answer));
            Assert.Equal("数据异常，请重新打开页面！", (string)answer["error"]);
        }

        [Fact]
        public void OrderPagesShowTheAuditButtonOnlyWhenTheirOrderTypeHasAFlowInUse()
        {
            // Only billtype 301 has a flow in use; an audit flow query for any other billtype
            // finds no row.
            RecordingFactory.Reset(c => c.Text.Contains("FROM AuditingFlowSet") && Convert.ToInt32(c["@billtype"]) == 301 ? Tables.Of(new[] { "x" }, new object[] { 1 })
                : c.Text.Contains("FROM Ac_Currency") ? Tables.Of(new[] { "CId", "FullName" }, new object[] { 1, "人民币" }) : null);
            host.Login("00002");
            JToken buy = host.Call("CarpaServer.Buy.BuyOrderNotCompleteQueryInputService/Initialize", new { pageParams = new { } });
            JToken sale = host.Call("CarpaServer.Buy.BuyOrderNotCompleteQueryService/Initialize", new { pageParams = new { } });
            Assert.True((bool)buy["auditVisible"]);
            Assert.False((bool)sale["auditVisible"]);
            Assert.Equal("人民币", (string)buy["currency"][0]["FullName"]);
            // The false above comes from a query for billtype 300, which the answer function
            // leaves empty.
            Assert.Contains(RecordingFactory.Recorded, c => c.Text.Contains("FROM AuditingFlowSet") && Convert.ToInt32(c["@billtype"]) == 300);
        }

        [Fact]
        public void PurchaseFromSaleOrdersOffersABlankCurrencyFirstAndLooksSuppliersUp()
        {
            RecordingFactory.Reset(c => c.Text.Contains("FROM Ac_Currency") ? Tables.Of(new[] { "cid", "fullname" }, new object[] { 2, "美元" })
                : c.Text == "Web_QueryBaseInfo" ? Tables.Of(new[] { "typeid" }, new object[] { "00009" }) : null);
            host.Login("00002");
            JToken context = host.Call("CarpaServer.Vch.BuyOrderLoadSaleOrderService/Initialize", new { pageParams = new { billType = "301" } });
            // The page puts a blank entry ahead of the one currency row, so the list reads blank,
            // then 美元.
            Assert.Equal(new[] { "", "美元" }, context["moneytype"].Select(r => (string)r["fullname"]).ToArray());
            host.Call("CarpaServer.Vch.BuyOrderLoadSaleOrderService/Search", new { pageParams = new { billType = "301" }, args = new[] { "btype", "甲", "301" } });
            // Searching with the kind btype sends @type 3 to the base info query.
            Assert.Equal("3", RecordingFactory.Recorded.Single(c => c.Text == "Web_QueryBaseInfo")["@type"]);
        }

        [Fact]
        public void StockCheckWritesQuantitiesInAssistantUnitsRoundedHalfAwayFromZero()
        {
            string[] columns = { "typeid", "qty", "checkqty", "countqty", "auxfullname1", "auxfullname2", "auxfullname3", "auxrate1", "auxrate2", "auxrate3", "stockcauqty", "cauqty", "countcauqty" };
            // Row 1 has one assistant unit of rate 8. Row 2 has two units, with rates 10 and 1.
            // The source fills in the empty stockcauqty, cauqty and countcauqty columns.
            RecordingFactory.Reset(c => c.Text == "Gp_StockCheckHzBill" ? Tables.Of(columns,
                new object[] { "1", 25m, 25m, -25m, "箱", "", "", 8m, 0m, 0m, "", "", "" },
                new object[] { "2", 25m, 0m, 0m, "箱", "个", "", 10m, 1m, 0m, "", "", "" }) : null);
            host.Login("00002");
            JToken rows = host.Call("CarpaServer.Stock.StockCheckHzDataSource/pager", new { typeid = "00000" })["rows"];
            // 25 / 8 = 3.125, which rounds half away from zero to 3.13; the count of -25 gives
            // -3.13.
            Assert.Equal(new[] { "3.13箱", "-3.13箱" }, new[] { (string)rows[0]["stockcauqty"], (string)rows[0]["countcauqty"] });
            // 25 with rates 10 and 1 is 2 × 10 + 5 × 1, hence 2箱5个. The checkqty of 0 leaves
            // cauqty empty.
            Assert.Equal(new[] { "2箱5个", "" }, new[] { (string)rows[1]["stockcauqty"], (string)rows[1]["cauqty"] });
        }

        [Fact]
        public void PayCodeIsAQrCodeOfTheOrderUrlSavedUnderTheSite()
        {
            RecordingFactory.Reset();
            host.Login("00002");
            string url = (string)host.Call("CarpaServer.WdShop.PayBarcodeService/getBarcodeAgain", new { pageParams = new { }, args = new object[] { "http://shop/pay?id=9", "77" } });
            // After pb, the saved path holds the operator 00002 and then the id 77.
            Assert.StartsWith("data/PayBarcode/pb0000277", url);
            // The returned path is relative to the host's base directory and uses forward slashes,
            // so they become backslashes for a Windows file path. Decoding the image must give
            // back the URL.
            using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(AppDomain.CurrentDomain.BaseDirectory + url.Replace('/', '\\')))
                Assert.Equal("http://shop/pay?id=9", new ZXing.BarcodeReader().Decode(image).Text);
        }

        [Fact]
        public void ElectronicWaybillIsSignedWithTheAccountKeyAndItsTemplatesKeptForTheSession()
        {
            // The KDBirdInfo query answers the account's business id and app key.
            RecordingFactory.Reset(c => c.Text.Contains("from KDBirdInfo") ? Tables.Of(new[] { "businessId", "appKey" }, new object[] { "1234", "KEY" }) : null);
            host.Login("00002");
            using (HttpListener api = new HttpListener())
            {
                // AnswerOnce replies to the first request at the prefix with a success holding a
                // main template and one sub template. Its task gives back the body the service
                // sent.
                Task<string> received = HostClient.AnswerOnce(api, "http://127.0.0.1:18765/eorder/",
                    "{\"Success\":true,\"Reason\":\"\",\"PrintTemplate\":\"<p style='font-size:10px;'>A</p>\",\"SubCount\":1,\"SubPrintTemplates\":[\"<p>B</p>\"]}");
                JToken result = host.Call("CarpaServer.Expressage.ExpressInfoPrintService/ConnectKDApi", new { pageParams = new { }, args = new object[] { new { OrderCode = "X1" } } });
                // received.Result blocks until that request arrives. The body is form encoded,
                // hence the query string parse.
                NameValueCollection sent = HttpUtility.ParseQueryString(received.Result);
                Assert.True((bool)result["success"]);
                // There are two print pages: the main template plus its one sub template.
                Assert.Equal(2, result["printData"].Count());
                Assert.Equal(new[] { "1234", "1007" }, new[] { sent["EBusinessID"], sent["RequestType"] });
                Assert.Equal("X1", (string)JObject.Parse(sent["RequestData"])["OrderCode"]);
                // DataSign is the Base64 of the lowercase hex MD5 of RequestData followed by the
                // app key, all as UTF-8.
                string md5 = string.Concat(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(sent["RequestData"] + "KEY")).Select(b => b.ToString("x2")));
                Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes(md5)), sent["DataSign"]);
            }
        }
    }
}
