/*
 * Contract for a performance settings model: a selected profile taken from a bindable profile
 * collection, two mode flags, an error flag, a Prism command to open a detail view, and a profile
 * update call.
 */
namespace MobilePerformanceMgr.Models
{
    using Prism.Commands;
    using System.Collections.ObjectModel;
    using UniwillSdk = UniwillSdkClient.UniwillService;

    public interface IMobilePerformanceSettingsMgr
    {
        UniwillSdk.PerformanceProfile SelectedProfile { get; set; }
        DelegateCommand OpenDetailView { get; set; }
        ObservableCollection<UniwillSdk.PerformanceProfile> CurrentProfiles { get; set; }
        bool PassiveCoolingMode { get; set; }
        bool BenchmarkMode { get; set; }
        bool ErrorMessage { get; set; }

        void UpdateProfile(UniwillSdk.PerformanceProfile prof);
    }
}
