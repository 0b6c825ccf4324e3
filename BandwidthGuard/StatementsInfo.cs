/*
 * Groups one weekly report: the Begin to End range, a combined Total record, and three Pui lists
 * for every communicating process and for processes ranked by download and by upload.
 */
using System;
using System.Collections.Generic;

namespace BandwidthGuard
{
    /// <summary>
    /// 每周报表信息
    /// </summary>
    public class StatementsInfo
    {
        #region 变量
        private DateTime _begin;
        private DateTime _end;
        private Pui _total;
        /// <summary>
        /// None of the lists, nor Total, are created here, so each stays null until assigned and
        /// readers must check before iterating.
        /// </summary>
        private List<Pui> _details;
        private List<Pui> _mostDownload;
        private List<Pui> _mostUpload;
        #endregion

        #region 属性

        /// <summary>
        /// 开始
        /// </summary>
        public DateTime Begin
        {
            get { return _begin; }
            set { _begin = value; }
        }

        /// <summary>
        /// 截止
        /// </summary>
        public DateTime End
        {
            get { return _end; }
            set { _end = value; }
        }

        /// <summary>
        /// 累加
        /// </summary>
        public Pui Total
        {
            get { return _total; }
            set { _total = value; }
        }

        /// <summary>
        /// 有任何通讯的进程
        /// </summary>
        public List<Pui> Details
        {
            get { return _details; }
            set { _details = value; }
        }

        /// <summary>
        /// 以下载降序的进程信息
        /// </summary>
        public List<Pui> MostDownload
        {
            // No sorting happens in this class; the descending order depends entirely on whoever
            // fills the list.
            get { return _mostDownload; }
            set { _mostDownload = value; }
        }

        /// <summary>
        /// 以上传降序的进程信息
        /// </summary>
        public List<Pui> MostUpload
        {
            get { return _mostUpload; }
            set { _mostUpload = value; }
        }
        #endregion
    }
}
