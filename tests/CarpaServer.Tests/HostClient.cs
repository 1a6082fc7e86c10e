// Starts the host in this process on a free port of 127.0.0.1 and calls its routes as a browser would,
// keeping the session cookie.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace CarpaServer.Tests
{
    /// <summary>
    /// Each instance starts its own host and keeps its own cookies, so two instances are two
    /// separate browser sessions on two separate hosts.
    /// </summary>
    public class HostClient : IDisposable
    {
        private readonly CarpaHost.Host host;
        private readonly HttpClient client;

        public HostClient()
        {
            // Binding port 0 makes the system choose a free loopback port. The probe is stopped so
            // that the host can bind that same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            host = new CarpaHost.Host(port);
            host.Start();
            // The cookie container keeps the session cookie that the login route sets, so later
            // calls run as the signed-in user.
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
            {
                BaseAddress = new Uri("http://127.0.0.1:" + port + "/"),
                Timeout = TimeSpan.FromSeconds(60),
            };
        }

        public void Login(string user)
        {
            // The user is appended unescaped, so callers can add more query fields, as in
            // "00005&UserName=张三".
            Read(client.GetAsync("login?user=" + user).Result, out _);
        }

        /// <summary>POSTs the body; answers the status code and the JSON answer</summary>
        public HttpStatusCode Post(string path, object body, out JToken answer)
        {
            // A string body is sent as it is. Anything else is serialized to JSON first.
            string json = body is string ? (string)body : JToken.FromObject(body).ToString();
            return Read(client.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result, out answer);
        }

        /// <summary>POSTs the body and answers the JSON answer, which must come with a 200</summary>
        public JToken Call(string path, object body)
        {
            JToken answer;
            HttpStatusCode status = Post(path, body, out answer);
            // The answer is put in the message so that a failing test shows what the route said.
            if (status != HttpStatusCode.OK) throw new Exception(path + " answered " + (int)status + ": " + answer);
            return answer;
        }

        /// <summary>GETs what a content handler writes</summary>
        public HttpResponseMessage Get(string path)
        {
            return client.GetAsync(path).Result;
        }

        /// <summary>Listens at the prefix and answers its first request with the answer; the task gives that request's body</summary>
        public static Task<string> AnswerOnce(HttpListener listener, string prefix, string answer)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            return Task.Run(() =>
            {
                // This blocks until the first request arrives, and only that one request is
                // answered. The caller owns the listener and stops it.
                HttpListenerContext context = listener.GetContext();
                string body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
                byte[] bytes = Encoding.UTF8.GetBytes(answer);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
                return body;
            });
        }

        private static HttpStatusCode Read(HttpResponseMessage response, out JToken answer)
        {
            // Every answer must be JSON, error answers included. A body that is not JSON makes
            // JToken.Parse throw here.
            answer = JToken.Parse(response.Content.ReadAsStringAsync().Result);
            return response.StatusCode;
        }

        public void Dispose()
        {
            client.Dispose();
            host.Dispose();
        }
    }
}
