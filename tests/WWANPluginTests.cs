/*
 * Drives WWANPlugin's collection methods through Program's reflection helpers, checks item-id
 * filtering with a swapped-in retriever, and checks WWANDynamicDataRetriever's coded signal
 * mapping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Torritix.Client.Framework.Interfaces;
using Torritix.TechHub.Example;
using Torritix.TechHub.Sdk.Common.Identifiers;
using Xunit;

namespace Torritix.TechHub.Plugins.Tests
{
    public class WWANPluginTests
    {
        private class Agent : IAgent
        {
        }

        /// <summary>
        /// Gives exactly one modem, "Wwan_a", so filtering can be tested without hardware.
        /// </summary>
        private class OneModemRetriever : IWWANRetriever
        {
            public List<WWANDataEx> GetAllWWANData() => new List<WWANDataEx>
            {
                new WWANDataEx { ItemId = new ItemId("Wwan_a"), Data = new Datatypes.WWANData() }
            };
        }

        /// <summary>
        /// Single throws if no collection method has this name, or if more than one does.
        /// </summary>
        private static MethodInfo CollectionMethod(string name) => Program.FindCollectionMethods().Single(method => method.Name == name);

        // Off Windows there is no mobile-broadband service, so each job gives its no-modem result.
        [Theory]
        [InlineData("CollectWWANData")]
        [InlineData("CollectWWANStaticData")]
        [InlineData("CollectWWANDynamicData")]
        public void EachJobReturnsAnEmptyListWithoutModems(string name)
        {
            // Adding or removing a tagged method breaks this count and the theory's cases.
            Assert.Equal(3, Program.FindCollectionMethods().Count());
            Assert.Empty(Program.Collect(new WWANPlugin(new Agent()), CollectionMethod(name), ItemId.All));
        }

        [Fact]
        public void ItemIdSelectsAllOrTheMatchingModemAndAnUnknownIdThrows()
        {
            var plugin = new WWANPlugin(new Agent());
            // Replaces the private _retriever field by name, so renaming it or changing its type
            // breaks the test.
            typeof(WWANPlugin).GetField("_retriever", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(plugin, new OneModemRetriever());
            var method = CollectionMethod("CollectWWANData");

            Assert.Single(Program.Collect(plugin, method, ItemId.All));
            Assert.Single(Program.Collect(plugin, method, new ItemId("Wwan_a")));
            // Collect passes DoNotWrapExceptions, so the plug-in's exception arrives as itself and
            // not inside a TargetInvocationException.
            Assert.Throws<ArgumentOutOfRangeException>(() => Program.Collect(plugin, method, new ItemId("Wwan_b")));
        }

        [Fact]
        public void SignalStrengthMapsCodedValuesToDbmAndRejectsCodesAbove31()
        {
            var log = new RecordingLog();
            var retriever = new WWANDynamicDataRetriever(log);
            var method = typeof(WWANDynamicDataRetriever).GetMethod("GetSignalStrengthByCodedValue", BindingFlags.Instance | BindingFlags.NonPublic);
            Func<int, object> signal = codedValue => method.Invoke(retriever, new object[] { codedValue });

            // 0 and 31 are the two ends of the accepted coded range.
            Assert.Equal(-113L, signal(0));
            Assert.Equal(-51L, signal(31));
            // Valid codes log nothing, so any line seen after this comes from code 32.
            Assert.Empty(log.Lines);
            // A code above 31 yields null and writes an Error line.
            Assert.Null(signal(32));
            Assert.Contains(log.Lines, line => line.StartsWith("Error: "));
        }
    }
}
