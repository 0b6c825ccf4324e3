/*
 * Groups a date string with one total ProcessUsageInfo and two lists named MostDownload and
 * MostUpload. Every field starts null and is only stored and returned, with no sorting or checks
 * here.
 */
using System.Collections.Generic;

namespace BandwidthGuard
{
    public class StatInfo
    {
        private string _date;

        public string Date
        {
            get { return _date; }
            set { _date = value; }
        }
        private NetTraffic.ProcessUsageInfo _total;

        public NetTraffic.ProcessUsageInfo Total
        {
            get { return _total; }
            set { _total = value; }
        }
        private List<NetTraffic.ProcessUsageInfo> _mostDownload;

        public List<NetTraffic.ProcessUsageInfo> MostDownload
        {
            get { return _mostDownload; }
            set { _mostDownload = value; }
        }
        private List<NetTraffic.ProcessUsageInfo> _mostUpload;

        public List<NetTraffic.ProcessUsageInfo> MostUpload
        {
            get { return _mostUpload; }
            set { _mostUpload = value; }
        }


    }
}
