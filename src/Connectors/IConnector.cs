/*
 * Declares the contract for driving a connected instrument: opening and closing a link by address,
 * raw register access, and reading or writing its IP, mask, gateway, board id and MAC. It also
 * defines the register operation codes and the parameters that pick a transport.
 */
namespace IPChanger.Connectors
{
    public interface IConnector
    {
        bool Connect(string address);
        bool Disconnect();
        /// <summary>
        /// Reads return the value through the ref argument and writes take it from there; the bool
        /// reports whether the call succeeded.
        /// </summary>
        bool AccessRegister(REGOP op, byte index, ushort reg, ref ushort data);
        bool ReadIP(ref uint IP);
        bool ReadMask(ref uint mask);
        bool ReadGateway(ref uint gateIp);
        bool ReadBoardId(ref ushort bid);
        bool WriteIP(uint IP);
        bool WriteMask(uint mask);
        bool WriteGateway(uint gateIp);
        bool ReadMACAddress(ref ulong MACAddr);
        bool ReadIpCompatibleMode(ref uint IP);
        bool WriteIpCompatibleMode(uint IP);
        bool Startbootloader(byte read_write, byte index, ushort reg, ref ushort data);
    }
    public enum REGOP
    {
        READ = 0,
        WRITE = 1
    }
    /// <summary>
    /// Sent to the native side by value; pid_vid and instance pick one physical device of the given
    /// type.
    /// </summary>
    public struct instanceparams
    {
        public CONNECTORTYPE type;
        public int pid_vid;
        public int instance;
    }
    public enum CONNECTORTYPE
    {
        IP,
        USB
    }
}
