using CustomizationMgr.Enums;
using CustomizationMgr.Interfaces;
using Prism.Mvvm;

namespace CustomizationMgr.ViewModels
{
    /// <summary>
    /// Base of a summary card that opens no detail view.
    /// </summary>
    public class BaseSummaryViewModel : BindableBase
    {
        public BaseSummaryViewModel(ICustomResourceManager resourceManager, IconType iconType)
        {
        }
    }
}
