using System;

namespace BandwidthGuard
{
    /// <summary>
    /// Unit of a traffic amount in the settings; the value is the list index in FormSettings.
    /// </summary>
    public enum FlowUnit
    {
        MB,
        GB
    }

    /// <summary>
    /// ProcessUsageInfo.iProcessType
    /// </summary>
    public enum ProcessUsageInfoProcessType
    {
        SystemMode = 0,
        UserMode = 1
    }

    /// <summary>
    /// Type of a row in the ProcessUsageInfo table (Pui.Type): 0 the day's system total, 1 a
    /// process's day total.
    /// </summary>
    public enum ItemType
    {
        Total = 0,
        All = 1
    }

    /// <summary>
    /// Raised by FormHide for each record of a collector round.
    /// </summary>
    public delegate void TrafficDataHandler(object sender, TrafficDataEventArgs e);
}
