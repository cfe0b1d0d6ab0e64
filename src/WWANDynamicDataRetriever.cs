/*
 * Builds one WWANDynamicDataEx record per mobile broadband connection that WWANUtility reports,
 * holding ready state, home provider name and signal strength in dBm. GetAllWWANDynamicData walks
 * the connections and calls CreateWWANDynamicDataEx for each one. That method finds the matching
 * interface through a COM interface manager, builds the item id from the model and interface id,
 * and fills each reading separately. Connections that fail are logged and left out, and the pass
 * goes on with the next one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Torritix.TechHub.Sdk.Common.Utilities.Helpers;
using Torritix.TechHub.Sdk.Common.Utilities.Logging;

namespace Torritix.TechHub.Plugins
{
    public class WWANDynamicDataRetriever : DebugExProperty, IWWANDynamicDataRetriever
    {
        private readonly IDtpLog _log;
        private readonly WWANUtility _utility;

        public WWANDynamicDataRetriever(IDtpLog log)
            : base(log)
        {
            _log = log;
            _utility = new WWANUtility(log);
        }

        public List<WWANDynamicDataEx> GetAllWWANDynamicData()
        {
            var mbnConnections = _utility.GetMbnConnections();
            // A null from GetMbnConnections is passed on as null, not as an empty list; the plugin
            // turns it into an empty result.
            if (mbnConnections == null)
            {
                return null;
            }

            var results = new List<WWANDynamicDataEx>(mbnConnections.Length);

            foreach (var connection in mbnConnections)
            {
                var result = CreateWWANDynamicDataEx(connection);
                // A null result means the interface was not found or an exception was caught, so
                // the list can be shorter than the connection count, or empty.
                if (result == null)
                {
                    _log.Error(WWANPlugin.ErrorMessage).Debug(nameof(GetAllWWANDynamicData) + ": Fail to get WWAN dynamic data, skip " + connection.InterfaceID + " to next.");
                    continue;
                }

                results.Add(result);
            }

            return results;
        }

        private WWANDynamicDataEx CreateWWANDynamicDataEx(MbnApi.IMbnConnection connection)
        {
            try
            {
                MbnApi.IMbnInterface mobileInterface;

                if (connection != null)
                {
                    // A new interface manager is created from a fixed CLSID for every connection,
                    // and the interface is looked up by the connection's interface id.
                    var manager = (MbnApi.IMbnInterfaceManager)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("BDFEE05B-4418-11DD-90ED-001C257CCFF1")));
                    mobileInterface = manager.GetInterface(connection.InterfaceID);
                    if (mobileInterface == null)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }

                MbnApi.MBN_INTERFACE_CAPS interfaceCaps = mobileInterface.GetInterfaceCapability();
                // A null model becomes an empty string before it feeds the item id.
                var model = string.IsNullOrEmpty(interfaceCaps.model) ? string.Empty : interfaceCaps.model;
                // The item id uses the same "Wwan_" prefix and utility call as WWANRetriever, so
                // records for one interface get the same id across the collected data types.
                var ret = new WWANDynamicDataEx
                {
                    ItemId = new Sdk.Common.Identifiers.ItemId("Wwan_" + _utility.GetWWanPnPDeviceIdOrDefault(model, connection.InterfaceID)),
                    CollectionTime = DateTimeOffset.UtcNow,
                    Data = new Datatypes.WWANDynamicData()
                };

                // Each reading is passed to its own TryGet call, labelled with the property name;
                // the signal read casts the interface to IMbnSignal.
                _utility.TryGet(() => ret.Data.ReadyState = mobileInterface.GetReadyState(), "ReadyState");
                _utility.TryGet(() => ret.Data.ProviderName = NullIfEmpty(mobileInterface.GetHomeProvider().providerName), "ProviderName");
                _utility.TryGet(() => ret.Data.SignalStrengthInDbm = GetSignalStrengthByCodedValue((int)((MbnApi.IMbnSignal)mobileInterface).GetSignalStrength()), "SignalStrengthInDbm");
                return ret;
            }
            catch (Exception ex)
            {
                _log.Error(WWANPlugin.ErrorMessage).Debug($" An exception occurred while creating {nameof(CreateWWANDynamicDataEx)}: {ex}");
                return null;
            }
        }
        /// <summary>
        /// Maps a coded signal value to dBm as value * 2 - 113, so 0 gives -113, 15 gives -83 and
        /// 31 gives -51. Values above 31 are logged and give null; negative values are returned
        /// unchanged.
        /// </summary>
        private long? GetSignalStrengthByCodedValue(int codedValue)
        {
            if (codedValue > 31)
            {
                _log.Error(WWANPlugin.ErrorMessage).Debug($"{nameof(GetSignalStrengthByCodedValue)}: CodedValue is out of range: {codedValue}");
                return null;
            }
            return codedValue >= 0 ? codedValue * 2 - 113 : codedValue;
        }

        /// <summary>
        /// An empty provider name is stored as null, so a missing name shows as no value.
        /// </summary>
        private static string NullIfEmpty(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value;
        }
    }

    /// <summary>
    /// Pairs the dynamic readings with their item id and the UTC time the record was built.
    /// </summary>
    public class WWANDynamicDataEx
    {
        public Sdk.Common.Identifiers.ItemId ItemId { get; set; }
        public DateTimeOffset CollectionTime { get; set; }
        public Datatypes.WWANDynamicData Data { get; set; }
    }
}
