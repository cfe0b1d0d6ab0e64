/*
 * Contract for reading the WWAN data of all modems in one call.
 */
using System.Collections.Generic;

namespace Torritix.TechHub.Plugins
{
    public interface IWWANRetriever
    {
        List<WWANDataEx> GetAllWWANData();
    }
}
