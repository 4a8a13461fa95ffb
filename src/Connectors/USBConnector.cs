/*
 * Exposes the interface over USB by passing each call to a native maintenance library. The
 * constructor asks the library for an opaque handle, and every instance method sends that handle
 * as the first argument. Dispose releases it. One static entry point lists attached devices
 * without needing a handle. The two compatible-mode operations are refused.
 */
using System;
using System.Runtime.InteropServices;

namespace IPChanger.Connectors
{
    internal class USBConnector : IConnector, IDisposable
    {
        /// <summary>
        /// Opaque native handle from createInstance. It is shared by all instance methods, and zero
        /// means none was created or it has been released.
        /// </summary>
        protected IntPtr instance = IntPtr.Zero;

        /// <summary>
        /// Library file that every DllImport below loads. All its entry points use the StdCall
        /// convention.
        /// </summary>
        private const string DLLPATH = "MLMaintenanceAPI.dll";

        /// <summary>
        /// Filled by the constructor before it is passed to createInstance, so a device is chosen
        /// when the object is built.
        /// </summary>
        public instanceparams param = new instanceparams();

        [DllImport(DLLPATH, EntryPoint = "mlconnector_createInstance", CallingConvention = CallingConvention.StdCall)]
        protected internal static extern IntPtr createInstance(instanceparams param);

        [DllImport(DLLPATH, EntryPoint = "mlconnector_destroyInstance", CallingConvention = CallingConvention.StdCall)]
        protected static extern void destroyInstance(IntPtr instance);

        /// <summary>
        /// The I1 return marshalling reads the native result as a one-byte bool instead of the
        /// default four-byte Windows BOOL. Each bool import below repeats it so the upper bytes of
        /// the result are not misread.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlconnector_openConnection", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected internal static extern bool openConnection(IntPtr instance, string address);

        [DllImport(DLLPATH, EntryPoint = "mlconnector_closeConnection", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected internal static extern bool closeConnection(IntPtr instance);

        [DllImport(DLLPATH, EntryPoint = "mlconnector_accessRegister", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected internal static extern bool accessRegister(IntPtr instance, REGOP op, byte index, ushort reg, ref ushort data);

        [DllImport(DLLPATH, EntryPoint = "mlconnector_ipReader", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected internal static extern bool ipReader(IntPtr instance, ref uint IP);

        [DllImport(DLLPATH, EntryPoint = "mlconnector_maskReader", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected internal static extern bool maskReader(IntPtr instance, ref uint mask);

        [DllImport(DLLPATH, EntryPoint = "mlconnector_gatewayReader", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected internal static extern bool gatewayReader(IntPtr instance, ref uint gateIp);

        [DllImport(DLLPATH, EntryPoint = "mlconnector_boardIdReader", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected internal static extern bool boardIdReader(IntPtr instance, ref ushort bid);



        [DllImport(DLLPATH, EntryPoint = "mlconnector_ipChanger", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected internal static extern bool ipChanger(IntPtr instance, uint IP);

        [DllImport(DLLPATH, EntryPoint = "mlconnector_maskChanger", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected internal static extern bool maskChanger(IntPtr instance, uint mask);

        [DllImport(DLLPATH, EntryPoint = "mlconnector_gatewayChanger", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected internal static extern bool gatewayChanger(IntPtr instance, uint gateIp);

        [DllImport(DLLPATH, EntryPoint = "mlconnector_MACAddrReader", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected internal static extern bool MACAddrReader(IntPtr instance, ref ulong macAddr);

        /// <summary>
        /// Static call with no handle. Only the array is passed and not its length, so how many
        /// entries get written is up to the native side.
        /// </summary>
        [DllImport(DLLPATH, EntryPoint = "mlconnector_getMLDevices", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected static extern Boolean GetMlDevices(int[] devices);

        [DllImport(DLLPATH, EntryPoint = "mlconnector_bootLoader", CallingConvention = CallingConvention.StdCall)]
        [return: MarshalAsAttribute(UnmanagedType.I1)]
        protected internal static extern bool bootLoader(IntPtr instance, byte read_write, byte index, ushort reg, ref ushort data);


        /// <summary>
        /// The index argument goes into pid_vid, and devInstance selects among devices sharing it.
        /// The native handle is created here, before Connect, so Connect only opens the link on
        /// that existing handle.
        /// </summary>
        public USBConnector(int index, int devInstance)
        {
            param.type = CONNECTORTYPE.USB;
            param.pid_vid = index;
            param.instance = devInstance;
            this.instance = createInstance(param);
        }
        /// <summary>
        /// Forwards unchanged; for a read, data is filled on return, and for a write its current
        /// value is sent.
        /// </summary>
        public bool AccessRegister(REGOP op, byte index, ushort reg, ref ushort data)
        {
            return accessRegister(instance, op, index, reg, ref data);
        }

        public bool Connect(string address)
        {
            return openConnection(instance, address);
        }

        public bool Disconnect()
        {
            return closeConnection(instance);
        }

        /// <summary>
        /// Zeroing the field after destroyInstance makes a second Dispose skip the native call
        /// instead of releasing the same handle twice.
        /// </summary>
        public void Dispose()
        {
            if (instance != IntPtr.Zero)
            {
                destroyInstance(instance);
                instance = IntPtr.Zero;
            }
        }

        public bool ReadIP(ref uint ip)
        {
            return ipReader(instance, ref ip);
        }

        public bool ReadMask(ref uint mask)
        {
            return maskReader(instance, ref mask);
        }

        public bool ReadGateway(ref uint gateIp)
        {
            return gatewayReader(instance, ref gateIp);
        }

        public bool ReadBoardId(ref ushort bid)
        {
            return boardIdReader(instance, ref bid);
        }

        /// <summary>
        /// The IP is passed as a packed uint, just as ReadIP returns it.
        /// </summary>
        public bool WriteIP(uint IP)
        {
            return ipChanger(instance, IP);
        }

        public bool WriteMask(uint mask)
        {
            return maskChanger(instance, mask);
        }

        public bool WriteGateway(uint gateIp)
        {
            return gatewayChanger(instance, gateIp);
        }

        public bool ReadMACAddress(ref ulong MACAddr)
        {
            return MACAddrReader(instance, ref MACAddr);
        }

        /// <summary>
        /// Public static route to the protected GetMlDevices, so callers can list devices before
        /// building any connector.
        /// </summary>
        public static bool GetterMlDevices(int[] devices)
        {
            return GetMlDevices(devices);
        }

        /// <summary>
        /// Compatible mode is not available over USB, so this throws instead of returning false.
        /// Callers that only check the bool will not catch it.
        /// </summary>
        public bool ReadIpCompatibleMode(ref uint IP)
        {
            throw new NotSupportedException();
        }

        public bool WriteIpCompatibleMode(uint IP)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// read_write is a raw byte rather than REGOP. The value passed through to the bootloader
        /// entry point is not checked.
        /// </summary>
        public bool Startbootloader(byte read_write, byte index, ushort reg, ref ushort data)
        {
            return bootLoader(instance, read_write, index, reg, ref data);
        }
    }
}
