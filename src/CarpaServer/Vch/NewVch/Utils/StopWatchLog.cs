/*
 * Times named steps of a bill save, per operator and per request, and writes those timings to the
 * warning log only when the save fails. An instance is cached in the request's items under the
 * operator id, so every GetStopWatch call for one user in one request shares the same laps.
 * Finished laps are held until HasException is first set to true. That dumps both the held laps
 * and the laps still running, clears them, and from then on each lap is written as soon as it
 * stops.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Web;
using Carpa.Logging;

namespace CarpaServer.Vch.NewVch.Utils
{
    /// <summary>
    /// 过账各步骤的计时：每次保存（一个请求）每个操作员一个，StartLap/StopLap 记一段耗时；
    /// 出错（HasException）时把本次保存已记的段写入日志，其后停下的段也写入；出错标记随本次保存结束
    /// </summary>
    public class StopWatchLog
    {
        /// <summary>
        /// Running laps keyed by name; calling StartLap again with the same name restarts that lap.
        /// This dictionary also serves as the lock for all of the instance's state.
        /// </summary>
        private readonly Dictionary<string, Stopwatch> laps = new Dictionary<string, Stopwatch>();
        /// <summary>
        /// Finished laps, kept in the order they stopped. They are written only if the save later
        /// fails.
        /// </summary>
        private readonly List<KeyValuePair<string, long>> stopped = new List<KeyValuePair<string, long>>();
        private readonly string userId;
        private bool hasException;

        private StopWatchLog(string userId)
        {
            this.userId = userId;
        }

        /// <summary>本次保存出错了：设上时写出已记的各段</summary>
        public bool HasException
        {
            get { return hasException; }
            set
            {
                List<KeyValuePair<string, long>> logged = new List<KeyValuePair<string, long>>();
                lock (laps)
                {
                    // Only the first change from false to true dumps the laps. Setting true again
                    // writes nothing. Setting false makes later laps be held again.
                    if (value && !hasException)
                    {
                        logged.AddRange(stopped);
                        foreach (KeyValuePair<string, Stopwatch> lap in laps) logged.Add(new KeyValuePair<string, long>(lap.Key, lap.Value.ElapsedMilliseconds));
                        stopped.Clear();
                        laps.Clear();
                    }
                    hasException = value;
                }
                // Logging happens after the lock is released, working from the list copied while
                // the lock was held.
                foreach (KeyValuePair<string, long> lap in logged) Write(lap.Key, lap.Value);
            }
        }

        /// <summary>该操作员本次保存（本请求）的计时；不在请求中时每次一个新的</summary>
        public static StopWatchLog GetStopWatch(string userId)
        {
            HttpContext context = HttpContext.Current;
            // Outside a web request nothing is cached. Each call returns a separate instance, so a
            // lap started on one instance cannot be stopped on another.
            if (context == null) return new StopWatchLog(userId);
            string key = "StopWatchLog:" + userId;
            StopWatchLog watch = context.Items[key] as StopWatchLog;
            // The first call in a request creates the instance; later calls in the same request
            // return it.
            if (watch == null) context.Items[key] = watch = new StopWatchLog(userId);
            return watch;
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
                // Stopping a name that was never started, or that has already been stopped, does
                // nothing.
                if (!laps.TryGetValue(name, out lap)) return;
                laps.Remove(name);
                lap.Stop();
                // Before a failure, the lap is held, not logged.
                if (!hasException)
                {
                    stopped.Add(new KeyValuePair<string, long>(name, lap.ElapsedMilliseconds));
                    return;
                }
            }
            // This is reached only after the save has already failed, so the lap is logged at
            // once, outside the lock.
            Write(name, lap.ElapsedMilliseconds);
        }

        private void Write(string name, long milliseconds)
        {
            Log.Warn(string.Format("操作员 {0} 过账出错：{1} 用时 {2} ms", userId, name, milliseconds));
        }
    }
}
