// Stand-in for the interop of Windows' Mobile Broadband API (a device API that exists only on
// Windows). Declarations of the members that the plug-in calls, and nothing that implements them:
// off Windows no COM class can be created, so the plug-in never gets an instance of these.
namespace MbnApi
{
    public enum MBN_READY_STATE
    {
    }

    public enum MBN_CELLULAR_CLASS
    {
    }

    public struct MBN_INTERFACE_CAPS
    {
        public MBN_CELLULAR_CLASS cellularClass;
        public string deviceID;
        public string manufacturer;
        public string model;
        public string firmwareInfo;
    }

    public struct MBN_PROVIDER
    {
        public string providerName;
    }

    public interface IMbnConnection
    {
        string InterfaceID { get; }
    }

    public interface IMbnConnectionManager
    {
        IMbnConnection[] GetConnections();
    }

    public interface IMbnInterface
    {
        MBN_INTERFACE_CAPS GetInterfaceCapability();
        MBN_READY_STATE GetReadyState();
        MBN_PROVIDER GetHomeProvider();
    }

    public interface IMbnInterfaceManager
    {
        IMbnInterface GetInterface(string interfaceID);
    }

    public interface IMbnSignal
    {
        uint GetSignalStrength();
    }
}
