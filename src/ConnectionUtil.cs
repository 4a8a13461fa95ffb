using System;
using System.Globalization;

namespace IPChanger
{
    internal static class ConnectionUtil
    {
        /// <summary>
        /// Accepts only a dotted IPv4 text of four decimal parts, each 0 to 255, because
        /// IPConfiguration.ipComponents converts exactly four parts with Convert.ToUInt16.
        /// </summary>
        public static bool validateIP(string IP)
        {
            if (String.IsNullOrEmpty(IP))
                return false;

            String[] components = IP.Split('.');
            if (components.Length != 4)
                return false;

            foreach (String component in components)
            {
                int value;
                // NumberStyles.None takes digits only: no sign, spaces or hex.
                if (!int.TryParse(component, NumberStyles.None, CultureInfo.InvariantCulture, out value) || value > 255)
                    return false;
            }
            return true;
        }
    }
}
