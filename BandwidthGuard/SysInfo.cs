/*
 * Keeps the date of the most recent CSV generation; DateTime.MinValue marks that none has been
 * recorded yet.
 */
using System;

namespace BandwidthGuard
{
    public class SysInfo
    {
        #region 变量
        DateTime _lastCsvDate = DateTime.MinValue;
        #endregion

        #region 属性
        /// <summary>
        /// 最近的生成csv的日期
        /// </summary>
        public DateTime LastCsvDate
        {
            get { return _lastCsvDate; }
            set { _lastCsvDate = value; }
        }
        #endregion
    }
}
