/*
 * Checks that TryGet logs a throwing action and swallows it, and that the PnP lookup falls back to
 * the interface id.
 */
using System;
using Xunit;

namespace Torritix.TechHub.Plugins.Tests
{
    public class WWANUtilityTests
    {
        [Fact]
        public void TryGetLogsAThrowingActionAndDoesNotLetItEscape()
        {
            var log = new RecordingLog();

            // If TryGet let the exception escape, the test would fail here, before the asserts.
            new WWANUtility(log).TryGet(() => throw new InvalidOperationException("no signal"), "SignalStrengthInDbm");

            Assert.Contains(log.Lines, line => line.StartsWith("Error: "));
            Assert.Contains(log.Lines, line => line.Contains("SignalStrengthInDbm") && line.Contains("no signal"));
        }

        // Off Windows the WMI query fails, so the interface id is the modem's id.
        [Fact]
        public void PnPDeviceIdFallsBackToTheInterfaceId()
        {
            // The model is not empty, so the query path runs before the fallback.
            Assert.Equal("{interface}", new WWANUtility(new RecordingLog()).GetWWanPnPDeviceIdOrDefault("Some Modem", "{interface}"));
        }
    }
}
