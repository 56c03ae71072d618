/*
 * Holds one fan's type and speed as a bindable model; Rpm raises change notification through
 * SetProperty, while Type is fixed once constructed.
 */
using MelbeLio.SystemMonitorService;
using Prism.Mvvm;
using SystemMonitorMgr.Interfaces;

namespace SystemMonitorMgr.Models
{
    public class FanData : BindableBase
    {
        public FanType Type { get; private set; }
        private int _rpm;
        public int Rpm
        {
            get { return _rpm; }
            set {SetProperty(ref _rpm, value); }
        }

        public FanData(FanType type, int rpm=0)
        {
            Type = type;
            Rpm = rpm;
        }
    }
}
