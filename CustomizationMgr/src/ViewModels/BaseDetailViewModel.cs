using CustomizationMgr.Enums;
using CustomizationMgr.Interfaces;
using Prism.Mvvm;

namespace CustomizationMgr.ViewModels
{
    /// <summary>
    /// Base of a detail view's view model.
    /// </summary>
    public class BaseDetailViewModel : BindableBase
    {
        public BaseDetailViewModel(ICustomResourceManager resourceManager, IconType iconType)
        {
        }
    }
}
