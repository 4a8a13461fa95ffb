/*
 * Holds one device's network settings as text and declares an error callback that takes an
 * IPConfiguration.
 */
namespace IPChanger
{
    struct NetConfig
    {
        public string IP;
        public string NetMask;
        public string Gateway;
        public string MacAddress;
    }
    public delegate void NetConfigErrorEventHandler(IPConfiguration ipConfig);
}
