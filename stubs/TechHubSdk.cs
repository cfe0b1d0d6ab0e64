// Stand-in for the TechHub agent's SDK, which loads this plug-in. The SDK is the maker's and no
// registry serves it, so this file holds only the members that the plug-in calls.
using System;

namespace Torritix.Client.Framework.Interfaces
{
    public interface IAgent
    {
    }
}

namespace Torritix.TechHub.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DtpPluginAttribute : Attribute
    {
        public DtpPluginAttribute(string id, string name, string description)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CollectionMethodAttribute : Attribute
    {
    }
}

namespace Torritix.TechHub.Common
{
    public class CollectionDatatypeItem<T>
    {
        public CollectionDatatypeItem(T data, Sdk.Common.Identifiers.ItemId itemId, DateTimeOffset collectionTime)
        {
            Data = data;
            ItemId = itemId;
            CollectionTime = collectionTime;
        }

        public T Data { get; }
        public Sdk.Common.Identifiers.ItemId ItemId { get; }
        public DateTimeOffset CollectionTime { get; }
    }
}

namespace Torritix.TechHub.Sdk.Common.Identifiers
{
    /// <summary>
    /// An item's id, equal to another by value. All stands for every item.
    /// </summary>
    public class ItemId
    {
        private const string AllValue = "all";
        public static readonly ItemId All = new ItemId(AllValue);

        private readonly string _value;

        public ItemId(string value)
        {
            _value = value;
        }

        public bool IsAll => _value == AllValue;

        public override bool Equals(object obj) => obj is ItemId other && other._value == _value;
        public override int GetHashCode() => _value?.GetHashCode() ?? 0;
        public override string ToString() => _value;

        public static bool operator ==(ItemId left, ItemId right) => left is null ? right is null : left.Equals(right);
        public static bool operator !=(ItemId left, ItemId right) => !(left == right);
    }
}

namespace Torritix.TechHub.Sdk.Common.Utilities.Logging
{
    public interface IDtpLog
    {
        IDtpLog Error(string message);
        IDtpLog Debug(string message);
    }
}

namespace Torritix.TechHub.Common.Utilities
{
    using Torritix.TechHub.Sdk.Common.Utilities.Logging;

    /// <summary>
    /// Writes each call as one line to standard error, tagged with the log id and the level.
    /// </summary>
    public class DtpLog : IDtpLog
    {
        private readonly string _logId;

        public DtpLog(string logId)
        {
            _logId = logId;
        }

        public IDtpLog Error(string message) => Write("ERROR", message);
        public IDtpLog Debug(string message) => Write("DEBUG", message);

        private IDtpLog Write(string level, string message)
        {
            Console.Error.WriteLine($"[{_logId}] {level}: {message}");
            return this;
        }
    }
}

namespace Torritix.TechHub.Common.Utilities.BaseClasses
{
    using Torritix.TechHub.Sdk.Common.Utilities.Logging;

    public abstract class BaseCollectorPlugin
    {
        protected readonly IDtpLog _log;

        protected BaseCollectorPlugin(string logId)
        {
            _log = new DtpLog(logId);
        }
    }
}

namespace Torritix.TechHub.Sdk.Common.Utilities.Helpers
{
    using Torritix.TechHub.Sdk.Common.Utilities.Logging;

    public abstract class DebugExProperty
    {
        protected DebugExProperty(IDtpLog log)
        {
        }
    }
}

namespace Torritix.TechHub.Datatypes
{
    public class WWANData
    {
        public long IMEINumber { get; set; }
        public string Model { get; set; }
        public string Manufacturer { get; set; }
    }

    /// <summary>
    /// Each field is nullable, so one that could not be read stays unset.
    /// </summary>
    public class WWANDynamicData
    {
        public MbnApi.MBN_READY_STATE? ReadyState { get; set; }
        public string ProviderName { get; set; }
        public long? SignalStrengthInDbm { get; set; }
    }

    public class WWANStaticData
    {
        public string FirmwareVersion { get; set; }
        public MbnApi.MBN_CELLULAR_CLASS CellularClass { get; set; }
    }
}
