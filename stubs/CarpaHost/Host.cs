// 启动程序：代替 Carpa 框架的宿主部分。监听 127.0.0.1，按 cookie 保持会话，每个请求建一个带会话的 HttpContext，
// 按类型全名在 CarpaServer 程序集中找到页面服务或分页数据源，照框架的方式建它、调用它，以 JSON 回答。
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using Carpa.Web.Ajax;
using Carpa.Web.Script;
using Carpa.XiWa.Script;
using CarpaServer.ImportService;
using CarpaServer.ImportService.BillModel;
using CarpaServer.ImportService.ImportExec;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CarpaHost
{
    public class Host : IDisposable
    {
        private const string SessionCookie = "CarpaSessionId";
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Sessions stay in this dictionary for the life of the process and are never removed.
        /// ASP.NET's in-process session state, by contrast, drops a session once its timeout (20
        /// minutes here) passes without use.
        /// </summary>
        private readonly Dictionary<string, HttpSessionStateContainer> sessions = new Dictionary<string, HttpSessionStateContainer>();
        private readonly Assembly product = Assembly.Load("CarpaServer");
        private readonly string prefix;

        public Host(int port)
        {
            // Mono 的 System.Web 一建 HttpContext 就把配置换成 Web 应用的配置，而这里没有 Web 应用：
            // 让它先换，再换回本程序的配置，使 ConfigurationManager 在请求中照常读本程序的 .config
            PropertyInfo system = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic);
            MethodInfo change = typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.Static | BindingFlags.NonPublic);
            if (system != null && change != null)
            {
                object configuration = system.GetValue(null);
                new HttpContext(new HttpRequest(string.Empty, "http://127.0.0.1/", string.Empty), new HttpResponse(TextWriter.Null));
                change.Invoke(null, new[] { configuration });
            }
            prefix = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(prefix);
        }

        public static void Main(string[] args)
        {
            using (Host host = new Host(int.Parse(ConfigurationManager.AppSettings["Port"])))
            {
                host.Start();
                // 产品在站点启动时启动的任务：会员生日短信的定时发送
                CarpaServer.VIPBirthDayAutoSendInfoTask.Start();
                Console.WriteLine("CarpaHost listening on " + host.prefix);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Start()
        {
            RegisterBaseInfoConfigs();
            RegisterNumberTypeConfigStore();
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    ThreadPool.QueueUserWorkItem(_ => Serve(context));
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Serve(HttpListenerContext listenerContext)
        {
            int status = 200;
            object answer;
            string[] parts = listenerContext.Request.Url.AbsolutePath.Trim('/').Split('/');
            ContentRequest content = parts.Length == 2 && parts[1] == "content" && listenerContext.Request.HttpMethod == "GET"
                ? new ContentRequest(listenerContext.Request.Url) : null;
            HttpContext.Current = content == null ? CreateHttpContext(listenerContext) : AttachSession(new HttpContext(content), listenerContext);
            try
            {
                if (content == null)
                    answer = Route(listenerContext.Request);
                else
                {
                    ServeContent(parts[0]);
                    content.CopyTo(listenerContext.Response);
                    return;
                }
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.Error.WriteLine(listenerContext.Request.Url.AbsolutePath + ": " + e);
                status = e is HostException ? ((HostException)e).Status : 500;
                answer = new { error = e.Message, type = e.GetType().FullName };
            }
            finally
            {
                HttpContext.Current = null;
            }
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
            listenerContext.Response.StatusCode = status;
            listenerContext.Response.ContentType = "application/json; charset=utf-8";
            listenerContext.Response.OutputStream.Write(body, 0, body.Length);
            listenerContext.Response.Close();
        }

        /// <summary>建请求的 HttpContext，并挂上该 cookie 的会话（没有则新建，并以 cookie 交给客户端）</summary>
        private HttpContext CreateHttpContext(HttpListenerContext listenerContext)
        {
            Uri url = listenerContext.Request.Url;
            // The request is built from the URL alone, so product code sees none of the client's
            // headers, cookies, form fields or body, unlike a real ASP.NET request. Output written
            // to this response goes into a StringWriter and never reaches the client, which
            // receives only the JSON answer.
            HttpContext context = new HttpContext(new HttpRequest(string.Empty, url.GetLeftPart(UriPartial.Path), url.Query.TrimStart('?')),
                new HttpResponse(new StringWriter()));
            return AttachSession(context, listenerContext);
        }

        private HttpContext AttachSession(HttpContext context, HttpListenerContext listenerContext)
        {
            Cookie cookie = listenerContext.Request.Cookies[SessionCookie];
            HttpSessionStateContainer session;
            lock (sessions)
            {
                if (cookie == null || !sessions.TryGetValue(cookie.Value, out session))
                {
                    string id = Guid.NewGuid().ToString("N");
                    session = new HttpSessionStateContainer(id, new SessionStateItemCollection(), new HttpStaticObjectsCollection(),
                        20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);
                    sessions[id] = session;
                    listenerContext.Response.SetCookie(new Cookie(SessionCookie, id, "/"));
                }
            }
            SessionStateUtility.AddHttpSessionStateToContext(context, session);
            return context;
        }

        /// <summary>内容处理器（BinaryContent、FileContent）：建它、调 Initialize，它写的响应原样交给客户端</summary>
        private void ServeContent(string typeName)
        {
            Type type = product.GetType(typeName);
            if (type == null || type.IsAbstract || !typeof(BinaryContent).IsAssignableFrom(type))
                throw new HostException(404, "找不到内容处理器：" + typeName);
            ((BinaryContent)Activator.CreateInstance(type)).Initialize();
            HttpContext.Current.Response.Flush();
        }

        private object Route(HttpListenerRequest request)
        {
            string[] parts = request.Url.AbsolutePath.Trim('/').Split('/');
            if (request.HttpMethod == "GET" && parts.Length == 1 && parts[0] == "login")
                return Login(request.QueryString);
            if (parts.Length == 1 && parts[0] == "numbertype")
                return NumberType(request);
            if (request.HttpMethod != "POST" || parts.Length != 2)
                throw new HostException(404, "没有这个路由：" + request.HttpMethod + " " + request.Url.AbsolutePath);
            Type type = product.GetType(parts[0]);
            if (type == null || (type.IsAbstract && !(type.IsSealed && parts[1] == "import")))
                throw new HostException(404, "找不到类型：" + parts[0]);
            JObject body = ReadBody(request);
            if (typeof(PageService).IsAssignableFrom(type))
                return CallPageService(type, parts[1], body, request.QueryString);
            if (typeof(DbPagerDataSource).IsAssignableFrom(type) && parts[1] == "pager")
                return LoadPager(type, body, request.QueryString);
            if (typeof(ChartDataSource).IsAssignableFrom(type) && parts[1] == "chart")
                return LoadChart(type, body);
            if (typeof(XWBaseInfoConfig).IsAssignableFrom(type) && parts[1] == "baseinfo")
                return LoadBaseInfo(type, body);
            if (parts[1] == "import")
                return Import(type, body);
            throw new HostException(404, "类型 " + type.FullName + " 没有路由 " + parts[1]);
        }

        /// <summary>
        /// 代替产品的登录：把 UserInfo 读取的值写入会话——操作员、配置中的连接串，以及查询串中的其他项（如 StypeID、PublicManPty）
        /// </summary>
        private object Login(System.Collections.Specialized.NameValueCollection query)
        {
            string user = query["user"];
            if (string.IsNullOrEmpty(user)) throw new HostException(400, "缺少 user");
            HttpSessionState session = HttpContext.Current.Session;
            session.Clear();
            foreach (string key in query.AllKeys)
                if (key != null && key != "user") session[key] = query[key];
            session["UserID"] = user;
            session["LoginTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // 框架登录时建的用户缓存
            XWProfileCache profile = XWProfileCache.Current;
            string connectionString = ConfigurationManager.AppSettings["ConnectionString"];
            session["ConnectionString"] = connectionString;
            session["DataOperateServerConnectionString"] = ConfigurationManager.AppSettings["DataOperateServerConnectionString"] ?? connectionString;
            return new { user };
        }

        /// <summary>
        /// 页面服务：建服务、设页面参数、调 Initialize，答其 Context，或再调其 WebMethod；
        /// 查询页面服务（XWDbQueryPageService）的 pager 读其表格数据源的一页（query 为请求的查询串）
        /// </summary>
        private object CallPageService(Type type, string methodName, JObject body, System.Collections.Specialized.NameValueCollection query)
        {
            MethodInfo method = null;
            if (methodName != "pager" || !typeof(XWDbQueryPageService).IsAssignableFrom(type)) query = null;
            if (methodName != "Initialize" && query == null)
            {
                method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                    .FirstOrDefault(m => m.Name == methodName && m.IsDefined(typeof(WebMethodAttribute), true));
                if (method == null) throw new HostException(404, type.FullName + " 没有 WebMethod " + methodName);
            }
            WebMethodAttribute webMethod = method == null ? null : (WebMethodAttribute)method.GetCustomAttributes(typeof(WebMethodAttribute), true).First();
            if ((type.IsDefined(typeof(NeedLoginAttribute), true) || (method != null && method.IsDefined(typeof(NeedLoginAttribute), true)))
                && (webMethod == null || webMethod.NeedLogin) && HttpContext.Current.Session["UserID"] == null)
                throw new HostException(401, "请先登录");
            PageService service = (PageService)Activator.CreateInstance(type);
            service.PageParams = ToHash(body["pageParams"] as JObject);
            service.Initialize();
            if (query != null)
                return ((XWDbQueryPageService)service).CreatePagerDataSource(HttpContext.Current.Session["ConnectionString"] as string)
                    .LoadPage(int.Parse(query["pageIndex"] ?? "0"), int.Parse(query["pageSize"] ?? "20"), ((XWDbQueryPageService)service).PagerDataProcessor);
            if (method == null) return service.Context;
            JArray args = body["args"] as JArray ?? new JArray();
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                values[i] = i < args.Count ? ToValue(args[i], parameters[i].ParameterType)
                    : parameters[i].HasDefaultValue ? parameters[i].DefaultValue : null;
            return method.Invoke(service, values);
        }

        /// <summary>
        /// 照框架的方式建分页数据源：构造函数收查询参数的，交给它查询参数；否则按构造函数的参数名从查询参数取值。读一页及合计
        /// </summary>
        private object LoadPager(Type type, JObject body, System.Collections.Specialized.NameValueCollection query)
        {
            IHashObject queryParams = ToHash(body);
            XWDbPagerDataProcessor processor = null;
            string processorName = queryParams.GetValue<string>("dataProcessor");
            if (!string.IsNullOrEmpty(processorName))
            {
                queryParams.Remove("dataProcessor");
                Type processorType = product.GetType(processorName);
                if (processorType == null || !typeof(XWDbPagerDataProcessor).IsAssignableFrom(processorType))
                    throw new HostException(404, "找不到数据处理器：" + processorName);
                processor = (XWDbPagerDataProcessor)Activator.CreateInstance(processorType);
            }
            JArray orders = body["dataOrders"] as JArray;
            queryParams.Remove("dataOrders");
            ConstructorInfo constructor = type.GetConstructor(new[] { typeof(IHashObject) });
            DbPagerDataSource source = (DbPagerDataSource)(constructor != null ? constructor.Invoke(new object[] { queryParams })
                : CreateFromParams(type, queryParams));
            if (orders != null) source.SetOrders(orders.ToObject<DataOrder[]>());
            return source.LoadPage(int.Parse(query["pageIndex"] ?? "0"), int.Parse(query["pageSize"] ?? "20"), processor);
        }

        /// <summary>
        /// 框架从其配置读出各基本信息配置的名字并登记（配置不在文件中）：这里登记产品中的每个配置，名字为类名去掉
        /// BaseInfoConfig/CacheData 后的小写（如 PtypeBaseInfoConfig 为 ptype）
        /// </summary>
        private void RegisterBaseInfoConfigs()
        {
            foreach (Type type in product.GetTypes().Where(t => !t.IsAbstract && typeof(XWBaseInfoConfig).IsAssignableFrom(t)))
                XWSettings.RegisterBaseInfo(BaseInfoName(type), type);
        }

        private static string BaseInfoName(Type type)
        {
            return type.Name.Replace("BaseInfoConfig", string.Empty).Replace("CacheData", string.Empty).ToLower();
        }

        /// <summary>框架从其配置读出数值格式的提供者（配置不在文件中）：这里登记产品中实现 IXWNumberTypeConfigStoreProvider 的类</summary>
        private void RegisterNumberTypeConfigStore()
        {
            Type type = product.GetTypes().FirstOrDefault(t => !t.IsAbstract && typeof(IXWNumberTypeConfigStoreProvider).IsAssignableFrom(t));
            if (type != null) XWSettings.NumberTypeConfigStoreProvider = (IXWNumberTypeConfigStoreProvider)Activator.CreateInstance(type);
        }

        /// <summary>数值格式：GET /numbertype?name=类型 读出其位数与格式，POST 以 body（Digits、NumberFormat）保存，都经框架登记的提供者</summary>
        private object NumberType(HttpListenerRequest request)
        {
            string name = request.QueryString["name"];
            if (request.HttpMethod == "POST")
            {
                XWSettings.SaveNumberTypeInfo(name, ReadBody(request).ToObject<XWNumberTypeStoreInfo>());
                return new { name };
            }
            return XWSettings.GetNumberTypeInfo(name);
        }

        /// <summary>
        /// 导入：产品的导入页把一张表格交给导入的执行者——实现 IImportExec 的类调 ImportData（body 的 procName、operData），
        /// 按单据导入的静态类调 BillSave（body 的 billtype）；表格的行为 body 的 rows，账套为会话的，答各行的结果
        /// </summary>
        private object Import(Type type, JObject body)
        {
            HashObjectList rows = new HashObjectList();
            foreach (JObject row in body["rows"] as JArray ?? new JArray()) rows.Add(ToHash(row));
            ConnectData connectData = new ConnectData { ConnectionString = HttpContext.Current.Session["ConnectionString"] as string };
            ConfigInfo configInfo = new ConfigInfo { billtype = body.Value<string>("billtype") ?? string.Empty, UserID = HttpContext.Current.Session["UserID"] as string, isuseacsystem = CarpaServer.SysData.isuseacsystem };
            List<ResultData> results = new List<ResultData>();
            if (typeof(IImportExec).IsAssignableFrom(type))
                ((IImportExec)Activator.CreateInstance(type)).ImportData(body.Value<string>("procName"), connectData, ToHash(body["operData"] as JObject), rows, ref results, configInfo);
            else
            {
                MethodInfo billSave = type.GetMethod("BillSave", BindingFlags.Public | BindingFlags.Static);
                if (billSave == null) throw new HostException(404, "类型 " + type.FullName + " 不是导入的执行者");
                billSave.Invoke(null, new object[] { rows, connectData, configInfo, results, body.Value<int?>("billtype") ?? 0 });
            }
            return results;
        }

        /// <summary>
        /// 基本信息配置：建配置，答其键、显示列（去掉产品的列权限不许当前操作员看的列）与版本号不小于 body 中 version 的行
        /// </summary>
        private object LoadBaseInfo(Type type, JObject body)
        {
            XWBaseInfoConfig config = (XWBaseInfoConfig)Activator.CreateInstance(type);
            Type permitType = product.GetTypes().FirstOrDefault(t => !t.IsAbstract && typeof(IXWColumnPermitProvider).IsAssignableFrom(t));
            string[] disallowed = permitType == null ? new string[0]
                : ((IXWColumnPermitProvider)Activator.CreateInstance(permitType)).GetDisallowFields(BaseInfoName(type));
            IXWBaseInfoCacheDataProvider provider = config.GetCacheDataProvider();
            return new
            {
                name = BaseInfoName(type),
                config.DisplayName,
                config.KeyField,
                config.DisplayField,
                fields = config.DisplayFields.Where(f => !disallowed.Contains(f.Name, StringComparer.OrdinalIgnoreCase)),
                rows = provider == null ? null : provider.GetDelta(body.Value<int?>("version") ?? 0),
            };
        }

        /// <summary>照框架的方式建图表数据源（查询参数交给构造函数），重取各序列，答其序列与图表参数</summary>
        private object LoadChart(Type type, JObject body)
        {
            IHashObject queryParams = ToHash(body);
            ConstructorInfo constructor = type.GetConstructor(new[] { typeof(IHashObject) });
            ChartDataSource chart = (ChartDataSource)(constructor != null ? constructor.Invoke(new object[] { queryParams }) : CreateFromParams(type, queryParams));
            chart.Refresh();
            ChartParams chartParams = new ChartParams();
            IChartParamsInit init = chart as IChartParamsInit;
            if (init != null) init.SetChartParams(chartParams);
            return new { items = chart.Items, chartParams };
        }

        /// <summary>
        /// 按构造函数的参数名从查询参数取值；查询参数中没有的：收哈希的参数得整个查询参数，连接串参数得会话的连接串，
        /// 参数类得一个按字段名从查询参数填好的对象
        /// </summary>
        private static object CreateFromParams(Type type, IHashObject queryParams)
        {
            ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Count(p => queryParams.ContainsKey(p.Name))).FirstOrDefault();
            if (constructor == null) throw new HostException(404, type.FullName + " 没有公共构造函数");
            return constructor.Invoke(constructor.GetParameters().Select(p => ParameterValue(p, queryParams)).ToArray());
        }

        private static object ParameterValue(ParameterInfo parameter, IHashObject queryParams)
        {
            Type type = parameter.ParameterType;
            if (queryParams.ContainsKey(parameter.Name)) return HashObject.ConvertTo(queryParams[parameter.Name], type);
            if (type.IsAssignableFrom(typeof(HashObject))) return queryParams;
            if (type == typeof(string)) return parameter.Name.IndexOf("conn", StringComparison.OrdinalIgnoreCase) >= 0 ? HttpContext.Current.Session["ConnectionString"] : null;
            if (type.IsValueType) return Activator.CreateInstance(type);
            if (type.GetConstructor(Type.EmptyTypes) == null) return null;
            object value = Activator.CreateInstance(type);
            foreach (FieldInfo field in type.GetFields())
                if (queryParams.ContainsKey(field.Name)) field.SetValue(value, HashObject.ConvertTo(queryParams[field.Name], field.FieldType));
            return value;
        }

        private static JObject ReadBody(HttpListenerRequest request)
        {
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                string text = reader.ReadToEnd();
                return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
            }
        }

        private static HashObject ToHash(JObject json)
        {
            return json == null ? new HashObject() : (HashObject)JavaScriptSerializer.ToValue(json);
        }

        /// <summary>按 WebMethod 参数的类型取值：哈希参数照框架读成 HashObject，列表参数读成其各项（对象为 HashObject）的数组</summary>
        private static object ToValue(JToken token, Type type)
        {
            if (token.Type == JTokenType.Null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(object) || (token is JObject && type.IsAssignableFrom(typeof(HashObject))) || (token is JArray && type.IsAssignableFrom(typeof(object[])))) return JavaScriptSerializer.ToValue(token);
            return token.ToObject(type);
        }
    }

    /// <summary>宿主以指定状态码回答的错误</summary>
    public class HostException : Exception
    {
        public int Status { get; private set; }

        public HostException(int status, string message) : base(message)
        {
            Status = status;
        }
    }

    /// <summary>内容处理器的请求：记下处理器写出的状态、响应头与内容</summary>
    internal class ContentRequest : HttpWorkerRequest
    {
        private readonly Uri url;
        private readonly MemoryStream body = new MemoryStream();
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        private int status = 200;

        public ContentRequest(Uri url)
        {
            this.url = url;
        }

        /// <summary>交给客户端</summary>
        public void CopyTo(HttpListenerResponse response)
        {
            response.StatusCode = status;
            foreach (KeyValuePair<string, string> header in headers)
                if (header.Key == "Content-Type") response.ContentType = header.Value;
                else if ((header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase) && header.Key != "Content-Length") || header.Key == "Location") response.AddHeader(header.Key, header.Value);
            body.Position = 0;
            body.CopyTo(response.OutputStream);
            response.Close();
        }

        public override void EndOfRequest() { }
        /// <summary>
        /// Flushing does nothing here, and all output stays in memory until CopyTo. ASP.NET's
        /// worker requests instead send buffered output to the client on flush.
        /// </summary>
        public override void FlushResponse(bool finalFlush) { }
        public override string GetHttpVerbName() { return "GET"; }
        public override string GetHttpVersion() { return "HTTP/1.0"; }
        public override string GetLocalAddress() { return "127.0.0.1"; }
        public override int GetLocalPort() { return url.Port; }
        public override string GetQueryString() { return url.Query.TrimStart('?'); }
        public override string GetRawUrl() { return url.PathAndQuery; }
        public override string GetRemoteAddress() { return "127.0.0.1"; }
        /// <summary>
        /// The remote port is always 0, whereas a real worker request reports the client's port.
        /// </summary>
        public override int GetRemotePort() { return 0; }
        public override string GetUriPath() { return url.AbsolutePath; }
        public override void SendKnownResponseHeader(int index, string value) { headers[GetKnownResponseHeaderName(index)] = value; }
        public override void SendUnknownResponseHeader(string name, string value) { headers[name] = value; }
        public override void SendStatus(int statusCode, string statusDescription) { status = statusCode; }
        public override void SendResponseFromMemory(byte[] data, int length) { body.Write(data, 0, length); }
        /// <summary>
        /// Content passed through a file handle is ignored here, whereas ASP.NET's worker requests
        /// write that file range to the response.
        /// </summary>
        public override void SendResponseFromFile(IntPtr handle, long offset, long length) { }
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (FileStream file = File.OpenRead(filename))
            {
                file.Position = offset;
                byte[] data = new byte[length < 0 ? file.Length - offset : length];
                body.Write(data, 0, file.Read(data, 0, data.Length));
            }
        }
    }
}
