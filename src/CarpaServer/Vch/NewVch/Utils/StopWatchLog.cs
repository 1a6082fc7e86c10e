using System;
using System.Collections.Generic;
using System.Diagnostics;
using Carpa.Logging;

namespace CarpaServer.Vch.NewVch.Utils
{
    /// <summary>
    /// 过账各步骤的计时：每个操作员一个，StartLap/StopLap 记一段耗时；出错后（HasException）停下的段写入日志
    /// </summary>
    public class StopWatchLog
    {
        private static readonly Dictionary<string, StopWatchLog> watches = new Dictionary<string, StopWatchLog>();
        private readonly Dictionary<string, Stopwatch> laps = new Dictionary<string, Stopwatch>();
        private readonly string userId;

        private StopWatchLog(string userId)
        {
            this.userId = userId;
        }

        /// <summary>该段之后出错了</summary>
        public bool HasException { get; set; }

        /// <summary>该操作员的计时</summary>
        public static StopWatchLog GetStopWatch(string userId)
        {
            lock (watches)
            {
                StopWatchLog watch;
                if (!watches.TryGetValue(userId ?? string.Empty, out watch))
                    watches[userId ?? string.Empty] = watch = new StopWatchLog(userId);
                return watch;
            }
        }

        public void StartLap(string name)
        {
            lock (laps) laps[name] = Stopwatch.StartNew();
        }

        /// <summary>停下该段（没有开始的段不算）</summary>
        public void StopLap(string name)
        {
            Stopwatch lap;
            lock (laps)
            {
                if (!laps.TryGetValue(name, out lap)) return;
                laps.Remove(name);
            }
            lap.Stop();
            if (HasException) Log.Warn(string.Format("操作员 {0} 过账出错：{1} 用时 {2} ms", userId, name, lap.ElapsedMilliseconds));
        }
    }
}
