/*
 * Contract for reading the dynamic data of all modems in one call.
 */
using System.Collections.Generic;

namespace Torritix.TechHub.Plugins
{
    public interface IWWANDynamicDataRetriever
    {
        List<WWANDynamicDataEx> GetAllWWANDynamicData();
    }
}
