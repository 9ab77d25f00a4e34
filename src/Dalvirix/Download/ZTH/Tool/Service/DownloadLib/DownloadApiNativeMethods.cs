using System;
using System.Runtime.InteropServices;


namespace Dalvirix.Download.ZTH.Tool.Service.DownloadLib
{
	/// <summary>
	/// Native class definition
	/// </summary>
	public static class DownloadApiNativeMethods
	{
		/// <summary>
		/// Communication type options
		/// </summary>
		public enum COMMUNICATION_TYPE : int
		{
			/// <summary>
			/// These values cross into the native library as plain ints inside DownloadSettings, so
			/// each member must keep its number there. Renumbering or reordering changes what the
			/// library receives.
			/// </summary>
			COMMUNICATION_UART = 0,
			COMMUNICATION_I2C = COMMUNICATION_UART + 1,
		}

		/// <summary>
		/// Reset type options
		/// </summary>
		public enum RESET_TYPE : int
		{
			/// <summary>
			/// Manual power on of the device
			/// </summary>
			RESET_MANUAL_POWER_ON = 0,
			/// <summary>
			/// MP coldstart command
			/// </summary>
			RESET_MP_COLDSTART = RESET_MANUAL_POWER_ON + 1,
		}

		/// <summary>
		/// Convert status options
		/// </summary>
		public enum CONVERT_STATE : int
		{
			/// <summary>
			/// Successful conversion
			/// </summary>
			CONVERT_SUCCESSFUL = 0,
			/// <summary>
			/// Conversion failed
			/// </summary>
			CONVERT_FAILED = CONVERT_SUCCESSFUL + 1,
		}

		/// <summary>
		/// Download error options
		/// </summary>
		public enum DOWNLOAD_ERROR : int
		{
			/// <summary>
			/// No error has occurred
			/// </summary>
			ERROR_NONE = 0,
			/// <summary>
			/// The com port could not be opened
			/// </summary>
			ERROR_OPEN_COM_PORT = ERROR_NONE + 1,
			/// <summary>
			/// The i2c device could not be opened
			/// </summary>
			ERROR_OPEN_I2C_DEVICE = ERROR_OPEN_COM_PORT + 1,
			/// <summary>
			/// No response to sync command within the timeout
			/// </summary>
			ERROR_SYNC_CMD_TIMEOUT = ERROR_OPEN_I2C_DEVICE + 1,
			/// <summary>
			/// No response to version info command within the timeout
			/// </summary>
			ERROR_VERSION_INFO_CMD_TIMEOUT = ERROR_SYNC_CMD_TIMEOUT + 1,
			/// <summary>
			/// No response to target flash info command within the timeout
			/// </summary>
			ERROR_TARGET_FLASH_INFO_CMD_TIMEOUT = ERROR_VERSION_INFO_CMD_TIMEOUT + 1,
			/// <summary>
			/// No response to clear app header command within the timeout
			/// </summary>
			ERROR_CLEAR_APP_HEADER_CMD_TIMEOUT = ERROR_TARGET_FLASH_INFO_CMD_TIMEOUT + 1,
			/// <summary>
			/// No response to program data command within the timeout
			/// </summary>
			ERROR_PROGRAM_DATA_CMD_TIMEOUT = ERROR_CLEAR_APP_HEADER_CMD_TIMEOUT + 1,
			/// <summary>
			/// No response to download complete command within the timeout
			/// </summary>
			ERROR_DOWNLOAD_COMPLETE_CMD_TIMEOUT = ERROR_PROGRAM_DATA_CMD_TIMEOUT + 1,
			/// <summary>
			/// Target flash info command has reached the max resend
			/// </summary>
			ERROR_TARGET_FLASH_INFO_CMD_MAX_RESEND = ERROR_DOWNLOAD_COMPLETE_CMD_TIMEOUT + 1,
			/// <summary>
			/// Clear app header command has reached the max resend
			/// </summary>
			ERROR_CLEAR_APP_HEADER_CMD_MAX_RESEND = ERROR_TARGET_FLASH_INFO_CMD_MAX_RESEND + 1,
			/// <summary>
			/// Program data command has reached the max resend
			/// </summary>
			ERROR_PROGRAM_DATA_CMD_MAX_RESEND = ERROR_CLEAR_APP_HEADER_CMD_MAX_RESEND + 1,
			/// <summary>
			/// Download complete command has reached the max resend
			/// </summary>
			ERROR_DOWNLOAD_COMPLETE_CMD_MAX_RESEND = ERROR_PROGRAM_DATA_CMD_MAX_RESEND + 1,
			/// <summary>
			/// Target flash memory size is smaller than the size of the data to program
			/// </summary>
			ERROR_FLASH_SIZE_TO_SMALL = ERROR_DOWNLOAD_COMPLETE_CMD_MAX_RESEND + 1,
			/// <summary>
			/// Target device does not match the product id of the content
			/// </summary>
			ERROR_TARGET_DEVICE_MISMATCH = ERROR_FLASH_SIZE_TO_SMALL + 1,
			/// <summary>
			/// There is no Srec File content
			/// </summary>
			ERROR_NO_SREC_DATA_AVAILABLE = ERROR_TARGET_DEVICE_MISMATCH + 1,
			/// <summary>
			/// Waiting for continue has reached the timeout
			/// </summary>
			ERROR_DOWNLOAD_WAIT_FOR_CONTINUE_TIMEOUT = ERROR_NO_SREC_DATA_AVAILABLE + 1,
			/// <summary>
			/// The download was aborted
			/// </summary>
			ERROR_DOWNLOAD_ABORTED = ERROR_DOWNLOAD_WAIT_FOR_CONTINUE_TIMEOUT + 1
		}

		/// <summary>
		/// State options of the download
		/// </summary>
		public enum DOWNLOAD_STATE : int
		{
			/// <summary>
			/// The native library reports these states as ints through getDownloadStateInfo.
			/// Inserting or reordering members would shift every later state, so new members go at
			/// the end.
			/// </summary>
			STATE_IDLE = 0,
			STATE_SEND_MP_COLDSTART_CMD = STATE_IDLE + 1,
			STATE_SEND_SYNC_CMD = STATE_SEND_MP_COLDSTART_CMD + 1,
			STATE_SEND_BOOTOADER_VERSION_CMD = STATE_SEND_SYNC_CMD + 1,
			STATE_SEND_TARGET_FLASH_INFO_CMD = STATE_SEND_BOOTOADER_VERSION_CMD + 1,
			STATE_IS_SYNCHRONIZED = STATE_SEND_TARGET_FLASH_INFO_CMD + 1,
			STATE_SEND_CLEAR_APP_HEADER_CMD = STATE_IS_SYNCHRONIZED + 1,
			STATE_SEND_PROGRAM_DATA_CMD = STATE_SEND_CLEAR_APP_HEADER_CMD + 1,
			STATE_SEND_DOWNLOAD_COMPLETE_CMD = STATE_SEND_PROGRAM_DATA_CMD + 1,
			STATE_DOWNLOAD_FAILED = STATE_SEND_DOWNLOAD_COMPLETE_CMD + 1,
			STATE_DOWNLOAD_SUCCESSFUL = STATE_DOWNLOAD_FAILED + 1,
			/// <summary>
			/// Lost connection to the target bootloader
			/// </summary>
			STATE_DOWNLOAD_BOOTLOADER_CONNECTION_LOST = STATE_DOWNLOAD_SUCCESSFUL + 1
		}

		/// <summary>
		/// Sector info
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class SectorInfo
		{
			/// <summary>
			/// With Pack = 1 the layout is a 4-byte address, a 2-byte length and a 2-byte CRC, 8
			/// bytes with no padding. getSectorInfo writes into exactly this order.
			/// </summary>
			public uint m_startAddress = 0;
			public ushort m_dataLength = 0;
			public ushort m_crc16 = 0;
		}

		/// <summary>
		/// Processor type the Srec data is meant for.
		/// </summary>
		public enum PROCESSOR_TYPE : int
		{
			/// <summary>
			/// These values are ints on the native side as well, so the numbering must stay fixed.
			/// </summary>
			PROCESSOR_HC08 = 0,
			PROCESSOR_STM32 = PROCESSOR_HC08 + 1,
		}

		/// <summary>
		/// Download parameters
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class DownloadSettings
		{
			/// <summary>
			/// Type of communication (uart, I2c)
			/// </summary>
			public COMMUNICATION_TYPE m_communicationType;
			/// <summary>
			/// The Type of reset
			/// </summary>
			public RESET_TYPE m_resetType;
			/// <summary>
			/// The COM port
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public char[] m_uartComPort;
			/// <summary>
			/// The baud rate for Uart communication
			/// </summary>
			public UInt32 m_uartBaudRate;
			/// <summary>
			/// Is a zip box used
			/// </summary>
			[MarshalAs(UnmanagedType.U1)]
			public bool m_uartUsingZipBox;
			/// <summary>
			/// The I2c clock rate in kHz
			/// </summary>
			public UInt32 m_i2cClockRatekHz;
			/// <summary>
			/// The I2c device id to communicate with
			/// </summary>
			public UInt32 m_i2cDeviceId;
			/// <summary>
			/// Overwrite the default target id (0)
			/// </summary>
			public byte m_targetId;

			/// <summary>
			/// Createss the settings
			/// </summary>
			/// <param name="resetType">Type of reset</param>
			/// <param name="comPort">COM port</param>
			/// <param name="baudRate">Baud rate</param>
			/// <param name="useZipBox">Uses ZipBox</param>
			/// <returns>Download settings</returns>
			public static DownloadSettings CreateUartSettings(RESET_TYPE resetType, string comPort, UInt32 baudRate, bool useZipBox)
			{
				DownloadSettings settings = new DownloadSettings();
				settings.m_communicationType = COMMUNICATION_TYPE.COMMUNICATION_UART;
				settings.m_resetType = resetType;
				// The array must be exactly SizeConst (8) long for ByValArray marshalling. Because
				// the class uses the default ANSI character set, it crosses as 8 single bytes.
				settings.m_uartComPort = new char[8];
				// Unused trailing chars stay '\0', so "COM3" fills 4 slots and leaves 4 zeros. A
				// null name throws, and a name longer than 8 characters makes CopyTo throw.
				comPort.ToCharArray().CopyTo(settings.m_uartComPort, 0);
				settings.m_uartBaudRate = baudRate;
				settings.m_uartUsingZipBox = useZipBox;
				// The I2C fields are left at zero because this path only configures UART. Zero is
				// the default target id.
				settings.m_targetId = 0;
				return settings;
			}
		}

		/// <summary>
		/// Download statue information
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class DownloadStateInfo
		{
			/// <summary>
			/// The product id that was read from the device
			/// </summary>
			public byte m_readProductId = 0xff;
			/// <summary>
			/// The major version number that was read from the device
			/// </summary>
			public byte m_readMainVersion = 0xff;
			/// <summary>
			/// The sub version number that was read from the device
			/// </summary>
			public byte m_readSubVersion = 0xff;
			/// <summary>
			/// The build number that was read from the device
			/// </summary>
			public UInt16 m_readBuildNumber = 0xff;
			/// <summary>
			/// The flash size fo the device
			/// </summary>
			public UInt16 m_readFlashSize = 0;
			/// <summary>
			/// The sector size of the flash of the device
			/// </summary>
			public UInt16 m_readSectorSize = 0;
			/// <summary>
			/// The bootloader size of the flash of the device
			/// </summary>
			public byte m_readBootloaderSize = 0;
			/// <summary>
			/// The number of the sector currently being processed
			/// </summary>
			public UInt16 m_currentSectorNr = 0;
			/// <summary>
			/// The number of bytes already programmed
			/// </summary>
			public UInt32 m_currentBytesProgrammed = 0;
			/// <summary>
			/// The current download state
			/// </summary>
			public DOWNLOAD_STATE m_currentDownloadState = DOWNLOAD_STATE.STATE_IDLE;
			/// <summary>
			/// The current download error
			/// </summary>
			public DOWNLOAD_ERROR m_currentDownloadError = DOWNLOAD_ERROR.ERROR_NONE;
		}

		/// <summary>
		/// The communication type of the MP commands
		/// </summary>
		public enum MP_COMMUNICATION_TYPE : int
		{
			/// <summary>
			/// Point to Point communication
			/// </summary>
			MP_COMMUNICATION_TYPE_POINTPOINT = 0,
			/// <summary>
			/// MP communication type
			/// </summary>
			MP_COMMUNICATION_TYPE_MP = MP_COMMUNICATION_TYPE_POINTPOINT + 1,
			/// <summary>
			/// Bus master communication type
			/// </summary>
			MP_COMMUNICATION_TYPE_BUSMASTER = MP_COMMUNICATION_TYPE_MP + 1,
		}

		/// <summary>
		/// MP potential MP addresses
		/// </summary>
		public enum MP_ADDRESS : int
		{
			/// <summary>
			/// No address specified
			/// </summary>
			MPAddress_None = 0,
			/// <summary>
			/// first address
			/// </summary>
			MPAddress_1 = MPAddress_None + 1,
			/// <summary>
			/// Valid addresses run from 1 to 16, and 0 means no address is selected.
			/// </summary>
			MPAddress_2 = MPAddress_None + 2,
			MPAddress_3 = MPAddress_None + 3,
			MPAddress_4 = MPAddress_None + 4,
			MPAddress_5 = MPAddress_None + 5,
			MPAddress_6 = MPAddress_None + 6,
			MPAddress_7 = MPAddress_None + 7,
			MPAddress_8 = MPAddress_None + 8,
			MPAddress_9 = MPAddress_None + 9,
			MPAddress_10 = MPAddress_None + 10,
			MPAddress_11 = MPAddress_None + 11,
			MPAddress_12 = MPAddress_None + 12,
			MPAddress_13 = MPAddress_None + 13,
			MPAddress_14 = MPAddress_None + 14,
			MPAddress_15 = MPAddress_None + 15,
			/// <summary>
			/// Last of the 16 addressess
			/// </summary>
			MPAddress_16 = MPAddress_None + 16,
		}

		/// <summary>
		/// Mp Settings
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class MpSettings
		{
			/// <summary>
			/// The com port that should be used
			/// </summary>
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
			public char[] m_uartComPort = new char[8];
			/// <summary>
			/// The communication type
			/// </summary>
			public MP_COMMUNICATION_TYPE m_communicationType = MP_COMMUNICATION_TYPE.MP_COMMUNICATION_TYPE_BUSMASTER;
			/// <summary>
			/// The Mp address to be used for this communication
			/// </summary>
			public MP_ADDRESS m_mpAddress = MP_ADDRESS.MPAddress_None;
			/// <summary>
			/// Use a zip box
			/// </summary>
			[MarshalAs(UnmanagedType.U1)]
			public bool m_uartUsingZipBox = false;
		}

		/// <summary>
		/// Firmware info to read from entry address of the firmware
		/// </summary>
		[StructLayout(LayoutKind.Sequential, Pack = 1)]
		public class FirmwareInfo
		{
			/// <summary>
			/// Product id
			/// </summary>
			public byte m_productId = 0;
			/// <summary>
			/// Main version
			/// </summary>
			public byte m_mainVersion = 0;
			/// <summary>
			/// Sub version
			/// </summary>
			public byte m_subVersion = 0;
			/// <summary>
			/// Build number / BCD
			/// </summary>
			public UInt16 m_buildNumber = 0;

			/// <summary>
			/// Converts the firmware info to a version
			/// </summary>
			/// <returns>Version object</returns>
			public Version ToVersion()
			{
				// The BCD build number goes into Version unchanged as its integer value. For
				// example, main 2, sub 5 and build 0x0123 give 2.5.291, not 2.5.123.
				return new Version(m_mainVersion, m_subVersion, m_buildNumber);
			}
		}

		/// <summary>
		/// Every entry point uses Cdecl with the exact exported name. Structures are passed as raw
		/// pointers, so the caller must copy the Pack = 1 classes into unmanaged memory of matching
		/// size and read results back from it.
		/// </summary>
		[DllImport("Download.Lib.dll", EntryPoint = "initLib", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void InitLib([In]IntPtr pTargetSettings, [MarshalAs(UnmanagedType.U1)] bool enableThrowExceptions);

		[DllImport("Download.Lib.dll", EntryPoint = "cleanUpLib", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void CleanUpLib();

		/// <summary>
		/// The result comes back as a 4-byte int and is read as CONVERT_STATE, so the enum
		/// numbering must match the native codes.
		/// </summary>
		[DllImport("Download.Lib.dll", EntryPoint = "processSRecordFile", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		[return: MarshalAs(UnmanagedType.I4)]
		internal static extern CONVERT_STATE ProcessSRecordFile(byte pProductId, [In]IntPtr pSrecFile);

		[DllImport("Download.Lib.dll", EntryPoint = "getSectorCount", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		[return: MarshalAs(UnmanagedType.U2)]
		internal static extern ushort GetSectorCount();

		/// <summary>
		/// pSectorData must point to at least 8 bytes, the packed size of SectorInfo, which the
		/// library fills in.
		/// </summary>
		[DllImport("Download.Lib.dll", EntryPoint = "getSectorInfo", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void GetSectorInfo(ushort sectorNr, [In][Out]IntPtr pSectorData);

		/// <summary>
		/// The packed DownloadSettings is 30 bytes. That is 4 + 4 for the two enums, 8 for the port
		/// name, 4 for the baud rate, 1 for the bool, 4 + 4 for the I2C fields and 1 for the target
		/// id.
		/// </summary>
		[DllImport("Download.Lib.dll", EntryPoint = "setDownloadSettings", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void SetDownloadSettings([In]IntPtr pDownloadSettings);

		[DllImport("Download.Lib.dll", EntryPoint = "startDownload", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void StartDownload();

		[DllImport("Download.Lib.dll", EntryPoint = "abortDownload", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void AbortDownload();

		[DllImport("Download.Lib.dll", EntryPoint = "runDownload", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void RunDownload();

		/// <summary>
		/// The packed MpSettings is 17 bytes: 8 for the port name, 4 + 4 for the two enums and 1
		/// for the bool.
		/// </summary>
		[DllImport("Download.Lib.dll", EntryPoint = "setMpSettings", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void SetMpSettings([In]IntPtr pMpSettings);

		/// <summary>
		/// The buffer must hold the packed DownloadStateInfo, which is 24 bytes. That is 3 single
		/// bytes, four UInt16 fields and one byte (8 + 1), a 4-byte counter and two 4-byte enums.
		/// </summary>
		[DllImport("Download.Lib.dll", EntryPoint = "getDownloadStateInfo", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void GetDownloadStateInfo([In][Out]IntPtr pState);

		/// <summary>
		/// The buffer must hold the packed FirmwareInfo of 5 bytes: three single bytes and one
		/// UInt16.
		/// </summary>
		[DllImport("Download.Lib.dll", EntryPoint = "readApplicationFirmwareInfo", CallingConvention = CallingConvention.Cdecl, ExactSpelling = true)]
		internal static extern void ReadApplicationFirmwareInfo([In][Out]IntPtr firmwareInfo);
	}
}
