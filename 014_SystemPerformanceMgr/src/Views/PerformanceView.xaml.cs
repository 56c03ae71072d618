using System;
using System.Windows.Controls;
using SystemPerformanceMgr.ViewModels;

namespace SystemPerformanceMgr.Views
{
    /// <summary>
    /// The performance page, on the performance view model. Each slider hands the user's edits to
    /// the view model's handler for it.
    /// </summary>
    public partial class PerformanceView
    {
        public PerformanceView(NucPerformanceViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            Wire(PL1Slider, viewModel.PowerLevel1SelectionChanged);
            Wire(PL2Slider, viewModel.PowerLevel2SelectionChanged);
            Wire(TauSlider, viewModel.TauSelectionChanged);
            Wire(MinimumTemperatureSlider, viewModel.MinimumTemperatureChange);
            Wire(MaximumTemperatureSlider, viewModel.MaximumTemperatureChange);
            Wire(FanOffTemperatureSlider, viewModel.FanOffTemperatureSelectionChanged);
            Wire(MinimumDutySlider, viewModel.MinimumDutySelectionChanged);
            Wire(DutyIncrementSlider, viewModel.DutyIncrementSelectionChanged);
        }

        /// <summary>
        /// Only a change the user makes (dragging, clicking or keys on the slider) is an edit; values
        /// the view model shows, as on a change of profile or fan mode, are not handed back.
        /// </summary>
        private static void Wire(Slider slider, EventHandler handler)
        {
            slider.ValueChanged += (s, e) =>
            {
                if (slider.IsMouseCaptureWithin || slider.IsKeyboardFocused)
                {
                    handler(s, e);
                }
            };
        }
    }
}
