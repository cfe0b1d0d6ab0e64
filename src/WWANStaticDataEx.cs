/*
 * Pairs static WWAN data with its item id and the time it was collected.
 */
using System;

namespace Torritix.TechHub.Plugins
{
    public class WWANStaticDataEx
    {
        public Sdk.Common.Identifiers.ItemId ItemId { get; set; }
        public DateTimeOffset CollectionTime { get; set; }
        public Datatypes.WWANStaticData Data { get; set; }
    }
}
