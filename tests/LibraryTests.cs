/*
 * Tests I9124Api directly, without the form. xUnit creates a new instance for each fact, so the
 * constructor runs every time: it points the library at the bus file through Demo.PowerOn, lists
 * the cards into a 16-byte slot buffer and activates slot 0. The facts cover error-text lookup, an
 * explicit set and get of one attribute, I/O data on a started Poll connection, the shared input
 * and output areas, and EEPROM entries read back from the scan list.
 */
using System.Text;
using I9124_DotNet;
using Xunit;

namespace I9124Tests
{
    /// <summary>The library's own calls on the card stand-in: slot 0 active after a power-on.</summary>
    public class LibraryTests
    {
        public LibraryTests()
        {
            byte total;
            Demo.PowerOn();
            // The card count and the slot list it returns are not used by these tests.
            I9124Api.I9124_TotalI9124Module(out total, new byte[16]);
            I9124Api.I9124_ActiveModule(0);
        }

        [Fact]
        public void GetMessageGivesTheTextOfAnyCode()
        {
            Assert.Equal("Slot number error.", I9124ErrorCode.GetMessage(I9124ErrorCode.I9124_SlotNumberError));
            // A code with no known text falls back to a message that carries the number.
            Assert.Equal("Unknown result code: 4242", I9124ErrorCode.GetMessage(4242));
        }

        [Fact]
        public void ExplicitMessagesSetAndGetAnAttribute()
        {
            I9124Api.I9124_AddDevice(0, 5, 2500);
            // The first message carries attribute 7 followed by three data bytes, and the second
            // carries only 7; each send is checked with I9124_IsExplicitMSGRespOK before the reply
            // is read.
            Assert.Equal(0u, I9124Api.I9124_SendExplicitMSG(0, 5, 0x10, 1, 1, 4, new byte[] { 7, 0x58, 0x59, 0x5A }));
            Assert.Equal(0u, I9124Api.I9124_IsExplicitMSGRespOK(0, 5));
            Assert.Equal(0u, I9124Api.I9124_SendExplicitMSG_W(0, 5, 0x0E, 1, 1, 1, new byte[] { 7 }));
            Assert.Equal(0u, I9124Api.I9124_IsExplicitMSGRespOK(0, 5));
            ushort length = 0;
            var value = new byte[16];
            // length comes back by ref and bounds the decode, so only the reply's bytes in the
            // 16-byte buffer become the string.
            Assert.Equal(0u, I9124Api.I9124_GetExplicitMSGRespValue(0, 5, ref length, value));
            Assert.Equal("XYZ", Encoding.ASCII.GetString(value, 0, length));
        }

        [Fact]
        public void OutputsOfARunningConnectionComeBackAndAsTheSlavesInputs()
        {
            I9124Api.I9124_AddDevice(0, 5, 2500);
            I9124Api.I9124_AddIOConnection(0, 5, I9124Api.ConType_Poll, 2, 3, 200);
            var outputs = new byte[] { 1, 2, 3 };
            // Output written before I9124_StartDevice is refused with DNMXS_CommunicationPause.
            Assert.Equal(I9124ErrorCode.DNMXS_CommunicationPause, I9124Api.I9124_WriteOutputData(0, 5, I9124Api.ConType_Poll, 3, outputs));
            I9124Api.I9124_StartDevice(0, 5);
            Assert.Equal(0u, I9124Api.I9124_WriteOutputData(0, 5, I9124Api.ConType_Poll, 3, outputs));

            ushort length = 0;
            var data = new byte[8];
            // Readback returns all three output bytes with length 3.
            Assert.Equal(0u, I9124Api.I9124_ReadbackOutputData(0, 5, I9124Api.ConType_Poll, ref length, data));
            Assert.Equal(outputs, new[] { data[0], data[1], data[2] });
            Assert.Equal(3, length);
            data = new byte[8];
            // The inputs mirror the outputs cut to the 2-byte input size, so the third byte stays
            // 0 and length is 2.
            Assert.Equal(0u, I9124Api.I9124_ReadInputData(0, 5, I9124Api.ConType_Poll, ref length, data));
            Assert.Equal(new byte[] { 1, 2, 0 }, new[] { data[0], data[1], data[2] });
            Assert.Equal(2, length);
        }

        [Fact]
        public void TheAreasLayTheConnectionsEndToEnd()
        {
            I9124Api.I9124_AddDevice(0, 6, 2500);
            I9124Api.I9124_AddIOConnection(0, 6, I9124Api.ConType_COS, 2, 2, 200);
            I9124Api.I9124_AddDevice(0, 5, 2500);
            I9124Api.I9124_AddIOConnection(0, 5, I9124Api.ConType_Poll, 2, 2, 200);
            // With two 2-byte connections the output area is 4 bytes long; writing 2 bytes at
            // offset 1 spans the end of one connection and the start of the next.
            Assert.Equal(0u, I9124Api.I9124_WriteOutputArea(0, 1, 2, new byte[] { 9, 8 }));

            var area = new byte[4];
            Assert.Equal(0u, I9124Api.I9124_ReadbackOutputArea(0, 0, 4, area));
            Assert.Equal(new byte[] { 0, 9, 8, 0 }, area);
            area = new byte[4];
            Assert.Equal(0u, I9124Api.I9124_ReadInputArea(0, 0, 4, area));
            Assert.Equal(new byte[] { 0, 9, 8, 0 }, area);
            // Offset 3 plus length 2 reaches past the 4-byte area, which gives DNMXS_OutofRange.
            Assert.Equal(I9124ErrorCode.DNMXS_OutofRange, I9124Api.I9124_ReadInputArea(0, 3, 2, area));
        }

        [Fact]
        public void ImportedEepromEntriesMakeTheScanList()
        {
            // Two entries for MAC 5, with types 0 and Cyclic, input sizes 0 and 8, output sizes 0
            // and 4, and times 2500 and 200.
            Assert.Equal(0u, I9124Api.I9124_ImportEEPROM(0, 2, new byte[] { 5, 5 }, new byte[] { 0, I9124Api.ConType_Cyclic },
                new ushort[] { 0, 8 }, new ushort[] { 0, 4 }, new ushort[] { 2500, 200 }));
            ushort count = 0;
            var types = new byte[8];
            ushort[] inputs = new ushort[8], outputs = new ushort[8], eprs = new ushort[8];
            // count returns how many entries were filled, here 2, and the 8-slot arrays hold them
            // in import order.
            Assert.Equal(0u, I9124Api.I9124_GetDeviceInfoFromScanList(0, 5, ref count, types, inputs, outputs, eprs));
            Assert.Equal(2, count);
            Assert.Equal(new byte[] { 0, I9124Api.ConType_Cyclic }, new[] { types[0], types[1] });
            Assert.Equal(new ushort[] { 0, 8, 0, 4, 2500, 200 }, new[] { inputs[0], inputs[1], outputs[0], outputs[1], eprs[0], eprs[1] });
        }
    }
}
