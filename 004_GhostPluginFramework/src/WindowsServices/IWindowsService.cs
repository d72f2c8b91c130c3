/*
 * Defines the WCF service contract through which a client queries the status of a plugin-backed
 * Windows service, starts and stops it, reads and applies settings, and fetches device updates.
 */
using System.Collections.Generic;
using System.ServiceModel;


namespace GhostPluginFramework.WindowsServices
{
    [ServiceContract]
    public interface IWindowsService
    {
        [OperationContract]
        ServiceStatus GetStatus();

        [OperationContract]
        void Start();

        [OperationContract]
        void Stop();

        [OperationContract]
        ServiceNetwork GetSettings();

        [OperationContract]
        void ApplySettings(ServiceNetwork networkSettings);

        [OperationContract]
        List<ServiceDevice> GetDeviceUpdates();
    }
}
