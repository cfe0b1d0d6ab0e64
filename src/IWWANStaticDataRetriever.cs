/*
 * Contract for reading the static data of all modems in one call.
 */
using System.Collections.Generic;

namespace Torritix.TechHub.Plugins
{
    public interface IWWANStaticDataRetriever
    {
        List<WWANStaticDataEx> GetAllWWANStaticData();
    }
}
