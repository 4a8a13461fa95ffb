/*
 * Checks that validateIP accepts a four-part dotted address and refuses empty, short, long,
 * empty-part, out-of-range, signed and non-digit text.
 */
using Xunit;

namespace IPChanger.Tests
{
    public class ConnectionUtilTests
    {
        [Fact]
        public void AcceptsDottedAddress()
        {
            Assert.True(ConnectionUtil.validateIP("192.168.0.255"));
        }

        [Theory]
        [InlineData("")]
        [InlineData("10.0.0")]
        [InlineData("10.0.0.1.2")]
        [InlineData("10.0..1")]
        [InlineData("10.0.0.256")]
        [InlineData("10.0.0.+1")]
        [InlineData("10.0.0.x")]
        public void RefusesOtherText(string IP)
        {
            Assert.False(ConnectionUtil.validateIP(IP));
        }
    }
}
