/*
 * A plain data holder that pairs a date string with a total usage record and two lists of
 * per-process usage records, one for the most download and one for the most upload. Each property
 * only reads or writes its backing field, with no validation or copying.
 */
using System.Collections.Generic;

namespace BandwidthGuard
{
    public class StatInfo
    {
        string _date;
        public string Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
            }
        }

        NetTraffic.ProcessUsageInfo _total;
        public NetTraffic.ProcessUsageInfo Total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
            }
        }

        /// <summary>
        /// The lists are stored by reference, so the setter keeps the caller's own list instance.
        /// </summary>
        List<NetTraffic.ProcessUsageInfo> _mostDownload;
        public List<NetTraffic.ProcessUsageInfo> MostDownload
        {
            get
            {
                return _mostDownload;
            }
            set
            {
                _mostDownload = value;
            }
        }

        List<NetTraffic.ProcessUsageInfo> _mostUpload;
        public List<NetTraffic.ProcessUsageInfo> MostUpload
        {
            get
            {
                return _mostUpload;
            }
            set
            {
                _mostUpload = value;
            }
        }
    }
}
