using System.Collections.Generic;
using Torritix.TechHub.Sdk.Common.Utilities.Logging;

namespace Torritix.TechHub.Plugins.Tests
{
    /// <summary>
    /// Keeps each log call as "Level: message", so a test can see what was logged.
    /// </summary>
    internal class RecordingLog : IDtpLog
    {
        public List<string> Lines { get; } = new List<string>();

        public IDtpLog Error(string message)
        {
            Lines.Add("Error: " + message);
            return this;
        }

        public IDtpLog Debug(string message)
        {
            Lines.Add("Debug: " + message);
            return this;
        }
    }
}
