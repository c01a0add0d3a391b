/*
 * Drives an I-9124 card through I9124Api from one WinForms window. The user picks a slot and
 * activates it, which reads the card's status, firmware, baud rate and master ID. The user can
 * then scan the bus, copy ticked scan rows into the card's configuration, start or stop all
 * devices, and read or write one attribute of a running device. Each handler calls the API on the
 * UI thread, keeps the return code in the shared Ret field and reports most nonzero codes through
 * SetMessage, which also resets the display via Init when the text starts with "Error". SetUiMode
 * enables buttons by named mode, so the expected order is activate, scan or load, add, start, get
 * or set attributes, then stop before removing or resetting.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using I9124_DotNet;

namespace CSharp_I_9124_Demo
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Rate in kbps (125, 250 or 500) for the current combo choice.
        /// cbxBaudRate_SelectedIndexChanged compares against it to detect a real change, and
        /// GetBaudRate reloads it from the card. The card itself gets the combo index through
        /// SetBaudRate, not this value.
        /// </summary>
        public uint BaudRate;
        /// <summary>
        /// Slot of the module in use. Most handlers reassign it from cbxSlotNo just before an API
        /// call. cbxModuleId_SelectedIndexChanged compares a new selection against it, and the
        /// attribute handlers use it as it stands.
        /// </summary>
        public int SlotNo;
        /// <summary>
        /// Code from the latest I9124Api call, shared by every method. Each call overwrites it, so
        /// it must be read before the next API call; zero is treated as success throughout.
        /// </summary>
        public uint Ret;

        public Form1()
        {
            // Must run first, because Init and the steps below write to the controls it creates.
            InitializeComponent();
            Init();
            // Fills the slot combo before anything reads cbxSlotNo.
            GetTotalModules();
            GetDllVer();
            this.Text = "C# I-9124 Demo3";

            cbxBaudRate.Items.Add("125");
            cbxBaudRate.Items.Add("250");
            cbxBaudRate.Items.Add("500");
            // The handler is detached while 125 is preselected, so this setup step does not run
            // the rate-change logic or show its reset notice.
            cbxBaudRate.SelectedIndexChanged -= new System.EventHandler(this.cbxBaudRate_SelectedIndexChanged);
            cbxBaudRate.SelectedIndex = 0;
            cbxBaudRate.SelectedIndexChanged += new System.EventHandler(this.cbxBaudRate_SelectedIndexChanged);

            // Only the checkbox column of each grid stays editable; the other four cells are
            // filled by code from the card's lists.
            dgvConfigureTable.Columns["ConfigColumn_MACID"].ReadOnly = true;
            dgvConfigureTable.Columns["ConfigColumn_IOType"].ReadOnly = true;
            dgvConfigureTable.Columns["ConfigColumn_InputLen"].ReadOnly = true;
            dgvConfigureTable.Columns["ConfigColumn_OutputLen"].ReadOnly = true;

            dgvScanTable.Columns["ScanColumn_MacID"].ReadOnly = true;
            dgvScanTable.Columns["ScanColumn_IOType"].ReadOnly = true;
            dgvScanTable.Columns["ScanColumn_InputLen"].ReadOnly = true;
            dgvScanTable.Columns["ScanColumn_OutputLen"].ReadOnly = true;

            // In "Normal" mode, Activate Module is the only action button left enabled until a
            // slot has been activated.
            SetUiMode("Normal");
        }
        private void Init()
        {
            // Resets BaudRate, every status label and both grids. Runs at startup, after any
            // "Error" message through SetMessage, and after a successful slot change.
            BaudRate = 125;
            lbMasterStatus.BackColor = Color.White;
            lbFirmwareVer.BackColor = Color.White;
            lbBaudRate_2.BackColor = Color.White;
            lbMasterId.BackColor = Color.White;
            lbScanResult.BackColor = Color.White;
            lbMasterStatus.Text = "Master Status: ";
            lbFirmwareVer.Text = "Firmware Ver: ";
            lbBaudRate_2.Text = "Baud Rate: ";
            lbMasterId.Text = "Master ID: ";
            lbScanResult.Text = "";
            dgvScanTable.Rows.Clear();
            dgvConfigureTable.Rows.Clear();
        }
        private void SetUiMode(string Mode)
        {
            // Modes are matched as exact strings, and an unknown string changes nothing. Each mode
            // sets only some controls and the rest keep their previous state. For example,
            // "Activate" leaves pbStopAllDevice, pbSetAttr and pbGetAttr as they were, so the
            // result depends on which mode came before.
            if (Mode == "Normal")
            {
                lbActivateStatus.BackColor = Color.White;
                lbActivateStatus.Text = "";
                pbActivateModule.Enabled = true;
                pbResetFirmware.Enabled = false;
                cbxBaudRate.Enabled = false;
                pbClearAllConfig.Enabled = false;
                pbLoadScanList.Enabled = false;
                // Dropping the DataSource keeps the configure grid unbound, so Rows.Add and
                // Rows.Clear work on it directly.
                dgvConfigureTable.DataSource = null;
                pbAddDevice.Enabled = false;
                pbAutoScan.Enabled = false;
                pbRemoveDevice.Enabled = false;
                pbStartAllDevice.Enabled = false;
                pbStopAllDevice.Enabled = false;
                pbSetAttr.Enabled = false;
                pbGetAttr.Enabled = false;
            }
            else if (Mode == "Activate")
            {
                pbActivateModule.Enabled = false;
                pbResetFirmware.Enabled = true;
                cbxBaudRate.Enabled = true;
                pbClearAllConfig.Enabled = true;
                pbLoadScanList.Enabled = true;
                pbAddDevice.Enabled = true;
                pbAutoScan.Enabled = true;
                pbRemoveDevice.Enabled = true;
                pbStartAllDevice.Enabled = true;
            }
            else if (Mode == "Reseting Firmware")
            {
                pbClearAllConfig.Enabled = false;
                pbLoadScanList.Enabled = false;
                pbAutoScan.Enabled = false;
                pbAddDevice.Enabled = false;
                pbRemoveDevice.Enabled = false;
                cbxBaudRate.Enabled = false;
                pbStartAllDevice.Enabled = false;
                pbStopAllDevice.Enabled = false;
            }
            else if (Mode == "Scanning Device")
            {
                pbActivateModule.Enabled = false;
                pbResetFirmware.Enabled = false;
                pbClearAllConfig.Enabled = false;
                pbLoadScanList.Enabled = false;
                pbAutoScan.Enabled = false;
                pbAddDevice.Enabled = false;
                pbRemoveDevice.Enabled = false;
                cbxBaudRate.Enabled = false;
                pbStartAllDevice.Enabled = false;
                pbStopAllDevice.Enabled = false;
            }
            else if (Mode == "Start All Device")
            {
                pbResetFirmware.Enabled = false;
                pbClearAllConfig.Enabled = false;
                pbRemoveDevice.Enabled = false;
                pbStopAllDevice.Enabled = true;
                pbStartAllDevice.Enabled = false;
                pbSetAttr.Enabled = true;
                pbGetAttr.Enabled = true;
            }
            else if (Mode == "Stop All Device") {
                pbResetFirmware.Enabled = true;
                pbClearAllConfig.Enabled = true;
                pbRemoveDevice.Enabled = true;
                pbStopAllDevice.Enabled = false;
                pbStartAllDevice.Enabled = true;
                pbSetAttr.Enabled = false;
                pbGetAttr.Enabled = false;
                tbGetAttrAscii.Text = "";
                tbGetAttrByte.Text = "";
            }


        }
        private void SetMessage(string Mes)
        {
            // An empty string and "0" both clear the label; pbClearAllConfig uses "0".
            if (Mes == "0" || Mes == "") {
                lbErrorMassage.Text = null;
            }
            else if (Mes.StartsWith("Error")) {
                lbErrorMassage.Text = Mes;
                Init();
            }
            else {
                lbErrorMassage.Text = Mes;
            }
        }
        private void GetTotalModules()
        {
            // ModuleSN receives one slot number per module found, with room for 15 entries.
            Byte TotalModule = 0;
            Byte[] ModuleSN = new Byte[15];
            cbxSlotNo.Items.Clear();

            Ret = I9124Api.I9124_TotalI9124Module(out TotalModule, ModuleSN);
            if (Ret != 0) {
                SetMessage("Error: GetTotalModules " + Ret);
                return;
            }

            lbTotalDevice.Text = string.Format("Total I-9124 Device: {0}", TotalModule);
            // With no module found, the combo stays empty and SlotNo is unchanged, so
            // pbActivateModule_Click will ask the user to select a module.
            if (TotalModule == 0) return;
            for (int i = 0; i < TotalModule; i++) {
                cbxSlotNo.Items.Add(ModuleSN[i]);
            }
            // Detaching stops the first automatic selection from reaching
            // cbxModuleId_SelectedIndexChanged. That handler would compare the slot against
            // SlotNo's initial 0 and could prompt for a disconnect and close a module.
            cbxSlotNo.SelectedIndexChanged -= new System.EventHandler(this.cbxModuleId_SelectedIndexChanged);
            cbxSlotNo.SelectedIndex = 0;
            cbxSlotNo.SelectedIndexChanged += new System.EventHandler(this.cbxModuleId_SelectedIndexChanged);
            // SlotNo is taken from the displayed entry. With entries 2 and 5, the first is
            // selected and SlotNo becomes 2.
            SlotNo = Convert.ToInt32(cbxSlotNo.SelectedItem.ToString());
        }
        private void GetDllVer()
        {
            Ret = I9124Api.I9124_GetDLLVersion();
            // The high byte is the major number and the low byte the minor. Ret = 0x0102 shows "1.2".
            lbDllVer.Text = string.Format("DLL Ver: {0:X}.{1:X}", (Ret >> 8) & 0xFF, (Ret & 0xFF));
        }

        #region cbxBaudRate_SelectedIndexChanged
        /// <summary>
        /// Only records the new rate and reminds the user. The card's rate changes later, when
        /// pbResetFirmware_Click calls SetBaudRate with the combo index. Choosing the rate already
        /// held, such as index 1 while BaudRate is 250, returns without the notice.
        /// </summary>
        private void cbxBaudRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cbxBaudRate.SelectedIndex) {
                case 0:
                    if (BaudRate != 125)
                        BaudRate = 125;
                    else
                        return;
                    break;
                case 1:
                    if (BaudRate != 250)
                        BaudRate = 250;
                    else
                        return;
                    break;
                case 2:
                    if (BaudRate != 500)
                        BaudRate = 500;
                    else
                        return;
                    break;
                default:
                    return;
            }
            MessageBox.Show("Please Reset the Firmware!", "Notice");
        }
        #endregion

        #region pbActivateModule
        private void pbActivateModule_Click(object sender, EventArgs e)
        {
            // Clears any earlier message and status before a new activation attempt.
            SetMessage("");
            lbActivateStatus.BackColor = Color.White;
            lbActivateStatus.Text = "";
            if (cbxSlotNo.SelectedItem == null) {
                MessageBox.Show("Please Select Module ID");
                return;
            }
            SlotNo = Convert.ToInt32(cbxSlotNo.SelectedItem.ToString());
            // The four status reads run only after a successful activation. A failure shows the
            // error, which also runs Init, and leaves the UI mode unchanged.
            Ret = I9124Api.I9124_ActiveModule((byte)SlotNo);
            if (Ret == 0) {
                lbActivateStatus.Text = "Activate Success!";
                lbActivateStatus.BackColor = Color.LightGreen;
            }
            else {
                SetMessage("Error: ActiveModule " + Ret);
                return;
            }
            // Each read takes the slot from cbxSlotNo.Text. Their results do not stop the switch
            // to "Activate" mode.
            GetMasterStatus();
            GetFirmwareVersion();
            GetBaudRate();
            GetMasterID();
            SetUiMode("Activate");
        }
        private bool GetMasterStatus()
        {
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);
            Ret = I9124Api.I9124_GetMasterStatus((byte)SlotNo);
            // Booting is retried with no delay until the card returns another code. The loop
            // holds the UI thread, so Refresh keeps the message label painted.
            while (Ret == I9124ErrorCode.DNMXS_Booting) {
                Ret = I9124Api.I9124_GetMasterStatus((byte)SlotNo);
                lbErrorMassage.Refresh();
            }
            // Clears the label before deciding, so a status read that succeeds never shows an
            // older message.
            SetMessage("");
            if (Ret != 0) {
                SetMessage("Error: GetMasterStatus " + Ret);
                // SetMessage has just run Init, which reset this label to "Master Status: ". The
                // code is therefore appended to fresh text, for example "Master Status: 5".
                lbMasterStatus.Text += Ret.ToString();
                return false;
            }
            else {
                lbMasterStatus.Text = "Master Status: OK";
                lbMasterStatus.BackColor = Color.SkyBlue;
                return true;
            }
        }
        private void GetFirmwareVersion()
        {
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);
            Ret = I9124Api.I9124_GetFirmwareVersion((byte)SlotNo);
            // Ret is decoded with the same byte split as the DLL version.
            lbFirmwareVer.Text = string.Format("Firmware Ver: {0:X}.{1:X}", (Ret >> 8) & 0xFF, (Ret & 0xFF));
            lbFirmwareVer.BackColor = Color.SkyBlue;
        }
        private bool GetBaudRate()
        {

            SlotNo = Convert.ToInt32(cbxSlotNo.Text);
            // The card answers 0, 1 or 2, in the same order as the combo's 125, 250 and 500
            // entries.
            Ret = I9124Api.I9124_GetBaudRate((byte)SlotNo);

            lbBaudRate_2.Text = "Baud Rate: ";
            // Example: Ret 1 shows "Baud Rate: 250 Kbps", sets BaudRate to 250 and selects combo
            // index 1.
            switch (Ret) {
                case 0:
                    lbBaudRate_2.Text += "125 Kbps";
                    BaudRate = 125;
                    break;
                case 1:
                    lbBaudRate_2.Text += "250 Kbps";
                    BaudRate = 250;
                    break;
                case 2:
                    lbBaudRate_2.Text += "500 Kbps";
                    BaudRate = 500;
                    break;
                // Any other value is reported as an error, and the combo and label colour are left
                // unchanged.
                default:
                    SetMessage("Error: GetBaudRate " + Ret);
                    return false;
            }
            // Detached so that syncing the combo to the card's actual rate does not show the
            // "Please Reset the Firmware!" notice.
            cbxBaudRate.SelectedIndexChanged -= new System.EventHandler(this.cbxBaudRate_SelectedIndexChanged);
            cbxBaudRate.SelectedIndex = (int)Ret;
            cbxBaudRate.SelectedIndexChanged += new System.EventHandler(this.cbxBaudRate_SelectedIndexChanged);
            lbBaudRate_2.BackColor = Color.SkyBlue;
            return true;
        }
        private bool GetMasterID()
        {
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);
            Ret = I9124Api.I9124_GetMasterMACID((byte)SlotNo);
            // Only 0 to 63 are shown as an ID; larger values are reported as an error code. For
            // example, Ret 10 shows "Master ID: 0xA".
            if (Ret > 63) {
                SetMessage("Error: GetMasterID " + Ret);
                return false;
            }
            else {
                lbMasterId.Text = $"Master ID: 0x{Ret:X}";
                lbMasterId.BackColor = Color.SkyBlue;
                return true;
            }
        }
        #endregion pbActivateModule

        #region cbxModuleId_SelectedIndexChanged
        /// <summary>
        /// Runs on a user choice and again when the Text assignment below restores the old slot.
        /// </summary>
        private void cbxModuleId_SelectedIndexChanged(object sender, EventArgs e)
        {
            int reId = Convert.ToInt32(cbxSlotNo.SelectedItem.ToString());
            // Picking the slot already in use does nothing.
            if (reId == SlotNo) {
                return;
            }
            else {
                if (MessageBox.Show("Proceed with the operation? \nContinuing will result in the disconnection from the current I-9124 device!", "Alert", MessageBoxButtons.YesNo) ==
                    System.Windows.Forms.DialogResult.No) {
                    // Assigning Text to a DropDownList selects the item that matches the old slot,
                    // which fires this handler again. That second run sees reId equal to SlotNo
                    // and returns.
                    cbxSlotNo.Text = SlotNo.ToString();
                    return;
                }
                else {
                    // Closes the module in the old slot. SlotNo takes the new value whether or not
                    // the close succeeds.
                    Ret = I9124Api.I9124_CloseModule((byte)SlotNo);
                    SlotNo = reId;
                    if (Ret != 0) {
                        SetMessage("Error: CloseModule " + Ret);
                    }
                    else {
                        // After a clean close, the display is reset and the UI returns to
                        // "Normal", so the new slot must be activated before use.
                        Init();
                        SetMessage("");
                        SetUiMode("Normal");
                    }
                }

            }
        }
        #endregion cbxModuleId_SelectedIndexChanged

        #region pbResetFirmware
        private void pbResetFirmware_Click(object sender, EventArgs e)
        {
            // Written directly and repainted at once, because the calls that follow block the UI
            // thread until the reset completes.
            lbErrorMassage.Text = "Reseting Firmware\nPlease wait...";
            lbErrorMassage.Refresh();
            SetUiMode("Reseting Firmware");
            // Writes the combo's rate to the card before the reset. SetBaudRate returns nothing,
            // so a failure there is shown but does not stop the reset.
            SetBaudRate();
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);
            Ret = I9124Api.I9124_ResetFirmware((byte)SlotNo);
            if (Ret != 0) {
                SetMessage("Error: ResetFirmware " + Ret);
            }
            else {
                // After the reset, the status is read again. GetMasterStatus keeps polling while
                // the card reports that it is booting.
                GetMasterStatus();
                GetFirmwareVersion();
                GetBaudRate();
                GetMasterID();
                MessageBox.Show("Reset Firmware Success!");
                SetUiMode("Activate");
            }
        }
        private void SetBaudRate()
        {
            // The combo index is sent as the rate code, so the combo's item order must stay 125,
            // 250, 500.
            int i_BaudRate = cbxBaudRate.SelectedIndex;
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);
            Ret = I9124Api.I9124_SetBaudRate((byte)SlotNo, (Byte)i_BaudRate);//0x00:125 0x01:250 0x02:500
            if (Ret != 0) {
                SetMessage("Error: SetBaudRate" + Ret);
                return;
            }
        }
        #endregion

        #region pbClearAllConfig
        private void pbClearAllConfig_Click(object sender, EventArgs e)
        {

            SetMessage("0");
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);
            // The local configure grid is emptied only after the card confirms the clear; on
            // failure its rows stay.
            Ret = I9124Api.I9124_ClearAllConfig((byte)SlotNo);
            if (Ret != 0) {
                SetMessage("Error: ClearAllConfig " + Ret);
                return;
            }
            dgvConfigureTable.Rows.Clear();
            MessageBox.Show("Clear All Config Success!", "Notice");
        }
        #endregion

        #region pbLoadScanList_Click
        /// <summary>
        /// Rebuilds the configure grid from the card's scan list. pbAddDevice_Click,
        /// pbRemoveDevice_Click and pbStartAllDevice_Click also call it, and its SetMessage("")
        /// clears the message label each time.
        /// </summary>
        private void pbLoadScanList_Click(object sender, EventArgs e)
        {

            SetMessage("");
            dgvConfigureTable.Rows.Clear();
            UInt16 TotalCount = 0;
            // Each array holds up to 100 entries; TotalCount tells how many the card filled.
            Byte[] DESMacID = new Byte[100];
            Byte[] ConnectionType = new Byte[100];
            UInt16[] DeviceInputLen = new UInt16[100];
            UInt16[] DeviceOutputLen = new UInt16[100];
            UInt16[] RPI = new UInt16[100];
            string Type = "";
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);
            Ret = I9124Api.I9124_GetScanList((byte)SlotNo, ref TotalCount, DESMacID, ConnectionType, DeviceInputLen, DeviceOutputLen, RPI);
            if (Ret != 0) {
                SetMessage("Error: GetScanList " + Ret);
                return;
            }
            for (int i = 0; i < TotalCount; i++) {
                // Explicit entries are not listed in the configure table.
                if (ConnectionType[i] != I9124Api.ConType_Explicit) {
                    // The do-while body runs once and only wraps the switch.
                    do //For Type Switch
                    {
                        switch (ConnectionType[i]) {
                            case I9124Api.ConType_Poll:
                                Type = "Poll";
                                break;
                            case I9124Api.ConType_BitStrobe:
                                Type = "Bit-Strobe";
                                break;
                            case I9124Api.ConType_COS:
                                Type = "COS";
                                break;
                            case I9124Api.ConType_Cyclic:
                                Type = "Cyclic";
                                break;
                            // An unrecognised type ends the listing; rows already added stay in
                            // the grid.
                            default:
                                return;
                        }
                    } while (false);
                    // New rows start unticked. The values follow the column order: tick, MAC ID,
                    // type, input length, output length.
                    dgvConfigureTable.Rows.Add(false, DESMacID[i], Type, DeviceInputLen[i], DeviceOutputLen[i]);
                }
            }
        }
        #endregion

        #region pbAutoScan
        private void pbAutoScan_Click(object sender, EventArgs e)
        {
            UInt16 TotalCount = 0;
            Byte[] DESMacID = new Byte[100];
            Byte[] ConnectionType = new Byte[100];
            UInt16[] DeviceInputLen = new UInt16[100];
            UInt16[] DeviceOutputLen = new UInt16[100];
            Byte last_macid = 0;
            Int32 device_cnt = 0;
            Color bgcolor = Color.AliceBlue;
            // Buttons stay disabled during the blocking scan. Each failure path below restores
            // "Activate" mode.
            SetUiMode("Scanning Device");
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);
            lbScanResult.BackColor = Color.White;
            lbScanResult.Text = "";
            dgvScanTable.Rows.Clear();
            // Only starts the search; its progress is polled next through I9124_IsSearchOK.
            Ret = I9124Api.I9124_SearchAllDevices((byte)SlotNo);
            if (Ret != 0) {
                SetMessage("Error: SearchAllDevices: " + Ret);
                SetUiMode("Activate");
                return;
            }

            Ret = I9124Api.I9124_IsSearchOK((byte)SlotNo);
            // NowScanning is treated as "search still running". The status is polled about once a
            // second on the UI thread, with Refresh so the waiting text shows.
            while (Ret == I9124ErrorCode.DNMXS_NowScanning) {
                lbScanResult.Text = "Scanning...Please Wait.";
                lbScanResult.Refresh();
                Ret = I9124Api.I9124_IsSearchOK((byte)SlotNo);
                System.Threading.Thread.Sleep(1000);
            }
            /* SearchAllDevices Result */
            if (Ret != 0) {
                SetMessage("Error: SearchAllDevices: " + Ret);
                SetUiMode("Activate");
                return;
            }
            else {
                MessageBox.Show("Searching Complete!");
            }
            // Returns one entry per connection, so one MAC ID can occupy several rows.
            Ret = I9124Api.I9124_GetSearchedDevices((byte)SlotNo, ref TotalCount, DESMacID, ConnectionType, DeviceInputLen, DeviceOutputLen);
            if (Ret != 0) {
                SetMessage("Error: GetSearchedDevices: " + Ret);
                SetUiMode("Activate");
                return;
            }
            // The count and colour tracking are seeded from the first entry. device_cnt counts
            // runs of equal MAC IDs in list order, starting at 1 for the first run.
            if (TotalCount > 0) {
                last_macid = DESMacID[0];
                device_cnt++;
            }
            for (int i = 0; i < TotalCount; i++) {
                string connect_type_str = null;
                switch (ConnectionType[i]) {
                    case I9124Api.ConType_Explicit:
                        connect_type_str = "Explicit";
                        break;
                    case I9124Api.ConType_Poll:
                        connect_type_str = "Poll";
                        break;
                    case I9124Api.ConType_BitStrobe:
                        // This text must match the string that SwitchConnectionType looks for when
                        // devices are added, so the two must change together.
                        connect_type_str = "Bit-Strope";
                        break;
                    case I9124Api.ConType_COS:
                        connect_type_str = "COS";
                        break;
                    case I9124Api.ConType_Cyclic:
                        connect_type_str = "Cyclic";
                        break;
                    default:
                        return;
                }
                dgvScanTable.Rows.Add(false, DESMacID[i], connect_type_str, DeviceInputLen[i], DeviceOutputLen[i]);
                // Rows[i] lines up with entry i because the grid was cleared above and one row is
                // added per entry.
                dgvScanTable.Rows[i].DefaultCellStyle.BackColor = bgcolor;

                // Example with MAC IDs 5, 5, 6: rows 0 and 1 keep AliceBlue. Row 2 has MAC 6, and
                // 6 % 3 = 0, so it turns GreenYellow and device_cnt becomes 2. The first group is
                // always AliceBlue.
                if (DESMacID[i] != last_macid) {
                    device_cnt++;
                    last_macid = DESMacID[i];
                    switch (last_macid % 3) {
                        case 0: bgcolor = Color.GreenYellow; break;
                        case 1: bgcolor = Color.AliceBlue; break;
                        case 2: bgcolor = Color.LightPink; break;
                        default: bgcolor = Color.White; break;
                    }
                    dgvScanTable.Rows[i].DefaultCellStyle.BackColor = bgcolor;
                }

            }
            lbScanResult.Text = "Total Device: " + device_cnt;
            lbScanResult.BackColor = Color.SkyBlue;
            SetUiMode("Activate");

            // Removing before adding leaves exactly one subscription, however many scans are run.
            dgvScanTable.CellContentClick -= new DataGridViewCellEventHandler(this.dgvScanTable_CellContentClick);
            dgvScanTable.CellContentClick += new DataGridViewCellEventHandler(this.dgvScanTable_CellContentClick);
        }
        /// <summary>
        /// Keeps at most one ticked connection per MAC ID in the scan grid, because
        /// pbAddDevice_Click adds a device for every ticked row.
        /// </summary>
        private void dgvScanTable_CellContentClick(Object Sender, DataGridViewCellEventArgs e)
        {
            int FirstRow = -1;
            int LastRow = -1;
            int RowNum;
            int CurRow = -1;
            string CurRowMacID = "";
            RowNum = dgvScanTable.RowCount;

            if (e.ColumnIndex == 0 && e.RowIndex >= 0) {
                DataGridViewCell Cell = dgvScanTable.Rows[e.RowIndex].Cells[e.ColumnIndex];

                if (Cell is DataGridViewCheckBoxCell) {
                    DataGridViewCheckBoxCell CheckBoxCell = (DataGridViewCheckBoxCell)Cell;
                    // EditedFormattedValue holds the state the click has just produced, while the
                    // cell's Value is still the old one.
                    if ((Boolean)(CheckBoxCell.EditedFormattedValue)) {
                        CurRowMacID = dgvScanTable.Rows[e.RowIndex].Cells["ScanColumn_MacID"].Value.ToString();
                        CurRow = CheckBoxCell.RowIndex;
                    }
                }
            }

            for (int iLoop = 0; iLoop < RowNum; iLoop++) {
                // If the clicked box was unticked, CurRowMacID stays "" and no MAC ID matches.
                // FirstRow and LastRow then stay -1, and the equality check below returns.
                if (dgvScanTable.Rows[iLoop].Cells["ScanColumn_MacID"].Value.ToString() == CurRowMacID)
                {
                    if (FirstRow == -1) FirstRow = iLoop;
                    LastRow = iLoop;
                }

            }
            // A single matching row means there is nothing else to untick.
            if (FirstRow == LastRow) return;
            // Rows between the first and last match are unticked only when they have the same MAC ID.
            for (int iLoop = FirstRow; iLoop <= LastRow; iLoop++)
            {
                // Example: rows 0 to 2 have MAC 5, and row 0 is ticked. The user ticks row 2, so
                // row 0 is unticked and row 2 keeps its tick.
                if (iLoop != CurRow && dgvScanTable.Rows[iLoop].Cells["ScanColumn_MacID"].Value.ToString() == CurRowMacID
                    && (Boolean)dgvScanTable.Rows[iLoop].Cells["ScanColumn_No"].Value == true){
                    dgvScanTable.Rows[iLoop].Cells["ScanColumn_No"].Value = false;
                }
            }
        }
        #endregion

        #region pbAddDevice
        /// <summary>
        /// Turns the scan grid's type text back into an API code. Any text not listed, including
        /// "Explicit", maps to ConType_Explicit.
        /// </summary>
        private Byte SwitchConnectionType(string Str)
        {
            if (Str == "Poll")
            {
                return I9124Api.ConType_Poll;
            }

            else if (Str == "Bit-Strope")
                 {
                return I9124Api.ConType_BitStrobe;
            }

            else if (Str == "COS")
            {
                return I9124Api.ConType_COS;
            }

            else if (Str == "Cyclic")
            {
                return I9124Api.ConType_Cyclic;
            }

            else
            {
                return I9124Api.ConType_Explicit;
            }
        }
        private void pbAddDevice_Click(object sender, EventArgs e)
        {
            Byte pDesMacId, pConnectionType;
            // pMasterRPI 2500 is passed to I9124_AddDevice. The IO connection gets its own RPI,
            // set in AddIOConnection.
            UInt16 pDeviceInputLen, pDeviceOutputLen, pMasterRPI = 2500;
            Boolean AddDeviceOK = true;
            string errStr = null;
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);

            int RowNum = dgvScanTable.RowCount;
            for (int i = 0; i < RowNum; i++)
            {
                // The cast holds because pbAutoScan_Click creates every row with false in this
                // cell.
                if ((Boolean)dgvScanTable.Rows[i].Cells["ScanColumn_No"].Value == true)
                {
                    pDesMacId = Convert.ToByte(dgvScanTable.Rows[i].Cells["ScanColumn_MacID"].Value.ToString());
                    pConnectionType = SwitchConnectionType(dgvScanTable.Rows[i].Cells["ScanColumn_IOType"].Value.ToString());
                    pDeviceInputLen = Convert.ToUInt16(dgvScanTable.Rows[i].Cells["ScanColumn_InputLen"].Value.ToString());
                    pDeviceOutputLen = Convert.ToUInt16(dgvScanTable.Rows[i].Cells["ScanColumn_OutputLen"].Value.ToString());
                    // Each ticked row adds the device and then its IO connection. AddIOConnection
                    // runs even when AddDevice returned an error.
                    Ret = I9124Api.I9124_AddDevice((byte)SlotNo, pDesMacId, pMasterRPI);

                    if (Ret != 0) 
                    {
                        // errStr keeps only the latest failure. With two failing rows, only the
                        // second is shown.
                        errStr = string.Format("Error AddDevice: MAC ID \"{0}\" {1}", pDesMacId.ToString(), Ret);
                        AddDeviceOK = false;
                    }
                    if(!AddIOConnection(pDesMacId, pConnectionType, pDeviceInputLen, pDeviceOutputLen))
                    {
                        AddDeviceOK = false;
                        // Copied before the reload below, because pbLoadScanList_Click clears
                        // lbErrorMassage through SetMessage("").
                        errStr = lbErrorMassage.Text;
                    }
                    // The configure grid is reloaded after each ticked row, so it shows the card's
                    // list as it grows.
                    pbLoadScanList_Click(pbLoadScanList, EventArgs.Empty);
                }
            }
            if (!AddDeviceOK) {
                // Assigned directly instead of through SetMessage, because these texts start with
                // "Error" and SetMessage would run Init and clear both grids.
                lbErrorMassage.Text = errStr;
                return;
            }
            else
            {
                SetMessage("");
            }
        }
        private Boolean AddIOConnection(Byte DesMacId, Byte ConnectionType, UInt16 DeviceInputLen, UInt16 DeviceOutputLen)
        {
            UInt16 RPI;
            Boolean OK = true;
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);

            // Every type gets an RPI of 200. Each type has its own case, so its value can be
            // changed on its own.
            switch (ConnectionType) {
                case I9124Api.ConType_Poll:
                    RPI = 200;
                    break;
                case I9124Api.ConType_BitStrobe:
                    RPI = 200;
                    break;
                case I9124Api.ConType_COS:
                    RPI = 200;
                    break;
                case I9124Api.ConType_Cyclic:
                    RPI = 200;
                    break;
                default:
                    RPI = 200;
                    break;
            }

            Ret = I9124Api.I9124_AddIOConnection((byte)SlotNo, DesMacId, ConnectionType, DeviceInputLen, DeviceOutputLen, RPI);
            if (Ret != 0) {
                // Written directly so Init does not run; pbAddDevice_Click copies this text before
                // reloading the grid.
                lbErrorMassage.Text = string.Format("Error AddIOConnection: MAC ID \"{0}\" {1}", DesMacId.ToString(), Ret);
                OK = false;
            }
            return OK;
        }
        #endregion

        #region pbRemoveDevice
        private void pbRemoveDevice_Click(object sender, EventArgs e)
        {
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);
            Byte pDesMacId;
            int Rownum = dgvConfigureTable.RowCount;
            for (int i = 0; i < Rownum; i++) {
                // Only ticked configure rows are acted on; the cast holds because
                // pbLoadScanList_Click adds rows with false.
                if ((Boolean)dgvConfigureTable.Rows[i].Cells["ConfigColumn_No"].Value == true) {
                    pDesMacId = Convert.ToByte(dgvConfigureTable.Rows[i].Cells["ConfigColumn_MACID"].Value);
                    // The device is stopped before it is removed; only the RemoveDevice code is
                    // checked.
                    Ret = I9124Api.I9124_StopDevice((byte)SlotNo, pDesMacId);
                    Ret = I9124Api.I9124_RemoveDevice((byte)SlotNo, pDesMacId);
                    if (Ret != 0) {
                        lbErrorMassage.Text = string.Format("RemoveDevice: \"{0}\" {1}", pDesMacId.ToString(), Ret);
                        // Returns at the first failure without reloading. Devices removed before
                        // it are already gone from the card but still appear in the grid.
                        return;
                    }
                }
            }
            pbLoadScanList_Click(pbLoadScanList, EventArgs.Empty);
        }
        #endregion

        #region pbStartAllDevice
        private void pbStartAllDevice_Click(object sender, EventArgs e)
        {
            int count = 0;
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);

            //Reload the dgvConfigureTable to Contain Newly Added Device after Auto Scan
            pbLoadScanList_Click(pbLoadScanList, EventArgs.Empty);
            //Start All Devices
            Ret = I9124Api.I9124_StartAllDevice((byte)SlotNo);
            // On failure, no MAC IDs are loaded and the mode does not change.
            if (Ret != 0) {
                SetMessage("Error: StartAllDevice " + Ret);
                return;
            }
            //Load MACID from dgvConfigureTable to MACID Combobox
            count = dgvConfigureTable.Rows.Count;
            // The remote device combo is not cleared here; pbStopAllDevice_Click clears it. "Start
            // All Device" mode disables the Start button until Stop is used, so normal use does
            // not add the entries twice.
            for (int j = 0; j < count; j++) {
                cbxRemoteDeviceID.Items.Add(dgvConfigureTable.Rows[j].Cells["ConfigColumn_MACID"].Value.ToString());
            }
            if (cbxRemoteDeviceID.Items.Count > 0)
                cbxRemoteDeviceID.SelectedIndex = 0;
            MessageBox.Show("Start all device success", "Notice");
            // Enables Stop, Get Attribute and Set Attribute, and disables actions that change the
            // configuration.
            SetUiMode("Start All Device");
            SetMessage("");
        }
        #endregion

        #region pbStopAllDevice
        private void pbStopAllDevice_Click(object sender, EventArgs e)
        {
            SlotNo = Convert.ToInt32(cbxSlotNo.Text);
            Ret = I9124Api.I9124_StopAllDevice((byte)SlotNo);
            if (Ret != 0) {
                SetMessage("Error: StopAllDevice " + Ret);
                return;
            }
            // An empty device combo makes GetAttrInfo and GetInfoSetAttr reject requests until the
            // devices are started again.
            cbxRemoteDeviceID.Items.Clear();
            MessageBox.Show("Stop all device success", "Notice");
            SetUiMode("Stop All Device");
            SetMessage("");
        }
        #endregion

        #region pbSetAttr,pbGetAttr
        /// <summary>
        /// Returns 0x0010 on success or 0x0011 on failure, the same codes that CheckIDFormat uses.
        /// Line breaks and spaces are removed first. The pattern has no anchors, so it only has to
        /// be found somewhere in the text; ProcessData and HexStr2ByteArr do the remaining checks.
        /// </summary>
        private UInt16 CheckDataFormat(string Str)
        {
            UInt16 Success = 0x0010;
            UInt16 Error = 0x0011;
            Str = Str.Replace("\r\n", "").Replace(" ", "");
            string pattern_0 = @"0[xX][0-9a-fA-F]+(,0[xX][0-9a-fA-F]+)*;";
            // The terminator is checked first, so a missing ";" gets its own message.
            if (!Str.EndsWith(";")) {
                MessageBox.Show("Please end with \";\"", "Format Error");
                return Error;
            }
            else if (Regex.IsMatch(Str, pattern_0))
            {
                return Success;
            }
            else
            {
                Console.WriteLine("Invalid hex data");
                MessageBox.Show("Please enter valid hex format.\nEx: 0x00,0x01;", "Notice");
                return Error;
            }
        }
        /// <summary>
        /// Strips prefixes, the terminator and whitespace, then joins two-digit groups. Example:
        /// "0x1, 0x0A;" becomes "1,0A", then "01" and "0A", and returns "010A".
        /// </summary>
        private String ProcessData(String Str)
        {
            String[] hexArray;
            String tmp;
            Str = Str.Replace("0x", "").Replace("0X", "").Replace(";", "").Replace("\r\n", "").Replace(" ", "");
            hexArray = Str.Split(',');
            for (int i = 0; i < hexArray.Length; i++) {
                tmp = hexArray[i].Trim();
                // A one-digit value is padded, so "0xA" gives "0A". More than two digits returns
                // "", which the caller treats as failure.
                if (tmp.Length == 1) {
                    hexArray[i] = "0" + tmp;
                }
                else if (tmp.Length > 2) {
                    Console.WriteLine("Invalid hex data");
                    MessageBox.Show("Please enter valid hex format.\nEx: 0x00,0x01;", "Notice");
                    return "";
                }
            }
            return string.Join("", hexArray);
        }
        /// <summary>
        /// Each pair of characters becomes one byte in Arr, starting at index 0. ArrLen is set only
        /// when every pair converts. ProcessData output is always of even length. A pair that is
        /// not hex, or more pairs than Arr can hold, throws inside the try and shows the same
        /// message.
        /// </summary>
        private Boolean HexStr2ByteArr(String Str, ref Byte[] Arr, ref UInt16 ArrLen)
        {
            if (Str.Length % 2 != 0) Str = "0" + Str;
            for (int i = 0; i < Str.Length / 2; i++) {
                try {
                    Arr[i] = (byte)Convert.ToInt32(Str.Substring(i * 2, 2), 16);
                }
                catch (Exception) {
                    MessageBox.Show("Please enter valid hex format.\nEx: 0x00,0x01;", "Notice");
                    return false;
                }
            }
            ArrLen = (UInt16)(Str.Length / 2);
            return true;
        }
        /// <summary>
        /// Returns 0x0001 for a decimal value, 0x0010 for "0x" hex, and 0x0011 for anything else.
        /// Callers OR three results together, so a mix of decimal and hex, or any invalid value,
        /// yields 0x0011.
        /// </summary>
        private UInt16 CheckIDFormat(string Str)
        {
            UInt16 Default = 0x0001;
            UInt16 Success = 0x0010;
            UInt16 Error = 0x0011;
            string pattern = "^0[xX][0-9A-Fa-f]+$";
            if (Regex.IsMatch(Str, pattern))
            {
                return Success;
            }
            else
            {
                int Class = 0;
                // int.TryParse accepts a sign, so "-1" is classed as decimal. Its later unsigned
                // conversion throws and is caught by the caller.
                if (!int.TryParse(Str, out Class))
                {
                    return Error;
                }
                else
                {
                    return Default;
                }
            }
        }

        #region pbGetAttr
        /// <summary>
        /// Decodes the first ArrLen bytes of ByteArr as UTF-8.
        /// </summary>
        public String ByteArr2Str(Byte[] ByteArr, UInt32 ArrLen)
        {
            return Encoding.UTF8.GetString(ByteArr, 0, (int)ArrLen);
        }
        private void pbGetAttr_Click(object sender, EventArgs e)
        {
            Byte DesMacId = 0;
            UInt16 Class = 0, Instance = 0;
            Byte Attribute = 0;

            // The card's reply is copied into this 512-byte buffer; ActualDataLen says how many
            // bytes are valid.
            Byte[] ReadData = new Byte[512];
            UInt16 ActualDataLen = 0;
            tbGetAttrAscii.Text = "";
            tbGetAttrByte.Text = "";
            if (!GetAttrInfo(ref DesMacId, ref Class, ref Instance, ref Attribute)) return;
            // Reading takes three steps: request the value, check once after a fixed one-second
            // wait, then fetch the bytes. SlotNo is used as last set by another handler.
            Ret = I9124Api.I9124_GetAttributeW((byte)SlotNo, DesMacId, Class, Instance, Attribute);
            if (Ret != 0)
            {
                tbGetAttrByte.Text = "Error: GetAttributeW " + Ret;
                return;
            }

            // The wait blocks the UI thread for the whole second.
            System.Threading.Thread.Sleep(1000);
            Ret = I9124Api.I9124_IsGetAttributeOK((byte)SlotNo, DesMacId);
            if (Ret != 0)
            {
                tbGetAttrByte.Text = "Error: IsGetAttributeOK " + Ret;
                return;
            }
            Ret = I9124Api.I9124_GetAttributeValue((byte)SlotNo, DesMacId, ref ActualDataLen, ReadData);
            if (Ret != 0)
            {
                tbGetAttrByte.Text = "Error: GetAttributeValue " + Ret;
                return;
            }

            // Each byte is shown in hex without padding. Bytes 0x0A and 0x41 appear as "[0xA]
            // [0x41] ", and the ASCII box decodes the same bytes as UTF-8.
            for (int i = 0; i < ActualDataLen; i++)
            {
                tbGetAttrByte.AppendText($"[0x{ReadData[i]:X}] ");
            }

            tbGetAttrAscii.Text = ByteArr2Str(ReadData, ActualDataLen);
        }
        /// <summary>
        /// Checks that the device and all three IDs are present, then converts them all as decimal
        /// or all as hex. Every failure shows a message and returns false.
        /// </summary>
        private Boolean GetAttrInfo(ref Byte DesMacID, ref UInt16 ClassID, ref UInt16 InstanceID, ref Byte AttributeID)
        {
            UInt16 Default = 0x0001;
            UInt16 Success = 0x0010;
            UInt16 SelectMode = 0;
            /* Get DesMacId */
            if (cbxRemoteDeviceID.Text == "") {
                MessageBox.Show("MacID Missing, check if the remoted device has already started", "Notice");
                return false;
            }

            /* Get Class */
            if (tbClassID.Text == "") {
                MessageBox.Show("ClassID is empty", "Notice");
                return false;
            }

            /* Get Instance */
            if (tbInstanceID.Text == "") {
                MessageBox.Show("InstanceID is empty", "Notice");
                return false;
            }

            /* Get Attribute */
            if (tbAttributeID.Text == "") {
                MessageBox.Show("AttributeID is empty", "Notice");
                return false;
            }
            /* FormartChecker */
            try {
                string Class_Str = tbClassID.Text;
                string Instance_Str = tbInstanceID.Text;
                string Attribute_Str = tbAttributeID.Text;
                // "0x01","0x02","0x03" gives 0x0010, the hex path; "1","2","3" gives 0x0001, the
                // decimal path. "0x01","2","3" gives 0x0011 and is rejected.
                SelectMode = (UInt16)(CheckIDFormat(Class_Str) | CheckIDFormat(Instance_Str) | CheckIDFormat(Attribute_Str));

                if (SelectMode != Default && SelectMode != Success) {
                    MessageBox.Show("Please enter valid decimal number or a Hex Number. Ex: \"0x01\" or \"1\"", "Notice");
                    return false;
                }
                else {
                    // The MAC ID comes from the combo that pbStartAllDevice_Click fills from the
                    // configure grid.
                    DesMacID = Convert.ToByte(cbxRemoteDeviceID.Text);

                    if (SelectMode == Default)
                    {
                        ClassID = Convert.ToUInt16(Class_Str);
                        InstanceID = Convert.ToUInt16(Instance_Str);
                        AttributeID = Convert.ToByte(Attribute_Str);
                    }
                    else
                    {
                        // Base-16 conversion accepts the "0x" prefix. A value too large for its
                        // type, such as attribute "0x100", throws OverflowException and is caught
                        // below.
                        ClassID = Convert.ToUInt16(Class_Str, 16);
                        InstanceID = Convert.ToUInt16(Instance_Str, 16);
                        AttributeID = Convert.ToByte(Attribute_Str, 16);
                    }
                }
            }
            catch (Exception Ex)
            {
                // Conversion errors, including overflow and the signed decimal case, end up here
                // with the exception text appended.
                MessageBox.Show("Please enter valid decimal number or a Hex Number. Ex: \"0x01\" or \"1\" \nError: " + Ex.Message, "Warning");
                return false;
            }
            return true;
        }
        #endregion

        #region pbSetAttr
        private void pbSetAttr_Click(object sender, EventArgs e)
        {
            Byte DesMacId = 0;
            UInt16 Class = 0, Instance = 0;
            Byte Attribute = 0;
            UInt16 DataLen = 0;
            // Room for up to 512 parsed bytes; DataLen reports how many were filled.
            Byte[] WrittenData = new Byte[512];
            tbSetAttrResult.Text = "";
            if (!GetInfoSetAttr(ref DesMacId, ref Class, ref Instance, ref Attribute, ref WrittenData, ref DataLen)) return;

            // Copies into an array of exactly DataLen bytes, so the API receives only the bytes
            // entered.
            Byte[] WriteData = new Byte[DataLen];
            for (int i = 0; i < WriteData.Length; i++)
                WriteData[i] = WrittenData[i];
            // The write is requested here; its result is checked once after a fixed one-second
            // wait.
            Ret = I9124Api.I9124_SetAttributeW((byte)SlotNo, DesMacId, Class, Instance, Attribute, DataLen, WriteData);
            if (Ret != 0) {
                tbSetAttrResult.Text = "Error: SetAttributeW " + Ret;
                return;
            }

            System.Threading.Thread.Sleep(1000);
            Ret = I9124Api.I9124_IsSetAttributeOK((byte)SlotNo, DesMacId);
            if (Ret != 0) {
                tbSetAttrResult.Text = "Error: IsSetAttributeOK " + Ret;
                return;
            }
            tbSetAttrResult.Text = "Success";
        }
        /// <summary>
        /// Performs the same device and ID checks as GetAttrInfo, then turns the data text into
        /// bytes through CheckDataFormat, ProcessData and HexStr2ByteArr.
        /// </summary>
        private Boolean GetInfoSetAttr(ref Byte DesMacID, ref UInt16 ClassID, ref UInt16 InstanceID, ref Byte AttributeID, ref Byte[] Data, ref UInt16 Datalen)
        {
            UInt16 Default = 0x0001;
            UInt16 Success = 0x0010;
            UInt16 SelectMode = 0;

            //*  Get DesMacId */
            if (cbxRemoteDeviceID.Text == "") {
                MessageBox.Show("MacID Missing, check if the remoted device has already started", "Notice");
                return false;
            }

            //*  Get Class */
            if (tbClassID.Text == "") {
                MessageBox.Show("ClassID is empty", "Notice");
                return false;
            }

            //* Get Instance */
            if (tbInstanceID.Text == "") {
                MessageBox.Show("InstanceID is empty", "Notice");
                return false;
            }

            //*  Get Attribute */
            if (tbAttributeID.Text == "") {
                MessageBox.Show("AttributeID is empty", "Notice");
                return false;
            }

            //*  Get Written Data */
            if (tbSetAttrData.Text == "") {
                MessageBox.Show("Set Attribute Data is empty", "Notice");
                return false;
            }

            /* FormartChecker */
            try {
                //*  Get Class and Instance ,Check Data Length */
                string Class_Str = tbClassID.Text;
                string Instance_Str = tbInstanceID.Text;
                string Attribute_Str = tbAttributeID.Text;
                SelectMode = (UInt16)(CheckIDFormat(Class_Str) | CheckIDFormat(Instance_Str) | CheckIDFormat(Attribute_Str));
                if (SelectMode != Default && SelectMode != Success)
                {
                    MessageBox.Show("Please enter valid decimal number or a Hex Number. Ex: \"0x01\" or \"1\"", "Notice");
                    return false;
                }
                else
                {
                    DesMacID = Convert.ToByte(cbxRemoteDeviceID.Text);
                    if (SelectMode == Default)
                    {
                        ClassID = Convert.ToUInt16(Class_Str);
                        InstanceID = Convert.ToUInt16(Instance_Str);
                        AttributeID = Convert.ToByte(Attribute_Str);
                    }
                    else
                    {
                        ClassID = Convert.ToUInt16(Class_Str, 16);
                        InstanceID = Convert.ToUInt16(Instance_Str, 16);
                        AttributeID = Convert.ToByte(Attribute_Str, 16);
                    }

                    //*  Convert Data */
                    string Data_Str = tbSetAttrData.Text;
                    // Each data step shows its own message, so a failure here just returns false.
                    SelectMode = CheckDataFormat(Data_Str);
                    if (SelectMode != Success)  
                    {
                        return false;
                    }

                    // An empty result means ProcessData found a group longer than two hex digits.
                    string FormatedData_Str = ProcessData(Data_Str);
                    if (FormatedData_Str == "") return false;

                    // Fills Data from index 0 and sets Datalen to the number of bytes parsed.
                    if (!HexStr2ByteArr(FormatedData_Str, ref Data, ref Datalen))
                    {
                        return false;
                    }
                }

            }
            catch (Exception)
            {
                // Catches ID conversion errors such as overflow. Unlike GetAttrInfo, this message
                // does not include the exception text.
                MessageBox.Show("Please enter valid decimal number or a Hex Number. Ex: \"0x01\" or \"1\" \nError: ", "Warning");
                return false;
            }
            return true;
        }
        #endregion
        #endregion


    }
}
