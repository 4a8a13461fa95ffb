using System;
using Xunit;

namespace IPChanger.Tests
{
    /// <summary>
    /// xUnit runs classes in one collection one at a time, so tests that change the shared
    /// instrument's address do not overlap.
    /// </summary>
    [Collection("Instrument")]
    public class BERTTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets a fresh BERT that Dispose
        /// disconnects.
        /// </summary>
        private readonly BERT bert = new BERT();

        public void Dispose()
        {
            bert.Disconnect();
        }

        [Fact]
        public void ConnectsOnlyAtTheInstrumentsAddress()
        {
            Assert.False(bert.Connect("127.0.0.2"));
            Assert.True(bert.Connect("127.0.0.1"));
            Assert.True(bert.Disconnect());
        }

        [Fact]
        public void SlaveBootloaderRegisterIsWrittenAndReadBack()
        {
            ushort data = 0x0001, read = 0;
            Assert.True(bert.Connect("127.0.0.1"));
            // An operation byte of 1 writes data; the next call passes 0 to read it back into
            // read.
            Assert.True(bert.AccessBoardRegister(1, 4, 1, ref data));
            Assert.True(bert.AccessBoardRegister(0, 4, 1, ref read));
            Assert.Equal(1, read);
        }

        [Fact]
        public void ChangedConfigurationIsReadBackAsText()
        {
            string ip = null, mask = null, gateway = null;
            Assert.True(bert.Connect("127.0.0.1"));
            try
            {
                // Three dotted parts are refused, so the address is left unchanged.
                Assert.False(bert.ChangeIPConfiguration("127.0.0"));
                Assert.True(bert.ChangeIPConfiguration("127.0.0.3"));
                Assert.True(bert.SetEthIPMask("255.255.0.0"));
                Assert.True(bert.SetEthIPGateway("127.0.0.9"));
                bert.readIPConfiguration(ref ip);
                bert.readIPMask(ref mask);
                bert.readGateway(ref gateway);
                Assert.Equal("127.0.0.3", ip);
                Assert.Equal("255.255.0.0", mask);
                Assert.Equal("127.0.0.9", gateway);
            }
            finally
            {
                // Restores the address so that later tests can still connect at 127.0.0.1.
                bert.ChangeIPConfiguration("127.0.0.1");
            }
        }

        [Fact]
        public void ReadsBoardIdAndPolariseRevision()
        {
            int revision = 0;
            // Set before Connect; the assertions below expect these same values back.
            Environment.SetEnvironmentVariable("INSTRUMENT_BOARD_ID", "4039");
            Environment.SetEnvironmentVariable("INSTRUMENT_POLARISE_REV", "2");
            Assert.True(bert.Connect("127.0.0.1"));
            Assert.Equal(4039, bert.ReadBoardID());
            // Returns 1 and stores the revision through the ref argument.
            Assert.Equal(1, bert.Check4039PolariseRev(ref revision));
            Assert.Equal(2, revision);
        }
    }
}
