using System;
using System.Drawing;

namespace BandwidthGuard
{
    /// <summary>
    /// What is shown of a process: its file, name, description and icon.
    /// </summary>
    public class ProcessInfoEx
    {
        public int ProcessId { get; set; }
        public string Path { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Icon Icon { get; set; }
    }
}
