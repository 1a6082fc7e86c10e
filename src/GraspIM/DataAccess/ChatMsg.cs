namespace GraspIM
{
    /// <summary>
    /// 消息类型.
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// 即时消息.
        /// </summary>
        ChatMessage,

        /// <summary>
        /// 离线消息.
        /// </summary>
        OffLineChatMessage,

        /// <summary>
        /// 命令消息.
        /// </summary>
        CommandMessage,

        /// <summary>
        /// 通知消息.
        /// </summary>
        NoticeMessage,

        /// <summary>
        /// 数据消息.
        /// </summary>
        DataMessage,

        /// <summary>
        /// 心跳消息.
        /// </summary>
        HeartBeat,

        /// <summary>
        /// 单据信息.
        /// </summary>
        BillMessage,

        /// <summary>
        /// 脱机单据信息.
        /// </summary>
        OffBillMessage,

        /// <summary>
        /// 日程信息.
        /// </summary>
        ScheduleMessage,

        /// <summary>
        /// OA公告消息(类型和聊天近似).
        /// </summary>
        OAMessage
    }

    /// <summary>
    /// 心跳状态.
    /// </summary>
    public enum NoticeMsgType
    {
        /// <summary>
        /// 上线.
        /// </summary>
        OnLine,

        /// <summary>
        /// 下线.
        /// </summary>
        OffLine,

        /// <summary>
        /// 新单据.
        /// </summary>
        NewBill,

        /// <summary>
        /// 忙碌.
        /// </summary>
        Busy,

        /// <summary>
        /// 离开.
        /// </summary>
        Leave,

        /// <summary>
        /// 正常.
        /// </summary>
        Normal
    }

    /// <summary>
    /// 聊天消息类型.
    /// </summary>
    public enum ChatMsgType
    {
        /// <summary>
        /// 即时.
        /// </summary>
        Instant, 

        /// <summary>
        /// 脱机消息.
        /// </summary>
        Off
    }

    /// <summary>
    /// 命令消息类型.
    /// </summary>
    public enum CommandMsgType
    {
        /// <summary>
        /// 获取未读聊天消息.
        /// </summary>
        GetUnReadChatNessage,

        /// <summary>
        /// 无法连接服务器.
        /// </summary>
        CannotConnectServer
    }

    /// <summary>
    /// 数据消息类型.
    /// </summary>
    public enum DataMsgType
    {
        /// <summary>
        /// 在线用户.
        /// </summary>
        OnlineUsers,

        /// <summary>
        /// 全部用户.
        /// </summary>
        AllUsers,

        /// <summary>
        /// 离线用户.
        /// </summary>
        OfflineUsers,

        /// <summary>
        /// 离线聊天消息.
        /// </summary>
        OfflineChatMessage
    }

    /// <summary>
    /// 数据类型.
    /// </summary>
    public enum DataType
    {
        /// <summary>
        /// 聊天消息.
        /// </summary>
        ChatMessage,

        /// <summary>
        /// 命令消息.
        /// </summary>
        CommandMessage,

        /// <summary>
        /// 通知消息.
        /// </summary>
        NoticeMessage
    }
}
