/*
 * Wraps a native connector handle created with the IP connector type and passes it as the first
 * argument of every operation. Most operations forward to the static native calls that
 * USBConnector declares; only the compatibility-mode read and write use entry points declared
 * here. The constructor creates the handle, and the tests connect before reading or writing
 * through it.
 */
using System;
using System.Runtime.InteropServices;

namespace IPChanger.Connectors
{
    /// <summary>
    /// Connects over IP through the same native library as USBConnector, whose native calls it
    /// shares. It does not derive from USBConnector, since IPConfiguration hides compatibility mode
    /// for USBConnector.
    /// </summary>
    internal class IPConnector : IConnector
    {
        /// <summary>
        /// Starts at IntPtr.Zero and is set once, in the constructor, to the handle returned by
        /// createInstance.
        /// </summary>
        private IntPtr instance = IntPtr.Zero;

        private const string DLLPATH = "MLMaintenanceAPI.dll";

        /// <summary>
        /// UnmanagedType.I1 marshals a one-byte native boolean; the address comes back through IP,
        /// packed with the first dotted part in the low byte.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlconnector_ipCompatibleModeReader", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool ipCompatibleModeReader(IntPtr instance, ref uint IP);

        /// <summary>
        /// Takes the packed address by value, in the same byte order that the reader returns.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlconnector_ipCompatibleModeChanger", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        private static extern bool ipCompatibleModeChanger(IntPtr instance, uint IP);

        public IPConnector()
        {
            // Only the type field is set; any other fields keep their default values.
            instanceparams param = new instanceparams();
            param.type = CONNECTORTYPE.IP;
            this.instance = USBConnector.createInstance(param);
        }

        public bool AccessRegister(REGOP op, byte index, ushort reg, ref ushort data)
        {
            return USBConnector.accessRegister(instance, op, index, reg, ref data);
        }

        /// <summary>
        /// address is the instrument's IP address as the user typed it.
        /// </summary>
        public bool Connect(string address)
        {
            return USBConnector.openConnection(instance, address);
        }

        public bool Disconnect()
        {
            return USBConnector.closeConnection(instance);
        }

        public bool ReadIP(ref uint ip)
        {
            return USBConnector.ipReader(instance, ref ip);
        }

        public bool ReadMask(ref uint mask)
        {
            return USBConnector.maskReader(instance, ref mask);
        }

        public bool ReadGateway(ref uint gateIp)
        {
            return USBConnector.gatewayReader(instance, ref gateIp);
        }

        public bool ReadBoardId(ref ushort bid)
        {
            return USBConnector.boardIdReader(instance, ref bid);
        }

        public bool WriteIP(uint IP)
        {
            return USBConnector.ipChanger(instance, IP);
        }

        public bool WriteMask(uint mask)
        {
            return USBConnector.maskChanger(instance, mask);
        }

        public bool WriteGateway(uint gateIp)
        {
            return USBConnector.gatewayChanger(instance, gateIp);
        }

        public bool ReadMACAddress(ref ulong MACAddr)
        {
            // Packed with the first byte lowest; the tests read 11-22-33-44-55-66 as
            // 0x665544332211.
            return USBConnector.MACAddrReader(instance, ref MACAddr);
        }

        public bool ReadIpCompatibleMode(ref uint IP)
        {
            // The tests show this reads the same address that ReadIP reads.
            return ipCompatibleModeReader(instance, ref IP);
        }

        public bool WriteIpCompatibleMode(uint IP)
        {
            return ipCompatibleModeChanger(instance, IP);
        }

        public bool Startbootloader(byte read_write, byte index, ushort reg, ref ushort data)
        {
            // A read_write value of 1 writes data, and AccessRegister can then read the value
            // back.
            return USBConnector.bootLoader(instance, read_write, index, reg, ref data);
        }
    }
}
