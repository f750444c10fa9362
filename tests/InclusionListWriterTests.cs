/*
 * Checks that each inclusion-list writer exported through MEF under the contract name, picked by
 * its Name metadata, turns two peak dictionaries into the expected CSV table. The peaks use the
 * same keys and types as the host builds. Retention times are TimeSpan values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace AgilentTargetedMsmsExport.Tests
{
    public class InclusionListWriterTests
    {
        [Theory]
        [InlineData("[Beta] Agilent Targeted MSMS Table",
            "TargetedMSMSTable",
            "On,Prec. m/z,Z,Ret. time (min),Delta ret. time (min),Iso. width,Collision energy,Acquisition time (ms/spec)",
            "True,445.123456,2,10,0.5,Medium (~4 m/z),,",
            "True,612.5,1,12.25,0.6,Medium (~4 m/z),,")]
        [InlineData("[Beta] Agilent Preferred MSMS Table",
            "AutoPreferredExcludeMSMSTable",
            "On,Prec. m/z,Delta m/z (ppm),Z,Prec. Type,Ret. time (min),Delta ret. time (min),Iso. width,Collision energy",
            "True,445.123456,100,2,Preferred,10,0.5,Medium (~4 m/z),",
            "True,612.5,100,1,Preferred,12.25,0.6,Medium (~4 m/z),")]
        public void WriterFoundThroughMefWritesOneRowPerPeak(string name, params string[] expectedLines)
        {
            // German culture uses a comma as its decimal separator, so the expected dots show that
            // the writers format numbers culture-invariantly.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            var catalog = new AssemblyCatalog(typeof(AgilentTargetedMsmsTable).Assembly);
            // Single fails the test if no export, or more than one, carries the name.
            var writer = new CompositionContainer(catalog)
                .GetExports<Action<IEnumerable<IDictionary<string, object>>, Stream>, IDictionary<string, object>>("Nonlinear.Rothbury.Lcms.InclusionListWriter2")
                .Single(export => (string)export.Metadata["Name"] == name);
            // The expected delta is the larger distance from the mean to either bound: 10−9.5=0.5
            // beats 10.2−10=0.2, and 12.85−12.25=0.6 beats 0.25.
            var peaks = new[]
            {
                Peak(445.123456, 2, 10, 9.5, 10.2),
                Peak(612.5, 1, 12.25, 12, 12.85),
            };
            var stream = new MemoryStream();

            writer.Value(peaks, stream);

            // The writer must leave the stream open, because the caller owns and closes it.
            Assert.True(stream.CanWrite);
            // Every row, including the last, ends with Environment.NewLine.
            Assert.Equal(string.Join(Environment.NewLine, expectedLines) + Environment.NewLine, Encoding.ASCII.GetString(stream.ToArray()));
        }

        private static IDictionary<string, object> Peak(double mz, int z, double mean, double minimum, double maximum)
        {
            return new Dictionary<string, object>
            {
                ["mz"] = mz,
                ["z"] = z,
                ["retentionTimeMean"] = TimeSpan.FromMinutes(mean),
                ["retentionTimeMinimum"] = TimeSpan.FromMinutes(minimum),
                ["retentionTimeMaximum"] = TimeSpan.FromMinutes(maximum),
            };
        }
    }
}
