using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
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
        /// or finished without an error where it reaches no database: first with no params, then, as its page
        /// would send them, with every name that its own code names, empty.
        /// </summary>
        [Theory]
        [MemberData(nameof(Classes))]
        public void RunsThroughTheHostToTheDatabase(string typeName)
        {
            Type type = typeof(UserInfo).Assembly.GetType(typeName);
            JToken answer;
            HttpStatusCode status = Run(type, new JObject(), out answer);
            if (!Reached(status))
            {
                JToken retried;
                if (Reached(Run(type, new JObject(NamesIn(type).Select(name => new JProperty(name, ""))), out retried))) return;
            }
            Assert.True(Reached(status), typeName + " answered " + (int)status + " before any database command: " + answer["type"] + ": " + answer["error"]);
        }

        private HttpStatusCode Run(Type type, JObject parameters, out JToken answer)
        {
            RecordingFactory.Reset();
            host.Login("00001");
            bool pager = typeof(XWDbPagerDataSource).IsAssignableFrom(type);
            return host.Post(type.FullName + (pager ? "/pager" : "/Initialize"), pager ? parameters : new JObject(new JProperty("pageParams", parameters)), out answer);
        }

        private static bool Reached(HttpStatusCode status)
        {
            return status == HttpStatusCode.OK || (status == HttpStatusCode.InternalServerError && RecordingFactory.Recorded.Length > 0);
        }

        /// <summary>The string literals of the class's own code that can be param names (ldstr in its IL)</summary>
        private static IEnumerable<string> NamesIn(Type type)
        {
            const BindingFlags declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (MethodBase method in type.GetConstructors(declared).Cast<MethodBase>().Concat(type.GetMethods(declared)))
            {
                byte[] il = method.GetMethodBody() == null ? new byte[0] : method.GetMethodBody().GetILAsByteArray();
                for (int i = 0; i + 4 < il.Length; i++)
                {
                    if (il[i] != 0x72 || il[i + 4] != 0x70) continue;
                    try
                    {
                        string literal = method.Module.ResolveString(BitConverter.ToInt32(il, i + 1));
                        if (Regex.IsMatch(literal, "^[A-Za-z_][A-Za-z0-9_]*$")) names.Add(literal);
                    }
                    catch (ArgumentException) { }
                }
            }
            return names;
        }
    }
}
