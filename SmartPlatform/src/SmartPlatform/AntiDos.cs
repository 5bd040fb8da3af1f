/*
 * Rate-limits requests per client IP using process-wide static state guarded by a single lock.
 * Each request raises its IP's counter, and a counter already at the limit moves the IP onto a ban
 * stack. A one-second timer lowers every counter and drops those that reach zero; a two-minute
 * timer releases the oldest ban on each tick. IpAddress and IpBlocked expose the counters and bans
 * as AdvData rows.
 */
using System;
using System.Collections.Generic;
using System.Timers;

namespace SmartPlatform
{
    public static class AntiDos
    {
        private const int BANNED_REQUESTS = 500;        // max amount of request from 1 IP
        private const int REDUCTION_INTERVAL = 1000;    // interval for reducing the request count per IP
        private const int RELEASE_INTERVAL = 120000;    // time out for remove band ip

        /// <summary>
        /// Keys compare case-insensitively, and counts are short values that never exceed
        /// BANNED_REQUESTS.
        /// </summary>
        private static Dictionary<string, short> _IpAdresses = new Dictionary<string, short>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The newest ban sits on top; releases take from the bottom.
        /// </summary>
        private static Stack<string> _Banned = new Stack<string>();
        private static readonly object _Lock = new object();
        /// <summary>
        /// Both timers start running as soon as the type initializes, because GetTimer calls Start.
        /// </summary>
        private static System.Timers.Timer _Timer = CreateTimer();
        private static System.Timers.Timer _BannedTimer = CreateBanningTimer();

        public static AdvData IpAddress(AdvUser User, RunOption RunOption)
        {
            AdvData Data = new AdvData();
            try
            {
                int Index = 0;
                lock (_Lock)
                {
                    foreach (String Key in _IpAdresses.Keys)
                    {
                        if (_IpAdresses.ContainsKey(Key))
                        {
                            AdvDataRow Row = new AdvDataRow();
                            Row.Add("Index", Index);
                            Row.Add("IpAddress", Key);
                            Row.Add("Count", _IpAdresses[Key]);
                            Data.Table.Add(Row);
                        }
                        Index += 1;
                    }
                }
                Data.SqlResult.ResultType = ResultType.Normal;
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Unknown, "", Application.Message(Messages.ErrorConvertData), ex.Message);
                Data.SqlResult = new SqlResult(ResultType.ExceptionError, -1, ex.Message);
            }
            return Data;
        }

        public static AdvData IpBlocked(AdvUser User, RunOption RunOption)
        {
            AdvData Data = new AdvData();
            try
            {
                int Index = 0;
                lock (_Lock)
                {
                    foreach (String Key in _Banned)
                    {
                        if (Key != null)
                        {
                            AdvDataRow Row = new AdvDataRow();
                            Row.Add("Index", Index);
                            Row.Add("IpAddress", Key);
                            Data.Table.Add(Row);
                        }
                        Index += 1;
                    }
                }
                Data.SqlResult.ResultType = ResultType.Normal;
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Unknown, "", Application.Message(Messages.ErrorConvertData), ex.Message);
                Data.SqlResult = new SqlResult(ResultType.ExceptionError, -1, ex.Message);
            }
            return Data;
        }

        public static Boolean CheckValidRequest(AdvUser User, RunOption RunOption)
        {
            string Status = "";
            string IpAddress = User.IpAddress(RunOption);
            try
            {
                lock (_Lock)
                {
                    Boolean Bl;
                    // A banned IP is refused without touching its counter.
                    if (_Banned != null && _Banned.Contains(IpAddress))
                    {
                        Bl = false;
                    }
                    else
                    {
                        Bl = CheckIpAddress(User, RunOption, IpAddress, out Status);
                    }
                    // The reduction timer switches itself off when the table empties, so it is
                    // re-enabled here once there is something to decay.
                    if (_IpAdresses.Count > 0 || _Banned.Count > 0)
                        if (_Timer.Enabled == false)
                            _Timer.Enabled = true;
                    return Bl;
                }
            }
            catch (Exception ex)
            {
                Application.Savelog(User, RunOption, LogType.Error, ResultType.Unknown, "AntiDos", "CheckIpAddress", Status + ":" + ex.Message + ":" + IpAddress);
            }
            // When an exception occurs, the request is allowed.
            return true;
        }

        private static Boolean CheckIpAddress(AdvUser User, RunOption RunOption, string ip, out string Status)  // amount of request from the same ip
        {
            if (_IpAdresses != null)
            {
                Status = "ContainsKey";
                if (!_IpAdresses.ContainsKey(ip))                            // add new ip to list
                {
                    _IpAdresses.Add(ip, 1);
                    return true;
                }
                Status = "Check";
                // The request that finds the counter at 500 is refused and bans the IP. For
                // example, 501 requests inside one second trigger the ban, since only one
                // decrement per second offsets them.
                if (_IpAdresses[ip] == BANNED_REQUESTS)
                {
                    _Banned.Push(ip);                                       // ban ip
                    // The count is dropped so that after release the IP starts again from 1.
                    _IpAdresses.Remove(ip);
                    return false;
                }
                Status = "Add";
                _IpAdresses[ip]++;
                return true;
            }
            Status = "Error";
            return false;
        }

        private static System.Timers.Timer CreateTimer()
        {
            System.Timers.Timer aTimer = GetTimer(REDUCTION_INTERVAL);
            aTimer.Elapsed += new ElapsedEventHandler(TimerElapsed);
            return aTimer;
        }

        private static System.Timers.Timer CreateBanningTimer()
        {
            var tm = GetTimer(RELEASE_INTERVAL);
            tm.Elapsed += (sender, e) =>
            {
                lock (_Lock)
                {
                    if (_Banned.Count > 0)
                    {
                        // With bans pushed in the order A, B, C, the array is [C, B, A]. Pushing
                        // from index Length-2 down to 0 restores B then C and drops A.
                        string[] Items = _Banned.ToArray();             // newest first, oldest last
                        _Banned.Clear();
                        for (int i = Items.Length - 2; i >= 0; i--)     // release the oldest ban
                            _Banned.Push(Items[i]);
                    }
                }
            };
            return tm;
        }

        private static System.Timers.Timer GetTimer(int interval)
        {
            // AutoReset is left at its default of true, so the handler fires every interval.
            System.Timers.Timer Tm = new System.Timers.Timer { Interval = interval };
            Tm.Start();
            return Tm;
        }

        private static void TimerElapsed(object sender, ElapsedEventArgs e)
        {
            lock (_Lock)
            {
                // An empty table stops the timer until CheckValidRequest enables it again.
                if (_IpAdresses.Count > 0)
                {
                    // The keys are copied because changing or removing entries while enumerating
                    // the live dictionary would throw.
                    foreach (String Key in new List<string>(_IpAdresses.Keys))
                    {
                        if (Key != null && _IpAdresses.ContainsKey(Key))
                        {
                            _IpAdresses[Key]--;
                            if (_IpAdresses[Key] == 0)
                                _IpAdresses.Remove(Key);
                        }
                    }
                }
                else
                    _Timer.Enabled = false;
            }
        }
    }
}
