/*
 * Carries one component's usage value and optional temperature, the reading that SystemMonitorData
 * receives from the usage event.
 */
using Prism.Mvvm;
using System;
using SystemMonitorMgr.Enums;

namespace SystemMonitorMgr.Models
{
    public class UsageData : BindableBase 
    {
        private int? _temp;
        private int _usage;

        public SystemDataType Type { get; private set; }

        public int? Temp
        {
            get => _temp;
            set => SetProperty(ref _temp, value);
        }

        public int Usage
        {
            get => _usage;
            set => SetProperty(ref _usage, value);
        }

        public UsageData(SystemDataType type)
        {
            Type = type;
            // This constructor starts Temp at 0, not null.
            _temp = 0;
            _usage = 0;
        }

        public UsageData(SystemDataType type, int? temp, int usage)
        {
            Type = type;
            // A temperature of -1 means no reading and is stored as null.
            _temp = (temp == -1) ? null : temp;
            _usage = usage;
        }
    }
}
