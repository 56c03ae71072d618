/*
 * WCF contract with one operation: show the app's main window.
 */
using System.ServiceModel;

namespace NucSoftwareStudio.WcfService
{
    [ServiceContract]
    public interface ISeltezaAppServiceContract
    {
        [OperationContract]
        void ShowMainWindow();
    }
}
