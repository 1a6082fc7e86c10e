// 替身：即时通讯服务器（GraspIM，另一个服务程序）在 Topc 中的无 socket 入口 IMNoSocketServer。
// 这里没有 IM 服务器：无人登录到 IM，故无人在线；发给多人的消息按接收人排队留在本进程。
using System;
using System.Collections;
using System.Collections.Generic;
using Carpa.Web.Script;

namespace CarpaServer.IMServer
{
    public class IMNoSocketServer
    {
        private static readonly Dictionary<string, List<IHashObject>> messages = new Dictionary<string, List<IHashObject>>(StringComparer.OrdinalIgnoreCase);

        private static string UserKey(object connectionString, object userId)
        {
            return Convert.ToString(connectionString) + "|" + Convert.ToString(userId);
        }

        /// <summary>该账套（connectionString）的该职员（UserID）是否在线</summary>
        public bool VaildUser(IHashObject data)
        {
            return false;
        }

        /// <summary>把消息头 head 发给 receiver 中的每个职员（职员 ID，或带 etypeid/userid 的行）</summary>
        public void SendMultMessage(IList receiver, IHashObject head)
        {
            if (receiver == null) return;
            lock (messages)
            {
                foreach (object item in receiver)
                {
                    IHashObject row = item as IHashObject;
                    object userId = row == null ? item : (row["etypeid"] ?? row["userid"] ?? row["typeid"]);
                    string key = UserKey(head["constring"], userId);
                    List<IHashObject> queue;
                    if (!messages.TryGetValue(key, out queue)) messages[key] = queue = new List<IHashObject>();
                    IHashObject message = head.Clone();
                    message["receiverid"] = userId;
                    queue.Add(message);
                }
            }
        }
    }
}
