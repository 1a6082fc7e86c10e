using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using Newtonsoft.Json.Linq;
using SqlServerStandIn;
using Xunit;

namespace CarpaServer.Tests
{
    /// <summary>Every data source, chart, base-info config and page service in the built product, through the host's route for its kind</summary>
    [Collection("host")]
    public class SweepTests
    {
        private readonly HostClient host;

        public SweepTests(HostFixture fixture)
        {
            host = fixture.Host;
        }

        /// <summary>
        /// The public classes of each kind; a base class that only its subclasses set up (other classes derive from it and no
        /// constructor of it takes the page's params) is walked through those subclasses
        /// </summary>
        public static IEnumerable<object[]> Classes()
        {
            Type[] types = typeof(UserInfo).Assembly.GetTypes();
            // Drops a class that others derive from when it has neither a constructor taking
            // IHashObject nor a parameterless one, since the host could not build it from a page;
            // its subclasses are still run.
            return types
                .Where(t => (t.IsPublic || (t.IsNestedPublic && t.DeclaringType.IsPublic)) && !t.IsAbstract
                    && (typeof(DbPagerDataSource).IsAssignableFrom(t) || typeof(PageService).IsAssignableFrom(t) || typeof(ChartDataSource).IsAssignableFrom(t) || typeof(XWBaseInfoConfig).IsAssignableFrom(t))
                    && !(types.Any(sub => sub.BaseType == t) && t.GetConstructor(new[] { typeof(IHashObject) }) == null && t.GetConstructor(Type.EmptyTypes) == null))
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
            // Names are tried only when the bare run fails, first with "" and then with "0" where
            // no type is known; the first run that reaches the database ends the test.
            HttpStatusCode status = Run(type, new JObject(), out answer);
            if (!Reached(status))
            {
                JToken retried;
                foreach (JToken untyped in new JToken[] { "", "0" })
                    if (Reached(Run(type, new JObject(NamesIn(type, untyped).Select(name => new JProperty(name.Key, name.Value))), out retried))) return;
            }
            // On failure the message reports the bare run, not the retries.
            Assert.True(Reached(status), typeName + " answered " + (int)status + " before any database command: " + answer["type"] + ": " + answer["error"]);
        }

        private HttpStatusCode Run(Type type, JObject parameters, out JToken answer)
        {
            // Clears the recorded commands so Reached sees only this run's.
            RecordingFactory.Reset();
            host.Login("00001");
            bool service = typeof(PageService).IsAssignableFrom(type);
            // Chart and base-info are checked first; a query page service goes to /pager like a
            // data source, other services to /Initialize.
            string route = typeof(ChartDataSource).IsAssignableFrom(type) ? "/chart"
                : typeof(XWBaseInfoConfig).IsAssignableFrom(type) ? "/baseinfo"
                : !service || typeof(XWDbQueryPageService).IsAssignableFrom(type) ? "/pager" : "/Initialize";
            // Services take their params inside pageParams; the rest take them at the top level.
            return host.Post(type.FullName + route, service ? new JObject(new JProperty("pageParams", parameters)) : parameters, out answer);
        }

        private static bool Reached(HttpStatusCode status)
        {
            // A 500 counts only after at least one database command was recorded.
            return status == HttpStatusCode.OK || (status == HttpStatusCode.InternalServerError && RecordingFactory.Recorded.Length > 0);
        }

        /// <summary>
        /// The string literals of the class's own code that can be param names (ldstr in its IL), each with an empty
        /// value of the type that the code reads it as, where it is read through GetValue&lt;T&gt;; and the names of its
        /// constructors' parameters, which the host binds by name
        /// </summary>
        private static Dictionary<string, JToken> NamesIn(Type type, JToken untyped)
        {
            const BindingFlags declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            Dictionary<string, JToken> names = new Dictionary<string, JToken>(StringComparer.OrdinalIgnoreCase);
            foreach (MethodBase method in type.GetConstructors(declared).Cast<MethodBase>().Concat(type.GetMethods(declared)))
            {
                byte[] il = method.GetMethodBody() == null ? new byte[0] : method.GetMethodBody().GetILAsByteArray();
                // Five bytes are needed: 0x72 (ldstr) then a little-endian token whose top byte
                // 0x70 marks the user-string heap.
                for (int i = 0; i + 4 < il.Length; i++)
                {
                    if (il[i] != 0x72 || il[i + 4] != 0x70) continue;
                    try
                    {
                        // The byte scan also matches inside other instructions; a token that
                        // resolves to nothing throws ArgumentException and is skipped.
                        string literal = method.Module.ResolveString(BitConverter.ToInt32(il, i + 1));
                        // Names compare ignoring case, so the first spelling found keeps its
                        // value.
                        if (Regex.IsMatch(literal, "^[A-Za-z_][A-Za-z0-9_]*$") && !names.ContainsKey(literal)) names[literal] = EmptyValue(method, il, i + 5) ?? untyped;
                    }
                    catch (ArgumentException) { }
                }
            }
            // Only constructor parameters not already named are added; an IHashObject parameter
            // stands for the page's params and gets no entry.
            foreach (ParameterInfo parameter in type.GetConstructors().SelectMany(c => c.GetParameters()))
                if (!names.ContainsKey(parameter.Name) && parameter.ParameterType != typeof(IHashObject))
                    names[parameter.Name] = EmptyOf(parameter.ParameterType) ?? untyped;
            return names;
        }

        /// <summary>An empty value of the T of a GetValue&lt;T&gt; called right after the literal, or of the type that an indexer's value is unboxed to; else null</summary>
        private static JToken EmptyValue(MethodBase method, byte[] il, int next)
        {
            Type read = null;
            // Looks at most 12 bytes past the literal for a call (0x28) or callvirt (0x6F), since
            // the read follows closely.
            for (int i = next; i + 4 < il.Length && i < next + 12 && read == null; i++)
            {
                if (il[i] != 0x28 && il[i] != 0x6F) continue;
                try
                {
                    MethodBase called = method.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1), method.DeclaringType.GetGenericArguments(), null);
                    if (called.Name == "GetValue" && called.IsGenericMethod) read = ((MethodInfo)called).GetGenericArguments()[0];
                    else if (called.Name == "get_Item" && i + 9 < il.Length && il[i + 5] == 0xA5) read = method.Module.ResolveType(BitConverter.ToInt32(il, i + 6));
                }
                catch (ArgumentException) { }
            }
            return EmptyOf(read);
        }

        /// <summary>An empty JSON value of a type; null for no type</summary>
        private static JToken EmptyOf(Type read)
        {
            if (read == null) return null;
            if (read == typeof(string)) return "";
            if (read.IsArray || read == typeof(Array)) return new JArray();
            if (read == typeof(bool)) return false;
            if (read == typeof(DateTime)) return DateTime.Today;
            // Any other primitive or decimal becomes 0, e.g. int or double; any other type becomes
            // an empty object.
            return read.IsPrimitive || read == typeof(decimal) ? (JToken)0 : new JObject();
        }
    }
}
