/*
 * Builds one WWANDataEx record per mobile broadband connection, holding the IMEI number, model and
 * manufacturer read from the interface capabilities. GetAllWWANData takes the connection list from
 * WWANUtility and calls CreateWWANDataEx for each one. It logs and drops any connection that
 * fails. CreateWWANDataEx finds the interface through a COM interface manager, turns null
 * capability strings into empty strings and builds the item id the same way as the dynamic
 * retriever.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Torritix.TechHub.Sdk.Common.Utilities.Helpers;
using Torritix.TechHub.Sdk.Common.Utilities.Logging;

namespace Torritix.TechHub.Plugins
{
    public class WWANRetriever: DebugExProperty, IWWANRetriever
    {
        private readonly IDtpLog _log;
        private readonly WWANUtility _utility;

        public WWANRetriever(IDtpLog log)
            : base(log)
        {
            _log = log;
            _utility = new WWANUtility(log);
        }

        public List<WWANDataEx> GetAllWWANData()
        {
            var mbnConnections = _utility.GetMbnConnections();
            // Null is handed on to the caller, which treats it as no data.
            if (mbnConnections == null)
            {
                return null;
            }

            var results = new List<WWANDataEx>(mbnConnections.Length);

            foreach (var connection in mbnConnections)
            {
                var result = CreateWWANDataEx(connection);
                // Connections that return null are logged and skipped, so the result can be
                // shorter than the connection array.
                if (result == null)
                {
                    _log.Error(WWANPlugin.ErrorMessage).Debug(nameof(GetAllWWANData) + ": Fail to get WWAN info, skip " + connection.InterfaceID + " to next.");
                    continue;
                }

                results.Add(result);
            }

            return results;
        }

        private WWANDataEx CreateWWANDataEx(MbnApi.IMbnConnection connection)
        {
            try
            {
                MbnApi.IMbnInterface mbnInterface;

                if (connection != null)
                {
                    // A new manager is created from the fixed CLSID for each connection.
                    var manager = (MbnApi.IMbnInterfaceManager)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("BDFEE05B-4418-11DD-90ED-001C257CCFF1")));
                    mbnInterface = manager.GetInterface(connection.InterfaceID);
                    if (mbnInterface == null)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

                MbnApi.MBN_INTERFACE_CAPS mbnInterfaceCaps = mbnInterface.GetInterfaceCapability();
                // Null capability strings become empty strings, so none of the string data fields
                // is null.
                var deviceId = string.IsNullOrEmpty(mbnInterfaceCaps.deviceID) ? string.Empty : mbnInterfaceCaps.deviceID;
                var model = string.IsNullOrEmpty(mbnInterfaceCaps.model) ? string.Empty : mbnInterfaceCaps.model;
                var manufacturer = string.IsNullOrEmpty(mbnInterfaceCaps.manufacturer) ? string.Empty : mbnInterfaceCaps.manufacturer;
                // IMEINumber is the device id parsed as a long: "123" gives 123, "0123" gives 123
                // with the leading zero lost, and an empty or non-numeric id gives 0.
                return new WWANDataEx()
                {
                    ItemId = new Sdk.Common.Identifiers.ItemId("Wwan_" + _utility.GetWWanPnPDeviceIdOrDefault(model, connection.InterfaceID)),
                    CollectionTime = DateTimeOffset.UtcNow,
                    Data = new Datatypes.WWANData()
                    {
                        IMEINumber = long.TryParse(deviceId, out var imeiNumber) ? imeiNumber : 0L,
                        Model = model,
                        Manufacturer = manufacturer
                    }
                };
            }
            catch (Exception ex)
            {
                // Any exception while reading the interface is logged and turned into null, which
                // GetAllWWANData treats as a skipped connection.
                _log.Error(WWANPlugin.ErrorMessage).Debug($" An exception occurred while creating {nameof(CreateWWANDataEx)}: {ex}");
                return null;
            }
        }
    }

    /// <summary>
    /// Pairs the device data with its item id and the UTC time the record was built.
    /// </summary>
    public class WWANDataEx
    {
        public Sdk.Common.Identifiers.ItemId ItemId { get; set; }
        public DateTimeOffset CollectionTime { get; set; }
        public Datatypes.WWANData Data { get; set; }
    }
}
