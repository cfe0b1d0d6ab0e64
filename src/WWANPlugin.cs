/*
 * Registers a collector plugin with three collection methods for WWAN data: device data, static
 * data and dynamic readings. Each method asks its retriever for a fresh list of records. It then
 * returns either all of them or only those whose ItemId equals the requested id, wrapping each one
 * as a CollectionDatatypeItem with its data, id and collection time. A null list from a retriever
 * gives an empty result, and a specific id with no match raises an error. The retrievers log the
 * shared ErrorMessage constant as their error text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torritix.Client.Framework.Interfaces;
using Torritix.TechHub.Common;
using Torritix.TechHub.Common.Attributes;
using Torritix.TechHub.Common.Utilities;
using Torritix.TechHub.Common.Utilities.BaseClasses;
using Torritix.TechHub.Datatypes;
using Torritix.TechHub.Sdk.Common.Identifiers;

namespace Torritix.TechHub.Plugins
{
    [DtpPlugin(Id, Name, Description)]
    public class WWANPlugin : BaseCollectorPlugin
    {
        private const string Id = "{3bf67da3-6d70-4cfe-b5f5-5f6f7d30f5fc}";
        private const string Name = "WWAN Collector Plugin";
        /// <summary>
        /// LogId is passed to the base class constructor.
        /// </summary>
        private const string LogId = "WWAN_COLL";
        private const string Description = "Collect the information of WWAN";

        private readonly IWWANRetriever _retriever;
        private readonly IWWANStaticDataRetriever _staticDataRetriever;
        private readonly IWWANDynamicDataRetriever _dynamicDataRetriever;

        /// <summary>
        /// Internal so that the retrievers in this assembly can log it as their error message.
        /// </summary>
        internal const string ErrorMessage = "Failure during the collection of Wireless Wide Area Network information.";

        public WWANPlugin(
            IAgent agent)
            : base(LogId)
        {
            // The retrievers are built here rather than injected, and each one gets the inherited
            // _log.
            _retriever = new WWANRetriever(_log);
            _staticDataRetriever = new WWANStaticDataRetriever(_log);
            _dynamicDataRetriever = new WWANDynamicDataRetriever(_log);
        }

        [CollectionMethod]
        private List<CollectionDatatypeItem<WWANData>> CollectWWANData(ItemId itemId, CancellationToken cancellationToken)
        {
            // Every call reads all interfaces again; filtering by id happens afterwards, in
            // memory.
            var wirelessWanData = _retriever.GetAllWWANData();
            // A null from the retriever gives an empty list even when a specific id was requested,
            // so that case throws no exception.
            if (wirelessWanData == null)
            {
                return new List<CollectionDatatypeItem<WWANData>>();
            }

            if (itemId.IsAll)
            {
                return wirelessWanData.Select(wirelessWANInfo => new CollectionDatatypeItem<WWANData>(wirelessWANInfo.Data, wirelessWANInfo.ItemId, wirelessWANInfo.CollectionTime)).ToList();
            }

            // All records with an equal ItemId are returned, not just the first.
            var results = wirelessWanData.Where(wirelessWANInfo => wirelessWANInfo.ItemId == itemId).Select(wirelessWANInfo => new CollectionDatatypeItem<WWANData>(wirelessWANInfo.Data, wirelessWANInfo.ItemId, wirelessWANInfo.CollectionTime)).ToList();
            // A requested id that matches no current record raises ArgumentOutOfRangeException
            // naming itemId.
            if (!results.Any())
            {
                throw new ArgumentOutOfRangeException(nameof(itemId), $"This itemId {itemId} does not exist");
            }

            return results;
        }

        [CollectionMethod]
        private List<CollectionDatatypeItem<WWANStaticData>> CollectWWANStaticData(ItemId itemId, CancellationToken cancellationToken)
        {
            // Same flow as CollectWWANData, with the static data retriever as the source.
            var wirelessWanStaticData = _staticDataRetriever.GetAllWWANStaticData();
            if (wirelessWanStaticData == null)
            {
                return new List<CollectionDatatypeItem<WWANStaticData>>();
            }

            if (itemId.IsAll)
            {
                return wirelessWanStaticData.Select(wirelessWANStaticInfo => new CollectionDatatypeItem<WWANStaticData>(wirelessWANStaticInfo.Data, wirelessWANStaticInfo.ItemId, wirelessWANStaticInfo.CollectionTime)).ToList();
            }

            var results = wirelessWanStaticData.Where(wirelessWANStaticInfo => wirelessWANStaticInfo.ItemId == itemId).Select(wirelessWANStaticInfo => new CollectionDatatypeItem<WWANStaticData>(wirelessWANStaticInfo.Data, wirelessWANStaticInfo.ItemId, wirelessWANStaticInfo.CollectionTime)).ToList();
            if (!results.Any())
            {
                throw new ArgumentOutOfRangeException(nameof(itemId), $"This itemId {itemId} does not exist");
            }

            return results;
        }

        [CollectionMethod]
        private List<CollectionDatatypeItem<WWANDynamicData>> CollectWWANDynamicData(ItemId itemId, CancellationToken cancellationToken)
        {
            // Same flow again; the dynamic readings are taken at call time, so each request
            // carries a new CollectionTime.
            var wirelessWanDynamicData = _dynamicDataRetriever.GetAllWWANDynamicData();
            if (wirelessWanDynamicData == null)
            {
                return new List<CollectionDatatypeItem<WWANDynamicData>>();
            }

            if (itemId.IsAll)
            {
                return wirelessWanDynamicData.Select(wirelessWANDynamicInfo => new CollectionDatatypeItem<WWANDynamicData>(wirelessWANDynamicInfo.Data, wirelessWANDynamicInfo.ItemId, wirelessWANDynamicInfo.CollectionTime)).ToList();
            }

            var results = wirelessWanDynamicData.Where(wirelessWANDynamicInfo => wirelessWANDynamicInfo.ItemId == itemId).Select(wirelessWANDynamicInfo => new CollectionDatatypeItem<WWANDynamicData>(wirelessWANDynamicInfo.Data, wirelessWANDynamicInfo.ItemId, wirelessWANDynamicInfo.CollectionTime)).ToList();
            if (!results.Any())
            {
                throw new ArgumentOutOfRangeException(nameof(itemId), $"This itemId {itemId} does not exist");
            }

            return results;
        }
    }
}
