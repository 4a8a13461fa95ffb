/*
 * Wraps the native SelriRa_API calls for one instrument and keeps a daily exception log beside the
 * program. StartTracers must run before either exceptionLog overload, because it creates the tr
 * listener they write to. A day counter in application settings goes up each time a start finds no
 * log for today. When it reaches log_daysTodeleteFiles, the whole log folder is deleted and the
 * counter goes back to 1. The instrument methods send the instance byte to the native entry
 * points, and the address strings travel through StringBuilder buffers of capacity 100.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics; //used for exception handling
using System.IO;

namespace IPChanger
{
    #region APIs

    /// <summary>
    /// Wraps the native SelriRa_API calls for one instrument. The private instance byte is never
    /// assigned here, so every call goes to instance 0.
    /// </summary>
    public class BERT
    {
        /// <summary>
        /// Each extern binds by entry-point name, so a missing DLL or export shows up only when
        /// that method is first called.
        /// </summary>
        [DllImport("SelriRa_API.dll", EntryPoint = "APIConnect")]
        static extern bool apiConnect(byte instance, string ip);

        [DllImport("SelriRa_API.dll", EntryPoint = "APIDisconnect")]
        static extern bool apiDisconnect(byte instance);

        /// <summary>
        /// Data is passed by ref so the native side can write a register value back into the
        /// caller's variable.
        /// </summary>
        [DllImport("SelriRa_API.dll", EntryPoint = "APIAccessBoardRegister")]
        static extern bool apiAccessBoardRegister(byte instance, byte Read_Write, UInt16 Index, UInt16 Reg, ref UInt16 Data);

        [DllImport("SelriRa_API.dll", EntryPoint = "APIChangeIPConfiguration")]
        static extern bool apiChangeIPConfiguration(byte instance, StringBuilder IP);

        [DllImport("SelriRa_API.dll", EntryPoint = "APISetEthIPMask")]
        static extern bool apiSetEthIPMask(byte instance, StringBuilder ipMask);

        [DllImport("SelriRa_API.dll", EntryPoint = "APISetEthIPGateway")]
        static extern bool apiSetEthIPGateway(byte instance, StringBuilder ipGateway);

        /// <summary>
        /// readIPConfiguration takes its text from the StringBuilder argument, not from this return
        /// value.
        /// </summary>
        [DllImport("SelriRa_API.dll", EntryPoint = "APIreadIPConfiguration")]
        static extern string apireadIPConfiguration(byte instance, StringBuilder myString);

        [DllImport("SelriRa_API.dll", EntryPoint = "APIreadIPMask")]
        static extern bool apireadIPMask(byte instance, StringBuilder IPMask);

        [DllImport("SelriRa_API.dll", EntryPoint = "APIreadGateway")]
        static extern bool apireadGateway(byte instance, StringBuilder IPGateway);

        [DllImport("SelriRa_API.dll", EntryPoint = "APIReadBoardID")]
        public static extern int apiReadBoardID(byte instance); //Reads Board ID

        [DllImport("SelriRa_API.dll", EntryPoint = "APICheck4039PolariseRev")]
        public static extern int apiCheck4039PolariseRev(byte instance, ref int PolariseRevision);

        #endregion
        private byte instance;

        /// <summary>
        /// ts and tr stay null until StartTracers runs; calling exceptionLog earlier throws a
        /// NullReferenceException on tr.
        /// </summary>
        public TraceSource ts;
        public TextWriterTraceListener tr;
        /// <summary>
        /// Counts entries written by both exceptionLog overloads since the last StartTracers, which
        /// resets it to 0.
        /// </summary>
        public int expectionCounter;

        public BERT()
        {

        }

        #region ExceptionLogger

        /// <summary>
        /// Example: log_daysTodeleteFiles is 7 and the counter is 6. The first start on a new day
        /// raises it to 7, and 7 &gt;= 7 deletes the folder and sets the counter to 1. The folder
        /// is then recreated and today's file starts empty.
        /// </summary>
        public void StartTracers()
        {
            if (!Directory.Exists(Environment.CurrentDirectory + "/Exception log"))
            {
                // A missing log folder is treated like a new day, so it also advances the counter.
                Properties.Settings.Default["log_DayCounter"] = int.Parse(Properties.Settings.Default["log_DayCounter"].ToString()) + 1; //I'm increasing the number so when it terminate my app it will be deleting it in the right time
                Properties.Settings.Default.Save();
            }
            else
            {
                // The M-d-yyyy file name gives one file per calendar day, so later starts on the
                // same day leave the counter unchanged.
                if (!File.Exists(Environment.CurrentDirectory + "\\Exception log\\Exception " + DateTime.Now.ToString("M-d-yyyy") + ".txt"))
                {
                    Properties.Settings.Default["log_DayCounter"] = int.Parse(Properties.Settings.Default["log_DayCounter"].ToString()) + 1; //I'm increasing the number so when it terminate my app it will be deleting it in the right time
                    Properties.Settings.Default.Save();
                }
            }

            // int.Parse throws a FormatException if either setting does not hold integer text.
            if (int.Parse(Properties.Settings.Default["log_DayCounter"].ToString()) >= int.Parse(Properties.Settings.Default["log_daysTodeleteFiles"].ToString()) && Directory.Exists(Environment.CurrentDirectory + "/Exception log"))
            {
                // The recursive delete removes every daily file, today's included.
                Directory.Delete(Environment.CurrentDirectory + "/Exception log", true);
                Properties.Settings.Default["log_DayCounter"] = 1; // Default value
                Properties.Settings.Default.Save();
            }

            // Recreates the folder both on a first run and right after the deletion above.
            if (!Directory.Exists(Environment.CurrentDirectory + "/Exception log")) // again here just making sure that the folder is not there before creating it
            {
                Directory.CreateDirectory(Environment.CurrentDirectory + "/Exception log");
            }

            ts = new TraceSource("Exception log file");
            tr = new TextWriterTraceListener(Environment.CurrentDirectory + "\\Exception log\\Exception " + DateTime.Now.ToString("M-d-yyyy") + ".txt"); //to log the error messages from try and catch
            // The dated separator marks where each session begins inside the day's file.
            tr.WriteLine("___________________________" + DateTime.Now.ToString() + "_____________________________");

            ts.Switch = new SourceSwitch("mySwitch", "my switch");
            // With level Error, only TraceEvent calls at Error or a more severe level reach the
            // listener.
            ts.Switch.Level = SourceLevels.Error;
            ts.Listeners.Clear();
            ts.Listeners.Add(tr);
            System.Diagnostics.Trace.AutoFlush = true;
            // Writes a fixed Error event to the file at every start.
            ts.TraceEvent(TraceEventType.Error, 0, "error message");
            expectionCounter = 0;
        }


        /// <summary>
        /// ex.ToString() includes the stack trace. The explicit Flush puts each entry on disk even
        /// if the process ends soon after.
        /// </summary>
        public void exceptionLog(Exception ex)
        {
            tr.WriteLine(DateTime.Now.ToString() + " > " + ex.ToString());
            tr.WriteLine("-------------------------------------------------------");
            tr.Flush();
            expectionCounter += 1;
        }

        /// <summary>
        /// ExceptionObject is typed as object, so it is written through its ToString().
        /// </summary>
        public void exceptionLog(UnhandledExceptionEventArgs ex)
        {
            tr.WriteLine("Unhandled Exception:");
            tr.WriteLine(DateTime.Now.ToString() + " > " + ex.ExceptionObject.ToString());
            tr.WriteLine("-------------------------------------------------------");
            tr.Flush();
            expectionCounter += 1;
        }

        #endregion

        public bool Connect(string ipAddress)
        {
            return apiConnect(instance, ipAddress);
        }

        public bool Disconnect()
        {
            return apiDisconnect(instance);
        }

        public int ReadBoardID()
        {
            return apiReadBoardID(instance);
        }

        public bool AccessBoardRegister(byte Read_Write, UInt16 Index, UInt16 Reg, ref UInt16 Data)
        {
            return apiAccessBoardRegister(instance, Read_Write, Index, Reg, ref Data);
        }

        public int Check4039PolariseRev(ref int PolariseRevision)
        {
            return apiCheck4039PolariseRev(instance, ref PolariseRevision);
        }

        /// <summary>
        /// The IP text is copied into a writable 100-capacity buffer for the native call, and the
        /// native result is returned unchanged.
        /// </summary>
        public bool ChangeIPConfiguration(String IP)
        {
            StringBuilder IPConfiguration = new StringBuilder(100);
            IPConfiguration.Append(IP);
            return apiChangeIPConfiguration(instance, IPConfiguration);

        }
        /// <summary>
        /// Returns true on every path. IP gets whatever text is in the buffer after the call, which
        /// is an empty string if nothing was written.
        /// </summary>
        public bool readIPConfiguration(ref String IP)
        {
            StringBuilder IPConfiguration = new StringBuilder(100);
            apireadIPConfiguration(instance, IPConfiguration);
            IP = IPConfiguration.ToString();
            return true;
        }
        /// <summary>
        /// Same buffer pattern as ChangeIPConfiguration, and it returns the native result.
        /// </summary>
        public bool SetEthIPMask(String ipMask)
        {
            StringBuilder Mask = new StringBuilder(100);
            Mask.Append(ipMask);
            return apiSetEthIPMask(instance, Mask);
        }
        /// <summary>
        /// Like readIPConfiguration: returns true on every path and takes IPMask from the buffer
        /// contents.
        /// </summary>
        public bool readIPMask(ref String IPMask)
        {
            StringBuilder Mask = new StringBuilder(100);
            apireadIPMask(instance, Mask);
            IPMask = Mask.ToString();
            return true;
        }
        /// <summary>
        /// Same buffer pattern as ChangeIPConfiguration, for the gateway address.
        /// </summary>
        public bool SetEthIPGateway(String ipGateway)
        {
            StringBuilder Gateway = new StringBuilder(100);
            Gateway.Append(ipGateway);
            return apiSetEthIPGateway(instance, Gateway);
        }
        /// <summary>
        /// Like readIPConfiguration: returns true on every path and takes IPGateway from the buffer
        /// contents.
        /// </summary>
        public bool readGateway(ref String IPGateway)
        {
            StringBuilder Gateway = new StringBuilder(100);
            apireadGateway(instance, Gateway);
            IPGateway = Gateway.ToString();
            return true;
        }

    }

}
