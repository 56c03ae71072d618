/*
 * Samples total CPU load from the Windows processor performance counter and keeps a list of CPU
 * indicator settings, one per LED type. The constructor starts one sample on the thread pool at
 * once, plus a Windows Forms timer that starts another sample every MONITOR_TIMER milliseconds.
 * Each sample stores CpuUsage and then runs the colour step over the stored settings; adding a
 * setting runs that step at once. As a WCF service with a single instance context, one object
 * serves every client call, so all callers share the setting list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using Infrastructure.Models;
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Models.Indicators;
using Prism.Events;
using Prism.Logging;

namespace NucLedMgr.WMI.CpuUsage
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    class CpuService : ICpuService
    {
        private readonly IEventAggregator _events;
        private readonly ILoggerFacade _logger;
        private System.Windows.Forms.Timer _monitorTimer;
        private List<CpuIndicator> CpuLeds { get; }
        public float CpuUsage { get; private set; }

        public CpuService(IEventAggregator events, ILoggerFacade logger)
        {
            _events = events;
            _logger = logger;
            CpuLeds = new List<CpuIndicator>();
            Task.Run(async () =>
            {
                await CalculateCurrentUsage().ConfigureAwait(false);
            });
            SetTimer();
        }

        /// <summary>
        /// Initialize MonitorTimer
        /// </summary>
        private void SetTimer()
        {
            _monitorTimer = new System.Windows.Forms.Timer()
            {
                Interval = CpuServiceConstants.MONITOR_TIMER
            };
            _monitorTimer.Tick += MonitorTimer_Tick;
            _monitorTimer.Start();
        }

        private void MonitorTimer_Tick(object sender, EventArgs e)
        {
            Task.Run(async () => await CalculateCurrentUsage());
        }

        /// <summary>
        /// Add A CpuIndicator To The List[LedType]
        /// </summary>
        public void AddSetting(CpuIndicator setting)
        {
            // Removing any earlier entry for the same LedType keeps at most one setting per type.
            // SingleOrDefault relies on this, since it throws when more than one entry matches.
            var prevSetting = CpuLeds.SingleOrDefault(x => x.LedType == setting.LedType);
            if(prevSetting != null) CpuLeds.Remove(prevSetting);
            CpuLeds.Add(setting);
            updateColors();
        }

        public void RemoveSetting(CpuIndicator setting)
        {
            // Removal matches by LedType, not by the object passed in, and nothing is recalculated
            // afterwards.
            var prevSetting = CpuLeds.SingleOrDefault(x => x.LedType == setting.LedType);
            if (prevSetting != null) CpuLeds.Remove(prevSetting);
        }

        private async Task CalculateCurrentUsage()
        {
            using (var cpuCounter = new PerformanceCounter())
            {
                cpuCounter.CategoryName = CpuServiceConstants.CATEGORY_NAME;
                cpuCounter.CounterName = CpuServiceConstants.COUNTER_NAME;
                cpuCounter.InstanceName = CpuServiceConstants.INSTANCE_NAME;
                try
                {
                    // A rate counter's first NextValue gives no usable reading, so the counter is
                    // primed here and read again after UPDATE_TIMER milliseconds.
                    cpuCounter.NextValue();
                    Thread.Sleep(CpuServiceConstants.UPDATE_TIMER);
                    CpuUsage = cpuCounter.NextValue();
                }
                catch (Exception ex)
                {
                    // On failure CpuUsage keeps its previous value, and the colour step still
                    // runs.
                    _logger.Log(SeltezaDebugLogger.ExceptionMessageFormatter(ex), Category.Exception, Priority.High);
                }
                if (CpuLeds.Count > 0)
                    updateColors();
                await Task.Delay(TimeSpan.FromMilliseconds(CpuServiceConstants.UPDATE_TIMER));
            }
        }

        /// <summary>
        /// Update [CpuLeds] Colors Given The Current CpuUsage
        /// </summary>
        private void updateColors()
        {
            foreach (var led in CpuLeds)
            {
                // Get a base color to current LedSetting color (black)
                Color c1, c2;
                // A null GreenToRed falls to the same black-to-custom pair as false; only true
                // picks green to red.
                if (led.GreenToRed is bool)
                {
                    if (led.GreenToRed.Value) // G -> R
                    {
                        c1 = CpuServiceConstants.GREEN;
                        c2 = CpuServiceConstants.RED;
                    }
                    else
                    {
                        c1 = CpuServiceConstants.BLACK; // BK -> Custom
                        c2 = led.CustomColor;
                    }
                }
                else
                {
                    c1 = CpuServiceConstants.BLACK; // BK -> Custom
                    c2 = led.CustomColor;
                }

                // Interpolation body
                double step;
                // Usage is sorted into five steps: below 30 gives 0, 30 to 50 gives 0.25, 50 to 70
                // gives 0.5, 70 to 90 gives 0.75, and 90 or more gives 1. For example, 65% gives
                // 0.5.
                if (CpuUsage < 30f)
                    step = 0.0f;
                else if (CpuUsage >= 30f && CpuUsage < 50) step = 0.25f;
                else if (CpuUsage >= 50f && CpuUsage < 70) step = 0.50f;
                else if (CpuUsage >= 70f && CpuUsage < 90) step = 0.75f;
                else step = 1.0f;

                Interpolate(c1.R, c2.R, step);
                Interpolate(c1.B, c2.B, step);
                Interpolate(c1.G, c2.G, step);
            }
        }

        /// <summary>
        /// Linear blend truncated to a byte. For green to red at step 0.5, R = 255*0.5 = 127 and G
        /// = (0-128)*0.5+128 = 64.
        /// </summary>
        private byte Interpolate(byte start, byte end, Double step)
        {
            return (byte)((end - start) * step + start);
        }
    }
}
