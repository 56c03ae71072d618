using System.Collections.Generic;
using NucLedMgr.Interfaces;
using NucLedMgr.WMI.Enums;
using NucLedMgr.WMI.Models.ColorTypes;
using Prism.Events;

namespace NucLedMgr.WMI.Models.Indicators
{
    /// <summary>
    /// What an LED indicates, with the settings the LED service gets for it.
    /// </summary>
    public interface IIndicator
    {
        IndicatorType IndicatorType { get; }

        string IndicatorName { get; }

        List<ControlItem> ControlItems { get; }

        LedColor ColorSetting { get; }

        /// <summary>
        /// The indicator's colour scheme (which colours it moves between), where it has one.
        /// </summary>
        int SelectedProfileIndex { set; }

        List<ControlItem> GetControlItems();

        void SetInterfaces(IColorManager colorMgr, IEventAggregator events);
    }
}
