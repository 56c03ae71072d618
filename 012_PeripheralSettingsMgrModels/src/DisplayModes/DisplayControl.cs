using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;
using Infrastructure.Interfaces;
using Microsoft.Win32.TaskScheduler;
using Infrastructure;
using System.Management;
using Infrastructure.JsonProcessor;
using PeripheralSettingsMgr.Models.DisplayModes;

namespace PeripheralSettingsMgr.Models.DisplayModes
{
    /// <summary>
    /// Class manages Gamma Ramp settings for the monitor as well 
    /// as contrast, brightness, and color temperature capabilities and
    /// setting of the monitor. 
    /// </summary>
    internal static class DisplayControl
    {
        #region Members

        /// <summary>
        /// These constants are not referenced in the methods of this class.
        /// </summary>
        private const Int32 MC_CAPS_BRIGHTNESS = 0x00000002;
        private const Int32 MC_CAPS_CONTRAST = 0x00000004;
        private const Int32 MONITOR_DEFAULTTONEAREST = 1;
     
        #endregion

        #region Imports and Structs
        
        [DllImport("gdi32.dll")]
        public static extern bool SetDeviceGammaRamp(IntPtr hDC, ref Ramp lpRamp);

        [DllImport("gdi32.dll")]
        public static extern bool GetDeviceGammaRamp(IntPtr hDC, ref Ramp lpRamp);

        // Returns contrast of the monitor
        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool GetMonitorContrast(IntPtr hMonitor, out UInt32 pdwMinimumContrast, out UInt32 pdwCurrentContrast, out UInt32 pdwMaximumContrast);

        // Returns brightness of the monitor (not all monitors support this - built in LCD ones do, external ones need to be supplied
        // with DDCCI capability - most new ones have it, but you also need to make sure it is not disabled in firmware settings).
        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool GetMonitorBrightness(IntPtr hMonitor, out UInt32 pdwMinimumBrightness, out UInt32 pdwCurrentBrightness, out UInt32 pdwMaximumBrightness);

        // Sets brightness of the monitor
        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool SetMonitorBrightness(System.IntPtr hMonitor, uint dwNewBrightness);

        // Sets contrast of the monitor
        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool SetMonitorContrast(System.IntPtr hMonitor, uint dwNewContrast);

        // Gets color temperature
        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool GetMonitorColorTemperature(IntPtr hMonitor, out ColorTemperatureType colorTemperature);

        // Sets color temperature
        [DllImport("dxva2.dll", SetLastError = true)]
        private static extern bool SetMonitorColorTemperature(IntPtr hMonitor, ColorTemperatureType colorTemperature);

        // Get cursor position on the screen
        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool GetCursorPos(out Point lpPoint);

        // Get monitor handle
        [DllImport("user32.dll")]
        static extern IntPtr MonitorFromPoint(Point pt, UInt32 dwFlags);

        // Get monitor capabilities - color temperature
        [DllImport("Dxva2.dll", SetLastError = true)]
        private static extern bool GetMonitorCapabilities(IntPtr hMonitor, out uint pdwMonitorCapabilities, out uint pdwSupportedColorTemperatures);

        // Get monitor handle
        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr dtw, uint dwFlags);

        // Get desktop window handle
        [DllImport("user32.dll")]
        private static extern IntPtr GetDesktopWindow();

        /// <summary>
        /// Struct for brightness settings support
        /// </summary>
        public struct BrightnessCapabilities
        {
            /// <summary>
            /// These flags are filled by GetBrightnessCapabilities, which never sets both to true.
            /// </summary>
            public bool WmiSupported;        // If true, brightness is supported through WMI interface
            public bool DDCCISupported;      // If true, brightness is supported through DDC/CI interface
        }

        /// <summary>
        /// Stores mouse position data
        /// </summary>
        public struct Point
        {
            /// <summary>
            /// The fields must stay in x then y order so the struct matches the native POINT
            /// layout.
            /// </summary>
            private readonly int x;
            private readonly int y;
        }

        /// <summary>
        /// Stores Ramp data that is composed of three arrays of ushort values
        /// for red, green and blue values
        /// </summary>
        public struct Ramp
        {
            /// <summary>
            /// The native ramp is three consecutive 256-entry WORD arrays, so each array must be
            /// exactly this length.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public ushort[] Red;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public ushort[] Green;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public ushort[] Blue;
        }    

        #endregion

        #region Methods
        
        /// <summary>
        /// Getting the contrast capabilities of the monitor
        /// </summary>
        /// <param name="physicalMonitor">Contains the information of the monitor</param>
        /// <returns>True if monitor contains contrast and false otherwise</returns>
        public static bool GetContrastCapabilities(MonitorSetting.PHYSICAL_MONITOR physicalMonitor)
        {
            UInt32 minimumContrast,
                   currentContrast,
                   maximumContrast;

            // Sometimes this returns a false bad value, so just retry
            bool result = GetMonitorContrast(physicalMonitor.hPhysicalMonitor, out minimumContrast, out currentContrast, out maximumContrast);
            // A second attempt is made because the first call can fail on its own. Only the
            // success flag is returned, and the read values are discarded.
            if (result == false)
            {
                result = GetMonitorContrast(physicalMonitor.hPhysicalMonitor, out minimumContrast, out currentContrast, out maximumContrast);
            }

            return result;
        }

        /// <summary>
        /// Get contrast for the current monitor
        /// </summary>
        /// <param name="physicalMonitor">Contains the information of the monitor</param>
        /// <returns>The contrast of the monitor if successful, -1 otherwise</returns>
        public static double GetContrast(MonitorSetting.PHYSICAL_MONITOR physicalMonitor)
        {            
           UInt32 minimumContrast,
                  currentContrast,
                  maximumContrast;

            // Get monitor contrast
            if (!GetMonitorContrast(physicalMonitor.hPhysicalMonitor, out minimumContrast, out currentContrast, out maximumContrast))
            {
                // -1 is the failure marker. Real readings are unsigned, so a valid value can never
                // be negative.
                return -1;
            }

            return (double) currentContrast;
        }

        /// <summary>
        /// Sets monitor contrast
        /// </summary>
        /// <param name="physicalMonitor">Contains the information of the monitor</param>
        /// <param name="contrast">Value to set contrast to.</param>
        /// <returns>True is contrast is set, false otherwise</returns>
        public static bool SetContrast(MonitorSetting.PHYSICAL_MONITOR physicalMonitor, double contrast)
        {            
            // The value is truncated by the cast. A negative or out-of-range double gives an
            // unspecified unsigned value.
            return SetMonitorContrast(physicalMonitor.hPhysicalMonitor, (UInt32)contrast);
        }

        /// <summary>
        /// Gets color temperature support for the monitor
        /// </summary>
        /// <param name="physicalMonitor">Contains the information of the monitor</param>
        /// <returns>True if monitor supports color temperature settings and false otherwise</returns>
        public static bool GetColorTemperatureCapabilities(MonitorSetting.PHYSICAL_MONITOR physicalMonitor)
        {            
            uint capabilities,
                 colorTemperatures;

            // A failed call is retried once. Support needs a successful call that reports at least
            // one color temperature.
            if (!GetMonitorCapabilities(physicalMonitor.hPhysicalMonitor, out capabilities, out colorTemperatures))
            {
                if (!GetMonitorCapabilities(physicalMonitor.hPhysicalMonitor, out capabilities, out colorTemperatures))
                {
                    return false;
                }
                else
                {
                    return colorTemperatures != 0;
                }
            }
            else
            {
                return colorTemperatures != 0;
            }
        }

        /// <summary>
        /// Gets color temperature for the current monitor
        /// </summary>
        /// <param name="physicalMonitor">Contains the information of the monitor</param>
        /// <returns>Value of the current color temperature</returns>
        public static ColorTemperatureType GetColorTemperature(MonitorSetting.PHYSICAL_MONITOR physicalMonitor)
        {
            ColorTemperatureType temperature;            

            // Get monitor color temp
            if (!GetMonitorColorTemperature(physicalMonitor.hPhysicalMonitor, out temperature))
            {
                // A failed read is reported as the unknown temperature instead of throwing.
                return ColorTemperatureType.MC_COLOR_TEMPERATURE_UNKNOWN;
            }

            return temperature;
        }

        /// <summary>
        /// Sets color temperature
        /// </summary>
        /// <param name="physicalMonitor">Contains the information of the monitor</param>
        /// <param name="colorTemperature">Value to set color temperature to.</param>
        /// <returns>True if the color temperature is set, false otherwise</returns>
        public static bool SetColorTemperature(MonitorSetting.PHYSICAL_MONITOR physicalMonitor, ColorTemperatureType colorTemperature)
        {            
            // Set monitor color temp
            if (!SetMonitorColorTemperature(physicalMonitor.hPhysicalMonitor, colorTemperature))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets monitor brightness capabilities
        /// Can be either Windows Management Instrumentation for builtin laptop displays
        /// or DDCCI for external ones
        /// </summary>
        /// <returns>The supported brightness interfaces</returns>
        public static BrightnessCapabilities GetBrightnessCapabilities(MonitorSetting.PHYSICAL_MONITOR physicalMonitor)
        {
            BrightnessCapabilities capabilities = new BrightnessCapabilities();

            // Find out whether DDCCI brightness settings are supported
            capabilities.DDCCISupported = GetBrightnessDDCCICapabilities(physicalMonitor);
                        
            // At most one flag ends up true, and DDC/CI takes precedence when both would succeed.
            if (capabilities.DDCCISupported == false)           // If brightness is not supported through DDCCI check if it is supplied through WMI
            {
                // WMI is only supported for builtin LCDs
                capabilities.WmiSupported = GetBrightnessWmiCapabilities();                
            }
            else
            {
                capabilities.WmiSupported = false;
            }
            
            return capabilities;
        }

        /// <summary>
        /// Gets brightness
        /// </summary>
        /// <param name="physicalMonitor">Contains the information of the monitor</param>
        /// <returns>Value of the current brightness, -1 if brightness is not supported</returns>
        public static double GetBrightness(MonitorSetting.PHYSICAL_MONITOR physicalMonitor)
        {
            double brightness = 0;
            // WMI is checked before DDC/CI here, while GetBrightnessCapabilities checks DDC/CI
            // first. On a system where both succeed, the read and the write can therefore use
            // different interfaces.
            if (GetBrightnessWmiCapabilities())             // WMI Windows brightness capabilities?
            {                
                brightness = GetBrightnessWmi();       // get brightness through Windows Management Instrumentation
            }
            else if (GetBrightnessDDCCICapabilities(physicalMonitor))      // DDCCI brightness capabilities?
            {                
                brightness = GetBrightnessDDCCI(physicalMonitor);      // get brightness through DDCCI
            }
            else
            {
                // -1 means neither interface responded. Callers should treat it as "not supported"
                // rather than as a brightness level.
                return -1;
            }
            return brightness;
        }

        /// <summary>
        /// Sets brightness
        /// </summary>
        /// <param name="physicalMonitor">Contains the information of the monitor</param>
        /// <param name="brightness">Value to set brightness to.</param>
        /// <param name="brightnessSupport">Brightness capabilities</param>
        /// <returns>True if the brightness is set, false otherwise</returns>
        public static bool SetBrightness(MonitorSetting.PHYSICAL_MONITOR physicalMonitor, double brightness, BrightnessCapabilities brightnessSupport)
        {
            bool success = false;
            // The path is chosen only by the flags passed in. If both flags are false, nothing is
            // called and false is returned.
            if (brightnessSupport.WmiSupported)                                 // If WMI is supported set WMI brightness
            {                
                success = SetBrightnessWmi(brightness); 
            }
            else if (brightnessSupport.DDCCISupported)                          // otherwise use DDCCI to set brightness
            {                
                success = SetBrightnessDDCCI(physicalMonitor, brightness);
            }
            return success;
        }

        /// <summary>
        /// Gets brightness capabilities using WMI for builtin monitors
        /// </summary>
        /// <returns>False if the WMI brightness query fails, true otherwise</returns>
        private static bool GetBrightnessWmiCapabilities()
        {
            ManagementScope ms = new ManagementScope("root\\WMI");
            SelectQuery query = new SelectQuery("WmiMonitorBrightness");

            using (ManagementObjectSearcher mos = new ManagementObjectSearcher(ms, query))
            {
                try
                {
                    using (ManagementObjectCollection moc = mos.Get())
                    {
                        foreach (ManagementObject o in moc)
                        {
                            // Any single returned instance is enough to report support. Its
                            // contents are not inspected.
                            return true;                            
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            // This is reached when the query succeeds but returns no rows: no WMI brightness.
            return false;
        }


        /// <summary>
        /// Determines if monitor brightness is supported to be controlled through DDC/CI
        /// Can be used for external monitors which usually have this capability.
        /// </summary>
        /// <param name="physicalMonitor">Contains the information of the monitor</param>
        /// <returns>True if brightness can be read through DDC/CI, false otherwise</returns>
        private static bool GetBrightnessDDCCICapabilities(MonitorSetting.PHYSICAL_MONITOR physicalMonitor)
        {
            UInt32 minimumBrightness,
                   currentBrightness,
                   maximumBrightness;

            // Sometimes this returns a false bad value, so just retry
            bool result = GetMonitorBrightness(physicalMonitor.hPhysicalMonitor, out minimumBrightness, out currentBrightness, out maximumBrightness);
            // This follows the same single-retry rule as the contrast check. Support means only
            // that the brightness read succeeded.
            if (result == false)
            {
                result = GetMonitorBrightness(physicalMonitor.hPhysicalMonitor, out minimumBrightness, out currentBrightness, out maximumBrightness);
            }

            return result;
        }

        /// <summary>
        /// Gets the brightness for builtin (LCD) monitors using WMI interface.
        /// </summary>
        /// <returns>Current brightness for builtin (LCD) monitors, -1 otherwise.</returns>
        private static double GetBrightnessWmi()
        {           
            ManagementScope ms = new ManagementScope("root\\WMI");
            SelectQuery query = new SelectQuery("WmiMonitorBrightness");

            using (ManagementObjectSearcher mos = new ManagementObjectSearcher(ms, query))
            {               
                try
                {
                    using (ManagementObjectCollection moc = mos.Get())
                    {
                        foreach (ManagementObject o in moc)
                        {                            
                            // A missing or non-numeric CurrentBrightness value throws here and is
                            // caught below, which turns it into -1.
                            return UInt32.Parse(o["CurrentBrightness"].ToString());
                        }
                    }
                }
                catch (Exception)
                {   
                    return -1;
                }
            }
            return -1;
        }

        /// <summary>
        /// Sets brightness for the built in (LCD) monitors
        /// </summary>
        /// <param name="brightness">Brightness value to set the display to.</param>
        private static bool SetBrightnessWmi(double brightness)
        {
            ManagementScope ms = new ManagementScope("root\\WMI");
            SelectQuery query = new SelectQuery("WmiMonitorBrightnessMethods");

            using (ManagementObjectSearcher mos = new ManagementObjectSearcher(ms, query))
            {
                using (ManagementObjectCollection moc = mos.Get())
                {
                    foreach (ManagementObject o in moc)
                    {                        
                        // The first argument is UInt32.MaxValue and the second is the requested
                        // level, truncated toward zero by the cast. Only the first returned
                        // instance is used.
                        o.InvokeMethod("WmiSetBrightness", new Object[] { UInt32.MaxValue, (UInt32)brightness });
                        return true;
                    }
                }
            }
            // The query found no instance, so nothing was set. Unlike the getters, a failing
            // query here is not caught, so the exception reaches the caller.
            return false;
        }

        /// <summary>
        /// Gets the brightness on the external monitors using DDCCI interface.
        /// </summary>
        /// <param name="physicalMonitor">Contains the information of the monitor</param>
        /// <returns>Current brightness value.</returns>
        private static double GetBrightnessDDCCI(MonitorSetting.PHYSICAL_MONITOR physicalMonitor)            
        {            
            UInt32 minimumBrightness,
                   currentBrightness,
                   maximumBrightness;
            
            // Get monitor brightness
            if (!GetMonitorBrightness(physicalMonitor.hPhysicalMonitor, out minimumBrightness, out currentBrightness, out maximumBrightness))
            {
                // -1 marks a failed read, the same as in the WMI path.
                return -1;
            }           

            return (double) currentBrightness;
        }

        /// <summary>
        /// Sets the brightness on the external monitors using DDCCI interface.
        /// </summary>
        /// <param name="physicalMonitor">Contains the information of the monitor</param> 
        /// <param name="brightness">Brightness value to set the display to.</param>
        public static bool SetBrightnessDDCCI(MonitorSetting.PHYSICAL_MONITOR physicalMonitor, double brightness)
        {          
            // Set monitor brightness
            if (!SetMonitorBrightness(physicalMonitor.hPhysicalMonitor, (UInt32)brightness))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Performs no action.
        /// </summary>
        public static void SaveGammaSettingOnLaunch()
        {
        }

        /// <summary>
        /// Performs no action and reports success.
        /// </summary>
        /// <returns>Always true</returns>
        public static bool ResetToDefaultGammaSetting()
        {
            // This performs no reset, so callers always see success.
            return true;
        }

        /// <summary>
        /// Sets the gamma ramp by calculating the ramp from the rgb data.
        /// </summary>
        /// <param name="rgb">The gamma values are increased or decreased according to the rgb data.</param>
        /// <param name="hdc">Device context handle of the display.</param>
        /// <returns>True if succes, false otherwise.</returns>
        public static bool SetGammaSetting(DisplaySetting.Rgb rgb, IntPtr hdc)
        {
            // The fields are passed to CalculateRamp in red, green, blue order, which does not
            // match the order of the Rgb assignments in GetGammaSetting but gives the same channel
            // mapping.
            return CalculateRamp(rgb.Red, rgb.Green, rgb.Blue, hdc);
        }

        /// <summary>
        /// Returns the gamma settings of the monitor
        /// </summary>
        /// <param name="hdc">Device context handle of the display.</param>
        /// <returns>Gamma settings</returns>
        public static DisplaySetting.Rgb GetGammaSetting(IntPtr hdc)
        {
            Ramp ramp = GetDeviceGammaRampWrap(hdc);

            DisplaySetting.Rgb rgb = new DisplaySetting.Rgb();
            // Only entry 1 is read back. With a ramp built by CalculateRamp, entry 1 equals 1 ×
            // factor, so this returns the factor truncated to a whole number.
            rgb.Red = ramp.Red[1];
            rgb.Blue = ramp.Blue[1];
            rgb.Green = ramp.Green[1];

            return rgb;
        }

        /// <summary>
        /// Wrapper of the SetDeviceGammaRamp method.
        /// </summary>
        /// <param name="hdc">Device context handle of the display.</param>
        /// <param name="lpRamp">The ramp structure with the gamma values to set.</param>
        /// <returns>true if succeeded</returns>
        private static bool SetDeviceGammaRampWrap(ref Ramp lpRamp, System.IntPtr hdc)
        {
            // This wrapper takes the ramp before the handle, the reverse of the native argument
            // order.
            return SetDeviceGammaRamp(hdc, ref lpRamp);
        }

        /// <summary>
        /// Wrapper of the GetDeviceGammaRamp method.
        /// </summary>
        /// <param name="hdc">Device context handle of the display.</param>
        /// <returns>The current gamma ramp</returns>
        private static Ramp GetDeviceGammaRampWrap(System.IntPtr hdc)
        {
            // All three arrays must hold exactly 256 elements to match SizeConst for marshalling.
            // If GetDeviceGammaRamp fails, its result is ignored and the arrays stay all zero.
            Ramp ramp = new Ramp();
            ramp.Red = new ushort[256];
            ramp.Green = new ushort[256];
            ramp.Blue = new ushort[256];

            GetDeviceGammaRamp(hdc, ref ramp);
            return ramp;
        }

        /// <summary>
        /// This method calculates the ramp and sets the gamma structure.
        /// </summary>
        /// <param name="red">The scaling factor for the red gamma setting.</param>
        /// <param name="green">The scaling factor for the green gamma setting.</param>
        /// <param name="blue">The scaling factor for the blue gamma setting.</param>
        /// <param name="hdc">Device context handle of the display.</param>
        /// <returns>true if succeeded</returns>
        public static bool CalculateRamp(double red, double green, double blue, System.IntPtr hdc)
        {
            // The arrays must be allocated at the marshalled size of 256, or the ramp cannot be
            // passed to the native call.
            Ramp ramp = new Ramp();
            ramp.Red = new ushort[256];
            ramp.Green = new ushort[256];
            ramp.Blue = new ushort[256];

            // Each of the 256 entries is its index multiplied by the channel factor, giving a
            // straight line through zero. A factor of 0 turns that channel fully off.
            for (int i = 0; i < 256; i++)
            {
                double dblRed = (double)i  * red;
                double dblGreen = (double)i  * green;
                double dblBlue = (double)i * blue;

                // Each channel is clamped to 0..65535 before the cast, so negative or large
                // factors cannot wrap. For example, with a factor of 257, entry 255 gives 65535
                // and entry 1 gives 257.
                ramp.Red[i] = (ushort)Math.Min(65535, Math.Max(0, dblRed));
                ramp.Green[i] = (ushort)Math.Min(65535, Math.Max(0, dblGreen));
                ramp.Blue[i] = (ushort)Math.Min(65535, Math.Max(0, dblBlue));
            }

            return SetDeviceGammaRampWrap(ref ramp, hdc);
        }

        #endregion
    }
}
