using System.Net.Sockets;
using System.Xml.XPath;
using System.Security.Cryptography;
using Jayrock.Json;
using Carpa.Web.Ajax;

namespace CarpaServer.IMServer
{
    /// <summary>
    /// MessageType枚举与MessageTypeNoSocket枚举相似,处理Topc中无socket消息类型
    /// </summary>
    public enum MessageTypeNoSocket
    {
        /// <summary>
        /// 聊天消息
        /// </summary>
        ChatMessage,
        /// <summary>
        /// 单据消息,点击消息后进入制定单据
        /// </summary>
        BillMessage,
        /// <summary>
        /// 日程消息,点击消息后显示日程处理界面
        /// </summary>
        ScheduleMessage,
        /// <summary>
        /// OA公告消息
        /// </summary>
        OAMessage,
        /// <summary>
        /// 审核信息
        /// </summary>
        AuditingMessage
    }

    /// <summary>
    /// Online, Busy and Leave get 0, 1 and 2 by position. Append new states so existing numbers
    /// stay the same.
    /// </summary>
    public enum UserStatus
    { 
        Online,//在线
        Busy,//忙碌
        Leave//离开
    }
}
