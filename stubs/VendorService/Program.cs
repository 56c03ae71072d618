// Stand-in for the vendors' Windows services (UniwillService for the laptop SDK, NucSoftwareStudioService
// for the desktop one). It does nothing but run: the SDK client and the desktop service it stands beside
// are the stand-ins in stubs/UniwillSdkClient and stubs/MelbeLioService. Installed under either name
// (see the README), it is the only service in its process, so Windows starts it under that name.
using System.ServiceProcess;

namespace VendorService
{
    public class Program : ServiceBase
    {
        public static void Main()
        {
            Run(new Program { ServiceName = nameof(VendorService) });
        }
    }
}
