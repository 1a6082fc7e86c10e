// 替身：Carpa 框架的 JSON 序列化器 JavaScriptSerializer（Carpa.Web.Ajax），交给 Newtonsoft.Json 做；
// JSON 对象读成 HashObject，数组读成 object[]，以便产品代码照常以 IHashObject 取值。
using System;
using System.Linq;
using Carpa.Web.Script;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Carpa.Web.Ajax
{
    public class JavaScriptSerializer
    {
        public enum SerializationFormat
        {
            JSON
        }

        public static JavaScriptSerializer CreateInstance()
        {
            return new JavaScriptSerializer();
        }

        public string Serialize(object value, SerializationFormat format)
        {
            return JsonConvert.SerializeObject(value);
        }

        public T Deserialize<T>(string json)
        {
            JToken token = JToken.Parse(json);
            return typeof(T).IsAssignableFrom(typeof(HashObject)) ? (T)ToValue(token) : token.ToObject<T>();
        }

        /// <summary>JSON 对象为 HashObject，数组为 object[]，整数在 int 范围内时为 int</summary>
        public static object ToValue(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    HashObject hash = new HashObject();
                    foreach (JProperty property in ((JObject)token).Properties())
                        hash[property.Name] = ToValue(property.Value);
                    return hash;
                case JTokenType.Array:
                    return token.Select(ToValue).ToArray();
                case JTokenType.Null:
                    return null;
                case JTokenType.Integer:
                    long number = (long)token;
                    return number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
