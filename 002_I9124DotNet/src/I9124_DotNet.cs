using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;

namespace I9124_DotNet
{
    public sealed class I9124Exception : Exception
    {
        public I9124Exception(uint errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public uint ErrorCode { get; private set; }
    }

    public static class I9124ErrorCode
    {
        public const uint I9124_NoError = 0;
        public const uint I9124_SlotNumberError = 10003;
        public const uint I9124_InitError = 10007;
        public const uint I9124_SoftBufferIsEmpty = 10021;
        public const uint I9124_SoftBufferIsFull = 10022;
        public const uint I9124_TimeOut = 10023;
        public const uint I9124_SetCyclicMsgFailure = 10024;
        public const uint I9124_DpramOverRange = 10025;
        public const uint I9124_NoDpramCmd = 10026;
        public const uint I9124_ModeError = 10027;
        public const uint I9124_NoFileInside = 10030;
        public const uint I9124_DownloadFailure = 10031;
        public const uint I9124_EEPROMDamage = 10032;
        public const uint I9124_NotEnoughSpace = 10033;
        public const uint I9124_StillDownloading = 10034;
        public const uint I9124_BoardModeError = 10035;
        public const uint I9124_SetDateTimeFailure = 10036;
        public const uint I9124_SlotNotConfig = 10040;
        public const uint I9124_SlotNotInit = 10041;
        public const uint I9124_ReplyError = 10042;

        public const uint DNMXS_NoError = 0;
        public const uint DNMXS_UnKnowError = 5000;
        public const uint DNMXS_BoardNotActive = 1000;
        public const uint DNMXS_OnlineError = 1001;
        public const uint DNMXS_CANBusError = 1002;
        public const uint DNMXS_Booting = 1003;
        public const uint DNMXS_MACIDError = 1050;
        public const uint DNMXS_BaudRateError = 1051;
        public const uint DNMXS_ConnectionTypeError = 1052;
        public const uint DNMXS_DuplicMasterMACID = 1053;
        public const uint DNMXS_EEPROMError = 1054;
        public const uint DNMXS_NowScanning = 1055;
        public const uint DNMXS_ScanListError = 1056;
        public const uint DNMXS_DeviceExist = 1057;
        public const uint DNMXS_DeviceNotExist = 1058;
        public const uint DNMXS_MapTableError = 1059;
        public const uint DNMXS_ExplicitNotAllocate = 1100;
        public const uint DNMXS_PollNotAllocate = 1101;
        public const uint DNMXS_BitStrobeNotAllocate = 1102;
        public const uint DNMXS_COSNotAllocate = 1103;
        public const uint DNMXS_CyclicNotAllocate = 1104;
        public const uint DNMXS_PollAlreadyExist = 1105;
        public const uint DNMXS_BitStrobeAlreadyExist = 1106;
        public const uint DNMXS_COSAlreadyExist = 1107;
        public const uint DNMXS_CyclicAlreadyExist = 1108;
        public const uint DNMXS_CommunicationPause = 1109;
        public const uint DNMXS_SlaveNoResp = 1150;
        public const uint DNMXS_WaitForSlaveResp = 1151;
        public const uint DNMXS_SlaveRespError = 1152;
        public const uint DNMXS_OutputDataLenError = 1153;
        public const uint DNMXS_InputDataLenError = 1154;
        public const uint DNMXS_OutofRange = 1200;

        public static string GetMessage(uint errorCode)
        {
            switch (errorCode)
            {
                case I9124_NoError: return "No error.";
                case I9124_SlotNumberError: return "Slot number error.";
                case I9124_InitError: return "Initialization error.";
                case I9124_SoftBufferIsEmpty: return "Software buffer is empty.";
                case I9124_SoftBufferIsFull: return "Software buffer is full.";
                case I9124_TimeOut: return "Timeout.";
                case I9124_SetCyclicMsgFailure: return "Set cyclic message failure.";
                case I9124_DpramOverRange: return "DPRAM over range.";
                case I9124_NoDpramCmd: return "No DPRAM command.";
                case I9124_ModeError: return "Mode error.";
                case I9124_NoFileInside: return "No file inside.";
                case I9124_DownloadFailure: return "Download failure.";
                case I9124_EEPROMDamage: return "EEPROM damage.";
                case I9124_NotEnoughSpace: return "Not enough space.";
                case I9124_StillDownloading: return "Still downloading.";
                case I9124_BoardModeError: return "Board mode error.";
                case I9124_SetDateTimeFailure: return "Set date/time failure.";
                case I9124_SlotNotConfig: return "Slot is not configured.";
                case I9124_SlotNotInit: return "Slot is not initialized.";
                case I9124_ReplyError: return "Reply error.";
                case DNMXS_UnKnowError: return "Unknown firmware error.";
                case DNMXS_BoardNotActive: return "Board is not active.";
                case DNMXS_OnlineError: return "Online error.";
                case DNMXS_CANBusError: return "CAN bus error.";
                case DNMXS_Booting: return "Booting.";
                case DNMXS_MACIDError: return "MAC ID error.";
                case DNMXS_BaudRateError: return "Baud rate error.";
                case DNMXS_ConnectionTypeError: return "Connection type error.";
                case DNMXS_DuplicMasterMACID: return "Destination MAC ID duplicates master MAC ID.";
                case DNMXS_EEPROMError: return "EEPROM error.";
                case DNMXS_NowScanning: return "Scanning is in progress.";
                case DNMXS_ScanListError: return "Scan list error.";
                case DNMXS_DeviceExist: return "Device already exists.";
                case DNMXS_DeviceNotExist: return "Device does not exist.";
                case DNMXS_MapTableError: return "Map table error.";
                case DNMXS_ExplicitNotAllocate: return "Explicit connection is not allocated.";
                case DNMXS_PollNotAllocate: return "Poll connection is not allocated.";
                case DNMXS_BitStrobeNotAllocate: return "Bit-strobe connection is not allocated.";
                case DNMXS_COSNotAllocate: return "COS connection is not allocated.";
                case DNMXS_CyclicNotAllocate: return "Cyclic connection is not allocated.";
                case DNMXS_PollAlreadyExist: return "Poll connection already exists.";
                case DNMXS_BitStrobeAlreadyExist: return "Bit-strobe connection already exists.";
                case DNMXS_COSAlreadyExist: return "COS connection already exists.";
                case DNMXS_CyclicAlreadyExist: return "Cyclic connection already exists.";
                case DNMXS_CommunicationPause: return "Communication is paused.";
                case DNMXS_SlaveNoResp: return "Slave has no response.";
                case DNMXS_WaitForSlaveResp: return "Waiting for slave response.";
                case DNMXS_SlaveRespError: return "Slave response error.";
                case DNMXS_OutputDataLenError: return "Output data length error.";
                case DNMXS_InputDataLenError: return "Input data length error.";
                case DNMXS_OutofRange: return "Input/output area is out of range.";
                default: return "Unknown result code: " + errorCode;
            }
        }
    }
}

namespace I9124_DotNet.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources() {}

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new ResourceManager("I9124_DotNet.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }
    }
}

namespace I9124_DotNet
{
    public static class I9124Api
    {
        public const string DllName = "I9124_VCPP.dll";

        public const byte ConType_Explicit = 0;
        public const byte ConType_Poll = 1;
        public const byte ConType_BitStrobe = 2;
        public const byte ConType_COS = 3;
        public const byte ConType_Cyclic = 4;
        public const byte ConType_MultiPoll = 5;

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_TotalI9124Module(out byte TotalModules, [Out] byte[] SlotNoList);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_ActiveModule(byte SlotNo);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_CloseModule(byte SlotNo);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetDLLVersion();

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetFirmwareVersion(byte SlotNo);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_ResetFirmware(byte SlotNo);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetMasterMACID(byte SlotNo);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_SetMasterMACID(byte SlotNo, byte MasterMACID);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetBaudRate(byte SlotNo);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_SetBaudRate(byte SlotNo, byte BaudRate);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetMasterStatus(byte SlotNo);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetSlaveStatus(byte SlotNo, byte DesMACID);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_StartDevice(byte SlotNo, byte DesMACID);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_StopDevice(byte SlotNo, byte DesMACID);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_StartAllDevice(byte SlotNo);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_StopAllDevice(byte SlotNo);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_AddDevice(byte SlotNo, byte DesMACID, ushort Explicit_EPR);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_RemoveDevice(byte SlotNo, byte DesMACID);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_AddIOConnection(byte SlotNo, byte DesMACID, byte ConType,
            ushort DeviceInputLen, ushort DeviceOutputLen, ushort EPR);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_RemoveIOConnection(byte SlotNo, byte DesMACID, byte ConType);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetAttribute(byte SlotNo, byte DesMACID,
            byte ClassID, byte InstanceID, byte AttributeID);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetAttributeW(byte SlotNo, byte DesMACID,
            ushort ClassID, ushort InstanceID, byte AttributeID);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_IsGetAttributeOK(byte SlotNo, byte DesMACID);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetAttributeValue(byte SlotNo, byte DesMACID,
            ref ushort DataLen, [Out] byte[] DATA);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_SetAttribute(byte SlotNo, byte DesMACID,
            byte ClassID, byte InstanceID, byte AttributeID, ushort DataLen, [In] byte[] DATA);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_SetAttributeW(byte SlotNo, byte DesMACID,
            ushort ClassID, ushort InstanceID, byte AttributeID, ushort DataLen, [In] byte[] DATA);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_IsSetAttributeOK(byte SlotNo, byte DesMACID);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_ClearAllConfig(byte SlotNo);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_SearchAllDevices(byte SlotNo);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_SearchSpecificDevice(byte SlotNo, ushort ListCount, [In] byte[] DesMACIDList);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_IsSearchOK(byte SlotNo);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetSearchedDevices(byte SlotNo, ref ushort TotalDevices,
            [Out] byte[] DesMACID, [Out] byte[] Type, [Out] ushort[] DeviceInputLen, [Out] ushort[] DeviceOutputLen);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetDeviceInfoFromScanList(byte SlotNo, byte DesMACID, ref ushort ListCount,
            [Out] byte[] ConnectionTypeList, [Out] ushort[] InputDataLenList, [Out] ushort[] OutputDataLenList, [Out] ushort[] EPRList);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetScanList(byte SlotNo, ref ushort TotalDevices,
            [Out] byte[] DesMACIDList, [Out] byte[] ConnectionTypeList, [Out] ushort[] InputDataLenList,
            [Out] ushort[] OutputDataLenList, [Out] ushort[] EPR_List);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_ImportEEPROM(byte SlotNo, ushort ListCount,
            [In] byte[] DesMACIDList, [In] byte[] ConnectionTypeList, [In] ushort[] InputDataLenList,
            [In] ushort[] OutputDataLenList, [In] ushort[] EPR_List);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_ReadInputData(byte SlotNo, byte DesMACID, byte ConType,
            ref ushort IOLen, [Out] byte[] IODATA);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_WriteOutputData(byte SlotNo, byte DesMACID, byte ConType,
            ushort IOLen, [In] byte[] IODATA);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_SendExplicitMSG(byte SlotNo, byte DesMACID, byte ServiceID,
            byte ClassID, byte InstanceID, ushort DataLen, [In] byte[] DATA);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_SendExplicitMSG_W(byte SlotNo, byte DesMACID, byte ServiceID,
            ushort ClassID, ushort InstanceID, ushort DataLen, [In] byte[] DATA);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_IsExplicitMSGRespOK(byte SlotNo, byte DesMACID);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_GetExplicitMSGRespValue(byte SlotNo, byte DesMACID,
            ref ushort DataLen, [Out] byte[] DATA);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_ReadbackOutputData(byte SlotNo, byte DesMACID, byte ConType,
            ref ushort IOLen, [Out] byte[] IODATA);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_ReadInputArea(byte SlotNo, ushort Offset, ushort DataLen,
            [Out] byte[] DataArray);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_WriteOutputArea(byte SlotNo, ushort Offset, ushort DataLen,
            [In] byte[] DataArray);

        [DllImport(DllName, CallingConvention = CallingConvention.StdCall)]
        public static extern uint I9124_ReadbackOutputArea(byte SlotNo, ushort Offset, ushort DataLen,
            [Out] byte[] DataArray);
    }
}
