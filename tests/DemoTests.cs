/*
 * Drives the demo window end to end with xUnit facts. Each test builds a Demo, which points the
 * library at the sample bus file and shows Form1. It clicks buttons through Demo.Click and checks
 * label texts, grid rows and the collected message-box texts. It then often asks I9124Api
 * directly, to confirm that the form changed the card and not only its own controls. Configured
 * and Started build the shared setup in layers: Started calls Configured, then starts the devices
 * and fills the ID boxes. Controls are reached through Form1's private field names by reflection,
 * so renaming a field breaks these tests at run time, not at compile time.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using I9124_DotNet;
using Xunit;

namespace I9124Tests
{
    public class DemoTests
    {
        /// <summary>
        /// Expected text when an ID box mixes decimal and hex or holds no number at all; it is
        /// compared exactly, so any change to the form's wording must be copied here.
        /// </summary>
        const string IdNotice = "Please enter valid decimal number or a Hex Number. Ex: \"0x01\" or \"1\"";
        /// <summary>
        /// The embedded newline is part of the expected message text.
        /// </summary>
        const string HexNotice = "Please enter valid hex format.\nEx: 0x00,0x01;";

        static string[] Row(DataGridView grid, int row)
        {
            // Skip(1) drops the tick-box column so only the data columns are compared; a cell
            // whose Value is null makes ToString throw here instead of failing the assertion.
            return grid.Rows[row].Cells.Cast<DataGridViewCell>().Skip(1).Select(c => c.Value.ToString()).ToArray();
        }

        /// <summary>Clicks a row's tick box, then leaves the cell.</summary>
        static void Tick(DataGridView grid, int row)
        {
            // The tick-box cell is made current so that the following EndEdit commits the edit of
            // that cell.
            grid.CurrentCell = grid.Rows[row].Cells[0];
            // OnCellContentClick is protected, so reflection calls it to raise CellContentClick
            // for column 0 of the row, as a mouse click on the box would.
            typeof(DataGridView).GetMethod("OnCellContentClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, row) });
            grid.EndEdit();
        }

        /// <summary>Activates slot 0 and configures devices on it: MAC 5 Poll 8/8 and MAC 6 COS 2/2.</summary>
        static Demo Configured()
        {
            var demo = new Demo();
            demo.Activate();
            // Devices go onto the card through the library, not through the form's buttons, so the
            // configure table stays empty until Load Scan List reads them back.
            I9124Api.I9124_AddDevice(0, 5, 2500);
            I9124Api.I9124_AddIOConnection(0, 5, I9124Api.ConType_Poll, 8, 8, 200);
            I9124Api.I9124_AddDevice(0, 6, 2500);
            I9124Api.I9124_AddIOConnection(0, 6, I9124Api.ConType_COS, 2, 2, 200);
            return demo;
        }

        /// <summary>The configured devices started, and MAC 5's Identity attribute chosen.</summary>
        static Demo Started(string cls = "1", string instance = "1", string attribute = "7")
        {
            var demo = Configured();
            // Starting the devices fills the remote device list and enables the attribute buttons,
            // which the Get and Set Attribute tests need before they click.
            demo.Click("pbStartAllDevice");
            // Callers pass other strings to exercise the form's ID parsing, for example hex IDs,
            // an empty attribute or an attribute the slave lacks.
            demo.Get<TextBox>("tbClassID").Text = cls;
            demo.Get<TextBox>("tbInstanceID").Text = instance;
            demo.Get<TextBox>("tbAttributeID").Text = attribute;
            return demo;
        }

        [Fact]
        public void StartListsTheCardsAndTheDriverVersion()
        {
            using (var demo = new Demo())
            {
                Assert.Equal("Total I-9124 Device: 2", demo.Text("lbTotalDevice"));
                // The slot combo holds boxed bytes, so the expected values are cast to byte; boxed
                // ints 0 and 1 would not be equal to them.
                Assert.Equal(new object[] { (byte)0, (byte)1 }, demo.Get<ComboBox>("cbxSlotNo").Items.Cast<object>());
                Assert.Equal("DLL Ver: 2.1", demo.Text("lbDllVer"));
                Assert.Equal(new Size(32, 32), demo.Get<Button>("pbStartAllDevice").Image.Size);
                Assert.Equal(new Size(32, 32), demo.Get<Button>("pbStopAllDevice").Image.Size);
            }
        }

        [Fact]
        public void ActivateShowsTheCardsStateAndEnablesItsControls()
        {
            using (var demo = new Demo())
            {
                demo.Activate();
                Assert.Equal("Activate Success!", demo.Text("lbActivateStatus"));
                Assert.Equal("Master Status: OK", demo.Text("lbMasterStatus"));
                Assert.Equal("Firmware Ver: 2.3", demo.Text("lbFirmwareVer"));
                Assert.Equal("Baud Rate: 125 Kbps", demo.Text("lbBaudRate_2"));
                Assert.Equal("Master ID: 0x0", demo.Text("lbMasterId"));
                // Activation disables the activate button and enables Auto Scan; the change-slot
                // test checks that closing the card reverses both.
                Assert.False(demo.Get<Button>("pbActivateModule").Enabled);
                Assert.True(demo.Get<Button>("pbAutoScan").Enabled);
            }
        }

        [Fact]
        public void ResetFirmwareSendsTheChosenBaudRate()
        {
            using (var demo = new Demo())
            {
                demo.Activate();
                // Choosing index 2 only raises a prompt, answered with OK here; the label and the
                // card's baud rate are checked after Reset Firmware, where index 2 shows as 500
                // Kbps and the card reports 2.
                var notices = Demo.Answering(DialogResult.OK, () => demo.Get<ComboBox>("cbxBaudRate").SelectedIndex = 2);
                Assert.Equal(new[] { "Please Reset the Firmware!" }, notices);

                Assert.Equal(new[] { "Reset Firmware Success!" }, demo.Click("pbResetFirmware"));
                Assert.Equal("Baud Rate: 500 Kbps", demo.Text("lbBaudRate_2"));
                Assert.Equal("Master Status: OK", demo.Text("lbMasterStatus"));
                Assert.Equal(2u, I9124Api.I9124_GetBaudRate(0));
            }
        }

        [Fact]
        public void ChangingSlotClosesTheActiveCardOrKeepsIt()
        {
            using (var demo = new Demo())
            {
                var slots = demo.Get<ComboBox>("cbxSlotNo");
                demo.Activate();
                // Answering No keeps slot 0 active and puts the combo back to 0, so only one
                // prompt appears and the status label is unchanged.
                var asked = Demo.Answering(DialogResult.No, () => slots.SelectedIndex = 1);
                Assert.Single(asked);
                Assert.Equal("0", slots.Text);
                Assert.Equal("Master Status: OK", demo.Text("lbMasterStatus"));

                // Answering Yes closes slot 0 on the card, clears the status label and returns the
                // buttons to their state before activation.
                Demo.Answering(DialogResult.Yes, () => slots.SelectedIndex = 1);
                Assert.Equal(I9124ErrorCode.I9124_SlotNotInit, I9124Api.I9124_GetMasterStatus(0));
                Assert.Equal("Master Status: ", demo.Text("lbMasterStatus"));
                Assert.True(demo.Get<Button>("pbActivateModule").Enabled);
                Assert.False(demo.Get<Button>("pbAutoScan").Enabled);

                // This activation now targets slot 1, whose firmware version differs from the 2.3
                // reported for slot 0.
                demo.Activate();
                Assert.Equal("Firmware Ver: 1.5", demo.Text("lbFirmwareVer"));
            }
        }

        [Fact]
        public void AutoScanListsTheNetworkAndKeepsOneTickPerMacId()
        {
            using (var demo = new Demo())
            {
                var scan = demo.Get<DataGridView>("dgvScanTable");
                demo.Activate();
                // Scan rows are one per connection, not one per device: five rows cover three
                // devices, and MAC 5 fills rows 0 and 1.
                Assert.Equal(new[] { "Searching Complete!" }, demo.Click("pbAutoScan"));
                Assert.Equal(new[] { "5", "Poll", "8", "8" }, Row(scan, 0));
                Assert.Equal(new[] { "5", "Bit-Strope", "4", "0" }, Row(scan, 1));
                Assert.Equal(new[] { "10", "Cyclic", "2", "2" }, Row(scan, 4));
                Assert.Equal(5, scan.RowCount);
                // Row colours mark device groups: MAC 5's second row is AliceBlue, and row 2,
                // which starts the next device, is GreenYellow.
                Assert.Equal(Color.AliceBlue, scan.Rows[1].DefaultCellStyle.BackColor);
                Assert.Equal(Color.GreenYellow, scan.Rows[2].DefaultCellStyle.BackColor);
                Assert.Equal("Total Device: 3", demo.Text("lbScanResult"));

                Tick(scan, 1);
                Tick(scan, 2);
                // Ticking row 0 after row 1 clears row 1 because both belong to MAC 5, while row
                // 2, a different MAC, keeps its tick.
                Tick(scan, 0);
                Assert.Equal(new object[] { true, false, true, false, false }, scan.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value));

                // A search the card refuses gives the controls back.
                I9124Api.I9124_CloseModule(0);
                demo.Click("pbAutoScan");
                // The error label names the failing call and the numeric code it returned.
                Assert.Equal("Error: SearchAllDevices: 10041", demo.Text("lbErrorMassage"));
                Assert.True(demo.Get<Button>("pbAutoScan").Enabled);
            }
        }

        [Fact]
        public void AddDeviceConfiguresEachTickedScanRow()
        {
            using (var demo = new Demo())
            {
                var scan = demo.Get<DataGridView>("dgvScanTable");
                var config = demo.Get<DataGridView>("dgvConfigureTable");
                demo.Activate();
                demo.Click("pbAutoScan");
                Tick(scan, 1);
                Tick(scan, 2);
                // The two ticked rows, MAC 5 Bit-Strobe 4/0 and MAC 6 COS 2/2, become the
                // configure table's two rows, and no error is reported for slot 0.
                demo.Click("pbAddDevice");
                Assert.Equal(2, config.RowCount);
                Assert.Equal(new[] { "5", "Bit-Strobe", "4", "0" }, Row(config, 0));
                Assert.Equal(new[] { "6", "COS", "2", "2" }, Row(config, 1));
                Assert.Equal("", demo.Text("lbErrorMassage"));

                // Slot 1's MAC 8 is added as a device, but an explicit-only slave gets no I/O connection.
                Demo.Answering(DialogResult.Yes, () => demo.Get<ComboBox>("cbxSlotNo").SelectedIndex = 1);
                demo.Activate();
                demo.Click("pbAutoScan");
                // Row 2 of slot 1's scan is MAC 8; the device add succeeds, and the error label
                // then shows the I/O connection call, the MAC ID in quotes and the returned code.
                Tick(scan, 2);
                demo.Click("pbAddDevice");
                Assert.Equal("Error AddIOConnection: MAC ID \"8\" 1052", demo.Text("lbErrorMassage"));
            }
        }

        [Fact]
        public void LoadScanListShowsTheCardsConfiguration()
        {
            using (var demo = Configured())
            {
                var config = demo.Get<DataGridView>("dgvConfigureTable");
                // Load Scan List reads back what Configured wrote through the library, one row per
                // connection, so the Poll 8/8 entry for MAC 5 comes first.
                demo.Click("pbLoadScanList");
                Assert.Equal(2, config.RowCount);
                Assert.Equal(new[] { "5", "Poll", "8", "8" }, Row(config, 0));
            }
        }

        [Fact]
        public void RemoveDeviceRemovesEachTickedDevice()
        {
            using (var demo = Configured())
            {
                var config = demo.Get<DataGridView>("dgvConfigureTable");
                demo.Click("pbLoadScanList");
                // The tick is written straight into the cell value, without Tick, so no click
                // event is raised; Remove Device still removes the device.
                config.Rows[0].Cells[0].Value = true;
                demo.Click("pbRemoveDevice");
                Assert.Equal(new[] { "6", "COS", "2", "2" }, Row(config, 0));
                Assert.Equal(1, config.RowCount);
                // The card confirms the removal, since MAC 5's status is now DNMXS_DeviceNotExist.
                Assert.Equal(I9124ErrorCode.DNMXS_DeviceNotExist, I9124Api.I9124_GetSlaveStatus(0, 5));
            }
        }

        [Fact]
        public void ClearAllConfigEmptiesTheCardAndTheTable()
        {
            using (var demo = Configured())
            {
                demo.Click("pbLoadScanList");
                Assert.Equal(new[] { "Clear All Config Success!" }, demo.Click("pbClearAllConfig"));
                Assert.Equal(0, demo.Get<DataGridView>("dgvConfigureTable").RowCount);
                // Loading again after the clear shows that the card itself holds no configuration,
                // not only that the table was emptied.
                demo.Click("pbLoadScanList");
                Assert.Equal(0, demo.Get<DataGridView>("dgvConfigureTable").RowCount);
            }
        }

        [Fact]
        public void StartAndStopAllDevicesFillAndEmptyTheDeviceList()
        {
            using (var demo = Configured())
            {
                var devices = demo.Get<ComboBox>("cbxRemoteDeviceID");
                Assert.Equal(new[] { "Start all device success" }, demo.Click("pbStartAllDevice"));
                // Starting lists the configured MAC IDs as strings, enables the attribute buttons
                // and gives MAC 5 status 0 on the card; stopping empties the list, disables them
                // and sets status DNMXS_CommunicationPause.
                Assert.Equal(new object[] { "5", "6" }, devices.Items.Cast<object>());
                Assert.True(demo.Get<Button>("pbGetAttr").Enabled);
                Assert.Equal(0u, I9124Api.I9124_GetSlaveStatus(0, 5));

                Assert.Equal(new[] { "Stop all device success" }, demo.Click("pbStopAllDevice"));
                Assert.Empty(devices.Items);
                Assert.False(demo.Get<Button>("pbSetAttr").Enabled);
                Assert.Equal(I9124ErrorCode.DNMXS_CommunicationPause, I9124Api.I9124_GetSlaveStatus(0, 5));
            }
        }

        [Fact]
        public void GetAttributeShowsTheValueAsTextAndBytes()
        {
            using (var demo = Started())
            {
                demo.Click("pbGetAttr");
                Assert.Equal("DN-IO8", demo.Text("tbGetAttrAscii"));
                // Each byte is written as [0xHH] followed by a space, including one after the last
                // byte.
                Assert.Equal("[0x44] [0x4E] [0x2D] [0x49] [0x4F] [0x38] ", demo.Text("tbGetAttrByte"));
                // Only the given length of 2 is converted, so the two trailing zero bytes are left
                // out of the text.
                Assert.Equal("DN", demo.Form.ByteArr2Str(new byte[] { 0x44, 0x4E, 0, 0 }, 2));
            }
        }

        [Fact]
        public void SetAttributeWritesTheHexData()
        {
            using (var demo = Started())
            {
                // Data is hex tokens separated by commas, with a space allowed after a comma, and
                // a closing ';'; the three bytes written here read back as "NEW".
                demo.Get<TextBox>("tbSetAttrData").Text = "0x4E, 0x45,0x57;";
                demo.Click("pbSetAttr");
                Assert.Equal("Success", demo.Text("tbSetAttrResult"));
                demo.Click("pbGetAttr");
                Assert.Equal("NEW", demo.Text("tbGetAttrAscii"));
            }
        }

        [Fact]
        public void IdsMustBeAllDecimalOrAllHex()
        {
            using (var demo = Started("0x01", "0x1", "0x07"))
            {
                // IDs given all in hex select the same attribute as decimal 1, 1 and 7.
                demo.Click("pbGetAttr");
                Assert.Equal("DN-IO8", demo.Text("tbGetAttrAscii"));
                demo.Get<TextBox>("tbInstanceID").Text = "1";
                // A single decimal ID among hex ones is refused, and so is a word in the class box
                // for Set.
                Assert.Equal(new[] { IdNotice }, demo.Click("pbGetAttr"));
                demo.Get<TextBox>("tbClassID").Text = "one";
                Assert.Equal(new[] { IdNotice }, demo.Click("pbSetAttr"));
                // The ASCII box is empty after these refusals, although the first Get had filled
                // it.
                Assert.Equal("", demo.Text("tbGetAttrAscii"));
            }
        }

        [Fact]
        public void DataMustEndInSemicolonWithTwoDigitTokens()
        {
            using (var demo = Started())
            {
                var data = demo.Get<TextBox>("tbSetAttrData");
                data.Text = "0x41,0x42";
                // A missing ';' is reported on its own, while the tokens themselves are valid
                // two-digit hex.
                Assert.Equal(new[] { "Please end with \";\"" }, demo.Click("pbSetAttr"));
                data.Text = "0x41,0x142;";
                // 0x142 has three hex digits and is refused, and no result is written to the
                // result box.
                Assert.Equal(new[] { HexNotice }, demo.Click("pbSetAttr"));
                Assert.Equal("", demo.Text("tbSetAttrResult"));
            }
        }

        [Fact]
        public void EmptyFieldsAreRefused()
        {
            using (var demo = Started(attribute: ""))
            {
                // An empty attribute box gets its own named message, and so does empty Set data.
                Assert.Equal(new[] { "AttributeID is empty" }, demo.Click("pbGetAttr"));
                demo.Get<TextBox>("tbAttributeID").Text = "7";
                demo.Get<TextBox>("tbSetAttrData").Text = "";
                Assert.Equal(new[] { "Set Attribute Data is empty" }, demo.Click("pbSetAttr"));
            }
        }

        [Fact]
        public void AnAttributeTheSlaveLacksShowsTheError()
        {
            using (var demo = Started(attribute: "99"))
            {
                demo.Click("pbGetAttr");
                // The failure is written into the byte box as the check's name and the returned
                // code, and the ASCII box stays empty.
                Assert.Equal("Error: IsGetAttributeOK 1152", demo.Text("tbGetAttrByte"));
                Assert.Equal("", demo.Text("tbGetAttrAscii"));
            }
        }
    }
}
