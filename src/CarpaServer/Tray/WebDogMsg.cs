/*
 * Lists status codes for the network encryption lock, split into local and web results; every
 * value is explicit, so stored or compared numbers must not be renumbered.
 */
namespace CarpaServer.Tray
{
    /// <summary>
    /// 网络加密锁消息
    /// </summary>
    public enum WebDogMsg
    {
        /// <summary>
        /// The lowest code is 1, so 0 is not a named status.
        /// </summary>
        MSG_NULL = 1,
        LOCAL_READ_FAIL = 2,
        LOCAL_OUTDATE = 4,
        LOCAL_DATA_INVALID = 8,
        LOCAL_READ_OK = 16,
        WEB_TIMEOUT = 32,
        WEB_DATA_INVALID = 64,
        WEB_READ_OK = 128,
        LOCAL_WRITE_FAIL = 256,
        LOCAL_WRITE_OK = 1024,
        WEB_DOG_NOTFOUND = 2048,
        WEB_DOG_DELETED = 4096,
        WEB_UUID_INVALID = 8192,
        WEB_VERSION_INVALID = 16384,
        WEB_REGCODE_INVALID = 32768,
        WEB_REBNAME_INVALID = 65535,
        WEB_REGINFO_INVALID = 131072,
        WEB_CODE_FAIL = 262144,
        LOCAL_CODE_FAIL = 524288,
        WEB_CHECK_INVALID = 1048576,
        WEB_LOCALCHECK_INVALID = 2097152,
        WEB_NOT_REG = 4194304,
        WEB_NOT_CHECK = 8388608,
        WEB_NEED_REGCODE = 16777216,
        LOCAL_NOT_BIND = 33554432
    }
}
