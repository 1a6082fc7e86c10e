/*
 * Drives the pay configuration page service through the host and checks both what it answers and
 * the SQL it sends. The first test opens a new configuration and expects the accounts already
 * entered, read by one STUFF query, to come back as joined lists. The second saves with branches
 * switched on and expects the save procedure inside a committed transaction, plus a branch write
 * built from the chosen list. Each test first resets the recording factory with an answer function
 * and then logs in, because the host keeps the operator in the session cookie.
 */
using System.Data;
using System.Linq;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>
    /// Every class in the host collection shares one host, and xUnit runs the classes of one
    /// collection one at a time, so the global recording factory and the login are not touched by
    /// two tests at once.
    /// </summary>
    [Collection("host")]
    public class AllInPayServiceTests
    {
        private readonly HostClient host;

        public AllInPayServiceTests(HostFixture fixture)
        {
            host = fixture.Host;
        }

        [Fact]
        public void InitializeForANewConfigAnswersTheAccountsAlreadyEntered()
        {
            // Any command whose text holds STUFF gets one column v with two rows: the first row is
            // the joined user codes and the second the joined full names. Every other command gets
            // null.
            RecordingFactory.Reset(c => c.Text.Contains("STUFF") ? Tables.Of(new[] { "v" }, new object[] { "A01,A02" }, new object[] { "甲,乙" }) : null);
            host.Login("00001");

            JToken context = host.Call("CarpaServer.Service.AllInPayService/Initialize", new { pageParams = new { operatetype = "1" } });

            Assert.True((bool)context["ShowBuildButton"]);
            Assert.True((bool)context["IsEnabled"]);
            Assert.Equal("A01,A02", (string)context["allusercode"]);
            Assert.Equal("甲,乙", (string)context["allfullname"]);
            string sql = RecordingFactory.Recorded.Single().Text;
            // operatetype 1 is a new configuration, so the query keeps the PayType=3 filter but
            // has no ID<> clause.
            Assert.Contains("PayType=3", sql);
            Assert.DoesNotContain("ID<>", sql);
        }

        [Fact]
        public void SaveWritesTheConfigInATransactionForTheChosenBranchesWhenBranchesAreOn()
        {
            // SysData answers ifstype = 1, which switches branches on for the save, and the STUFF
            // query answers empty lists.
            RecordingFactory.Reset(c =>
                c.Text.Contains("STUFF") ? Tables.Of(new[] { "v" }, new object[] { "" }, new object[] { "" })
                : c.Text.Contains("FROM SysData") ? Tables.Of(new[] { "SubName", "SubValue" }, new object[] { "ifstype", "1" })
                : null);
            host.Login("00001");

            host.Call("CarpaServer.Service.AllInPayService/Save", new
            {
                pageParams = new { operatetype = "1" },
                args = new object[] { new { id = 7, usercode = "U1", fullname = "总店", stypeid = "00002,00003", nid = "12" } },
            });

            RecordedCommand save = RecordingFactory.Recorded.Single(c => c.Text == "GP_SavePayConfigInfo");
            Assert.True(save.InTransaction);
            Assert.Equal(3, System.Convert.ToInt32(save["@PayType"]));
            Assert.Equal(7, save["@ID"]);
            // nid arrives as the string 12 and reaches the procedure as the number 12.
            Assert.Equal(12, save["@BankCardID"]);
            Assert.Equal("00002,00003", save["@stypeidlist"]);
            Assert.Equal(new[] { "commit" }, RecordingFactory.Transactions.ToArray());
            // The branch write splits the chosen list with f_split and names the signed-in
            // operator 00001.
            Assert.Contains(RecordingFactory.Recorded, c => c.Text.Contains("f_split('00002,00003',',')") && c.Text.Contains("'00001'"));
        }
    }
}
