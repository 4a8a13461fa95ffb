using IPChanger.Connectors;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace IPChanger
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : INotifyPropertyChanged
    {
        #region Binding var's
        /* Define new bindding var's */
        private BERT bert;
        public bool restart;
        private IConnector conn;
        #endregion

        #region Dependency Binds
        /*
        * Added all the bindings for the dependencies.
        * This follows the MVM principle, Whenever there is change in dependency,
        * the changes reflects to the representation
        */
        #region IP Connection
        private const string BINDISCONN = "IsConnected";
        private bool isconnected;
        public bool IsConnected
        {
            get { return isconnected; }
            set { isconnected = value; OnPropertyChanged(BINDISCONN); }
        }
        #endregion
        #endregion
        // bootloader mode is enabled for all the legacy hardware devices
        public bool withBootloadMode => true;
        public ushort BoardID { get; set; }
        private bool isML4039D;
        public bool IsML4039D { get { return isML4039D; } set { isML4039D = value; } }
        #region Constructor(s)
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            MessageBox.Show("Bug: " + e.ExceptionObject.ToString());
            bert.exceptionLog(e);
        }
        /// <summary>
        /// Constructor of the window
        /// </summary>
        public MainWindow()
        {
            // The handler registered below logs through bert, so bert must exist before it is
            // hooked up.
            InitializeComponent();
            bert = new BERT();
            conn = null;
            // Bindings in the XAML resolve against this window, so IsConnected changes reach the
            // view through PropertyChanged.
            this.DataContext = this;
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        }
        #endregion
        #region Property change event handler
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion

        #region Private(s)
        /// <summary>
        /// Will return the current board id
        /// </summary>
        /// <returns></returns>
        private ushort getBoardId()
        {
            if (!this.IsConnected)
                throw new ConnectionFailure();

            ushort bid = 0;

            if (!conn.ReadBoardId(ref bid))
                throw new InvalidBoardInfo();

            // if board ID is 10000 or greater, the hardware does not follow the legacy style BID, and hence it should be served with new BID read style
            if (bid < 10000)
                return bid;
            else
                return (ushort)(((bid >> 8) * 100) + (bid & 0x00ff));
        }
        private ushort getBoardRev()
        {
            if (!this.IsConnected)
                throw new ConnectionFailure();
            ushort boardRev = 0xff;
            if (!conn.AccessRegister(REGOP.READ, 0, 34, ref boardRev))
                throw new InvalidBoardInfo();
            return boardRev;
        }
        /// <summary>
        /// Connectet button click handler async
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btn_connect_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.IsConnected)
                {
                    this.Cursor = Cursors.Wait;
                    // DisconnectAsync returns true on success, so the flag is inverted; a failed
                    // disconnect leaves the window marked connected.
                    IsConnected = !await this.DisconnectAsync();
                    this.Cursor = Cursors.Arrow;
                    lbl_status.Content = "";
                    return;
                }
                else
                {
                    string IP = tb_IP.Text;
                    // In USB mode the text box is not validated, but its text is still saved and
                    // passed to ConnectAsync.
                    if (rb_IP.IsChecked == true)
                    {
                        if (!ConnectionUtil.validateIP(IP))
                            throw new InvalidIPException();
                    }
                    if (rb_USB.IsChecked == true)
                    {
                        if (cb_USB.SelectedIndex == -1)
                            throw new InvalidInstanceException();
                    }

                    // The address is stored before the attempt, so it is remembered even when the
                    // connection then fails.
                    Properties.Settings.Default["IP"] = tb_IP.Text;
                    Properties.Settings.Default.Save();

                    this.Cursor = Cursors.Wait;

                    // Disabled so a second click cannot start a parallel attempt; every catch
                    // falls through to re-enable it.
                    btn_connect.IsEnabled = false;
                    // A ConnectionFailure thrown on the worker thread is rethrown here by await
                    // and lands in the matching catch.
                    this.IsConnected = await this.ConnectAsync(IP);
                    this.Cursor = Cursors.Arrow;
                    // A failed read lands in the InvalidBoardInfo catch below.
                    BoardID = getBoardId();
                    lbl_status.Content = "Board ID: " + BoardID;
                }
            }
            catch (InvalidIPException)
            {
                this.IsConnected = false;
                MessageBox.Show("Invalid IP", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            catch (ConnectionFailure)
            {
                this.IsConnected = false;
                MessageBox.Show("Connection failed", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                // Only reached after the wait cursor was set, because the normal reset below the
                // await is skipped.
                this.Cursor = Cursors.Arrow;
            }
            catch (InvalidBoardInfo)
            {
                MessageBox.Show("Error retrieving board info", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            catch (InvalidInstanceException)
            {
                MessageBox.Show("Error! No USB instance is selected", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            btn_connect.IsEnabled = true;
        }
        /// <summary>
        /// Will attempt to connect to the target
        /// </summary>
        /// <param name="IP"></param>
        /// <returns></returns>
        private async Task<bool> ConnectAsync(string IP)
        {
            // Connect runs on the thread pool so the UI stays responsive while it blocks.
            return await Task.Run(() =>
            {
                if (!conn.Connect(IP))
                    throw new ConnectionFailure();
                return true;
            });
        }
        /// <summary>
        /// Will disconnet from the target
        /// </summary>
        /// <returns></returns>
        private async Task<bool> DisconnectAsync()
        {
            return await Task.Run(() =>
            {
                return conn.Disconnect();
            });
        }
        /// <summary>
        /// Will return the Board id from the target
        /// </summary>
        /// <returns></returns>
        private async Task<ushort> GetBoardIdAsync()
        {

            ushort bid = 0;

            // Returns the raw id, without the conversion done in getBoardId.
            return await Task.Run(() =>
            {
                if (!conn.ReadBoardId(ref bid))
                    throw new InvalidBoardInfo();
                return bid;
            });
        }
        #endregion
        public bool ConnectionState(string IPAddress)
        {
            try
            {
                string IP = tb_IP.Text;
                // Placeholder thread; if either string is empty it is never started and
                // threadStatus stays true, so the method returns false.
                Thread t = new Thread(new ThreadStart(() => { }));
                bool threadStatus = true;
                if (!String.IsNullOrEmpty(IPAddress) && !String.IsNullOrEmpty(IP))
                {
                    t = new Thread(new ThreadStart(() =>
                    {
                        threadStatus = true;
                        if (bert.Connect(IPAddress)) { threadStatus = false; }
                    }));
                    t.Start();
                    // threadStatus only turns false when bert.Connect succeeds within these 3000
                    // ms.
                    t.Join(3000);
                }
                if (threadStatus)
                {
                    t.Abort();
                    return false;
                }
                else
                {
                    IsConnected = true;
                    return true;
                }   // Returning true if connection is successfull
            }
            catch (Exception ex)
            {
                bert.exceptionLog(ex);
                return false;
            }
        }

        /// <summary>
        /// NetWork Configuration button click handler
        /// This will open up IP configurator
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_IPConfiguration_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                IPConfiguration ipConfig = new IPConfiguration(conn, ref restart);
                ipConfig.OnNetConfigError += Con_OnNetConfigError;
                ipConfig.ShowDialog();
                // The dialog reports through its own restart field; when true the whole process
                // ends here.
                restart = ipConfig.restart;
                if (restart)
                {
                    Environment.Exit(0);
                }
            }
            catch (Exception Eb)
            {
                bert.exceptionLog(Eb);
            }
        }

        /// <summary>
        /// NetConfig error event handler.
        /// If there is an error in configuring,
        /// will reset the connectivity
        /// </summary>
        /// <param name="ipConfig"></param>
        private async void Con_OnNetConfigError(IPConfiguration ipConfig)
        {
            ipConfig.Close();
            // Marked disconnected before the await, so the view updates even while the disconnect
            // is still running.
            this.IsConnected = false;
            await this.DisconnectAsync();
            lbl_status.Content = "";
        }

        /// <summary>
        /// Start Bootloader button click handler
        /// This will send bootloader command to the target
        /// and will exit the application
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btn_StartBootloader_Click(object sender, RoutedEventArgs e)
        {
            ushort regdata = 1;
            await StartBootloader(1, 0, 1, regdata);
            startPIC32UBL();
        }
        /// <summary>
        /// Sends bootloader start command to the target
        /// </summary>
        /// <param name="read_write">Read or Write</param>
        /// <param name="index">Index</param>
        /// <param name="reg">Register</param>
        /// <param name="data">Data</param>
        /// <returns></returns>
        public async Task<bool> StartBootloader(byte read_write, byte index, ushort reg, ushort data)
        {
            return await Task.Run(() =>
            {
            return conn.Startbootloader(read_write, index, reg, ref data);
            });
        }

        /// <summary>
        /// Waits at most 500 ms for the register write, then launches the loader and exits whether
        /// or not the write finished.
        /// </summary>
        private void bt_ML4079SlaveBootLoader_Click(object sender, RoutedEventArgs e)        // downloads the hex file directly to the slave while connected on the IO board
        {
            Thread t = new Thread(new ThreadStart(() =>
                {
                    ushort data = 0x0001;
                    bert.AccessBoardRegister(1, 4, 1, ref data);
                }));
            t.Start();
            t.Join(500);
            startPIC32UBL();
        }
        private void startPIC32UBL()
        {
            ProcessStartInfo start = new ProcessStartInfo();
            start.FileName = "PIC32UBL.exe";
            // The loader is started by file name only, and Exit(0) ends this tool right after the
            // launch.
            Process.Start(start);
            Environment.Exit(0);
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.IsConnected = false;
            this.IsML4039D = false;

            tb_IP.Text = Properties.Settings.Default["IP"].ToString();
            // Checking the radio button fires rb_IP_Checked, which creates the initial
            // IPConnector.
            rb_IP.IsChecked = true;

            var version = Assembly.GetExecutingAssembly().GetName();
            this.Title = string.Format("{0} v{1}", version.Name, version.Version);

            restart = false;
            bert.StartTracers();
        }
        private async void rb_IP_Checked(object sender, RoutedEventArgs e)
        {
            // Disconnecting uses the current connector, so it must finish before conn is replaced
            // below.
            if (IsConnected)
                IsConnected = !await this.DisconnectAsync();
            if (conn != null)
                conn = null;

            this.conn = new IPConnector();
            cb_USB.IsEnabled = false;

            rb_USB.IsChecked = false;
            tb_IP.IsEnabled = true;
            tb_IP.Focus();
        }

        private async void rb_USB_Checked(object sender, RoutedEventArgs e)
        {
            if (IsConnected)
                IsConnected = !await this.DisconnectAsync();
            // In USB mode conn stays null until a device is chosen in the drop-down. After a failed
            // disconnect the open connector is kept, so the next click can still disconnect it.
            if (conn != null && !IsConnected)
                conn = null;

            /* Populate the Combo box */
            int[] d = new int[32];
            USBConnector.GetterMlDevices(d);

            cb_USB.Items.Clear();
            // Each of the 32 slots is a device position; a nonzero value is a DEVICES member.
            // Items are written as "position : name", the format cb_USB_DropDownClosed splits on
            // ':'.
            for (int i = 0; i < 32; i++)
            {
                if (d[i] != 0)
                    cb_USB.Items.Add(String.Format("{0} : {1}", i, Enum.GetName(typeof(DEVICES), d[i])));
            }
            tb_IP.IsEnabled = false;

            rb_IP.IsChecked = false;
            cb_USB.IsEnabled = true;
            cb_USB.Focus();
        }

        private void cb_USB_DropDownClosed(object sender, EventArgs e)
        {
            /* Intialize the USB Connector */
            if (cb_USB.SelectedItem != null)
            {
                // temp[0] is the position and temp[1] the device name with a leading space;
                // Enum.Parse and Convert.ToInt32 both accept the surrounding whitespace.
                String[] temp = cb_USB.Text.Split(':');
                DEVICES d = (DEVICES)Enum.Parse(typeof(DEVICES), temp[1]);
                int pos = Convert.ToInt32(temp[0]);
                conn = new USBConnector((int)d, pos);
            }
        }

        private void cb_USB_DropDownOpened(object sender, EventArgs e)
        {
            /* Populate the Combo box */
            int[] d = new int[32];
            USBConnector.GetterMlDevices(d);

            cb_USB.Items.Clear();
            for (int i = 0; i < 32; i++)
            {
                if (d[i] != 0)
                    cb_USB.Items.Add(String.Format("{0} : {1}", i, Enum.GetName(typeof(DEVICES), d[i])));
            }
        }

        /// <summary>
        /// When the entered IP is not valid, will be thrown
        /// </summary>
        private class InvalidIPException : Exception
        {
            public InvalidIPException() : base() { }
        }
        /// <summary>
        /// When connection could not be established, will be thrown
        /// </summary>
        private class ConnectionFailure : Exception
        {
            public ConnectionFailure() : base() { }
        }
        /// <summary>
        /// When connectioon is established, but could not get board information
        /// </summary>
        private class InvalidBoardInfo : Exception
        {
            public InvalidBoardInfo() : base() { }
        }
        /// <summary>
        /// When a Un-known instance of a device is selected
        /// </summary>
        private class InvalidInstanceException : Exception
        {
            public InvalidInstanceException() : base() { }
        }
    }
}
