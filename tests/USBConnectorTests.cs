/*
 * Tests USBConnector's device listing and selection of one attached instrument, plus its refusal
 * of compatibility mode. The constructor sets INSTRUMENT_USB_DEVICES so that slot 3 holds an
 * AT4039E and slot 5 an MLBERT, and FromItem builds connectors from "slot : type" text.
 */
using System;
using IPChanger.Connectors;
using Xunit;

namespace IPChanger.Tests
{
    [Collection("Instrument")]
    public class USBConnectorTests
    {
        public USBConnectorTests()
        {
            // Comma-separated "slot=type code" pairs, with each code taken from the DEVICES enum.
            Environment.SetEnvironmentVariable("INSTRUMENT_USB_DEVICES", "3=" + (int)DEVICES.AT4039E + ",5=" + (int)DEVICES.MLBERT);
        }

        /// <summary>
        /// Made from a drop-down item the way cb_USB_DropDownClosed makes it.
        /// </summary>
        private static USBConnector FromItem(string item)
        {
            String[] temp = item.Split(':');
            // Enum.Parse trims the space after the colon, and Convert.ToInt32 accepts the trailing
            // space in "3 ". The type code goes first and the slot second.
            return new USBConnector((int)(DEVICES)Enum.Parse(typeof(DEVICES), temp[1]), Convert.ToInt32(temp[0]));
        }

        [Fact]
        public void ListsTheAttachedInstruments()
        {
            // Slots with no device stay 0, so exactly two entries are non-zero.
            int[] d = new int[32];
            Assert.True(USBConnector.GetterMlDevices(d));
            Assert.Equal((int)DEVICES.AT4039E, d[3]);
            Assert.Equal((int)DEVICES.MLBERT, d[5]);
            Assert.Equal(2, Array.FindAll(d, v => v != 0).Length);
        }

        [Fact]
        public void ConnectsToAChosenInstrumentOnly()
        {
            using (USBConnector conn = FromItem("3 : AT4039E"))
            {
                // The address text is empty; the slot and type given to the constructor pick the
                // device.
                Assert.True(conn.Connect(""));
                Assert.True(conn.Disconnect());
            }
            // The right slot with the wrong type fails, and so does an empty slot, below.
            using (USBConnector conn = FromItem("3 : MLBERT"))
                Assert.False(conn.Connect(""));
            using (USBConnector conn = FromItem("4 : MLBERT"))
                Assert.False(conn.Connect(""));
        }

        [Fact]
        public void CompatibleModeIsNotSupported()
        {
            uint ip = 0;
            using (USBConnector conn = FromItem("5 : MLBERT"))
            {
                Assert.True(conn.Connect(""));
                // Throws NotSupportedException instead of returning false.
                Assert.Throws<NotSupportedException>(() => conn.ReadIpCompatibleMode(ref ip));
                Assert.Throws<NotSupportedException>(() => conn.WriteIpCompatibleMode(ip));
            }
        }
    }
}
