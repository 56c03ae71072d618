/*
 * Contract for a monitor object that exposes a ClientState, a bindable SystemMonitorData
 * collection, fan readings, and CPU and GPU names, all settable.
 */
using Infrastructure.Models;
using Prism.Events;
using SystemMonitorMgr.Models;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SystemMonitorMgr.Interfaces
{
    public interface ISystemMonitor
    {
        ClientState Subscribed { get; set; }
        ObservableCollection<SystemMonitorData> Data { get; set; }
        List<FanData> FanData { get; set; }
        string CpuName { get; set; }
        string GpuName { get; set; }
    }
}
