/*
 * Drives IPConnector directly against the instrument at 127.0.0.1. It covers connecting, moving
 * the address and connecting at the new one, compatibility-mode access, mask and gateway, the MAC
 * address, and a bootloader write. Tests that move the address restore it in finally, so later
 * tests can connect. The class shares the "Instrument" collection, so it never runs alongside
 * other classes that use the same instrument.
 */
using System;
using IPChanger.Connectors;
using Xunit;

namespace IPChanger.Tests
{
    /// <summary>
    /// Runs against the stand-in instrument at its default address, 127.0.0.1 on this machine.
    /// Addresses are packed as IPConfiguration packs them, the first part in the low byte.
    /// </summary>
    [Collection("Instrument")]
    public class IPConnectorTests : IDisposable
    {
        /// <summary>
        /// 127 becomes 0x7F in the low byte, and the last part, 1, is in the top byte.
        /// </summary>
        private const uint Home = 0x0100007F;       // 127.0.0.1
        /// <summary>
        /// Differs from Home only in the top byte, which holds the last part.
        /// </summary>
        private const uint Moved = 0x0200007F;      // 127.0.0.2
        private readonly IPConnector conn = new IPConnector();

        public void Dispose()
        {
            // Called after every test, whatever the test left connected; its result is ignored.
            conn.Disconnect();
        }

        [Fact]
        public void ConnectsOnlyAtTheInstrumentsAddress()
        {
            Assert.False(conn.Connect("127.0.0.2"));
            Assert.True(conn.Connect("127.0.0.1"));
            Assert.True(conn.Disconnect());
        }

        [Fact]
        public void ChangedAddressIsReadBackAndConnectedTo()
        {
            uint ip = 0;
            Assert.True(conn.Connect("127.0.0.1"));
            Assert.True(conn.ReadIP(ref ip));
            Assert.Equal(Home, ip);
            try
            {
                Assert.True(conn.WriteIP(Moved));
                Assert.True(conn.ReadIP(ref ip));
                Assert.Equal(Moved, ip);
                // A separate native instance; it can only connect at the address that was just
                // written.
                IPConnector other = new IPConnector();
                Assert.False(other.Connect("127.0.0.1"));
                Assert.True(other.Connect("127.0.0.2"));
            }
            finally
            {
                // Writes Home back through the normal path, even if an assertion above failed.
                conn.WriteIP(Home);
            }
        }

        [Fact]
        public void CompatibleModeReadsAndChangesTheAddress()
        {
            uint ip = 0;
            Assert.True(conn.Connect("127.0.0.1"));
            Assert.True(conn.ReadIpCompatibleMode(ref ip));
            Assert.Equal(Home, ip);
            try
            {
                Assert.True(conn.WriteIpCompatibleMode(Moved));
                // Read back with ReadIP, which shows that both paths change the same address.
                Assert.True(conn.ReadIP(ref ip));
                Assert.Equal(Moved, ip);
            }
            finally
            {
                conn.WriteIP(Home);
            }
        }

        [Fact]
        public void ChangedMaskAndGatewayAreReadBack()
        {
            uint mask = 0, gateway = 0;
            Assert.True(conn.Connect("127.0.0.1"));
            Assert.True(conn.WriteMask(0x00FFFFFF));    // 255.255.255.0
            Assert.True(conn.WriteGateway(0xFE00007F)); // 127.0.0.254
            Assert.True(conn.ReadMask(ref mask));
            Assert.True(conn.ReadGateway(ref gateway));
            Assert.Equal(0x00FFFFFFu, mask);
            Assert.Equal(0xFE00007Fu, gateway);
        }

        [Fact]
        public void ReadsTheMACAddress()
        {
            ulong mac = 0;
            Environment.SetEnvironmentVariable("INSTRUMENT_MAC", "11-22-33-44-55-66");
            Assert.True(conn.Connect("127.0.0.1"));
            Assert.True(conn.ReadMACAddress(ref mac));
            // 0x11 sits in the lowest byte and 0x66 in bits 40 to 47.
            Assert.Equal(0x665544332211UL, mac);
        }

        [Fact]
        public void BootloaderCommandWritesTheRegister()
        {
            ushort data = 1, read = 0;
            Assert.True(conn.Connect("127.0.0.1"));
            // read_write 1 writes data to register 1 at index 0, which AccessRegister then reads.
            Assert.True(conn.Startbootloader(1, 0, 1, ref data));
            Assert.True(conn.AccessRegister(REGOP.READ, 0, 1, ref read));
            Assert.Equal(1, read);
        }
    }
}
