/*
 * Writes a MarkingFfd12 with two barcodes and all amount fields set through DataContractSerializer
 * into a memory stream, reads it back and expects the barcodes, status, fractional flag, amount
 * numerator and denominator and unit to match.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Brarovo.Front.Api.Data.Device.Tasks;
using Xunit;

namespace Tests
{
    public class MarkingFfd12Tests
    {
        [Fact]
        public void SurvivesADataContractRoundTrip()
        {
            var marking = new MarkingFfd12(new List<string> { "0104600439931256", "21ABC" }, 2, true, 1, 4, 10);
            var serializer = new DataContractSerializer(typeof(MarkingFfd12));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, marking);
            // Rewound so that ReadObject starts at the written data, not at its end.
            stream.Position = 0;

            var copy = (MarkingFfd12)serializer.ReadObject(stream);

            Assert.Equal(marking.Barcodes, copy.Barcodes);
            Assert.Equal((2, true, (int?)1, (int?)4, (int?)10), (copy.Status, copy.IsFractionalAmount, copy.AmountNumerator, copy.AmountDenominator, copy.Unit));
        }
    }
}
