/*
 * Holds one traffic statistics record for a date: whether it is a system-wide or per-process
 * total, the process kind and name, and the received, sent and combined byte counts.
 */
using System;

namespace BandwidthGuard
{
    public class Pui
    {
        #region 变量
        private DateTime _date;
        private int _type;
        private int _processType;
        private string _processName;
        private ulong _recvLen64;
        private ulong _sendLen64;
        private ulong _usage64;
        #endregion

        #region 属性
        /// <summary>
        /// 统计日期
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set { _date = value; }
        }
        
        /// <summary>
        /// 类型 0：系统总计 1：进程的总计
        /// </summary>
        public int Type
        {
            // Per the summary, 0 marks the system total and 1 a process total; nothing here
            // enforces that range.
            get { return _type; }
            set { _type = value; }
        }
        
        /// <summary>
        /// 程序类型 1：用户程序 0：系统程序
        /// </summary>
        public int ProcessType
        {
            get { return _processType; }
            set { _processType = value; }
        }
        
        /// <summary>
        /// 程序名
        /// </summary>
        public string ProcessName
        {
            get { return _processName; }
            set { _processName = value; }
        }
        
        /// <summary>
        /// 下载流量
        /// </summary>
        public ulong RecvLen64
        {
            get { return _recvLen64; }
            set { _recvLen64 = value; }
        }
        
        /// <summary>
        /// 上传流量
        /// </summary>
        public ulong SendLen64
        {
            get { return _sendLen64; }
            set { _sendLen64 = value; }
        }

        /// <summary>
        /// 总量=下载流量+上传流量
        /// </summary>
        public ulong Usage64
        {
            // Stored independently of RecvLen64 and SendLen64, so the caller must set it, e.g. 300
            // received plus 200 sent gives 500; it is not refreshed when either part changes.
            get { return _usage64; }
            set { _usage64 = value; }
        }
        #endregion
    }
}
