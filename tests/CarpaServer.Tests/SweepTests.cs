using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Carpa.Web.Ajax;
using Carpa.XiWa.Script;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>Every data source and page service in the built product, through the host's route for its kind</summary>
    [Collection("host")]
    public class SweepTests
    {
        private readonly HostClient host;

        public SweepTests(HostFixture fixture)
        {
            host = fixture.Host;
        }

        public static IEnumerable<object[]> Classes()
        {
            return typeof(UserInfo).Assembly.GetTypes()
                .Where(t => (t.IsPublic || t.IsNestedPublic) && !t.IsAbstract
                    && (typeof(XWDbPagerDataSource).IsAssignableFrom(t) || typeof(PageService).IsAssignableFrom(t)))
                .Select(t => new object[] { t.FullName }).OrderBy(c => (string)c[0]);
        }

        /// <summary>
        /// Passes when the class ran through to the database (whatever the empty tables did to it after that),
        /// or finished without an error where it reaches no database.
        /// </summary>
        [Theory]
        [MemberData(nameof(Classes))]
        public void RunsThroughTheHostToTheDatabase(string typeName)
        {
            RecordingFactory.Reset();
            host.Login("00001");
            bool pager = typeof(XWDbPagerDataSource).IsAssignableFrom(typeof(UserInfo).Assembly.GetType(typeName));
            JToken answer;
            HttpStatusCode status = host.Post(typeName + (pager ? "/pager" : "/Initialize"), pager ? (object)new { } : new { pageParams = new { } }, out answer);
            Assert.True(status == HttpStatusCode.OK || (status == HttpStatusCode.InternalServerError && RecordingFactory.Recorded.Length > 0),
                typeName + " answered " + (int)status + " before any database command: " + answer["type"] + ": " + answer["error"]);
        }
    }
}
