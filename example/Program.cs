using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using Torritix.Client.Framework.Interfaces;
using Torritix.TechHub.Common.Attributes;
using Torritix.TechHub.Plugins;
using Torritix.TechHub.Sdk.Common.Identifiers;

namespace Torritix.TechHub.Example
{
    /// <summary>
    /// Does the TechHub agent's part and no more: creates the plug-in, finds its collection
    /// methods by reflection and prints what each returns for ItemId.All or the id given.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var itemId = args.Length > 0 ? new ItemId(args[0]) : ItemId.All;
            var plugin = new WWANPlugin(new HostAgent());

            foreach (var method in FindCollectionMethods())
            {
                try
                {
                    var items = Collect(plugin, method, itemId);
                    Console.WriteLine($"{method.Name}: {items.Count} item(s)");
                    foreach (dynamic item in items)
                    {
                        Console.WriteLine($"  {item.ItemId} {item.CollectionTime:o} {JsonSerializer.Serialize((object)item.Data)}");
                    }
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    Console.WriteLine($"{method.Name}: {ex.Message}");
                }
            }
        }

        public static IEnumerable<MethodInfo> FindCollectionMethods()
        {
            return typeof(WWANPlugin).GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(method => method.GetCustomAttribute<CollectionMethodAttribute>() != null);
        }

        /// <summary>
        /// Calls one collection method as the agent does. What the method throws is thrown as it is.
        /// </summary>
        public static IList Collect(WWANPlugin plugin, MethodInfo method, ItemId itemId)
        {
            return (IList)method.Invoke(plugin, BindingFlags.DoNotWrapExceptions, null, new object[] { itemId, CancellationToken.None }, null);
        }

        private class HostAgent : IAgent
        {
        }
    }
}
