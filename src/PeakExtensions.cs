using System;
using System.Collections.Generic;

namespace MsmsImportExport
{
    /// <summary>
    /// Reads the values of a peak as the host program hands it to an inclusion-list writer.
    /// </summary>
    public static class PeakExtensions
    {
        public static T Get<T>(this IDictionary<string, object> peak, string key)
        {
            return (T)peak[key];
        }

        public static TimeSpan ChooseMinimumRetentionTime(this IDictionary<string, object> peak)
        {
            return peak.Get<TimeSpan>("retentionTimeMinimum");
        }

        public static TimeSpan ChooseMaximumRetentionTime(this IDictionary<string, object> peak)
        {
            return peak.Get<TimeSpan>("retentionTimeMaximum");
        }
    }
}
