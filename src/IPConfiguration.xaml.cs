/*
 * A WPF window that reads and writes a device's IP address, network mask and gateway, and reads
 * its MAC address, through an IConnector. Each button handler turns the controls off, checks the
 * typed text, runs the blocking connector call on a pool thread with Task.Run, and puts the
 * controls back in a finally block. Addresses travel as a UInt32 split into two UInt16 halves, and
 * ipComponents and getIPString convert between that form and dotted text. Failures are nested
 * NetConfigError exceptions: the handler shows a message box and raises OnNetConfigError. A
 * successful write sets closeIPConf, which Window_Closed later reads.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using IPChanger.Connectors;


namespace IPChanger
{
    public partial class IPConfiguration : Window
    {
        /// <summary>
        /// Raised after every failure message, and also from Window_Closed when the user agrees to
        /// disconnect, so a subscriber gets both kinds of signal from this one event.
        /// </summary>
        public event NetConfigErrorEventHandler OnNetConfigError;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Copies nothing. It raises the event only when a handler is attached, so with no
        /// subscribers it does nothing.
        /// </summary>
        private void OnPropertyChanged(String propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Returns the value that was passed to the constructor. The constructor copies its ref
        /// argument into restart_, so this value stays separate from the caller's variable.
        /// </summary>
        public bool restart
        {
            get { return restart_; }
        }

        #region Events
        /// <summary>
        /// The setter raises PropertyChanged with the literal name "IsCompatible", so a rename must
        /// change that string as well.
        /// </summary>
        public bool IsCompatible 
        { 
            get { return isCompatible; }
            set
            {
                isCompatible = value;
                OnPropertyChanged("IsCompatible");
            } 
        }
        #endregion
        #region Construction
        private BERT bert;

        /// <summary>
        /// The connector is stored in conn, which every read and write uses. Restart is only read
        /// here, so later changes to restart_ never reach the caller's variable.
        /// </summary>
        public IPConfiguration(IConnector connector, ref Boolean Restart)
        {
            InitializeComponent();

            conn = connector;
            restart_ = Restart;
           
       }
        #endregion

        #region Events Handlers

        /// <summary>
        /// Validation runs before any device call, so invalid text never reaches the connector. The
        /// finally block puts the controls back whichever path is taken.
        /// </summary>
        private async void bt_ChangeIP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetGUIEnabled(false);
                String val = tb_IP.Text;
                
                // WrongIP is caught below and only shows "Invalid IP"; nothing is sent to the
                // device.
                if (ConnectionUtil.validateIP(val) == false)
                    throw new WrongIP();

                // In compatibility mode changeIPAsync writes through WriteIpCompatibleMode, which
                // it calls only when conn is an IPConnector. On failure it throws IPError itself,
                // so the else branch only covers a false return.
                if ( await changeIPAsync(val,cb_compatibilityMode.IsChecked.Value) )
                { // IP was changed                    
                    GUIState_AfterChange();
                    // Setting this makes Window_Closed ask whether to disconnect.
                    closeIPConf = true;
                }
                else
                    throw new IPError();
            }
            catch (WrongIP wip)
            {
                MessageBox.Show("Invalid IP", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);

                if (OnNetConfigError != null)
                    OnNetConfigError(this);
            }
            catch ( IPError iper)
            {
                MessageBox.Show("Failed to change IP Address", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);

                if (OnNetConfigError != null)
                    OnNetConfigError(this);
            }
            finally
            {
                // Runs after the message box has closed, so the controls stay disabled while an
                // error is on screen.
                SetGUIEnabled(true);
            }
        }

        /// <summary>
        /// The compatibility checkbox picks which connector read getIPAsync uses. The dotted result
        /// replaces the text box content only when the read succeeds.
        /// </summary>
        private async void bt_ReadIP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetGUIEnabled(false);

                // On failure getIPAsync throws IPError before the assignment, so the old text is
                // kept.
                tb_IP.Text = await getIPAsync(cb_compatibilityMode.IsChecked.Value);
                
            }
            catch (IPError iper)
            {
                MessageBox.Show("Failed to read IP Address", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);

                if (OnNetConfigError != null)
                    OnNetConfigError(this);
            }
            finally
            {
                SetGUIEnabled(true);
            }
        }

        /// <summary>
        /// Same flow as the IP change, but compatibility mode does not apply here. A mask is
        /// checked with the same validator as an IP address.
        /// </summary>
        private async void bt_ChangeMask_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetGUIEnabled(false);
                String val = tb_Mask.Text;
                if (ConnectionUtil.validateIP(val) == false)
                    throw new WrongNetMask();

                if (await changeNetMaskAsync(val))
                {  // Net Mask was changed
                    GUIState_AfterChange();
                    closeIPConf = true;
                }
                else
                    throw new NetMaskError();
            }
            catch (WrongNetMask wnsm)
            {
                MessageBox.Show("Invalid network mask", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                if (OnNetConfigError != null)
                    OnNetConfigError(this);
            }
            catch (NetMaskError nsm)
            {
                MessageBox.Show("Failed to change network mask", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                if (OnNetConfigError != null)
                    OnNetConfigError(this);
            }
            finally
            {
                SetGUIEnabled(true);
            }
        }

        /// <summary>
        /// Fills tb_Mask from the device. A NetMaskError from getNetMaskAsync leaves the box as it
        /// was.
        /// </summary>
        private async void bt_readMask_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetGUIEnabled(false);

                tb_Mask.Text = await getNetMaskAsync();
            }
            catch (NetMaskError nmsk)
            {
                MessageBox.Show("Failed to read network mask", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                if (OnNetConfigError != null)
                    OnNetConfigError(this);
            }
            finally
            {
                SetGUIEnabled(true);
            }

        }

        /// <summary>
        /// Same flow as the mask change, using the gateway text box and WriteGateway.
        /// </summary>
        private async void bt_ChangeGatw_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetGUIEnabled(false);
                String val = tb_Gatew.Text;
                if (ConnectionUtil.validateIP(val) == false)
                    throw new WrongGateway();

                if (await changeGWAsync(val))
                {  // Gateway was changed
                    GUIState_AfterChange();
                    closeIPConf = true;
                }
                else
                    throw new GatewayError();
            }
            catch (WrongGateway wgt)
            {
                MessageBox.Show("Invalid Gateway IP", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                if (OnNetConfigError != null)
                    OnNetConfigError(this);
            }
            catch (GatewayError gte)
            {
                MessageBox.Show("Failed to change gateway address", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                if (OnNetConfigError != null)
                    OnNetConfigError(this);
            }
            finally
            {
                SetGUIEnabled(true);
            }
        }

        /// <summary>
        /// Fills tb_Gatew from the device. A GatewayError leaves the current text in place.
        /// </summary>
        private async void bt_readGatw_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetGUIEnabled(false);

                tb_Gatew.Text = await getGWAsync();
            }
            catch (GatewayError gwte)
            {
                MessageBox.Show("Failed to read gateway address", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                if (OnNetConfigError != null)
                    OnNetConfigError(this);
            }
            finally
            {
                SetGUIEnabled(true);
            }
        }

        /// <summary>
        /// The MAC address can only be read; there is no write path for it here.
        /// </summary>
        private async void bt_ReadMACAddr_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetGUIEnabled(false);

                tb_MACAddr.Text = await getMACAddrAsync();
            }
            catch (MacError me)
            {
                MessageBox.Show("Failed to read MAC Address", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                if (OnNetConfigError != null)
                    OnNetConfigError(this);
            }
            finally
            {
                SetGUIEnabled(true);
            }
        }

        /// <summary>
        /// All three fields are checked before any write, so one bad field sends nothing.
        /// Validation failures and device failures both end in the same "Failed to change
        /// configuration" message.
        /// </summary>
        private async void bt_ChangeAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetGUIEnabled(false);

                NetConfig conf = new NetConfig();
                
                conf.IP = tb_IP.Text;
                conf.NetMask = tb_Mask.Text;
                conf.Gateway = tb_Gatew.Text;

                // A plain NetConfigError is thrown here, and the catch below takes it together
                // with the IPError, NetMaskError and GatewayError subclasses thrown during the
                // writes.
                if (!ConnectionUtil.validateIP(conf.IP) || !ConnectionUtil.validateIP(conf.NetMask) || !ConnectionUtil.validateIP(conf.Gateway))
                    throw new NetConfigError();
                
                // The writes go in order IP, mask, gateway. When one fails, those already written
                // stay written on the device.
                if ( await setNetConfigAsync(conf) )
                {
                    // Configuration was changed
                    GUIState_AfterChange();
                    closeIPConf = true;

                }
            }
            catch (NetConfigError nce)
            {
                MessageBox.Show("Failed to change configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                if (OnNetConfigError != null)
                    OnNetConfigError(this);
            }
            finally
            {
                SetGUIEnabled(true);
            }
        }

        /// <summary>
        /// This handler has no catch. LoadNetConfig handles NetConfigError and its subclasses
        /// itself.
        /// </summary>
        private async void bt_ReadAll_Click(object sender, RoutedEventArgs e)
        {
            SetGUIEnabled(false);

            await Task.Run(() => 
            {
                return false;
            });

            // Reads every field again in normal mode, whatever the checkbox state, because
            // getNetConfig calls getIPAsync with its default.
            await LoadNetConfig();

            SetGUIEnabled(true);
        }
        #endregion

        #region Functions
        private String getIPString(UInt16 IP_LSB, UInt16 IP_MSB)
        {
            Byte[] ip_lsb, ip_msb;

            // BitConverter uses the host's byte order. The octet order shown assumes a
            // little-endian machine.
            ip_lsb = BitConverter.GetBytes(IP_LSB);
            ip_msb = BitConverter.GetBytes(IP_MSB);

            return String.Format("{0}.{1}.{2}.{3}", ip_lsb[0], ip_lsb[1], ip_msb[0], ip_msb[1]);
        }

        /// <summary>
        /// Takes three 16-bit words that together hold a 48-bit MAC address, ordered from high to
        /// low.
        /// </summary>
        private String getMACString(UInt16 MAC_HSB, UInt16 MAC_MSB, UInt16 MAC_LSB)
        {
            Byte[] mac_hsb, mac_msb, mac_lsb;

            mac_hsb = BitConverter.GetBytes(MAC_HSB);
            mac_msb = BitConverter.GetBytes(MAC_MSB);
            mac_lsb = BitConverter.GetBytes(MAC_LSB);

            // Prints the low word's bytes first. Example on a little-endian host: lsb 0x1100, msb
            // 0x3322, hsb 0x5544 give "00-11-22-33-44-55".
            return String.Format("{0:X2}-{1:X2}-{2:X2}-{3:X2}-{4:X2}-{5:X2}", mac_lsb[0], mac_lsb[1], mac_msb[0], mac_msb[1], mac_hsb[0], mac_hsb[1]);
        }

        /// <summary>
        /// ip is a local captured by the lambda, so the value the connector writes through ref on
        /// the pool thread can be read here after the await. If the read fails, IPError is thrown.
        /// </summary>
        private async Task<String> getIPAsync(bool compatibilityMode=false)
        {
            bool ipok = false;
            UInt32 ip = 0;

            if (compatibilityMode)
            {

                // In compatibility mode a connector that is not an IPConnector is never called,
                // and ipok stays false.
                if( conn is IPConnector 
                    && await Task.Run(() => { return conn.ReadIpCompatibleMode(ref ip); }) )
                     ipok = true;

            }
            else
            {

                if (await Task.Run(() => { return conn.ReadIP(ref ip); }))
                    ipok = true;
            }

            if (!ipok)
                throw new IPError();

            UInt16 ip_lsb, ip_msb;

            // Splits the 32-bit value into halves for getIPString. Example: 0x0A01A8C0 gives msb
            // 0x0A01 and lsb 0xA8C0.
            ip_msb = (UInt16)((ip >> 16) & 0xFFFF);
            ip_lsb = (UInt16)(ip & 0xFFFF);

            return getIPString(ip_lsb, ip_msb);
        }

        /// <summary>
        /// Uses the same split and formatting as getIPAsync, so the mask comes back in dotted form.
        /// A false result from ReadMask becomes NetMaskError.
        /// </summary>
        private async Task<String> getNetMaskAsync()
        {
            UInt32 mask = 0;
            if (await Task.Run(() => { return conn.ReadMask(ref mask); }) == false)
                throw new NetMaskError();

            UInt16 mask_lsb, mask_msb;

            mask_msb = (UInt16)((mask >> 16) & 0xFFFF);
            mask_lsb = (UInt16)(mask & 0xFFFF);

            return getIPString(mask_lsb, mask_msb);
        }

        /// <summary>
        /// Same pattern as getNetMaskAsync, using ReadGateway and throwing GatewayError.
        /// </summary>
        private async Task<String> getGWAsync()
        {
            UInt32 gateIP = 0;
            if (await Task.Run(() => { return conn.ReadGateway(ref gateIP); }) == false)
                throw new GatewayError();

            UInt16 gate_lsb, gate_msb;

            gate_msb = (UInt16)((gateIP >> 16) & 0xFFFF);
            gate_lsb = (UInt16)(gateIP & 0xFFFF);

            return getIPString(gate_lsb, gate_msb);
        }

        /// <summary>
        /// The connector returns the MAC address in a UInt64. Only its low 48 bits are used, and
        /// bits 48–63 are dropped.
        /// </summary>
        private async Task<String> getMACAddrAsync()
        {
            UInt64 MACAddr = 0;
            if ( await Task.Run(() => { return conn.ReadMACAddress(ref MACAddr); })==false )
                throw new MacError();

            UInt16 mac_hsb, mac_msb, mac_lsb;

            // Example: 0x0000554433221100 gives hsb 0x5544, msb 0x3322 and lsb 0x1100.
            mac_hsb = (UInt16)((MACAddr >> 32) & 0xFFFF);
            mac_msb = (UInt16)((MACAddr >> 16) & 0xFFFF);
            mac_lsb = (UInt16)(MACAddr & 0xFFFF);

            return getMACString(mac_hsb, mac_msb, mac_lsb);
        }

        /// <summary>
        /// Each change method throws its own NetConfigError subclass when it fails, so the
        /// &amp;&amp; chain ends on the first failure by exception, and the later writes are
        /// skipped.
        /// </summary>
        private async Task<Boolean> setNetConfigAsync(NetConfig conf)
        {
            if ( await changeIPAsync(conf.IP, cb_compatibilityMode.IsChecked.Value)
                && await changeNetMaskAsync(conf.NetMask)
                && await changeGWAsync(conf.Gateway) )
                return true;
            else
                throw new NetConfigError();
        }

        /// <summary>
        /// Reads IP, mask, gateway and MAC one after another. Any failing getter throws and ends
        /// the read, so no partial result is returned.
        /// </summary>
        private async Task<NetConfig> getNetConfig()
        {
            // Declared without new. This compiles only because NetConfig is a value type whose
            // fields are all assigned before it is returned.
            NetConfig conf; 

            // Compatibility mode is not passed, so this always uses conn.ReadIP.
            conf.IP = await getIPAsync();
            conf.NetMask = await getNetMaskAsync();
            conf.Gateway = await getGWAsync();  
            conf.MacAddress = await getMACAddrAsync();

            return conf;
            
        }

        /// <summary>
        /// Packs a dotted string into the two halves read by getIPString. It needs at least four
        /// dot-separated decimal parts, and callers run ConnectionUtil.validateIP first.
        /// </summary>
        private void ipComponents(String ip, ref UInt16 IPMSB, ref UInt16 IPLSB)
        {
            String[]components = ip.Split('.');

            IPMSB = (UInt16)((Convert.ToUInt16(components[3]) << 8) | Convert.ToUInt16(components[2]));
            IPLSB = (UInt16)((Convert.ToUInt16(components[1]) << 8) | Convert.ToUInt16(components[0]));
        }
        
        /// <summary>
        /// Returns true or throws IPError, so a caller never receives false.
        /// </summary>
        private async Task<bool> changeIPAsync(String ip, bool compatibleMode=false)
        {                       
            bool ipok = false;

            UInt16 IPMSB = 0, IPLSB = 0;            
            ipComponents(ip, ref IPMSB, ref IPLSB);

            // Joins the halves into a single 32-bit value. The example gives 0x0A01A8C0, the same
            // layout that getIPAsync takes apart.
            UInt32 address = ((UInt32)(IPMSB << 16) | IPLSB);

            /* 
               this is a small set of devices that 
               require an alternative handling 
               for the modification of the network's ip.
            */

            if (compatibleMode)  
            {   // this is how we handle 
                // the set of devices that require 
                // an alternative setup

                if (conn is IPConnector
                        && await Task.Run(() => { return conn.WriteIpCompatibleMode(address); }))
                    ipok = true;

            }
            else
            {                   
                // This is how we change ip for devices that do not need alternative setup

                if (await Task.Run(() => { return conn.WriteIP(address); }))
                    ipok = true;

            }

            // Both branches end here. A non-IPConnector in compatibility mode is reported the same
            // way as a failed write.
            if (!ipok)
                throw new IPError();

            return ipok;
        }

        /// <summary>
        /// Uses the same packing as changeIPAsync. It returns true or throws NetMaskError.
        /// </summary>
        private async Task<bool> changeNetMaskAsync(String mask)
        {
            UInt16 IPMSB = 0, IPLSB = 0;

            ipComponents(mask, ref IPMSB, ref IPLSB);

            UInt32 address = ((UInt32)(IPMSB << 16) | IPLSB);

            if (await Task.Run(() => { return conn.WriteMask(address); }) == false)
                throw new NetMaskError();

            return true;

        }

        /// <summary>
        /// Uses the same packing as changeIPAsync. It returns true or throws GatewayError.
        /// </summary>
        private async Task<bool> changeGWAsync(String gw)
        {
            UInt16 IPMSB = 0, IPLSB = 0;

            ipComponents(gw, ref IPMSB, ref IPLSB);

            UInt32 address = ((UInt32)(IPMSB << 16) | IPLSB);

            if (await Task.Run(() => { return conn.WriteGateway(address); }) == false)
                throw new GatewayError();

            return true;
        }

        /// <summary>
        /// Callers await it, so bt_ReadAll_Click re-enables the GUI only once this read is done.
        /// </summary>
        private async Task LoadNetConfig()
        {
            try
            {
                // getNetConfig is started from a pool thread, so its awaits resume on the pool, not
                // the UI thread.
                Task<NetConfig> netConfig = Task.Run(() =>
                {
                    return getNetConfig();
                });

                await netConfig;


                // A missing field counts as a failed read and gives the same message as a device
                // error.
                if (netConfig.Result.IP == null || netConfig.Result.NetMask == null || netConfig.Result.Gateway == null || netConfig.Result.MacAddress == null)
                    throw new NetConfigError();


                // LoadNetConfig itself was called on the UI thread, so after the await above these
                // assignments run back on that thread.
                tb_IP.Text = netConfig.Result.IP;
                tb_Mask.Text = netConfig.Result.NetMask;
                tb_Gatew.Text = netConfig.Result.Gateway;
                tb_MACAddr.Text = netConfig.Result.MacAddress;
            }
            catch (NetConfigError nce)
            {
                MessageBox.Show("Failed to read configuration", "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                if (OnNetConfigError != null)
                    OnNetConfigError(this);

            }
        }

        /// <summary>
        /// Configures the checkbox for the connector type and then fills every field from the
        /// device when the window opens.
        /// </summary>
        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if(conn is USBConnector)
            {
                // Only IP devices have this feature, no point in showing it on USBs
                cb_compatibilityMode.Visibility = Visibility.Hidden;
            }

            // Errors during this first read show the "Failed to read configuration" message and
            // raise OnNetConfigError.
            await LoadNetConfig();


        }
        #endregion

        /// <summary>
        /// Set by any successful write and never cleared, so one change is enough to trigger the
        /// prompt when the window closes.
        /// </summary>
        private bool closeIPConf;
        private bool textChanged;
        private bool restart_;
        private bool isCompatible;
        private IConnector conn;

        /// <summary>
        /// Prompts only when at least one write succeeded during this window's lifetime.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (closeIPConf)
            {
                // OK raises OnNetConfigError, which subscribers treat as the request to
                // disconnect. Cancel does nothing.
                if (MessageBox.Show("Changes have been made and the devices must be rebooted to apply them. Press 'OK' to disconnect or 'CANCEL' to stay connected.", "Disconnect", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    if(OnNetConfigError!=null)
                        OnNetConfigError(this);
                }
            }
        }

        /// <summary>
        /// Turns every read and write button and text box off or on together, so no second device
        /// call can start while one is running. The compatibility checkbox is not included.
        /// </summary>
        private void SetGUIEnabled(bool isEnabled)
        {
            bt_ReadIP.IsEnabled = isEnabled;
            bt_readMask.IsEnabled = isEnabled;
            bt_readGatw.IsEnabled = isEnabled;
            bt_readAll.IsEnabled = isEnabled;
            bt_readMACAddr.IsEnabled = isEnabled;

            bt_ChangeIP.IsEnabled = isEnabled;
            bt_ChangeMask.IsEnabled = isEnabled;
            bt_ChangeGatw.IsEnabled = isEnabled;
            bt_ChangeAll.IsEnabled = isEnabled;

            tb_IP.IsEnabled = isEnabled;
            tb_Mask.IsEnabled = isEnabled;
            tb_Gatew.IsEnabled = isEnabled;
            tb_MACAddr.IsEnabled = isEnabled;

            // The wait cursor appears only while the controls are disabled.
            if (!isEnabled)
                this.Cursor = System.Windows.Input.Cursors.Wait;
            else
                this.Cursor = System.Windows.Input.Cursors.Arrow;

        }

        /// <summary>
        /// Shown after each successful write, before the finally block turns the controls back on.
        /// </summary>
        private void GUIState_AfterChange()
        {
            MessageBox.Show("Please reboot the device to apply changes.", "Changes have been detected.", MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Reads IsChecked instead of assuming the box was just checked, so the same handler both
        /// hides and restores the controls.
        /// </summary>
        private void cb_compatibilityMode_Checked(object sender, RoutedEventArgs e)
        {
            // Compatibility mode supports only the IP address, so the mask, gateway and
            // read-all/change-all controls are hidden. The IP and MAC controls stay.
            if (cb_compatibilityMode.IsChecked.Value)
            {
                lbl_Mask.Visibility = Visibility.Hidden;
                lbl_Gatew.Visibility = Visibility.Hidden;
                bt_readMask.Visibility = Visibility.Hidden;
                bt_readGatw.Visibility = Visibility.Hidden;
                bt_readAll.Visibility = Visibility.Hidden;
                
                bt_ChangeMask.Visibility = Visibility.Hidden;
                bt_ChangeGatw.Visibility = Visibility.Hidden;
                bt_ChangeAll.Visibility = Visibility.Hidden;

                tb_Mask.Visibility = Visibility.Hidden;
                tb_Gatew.Visibility = Visibility.Hidden;
                
            }            
            else
            {
                lbl_Mask.Visibility = Visibility.Visible;
                lbl_Gatew.Visibility = Visibility.Visible;
                bt_readMask.Visibility = Visibility.Visible;
                bt_readGatw.Visibility = Visibility.Visible;
                bt_readAll.Visibility = Visibility.Visible;

                bt_ChangeMask.Visibility = Visibility.Visible;
                bt_ChangeGatw.Visibility = Visibility.Visible;
                bt_ChangeAll.Visibility = Visibility.Visible;

                tb_Mask.Visibility = Visibility.Visible;
                tb_Gatew.Visibility = Visibility.Visible;

            }
            
            

        }


        #region Exceptions
        /// <summary>
        /// Every failure type derives from NetConfigError, so a catch for the base type, as in
        /// LoadNetConfig and bt_ChangeAll_Click, also handles each specific read or write failure.
        /// </summary>
        class NetConfigError : Exception { }
        class WrongIP : NetConfigError { };
        class WrongNetMask : NetConfigError { };
        class WrongGateway : NetConfigError { };
        class IPError : NetConfigError { };
        class NetMaskError : NetConfigError { };
        class GatewayError : NetConfigError { };
        class MacError : NetConfigError { };
        #endregion





    }


}
