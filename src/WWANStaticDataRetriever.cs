/*
 * Builds one static record, holding the firmware version and the cellular class, for each
 * mobile-broadband connection. GetAllWWANStaticData gets the connections from WWANUtility and
 * hands each one to CreateWWANStaticDataEx. That method turns every failure into null, so the loop
 * logs that connection and moves on to the next.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Torritix.TechHub.Sdk.Common.Utilities.Helpers;
using Torritix.TechHub.Sdk.Common.Utilities.Logging;

namespace Torritix.TechHub.Plugins
{
    public class WWANStaticDataRetriever : DebugExProperty, IWWANStaticDataRetriever
    {
        private readonly IDtpLog _log;
        private readonly WWANUtility _utility;

        public WWANStaticDataRetriever(IDtpLog log)
            : base(log)
        {
            _log = log;
            _utility = new WWANUtility(log);
        }

        public List<WWANStaticDataEx> GetAllWWANStaticData()
        {
            var mbnConnections = _utility.GetMbnConnections();
            if (mbnConnections == null)
            {
                // An empty connection array does not come here; it gives an empty list.
                return null;
            }

            var results = new List<WWANStaticDataEx>(mbnConnections.Length);

            foreach (var connection in mbnConnections)
            {
                var result = CreateWWANStaticDataEx(connection);
                if (result == null)
                {
                    // Skipping one connection keeps the others, so the list can hold fewer items
                    // than there are connections.
                    _log.Error(WWANPlugin.ErrorMessage).Debug(nameof(GetAllWWANStaticData) + ": Fail to get WWAN static data, skip " + connection.InterfaceID + " to next.");
                    continue;
                }

                results.Add(result);
            }

            return results;
        }

        private WWANStaticDataEx CreateWWANStaticDataEx(MbnApi.IMbnConnection connection)
        {
            try
            {
                if (connection == null)
                {
                    return null;
                }

                // A new interface manager is created for each connection; if creation or lookup
                // throws, the catch below returns null.
                var manager = (MbnApi.IMbnInterfaceManager)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("BDFEE05B-4418-11DD-90ED-001C257CCFF1")));
                var mobileInterface = manager.GetInterface(connection.InterfaceID);
                if (mobileInterface == null)
                {
                    return null;
                }

                MbnApi.MBN_INTERFACE_CAPS interfaceCaps = mobileInterface.GetInterfaceCapability();
                // A null model becomes empty, and GetWWanPnPDeviceIdOrDefault then returns the
                // interface id; for example, InterfaceID "{x}" gives ItemId "Wwan_{x}".
                var model = string.IsNullOrEmpty(interfaceCaps.model) ? string.Empty : interfaceCaps.model;
                return new WWANStaticDataEx
                {
                    ItemId = new Sdk.Common.Identifiers.ItemId("Wwan_" + _utility.GetWWanPnPDeviceIdOrDefault(model, connection.InterfaceID)),
                    CollectionTime = DateTimeOffset.UtcNow,
                    Data = new Datatypes.WWANStaticData
                    {
                        FirmwareVersion = string.IsNullOrEmpty(interfaceCaps.firmwareInfo) ? string.Empty : interfaceCaps.firmwareInfo,
                        CellularClass = interfaceCaps.cellularClass
                    }
                };
            }
            catch (Exception ex)
            {
                // Swallowing the exception here lets the caller log a skip line and go on with the
                // next connection.
                _log.Error(WWANPlugin.ErrorMessage).Debug($" An exception occurred while creating {nameof(CreateWWANStaticDataEx)}: {ex}");
                return null;
            }
        }
    }
}
