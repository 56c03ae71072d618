namespace MobilePerformanceMgr.Models
{
    using Prism.Commands;
    using System.Collections.ObjectModel;
    using NorrevanSdk = UniwillSdkClient.UniwillService;

    /// <summary>
    /// Contract for the performance settings component; ErrorMessage is a flag, not text.
    /// </summary>
    public interface IMobilePerformanceSettingsMgr
    {
        NorrevanSdk.PerformanceProfile SelectedProfile { get; set; }
        DelegateCommand OpenDetailView { get; set; }
        ObservableCollection<NorrevanSdk.PerformanceProfile> CurrentProfiles { get; set; }
        bool PassiveCoolingMode { get; set; }
        bool BenchmarkMode { get; set; }
        bool ErrorMessage { get; set; }

        /// <summary>
        /// Applies the given profile; the interface fixes no rule for null or for profiles absent
        /// from CurrentProfiles.
        /// </summary>
        void UpdateProfile(NorrevanSdk.PerformanceProfile prof);
    }
}
