/*
 * Supplies one shared, mutable default fan list with a CPU fan and a GPU fan entry, each built
 * with 0.
 */
using SystemMonitorMgr.Models;
using System.Collections.Generic;
using MelbeLio.SystemMonitorService;

namespace SystemMonitorMgr.Constants
{
    public static class DefaultData
    {
        public static readonly List<FanData> FANS = new List<FanData>
        { 
            new FanData(FanType.CpuFan, 0),
            new FanData(FanType.GpuFan, 0)
        };
    }
}
