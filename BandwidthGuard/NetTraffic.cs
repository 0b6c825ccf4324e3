/*
 * Declares entry points into NetTraffic.dll and a struct laid out for the per-process usage
 * records exchanged with it. It also declares an EventArgs type that hands one such record to
 * event handlers. The constants list the values the struct's iType and iProcessType fields take.
 */
using System;
using System.Runtime.InteropServices;

namespace BandwidthGuard
{
    public class NetTraffic
    {
        //进程信息收集，操作dll
        [DllImport("NetTraffic.dll")]
        public static extern bool RequestProcessesInfo();
        [DllImport("NetTraffic.dll")]
        public static extern int AddLog(string str);
        [DllImport("NetTraffic.dll")]
        public static extern bool RemoveOldDataFile(string str);
        [DllImport("NetTraffic.dll")]
        public static extern bool KillUserProcess(int iPID);

        public const int MAX_PATH = 260;
        public const int PROCESSUSAGEINFOTYPE_START = 0;
        public const int PROCESSUSAGEINFOTYPE_END = 1;
        public const int PROCESSUSAGEINFOTYPE_SUMMARY = 2;
        public const int PROCESSUSAGEINFOTYPE_SINGLEITEM = 3;
        public const int ProcessType_System = 0;
        public const int ProcessType_User = 1;

        /// <summary>
        ///  定义结构体
        /// </summary>
        public struct ProcessUsageInfo
        {
            public int iType;
            /// <summary>
            /// ByValTStr with SizeConst makes the name a fixed inline buffer of MAX_PATH + 1 (261)
            /// characters, so field order and sizes here must stay unchanged for marshaling to line
            /// up.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH + 1)]
            public string strProcessName;
            public int iProcessID;      // 进程ID，唯一性
            public int iProcessImageBits;//进程的数据总线位宽  32 or 64
            public int iProcessType;// 进程类型，1 user process  0 system process 
            public ulong iRecvLen64;//从诞生到当前，累计下载数据总量，Byte为单位
            public ulong iSendLen64;// 从诞生到当前，累计上发数据总量，为单位
            public ulong iLastRecvLen64;// 上一秒，下载速度的流量值
            public ulong iLastSendLen64;// 上一秒，上发速度的流量值
            public double fRecvSpeed;       // KB/sec
            public double fSendSpeed;       // KB/sec
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
            public string strMessage;       // 根据iType来定，有时可能出现亦无实义
            public string Key {
                get{
                    // Joins ID and name, e.g. ID 1234 and name a.exe give "1234|a.exe", so a
                    // reused ID under another name yields a different key.
                    return iProcessID.ToString() + "|" + strProcessName;
                }
            }
        }
    }

    //事件参数
    public class TrafficDataEventArgs : EventArgs
    {
        private NetTraffic.ProcessUsageInfo _data;
        /// <summary>
        /// Because the record is a struct, the getter returns a copy; editing its fields leaves the
        /// stored value unchanged unless it is assigned back.
        /// </summary>
        public NetTraffic.ProcessUsageInfo Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public TrafficDataEventArgs(NetTraffic.ProcessUsageInfo data)
        {
            _data = data;
        }
    }
}
