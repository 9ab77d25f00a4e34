/*
 * Stand-in for the maker's native download library Download.Lib.dll and for the ZTH device behind
 * the serial port, so that the tool's download job runs on Linux. It exports the entry points that
 * DownloadApiAccess calls, with the packed layouts of DownloadApiNativeMethods.
 *
 * The device: the port named in the settings is the file of that name in the folder of the target
 * settings file given to initLib. Its bytes are the device's application flash; offset 0 is the
 * lowest address of the S-record data, where the firmware info (product id, main version, sub
 * version, little-endian build number) lies. A missing file is a port that cannot be opened. The
 * device's bootloader talks at DEVICE_BAUD_RATE only: at any other rate it never answers the sync.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define SECTOR_SIZE 256u
#define FLASH_SIZE 0x8000u
#define FIRMWARE_INFO_SIZE 5u
#define PORT_NAME_SIZE 8
#define PRODUCT_ID_ERASED 0xFFu
#define DEVICE_BAUD_RATE 115200u

enum { CONVERT_SUCCESSFUL = 0, CONVERT_FAILED = 1 };
enum { RESET_MANUAL_POWER_ON = 0, RESET_MP_COLDSTART = 1 };
enum { ERROR_NONE = 0, ERROR_OPEN_COM_PORT = 1, ERROR_SYNC_CMD_TIMEOUT = 3, ERROR_PROGRAM_DATA_CMD_MAX_RESEND = 11, ERROR_FLASH_SIZE_TO_SMALL = 13,
       ERROR_TARGET_DEVICE_MISMATCH = 14, ERROR_NO_SREC_DATA_AVAILABLE = 15, ERROR_DOWNLOAD_ABORTED = 17 };
enum { STATE_IDLE, STATE_SEND_MP_COLDSTART_CMD, STATE_SEND_SYNC_CMD, STATE_SEND_BOOTOADER_VERSION_CMD,
       STATE_SEND_TARGET_FLASH_INFO_CMD, STATE_IS_SYNCHRONIZED, STATE_SEND_CLEAR_APP_HEADER_CMD,
       STATE_SEND_PROGRAM_DATA_CMD, STATE_SEND_DOWNLOAD_COMPLETE_CMD, STATE_DOWNLOAD_FAILED,
       STATE_DOWNLOAD_SUCCESSFUL, STATE_DOWNLOAD_BOOTLOADER_CONNECTION_LOST };

#pragma pack(push, 1)
typedef struct { int32_t communicationType; int32_t resetType; char uartComPort[PORT_NAME_SIZE]; uint32_t uartBaudRate;
                 uint8_t uartUsingZipBox; uint32_t i2cClockRatekHz; uint32_t i2cDeviceId; uint8_t targetId; } DownloadSettings;
typedef struct { char uartComPort[PORT_NAME_SIZE]; int32_t communicationType; int32_t mpAddress; uint8_t uartUsingZipBox; } MpSettings;
typedef struct { uint8_t readProductId; uint8_t readMainVersion; uint8_t readSubVersion; uint16_t readBuildNumber;
                 uint16_t readFlashSize; uint16_t readSectorSize; uint8_t readBootloaderSize; uint16_t currentSectorNr;
                 uint32_t currentBytesProgrammed; int32_t currentDownloadState; int32_t currentDownloadError; } DownloadStateInfo;
typedef struct { uint8_t productId; uint8_t mainVersion; uint8_t subVersion; uint16_t buildNumber; } FirmwareInfo;
#pragma pack(pop)

static char g_deviceDir[4096];
static DownloadSettings g_downloadSettings;
static DownloadStateInfo g_state;
static uint8_t *g_image;
static uint32_t g_imageSize;
static uint8_t g_productId;
static FILE *g_port;

/* Opens the device file of the port given in the download settings; NULL when it is missing. */
static FILE *open_port(const char *mode)
{
    char path[sizeof(g_deviceDir) + PORT_NAME_SIZE + 1];
    snprintf(path, sizeof(path), "%s%.*s", g_deviceDir, PORT_NAME_SIZE, g_downloadSettings.uartComPort);
    return fopen(path, mode);
}

static void close_port(void)
{
    if (g_port != NULL)
    {
        fclose(g_port);
        g_port = NULL;
    }
}

/* Reads the firmware info at offset 0 of the device; 0xFF bytes where the device holds none. */
static void read_firmware_info(FILE *port, FirmwareInfo *info)
{
    uint8_t bytes[FIRMWARE_INFO_SIZE];
    memset(bytes, 0xFF, sizeof(bytes));
    if (port != NULL && fseek(port, 0, SEEK_SET) == 0)
    {
        fread(bytes, 1, sizeof(bytes), port);
    }
    info->productId = bytes[0];
    info->mainVersion = bytes[1];
    info->subVersion = bytes[2];
    info->buildNumber = (uint16_t)(bytes[3] | (bytes[4] << 8));
}

static void fail(int error)
{
    close_port();
    g_state.currentDownloadState = STATE_DOWNLOAD_FAILED;
    g_state.currentDownloadError = error;
}

void initLib(const char *pTargetSettings, uint8_t enableThrowExceptions)
{
    const char *separator = strrchr(pTargetSettings, '/');
    size_t dirLength = separator == NULL ? 0 : (size_t)(separator - pTargetSettings) + 1;
    (void)enableThrowExceptions;
    if (dirLength >= sizeof(g_deviceDir))
    {
        dirLength = 0;
    }
    memcpy(g_deviceDir, pTargetSettings, dirLength);
    g_deviceDir[dirLength] = '\0';
    memset(&g_state, 0, sizeof(g_state));
}

void cleanUpLib(void)
{
    close_port();
    free(g_image);
    g_image = NULL;
    g_imageSize = 0;
}

static int hex_byte(const char *text)
{
    unsigned int value;
    return sscanf(text, "%2x", &value) == 1 ? (int)value : -1;
}

/* Parses one record into its type, address and data; -1 for a malformed record or a bad checksum. */
static int parse_record(const char *line, uint32_t *address, uint8_t *data, uint32_t *dataLength)
{
    int type, count, addressLength, i, sum = 0;
    if (line[0] != 'S' || line[1] < '0' || line[1] > '9' || strlen(line) < 4)
    {
        return -1;
    }
    type = line[1] - '0';
    count = hex_byte(line + 2);
    if (count < 1 || strlen(line) < (size_t)(4 + 2 * count))
    {
        return -1;
    }
    addressLength = (type == 2 || type == 8) ? 3 : (type == 3 || type == 7) ? 4 : 2;
    if (count < addressLength + 1)
    {
        return -1;
    }
    *address = 0;
    *dataLength = 0;
    for (i = 0; i <= count; i++)
    {
        int value = hex_byte(line + 2 + 2 * i);
        if (value < 0)
        {
            return -1;
        }
        if (i == count)
        {
            return ((~sum) & 0xFF) == value ? type : -1;
        }
        sum += value;
        if (i >= 1 && i <= addressLength)
        {
            *address = (*address << 8) | (uint32_t)value;
        }
        else if (i > addressLength)
        {
            data[(*dataLength)++] = (uint8_t)value;
        }
    }
    return -1;
}

/* Two passes over the file: the first finds the address range, the second fills the image. */
int32_t processSRecordFile(uint8_t pProductId, const char *pSrecFile)
{
    char line[600];
    uint8_t data[256];
    uint32_t address, length, lowest = UINT32_MAX, highest = 0;
    int pass, type;
    FILE *file = fopen(pSrecFile, "r");
    cleanUpLib();
    if (file == NULL)
    {
        return CONVERT_FAILED;
    }
    for (pass = 0; pass < 2; pass++)
    {
        rewind(file);
        while (fgets(line, sizeof(line), file) != NULL)
        {
            line[strcspn(line, "\r\n")] = '\0';
            if (line[0] == '\0')
            {
                continue;
            }
            type = parse_record(line, &address, data, &length);
            if (type < 0)
            {
                fclose(file);
                cleanUpLib();
                return CONVERT_FAILED;
            }
            if (type < 1 || type > 3 || length == 0)
            {
                continue;
            }
            if (pass == 0)
            {
                lowest = address < lowest ? address : lowest;
                highest = address + length > highest ? address + length : highest;
            }
            else
            {
                memcpy(g_image + (address - lowest), data, length);
            }
        }
        if (pass == 0)
        {
            if (highest == 0)
            {
                fclose(file);
                return CONVERT_FAILED;
            }
            g_imageSize = highest - lowest;
            g_image = malloc(g_imageSize);
            memset(g_image, 0xFF, g_imageSize);
        }
    }
    fclose(file);
    g_productId = pProductId;
    return CONVERT_SUCCESSFUL;
}

uint16_t getSectorCount(void)
{
    return (uint16_t)((g_imageSize + SECTOR_SIZE - 1) / SECTOR_SIZE);
}

void setDownloadSettings(const DownloadSettings *pDownloadSettings)
{
    g_downloadSettings = *pDownloadSettings;
}

/* The MP settings address only the cold start command, which the stand-in device needs no port for. */
void setMpSettings(const MpSettings *pMpSettings)
{
    (void)pMpSettings;
}

void startDownload(void)
{
    close_port();
    memset(&g_state, 0, sizeof(g_state));
    if (g_image == NULL)
    {
        fail(ERROR_NO_SREC_DATA_AVAILABLE);
        return;
    }
    g_port = open_port("r+b");
    if (g_port == NULL)
    {
        fail(ERROR_OPEN_COM_PORT);
        return;
    }
    g_state.currentDownloadState = g_downloadSettings.resetType == RESET_MP_COLDSTART ? STATE_SEND_MP_COLDSTART_CMD : STATE_SEND_SYNC_CMD;
}

void abortDownload(void)
{
    if (g_state.currentDownloadState > STATE_IDLE && g_state.currentDownloadState < STATE_DOWNLOAD_FAILED)
    {
        fail(ERROR_DOWNLOAD_ABORTED);
    }
}

/* One step of the download per call; each call in STATE_SEND_PROGRAM_DATA_CMD programs one sector. */
void runDownload(void)
{
    FirmwareInfo deviceInfo;
    uint32_t offset, length;
    switch (g_state.currentDownloadState)
    {
    case STATE_SEND_SYNC_CMD:
        if (g_downloadSettings.uartBaudRate != DEVICE_BAUD_RATE)
        {
            fail(ERROR_SYNC_CMD_TIMEOUT);
            break;
        }
        /* fall through: at the device's rate the sync is answered like the other steps */
    case STATE_SEND_MP_COLDSTART_CMD:
    case STATE_SEND_BOOTOADER_VERSION_CMD:
    case STATE_IS_SYNCHRONIZED:
        g_state.currentDownloadState++;
        break;
    case STATE_SEND_TARGET_FLASH_INFO_CMD:
        read_firmware_info(g_port, &deviceInfo);
        g_state.readProductId = deviceInfo.productId;
        g_state.readMainVersion = deviceInfo.mainVersion;
        g_state.readSubVersion = deviceInfo.subVersion;
        g_state.readBuildNumber = deviceInfo.buildNumber;
        g_state.readFlashSize = (uint16_t)FLASH_SIZE;
        g_state.readSectorSize = (uint16_t)SECTOR_SIZE;
        if (g_imageSize > FLASH_SIZE)
        {
            fail(ERROR_FLASH_SIZE_TO_SMALL);
        }
        else if (deviceInfo.productId != PRODUCT_ID_ERASED && deviceInfo.productId != g_productId)
        {
            fail(ERROR_TARGET_DEVICE_MISMATCH);
        }
        else
        {
            g_state.currentDownloadState++;
        }
        break;
    case STATE_SEND_CLEAR_APP_HEADER_CMD:
    {
        static const uint8_t erased[FIRMWARE_INFO_SIZE] = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        fseek(g_port, 0, SEEK_SET);
        fwrite(erased, 1, sizeof(erased), g_port);
        g_state.currentDownloadState++;
        break;
    }
    case STATE_SEND_PROGRAM_DATA_CMD:
        offset = (uint32_t)g_state.currentSectorNr * SECTOR_SIZE;
        length = g_imageSize - offset < SECTOR_SIZE ? g_imageSize - offset : SECTOR_SIZE;
        if (fseek(g_port, (long)offset, SEEK_SET) != 0 || fwrite(g_image + offset, 1, length, g_port) != length)
        {
            fail(ERROR_PROGRAM_DATA_CMD_MAX_RESEND);
            break;
        }
        g_state.currentSectorNr++;
        g_state.currentBytesProgrammed += length;
        if (g_state.currentSectorNr == getSectorCount())
        {
            g_state.currentDownloadState++;
        }
        break;
    case STATE_SEND_DOWNLOAD_COMPLETE_CMD:
        close_port();
        g_state.currentDownloadState = STATE_DOWNLOAD_SUCCESSFUL;
        break;
    default:
        break;
    }
}

void getDownloadStateInfo(DownloadStateInfo *pState)
{
    *pState = g_state;
}

/* Reads the firmware info through the port of the settings, as the tool does on a port change. */
void readApplicationFirmwareInfo(FirmwareInfo *firmwareInfo)
{
    FILE *port = g_port != NULL ? g_port : open_port("rb");
    read_firmware_info(port, firmwareInfo);
    if (port != NULL && port != g_port)
    {
        fclose(port);
    }
}
