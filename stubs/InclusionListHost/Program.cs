// Stand-in for the LC-MS analysis host program that loads inclusion-list writers: it finds them
// through MEF, reads peaks from a CSV file and hands them to the writer named, with an output file.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using AgilentTargetedMsmsExport;

namespace InclusionListHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var catalog = new AssemblyCatalog(typeof(AgilentTargetedMsmsTable).Assembly);
            var writers = new CompositionContainer(catalog)
                .GetExports<Action<IEnumerable<IDictionary<string, object>>, Stream>, IDictionary<string, object>>("Nonlinear.Rothbury.Lcms.InclusionListWriter2")
                .ToList();
            var writer = writers.FirstOrDefault(export => (string)export.Metadata["Name"] == args[0]);
            if (writer == null)
            {
                foreach (var export in writers)
                {
                    Console.WriteLine(export.Metadata["Name"]);
                }
                return 1;
            }

            // Skips the header: mz,z,retentionTimeMean,retentionTimeMinimum,retentionTimeMaximum
            var peaks = File.ReadLines(args[1]).Skip(1).Select(ReadPeak).ToList();
            // The writers leave the stream open, so the host closes it.
            using (var stream = File.Create(args[2]))
            {
                writer.Value(peaks, stream);
            }
            return 0;
        }

        private static IDictionary<string, object> ReadPeak(string line)
        {
            string[] fields = line.Split(',');
            return new Dictionary<string, object>
            {
                ["mz"] = double.Parse(fields[0], CultureInfo.InvariantCulture),
                ["z"] = int.Parse(fields[1], CultureInfo.InvariantCulture),
                ["retentionTimeMean"] = Minutes(fields[2]),
                ["retentionTimeMinimum"] = Minutes(fields[3]),
                ["retentionTimeMaximum"] = Minutes(fields[4]),
            };
        }

        private static TimeSpan Minutes(string field)
        {
            return TimeSpan.FromMinutes(double.Parse(field, CultureInfo.InvariantCulture));
        }
    }
}
