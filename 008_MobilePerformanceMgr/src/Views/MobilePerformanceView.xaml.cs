/*
 * Builds the full performance view, binds it to the injected settings manager, and gives it
 * keyboard focus once it is loaded.
 */
using MobilePerformanceMgr.Models;
using System.Windows;
using System.Windows.Input;

/**
 * Code-Behind file for MobilePerformanceView.xaml.
 **/
namespace MobilePerformanceMgr.Views;

public partial class MobilePerformanceView
{
    public MobilePerformanceView(IMobilePerformanceSettingsMgr settingsMgr)
    {
        InitializeComponent();
        DataContext = settingsMgr;
        // Keyboard.Focus only succeeds on a focusable element, so this must be set before the
        // Loaded handler runs.
        Focusable = true;
        // Focus is requested on Loaded, once the view is in the visual tree; a request made
        // earlier in the constructor would not take effect.
        Loaded += (s, e) => { Keyboard.Focus(this); };
    }
}
