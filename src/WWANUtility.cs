using System;
using System.Management;
using System.Runtime.InteropServices;
using Torritix.TechHub.Sdk.Common.Utilities.Logging;

namespace Torritix.TechHub.Plugins
{
    /// <summary>
    /// What every retriever shares: the modem connections, the device id of a modem and the
    /// reading of one property at a time.
    /// </summary>
    public class WWANUtility
    {
        private readonly IDtpLog _log;

        public WWANUtility(IDtpLog log)
        {
            _log = log;
        }

        /// <summary>
        /// Returns the mobile-broadband connections, or null when they can't be read. The
        /// retrievers and the plug-in read null as "no connections".
        /// </summary>
        public MbnApi.IMbnConnection[] GetMbnConnections()
        {
            try
            {
                var manager = (MbnApi.IMbnConnectionManager)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("BDFEE05C-4418-11DD-90ED-001C257CCFF1")));
                return manager.GetConnections();
            }
            catch (Exception ex)
            {
                _log.Error(WWANPlugin.ErrorMessage).Debug($"{nameof(GetMbnConnections)}: Fail to get the mobile broadband connections: {ex}");
                return null;
            }
        }

        /// <summary>
        /// Returns the PNPDeviceID of the Plug and Play device named after the model, so one modem
        /// has the same id in every datatype. Falls back to interfaceId when the model is empty,
        /// nothing matches or the query fails.
        /// </summary>
        public string GetWWanPnPDeviceIdOrDefault(string model, string interfaceId)
        {
            if (string.IsNullOrEmpty(model))
            {
                return interfaceId;
            }

            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT Name, PNPDeviceID FROM Win32_PnPEntity"))
                {
                    foreach (var device in searcher.Get())
                    {
                        var pnpDeviceId = device["PNPDeviceID"] as string;
                        if (model == device["Name"] as string && !string.IsNullOrEmpty(pnpDeviceId))
                        {
                            return pnpDeviceId;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error(WWANPlugin.ErrorMessage).Debug($"{nameof(GetWWanPnPDeviceIdOrDefault)}: Fail to get the PnP device id of {model}, use {interfaceId}: {ex.Message}");
            }

            return interfaceId;
        }

        /// <summary>
        /// Runs the action. If it throws, the property's name and the exception are logged and
        /// nothing escapes, so the caller goes on with the next property.
        /// </summary>
        public void TryGet(Action action, string propertyName)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                _log.Error(WWANPlugin.ErrorMessage).Debug($"{nameof(TryGet)}: Fail to get {propertyName}: {ex}");
            }
        }
    }
}
