/*
 * Stand-in for the intra-oral USB X-ray sensor driver (IO_XRayUSB_MD_VC80.dll), a device that
 * can't be had here. Built by gcc into a shared object that is copied into the program's folder
 * as IO_XRayUSB_MD_VC80.dll (the binding's imports) and IO_XRayUSB_RP_MD_VC80.dll (the
 * launcher's load). It simulates XRAY_STUB_SENSORS sensors (2 by default, 0 allowed) and
 * computes every image from the arm mode, the parameters and the sensor size.
 * Other settings, read when used: XRAY_STUB_EXPOSURE_MS (time from arming to the X-ray, 200 by
 * default) and XRAY_STUB_UNPLUG (a sensor name reported as unplugged to the plug callback).
 * Results follow EFunctionResult: 0 is success, a negative value is that error.
 */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

#define NAME_LEN 260
#define MAX_SENSORS 8
#define NB_REGISTERS 256

enum { SUCCESS = 0, INVALID_HANDLE = -1, INVALID_PARAM = -2, WARNING_MORE_DEVICE = -3,
	DEVICE_USED_SAME_PROCESS = -6, FILE_ACCESS = -8, TIMED_OUT = -13, INVALID_MODE = -14 };

typedef struct { char pcDeviceName[NAME_LEN]; int nState; } XRay_CALLBACK;
typedef struct { char pcDeviceName[NAME_LEN]; char pcModelName[32]; char LinkSpeedUsb; char cInUse; int eSensorType; } XRay_DEVICE_INFO;
typedef struct { char pcUserName[16]; char pcSpare1[16]; char pcSpare2[32]; } XRay_EEPROM_INFO;
typedef struct { int nIntegerMode, nIntegrationTime, nBiningMode, nTriggerMode, nTriggeringLevel,
	nChainOffsetSelection, nManualChainOffset, nAutoRearm, nGain, nReserved[8]; } XRay_PARAM_DEMONIAC;
typedef struct {
	uint16_t usWidth, usHeight;
	char pcChipNumber[3], pcChipVersion[1], pcClientCode[2], pcClientVar[2], pcSerialNumber[4], pcID[4], pcLaserUnicID[8];
	XRay_EEPROM_INFO EepromInfo;
} XRay_SENSOR_INFO;

typedef void (*PlugCallback)(XRay_CALLBACK *pInfo, int nCount);
typedef void (*DeviceCallback)(int nEventId, void *pData, unsigned int unSize);

typedef struct {
	int nIndex, bOpen, bArmed, nMode, bImageReady, nAcquisitions;
	struct timespec tArmed;
	XRay_PARAM_DEMONIAC Params;
	XRay_EEPROM_INFO Eeprom;
	DeviceCallback pfnCallback;
	int anRegisters[NB_REGISTERS];
	uint16_t *pusImage, *pusCorrection;
	int nImageBytes, nCorrectionBytes;
	char acContext[512];
	int bStatistics, nRoiX, nRoiY, nRoiWidth, nRoiHeight, nMinLsb, nMaxLsb, bExcludeCorners;
} Sensor;

static Sensor g_Sensors[MAX_SENSORS];
static int g_bInitialised;
static int g_nLastError;
static PlugCallback g_pfnPlug;
static FILE *g_pLog;
static int g_bLogActive, g_bLogLimit, g_nLogMaxKb;

static const uint16_t g_ausWidth[3] = { 600, 500, 400 };
static const uint16_t g_ausHeight[3] = { 900, 750, 600 };
static const double g_adGain[6] = { 1.0, 1.2, 1.5, 2.0, 4.0, 6.0 };

static int SensorCount(void)
{
	const char *pcCount = getenv("XRAY_STUB_SENSORS");
	int nCount = pcCount ? atoi(pcCount) : 2;
	return nCount < 0 ? 0 : (nCount > MAX_SENSORS ? MAX_SENSORS : nCount);
}

static void LogLine(const char *pcFormat, ...)
{
	va_list args;
	if (!g_pLog || !g_bLogActive)
		return;
	if (g_bLogLimit && ftell(g_pLog) >= (long)g_nLogMaxKb * 1024)
		return;
	va_start(args, pcFormat);
	vfprintf(g_pLog, pcFormat, args);
	va_end(args);
	fputc('\n', g_pLog);
	fflush(g_pLog);
}

static int Result(const char *pcCall, int nResult)
{
	g_nLastError = nResult;
	LogLine("%s -> %d", pcCall, nResult);
	return nResult;
}

static void Init(void)
{
	int i;
	if (g_bInitialised)
		return;
	g_bInitialised = 1;
	for (i = 0; i < MAX_SENSORS; i++) {
		g_Sensors[i].nIndex = i;
		g_Sensors[i].Params.nIntegrationTime = 100;
		g_Sensors[i].nRoiWidth = g_Sensors[i].nRoiHeight = g_Sensors[i].nMinLsb = g_Sensors[i].nMaxLsb = -1;
		snprintf(g_Sensors[i].Eeprom.pcUserName, 16, "Sensor %d", i + 1);
	}
}

static void SensorName(int nIndex, char *pcName)
{
	memset(pcName, 0, NAME_LEN);
	snprintf(pcName, NAME_LEN, "IO_XRayUSB_%04d", nIndex + 1);
}

static Sensor *FindByName(const char *pcName)
{
	char acName[NAME_LEN];
	int i;
	Init();
	for (i = 0; pcName && i < SensorCount(); i++) {
		SensorName(i, acName);
		if (strcmp(acName, pcName) == 0)
			return &g_Sensors[i];
	}
	return NULL;
}

static Sensor *FromHandle(void *hDevice)
{
	Sensor *pSensor = (Sensor *)hDevice;
	if (pSensor < g_Sensors || pSensor >= g_Sensors + MAX_SENSORS || !pSensor->bOpen)
		return NULL;
	return pSensor;
}

static int Binned(const Sensor *pSensor) { return pSensor->Params.nBiningMode == 1; }
static int Width(const Sensor *pSensor) { return g_ausWidth[pSensor->nIndex % 3] >> Binned(pSensor); }
static int Height(const Sensor *pSensor) { return g_ausHeight[pSensor->nIndex % 3] >> Binned(pSensor); }

/* The fixed pattern of pixel sensitivities that a flat-field correction removes. */
static double PixelGain(int x, int y)
{
	return 0.8 + 0.4 * ((x * 7 + y * 13) % 17) / 16.0;
}

static void ApplyCorrection(const uint16_t *pusCorrection, uint16_t *pusImage, int nPixels)
{
	double dSum = 0.0;
	int i;
	for (i = 0; i < nPixels; i++)
		dSum += pusCorrection[i];
	for (i = 0; i < nPixels; i++) {
		double dValue = pusCorrection[i] ? pusImage[i] * (dSum / nPixels) / pusCorrection[i] : pusImage[i];
		pusImage[i] = (uint16_t)(dValue > 4095.0 ? 4095.0 : dValue);
	}
}

static void ComputeImage(Sensor *pSensor)
{
	int nWidth = Width(pSensor), nHeight = Height(pSensor), nStep = 1 << Binned(pSensor);
	int nGain = pSensor->Params.nGain;
	double dExposure = pSensor->Params.nIntegrationTime / 100.0 * ((nGain >= 0 && nGain < 6) ? g_adGain[nGain] : 1.0);
	int x, y;
	free(pSensor->pusImage);
	pSensor->nImageBytes = nWidth * nHeight * 2;
	pSensor->pusImage = malloc(pSensor->nImageBytes);
	srand(pSensor->nAcquisitions * 31 + pSensor->nIndex);
	for (y = 0; y < nHeight; y++) {
		for (x = 0; x < nWidth; x++) {
			int sx = x * nStep, sy = y * nStep;
			double dValue = 100.0 + rand() % 8;
			if (pSensor->nMode == 3) {
				dValue = ((sx / 40 + sy / 40) % 2) ? 4095.0 * sy / (nHeight * nStep) : 4095.0 * sx / (nWidth * nStep);
			} else if (pSensor->nMode == 1) {
				dValue += 1800.0 * dExposure * PixelGain(sx, sy);
			} else if (pSensor->nMode == 0) {
				/* An exposure through two teeth: less signal where the object absorbs more. */
				double dx1 = sx - nWidth * nStep * 0.3, dx2 = sx - nWidth * nStep * 0.7, dy = sy - nHeight * nStep * 0.5;
				double dr1 = (dx1 * dx1) / 12000.0 + (dy * dy) / 60000.0, dr2 = (dx2 * dx2) / 12000.0 + (dy * dy) / 60000.0;
				double dAbsorption = (dr1 < 1.0 ? 0.7 * (1.0 - dr1) : 0.0) + (dr2 < 1.0 ? 0.7 * (1.0 - dr2) : 0.0);
				dValue += 1800.0 * dExposure * PixelGain(sx, sy) * (1.0 - dAbsorption);
			}
			pSensor->pusImage[y * nWidth + x] = (uint16_t)(dValue > 4095.0 ? 4095.0 : dValue);
		}
	}
	if (pSensor->pusCorrection && pSensor->nCorrectionBytes == pSensor->nImageBytes && pSensor->nMode != 3)
		ApplyCorrection(pSensor->pusCorrection, pSensor->pusImage, nWidth * nHeight);
	snprintf(pSensor->acContext, sizeof(pSensor->acContext),
		"Sensor: IO_XRayUSB_%04d\nAcquisition: %d\nArm mode: %s\nImage size: %d x %d\nBinning: %s\n"
		"Integration time: %d ms\nGain index: %d\nTrigger mode: %d\nCorrection: %s\n",
		pSensor->nIndex + 1, pSensor->nAcquisitions, (const char *[]){ "Normal", "Light image only", "Dark image only", "Test image" }[pSensor->nMode],
		nWidth, nHeight, Binned(pSensor) ? "2x2" : "none", pSensor->Params.nIntegrationTime, nGain, pSensor->Params.nTriggerMode,
		pSensor->pusCorrection ? "on" : "off");
}

int XRay_SearchDevices(char *pDeviceList, int *pDeviceCount, uint32_t ulFlags)
{
	int nFound = 0, nResult = SUCCESS, i;
	Init();
	if (!pDeviceList || !pDeviceCount || *pDeviceCount <= 0)
		return Result("XRay_SearchDevices", INVALID_PARAM);
	for (i = 0; i < SensorCount(); i++) {
		int bModel = (ulFlags & 0xff) == 0 || (ulFlags & (1u << (i % 3)));
		int bState = (ulFlags & 0xf00) == 0 || (ulFlags & (g_Sensors[i].bOpen ? 0x200u : 0x100u));
		if (!bModel || !bState)
			continue;
		if (nFound == *pDeviceCount) {
			nResult = WARNING_MORE_DEVICE;
			break;
		}
		SensorName(i, pDeviceList + nFound * NAME_LEN);
		nFound++;
	}
	*pDeviceCount = nFound;
	return Result("XRay_SearchDevices", nResult);
}

int XRay_GetDeviceInfo(const char *pcDeviceName, XRay_DEVICE_INFO *pInfo)
{
	Sensor *pSensor = FindByName(pcDeviceName);
	if (!pSensor || !pInfo)
		return Result("XRay_GetDeviceInfo", INVALID_PARAM);
	memset(pInfo, 0, sizeof(*pInfo));
	SensorName(pSensor->nIndex, pInfo->pcDeviceName);
	snprintf(pInfo->pcModelName, 32, "Demoniac %d", (int[]){ 900, 750, 600 }[pSensor->nIndex % 3]);
	pInfo->LinkSpeedUsb = 2;
	pInfo->cInUse = (char)pSensor->bOpen;
	pInfo->eSensorType = pSensor->nIndex % 3;
	return Result("XRay_GetDeviceInfo", SUCCESS);
}

int XRay_OpenDevice(const char *pcDeviceName, void **phDevice)
{
	Sensor *pSensor = FindByName(pcDeviceName);
	if (!pSensor || !phDevice)
		return Result("XRay_OpenDevice", INVALID_PARAM);
	if (pSensor->bOpen)
		return Result("XRay_OpenDevice", DEVICE_USED_SAME_PROCESS);
	pSensor->bOpen = 1;
	*phDevice = pSensor;
	return Result("XRay_OpenDevice", SUCCESS);
}

int XRay_CloseDevice(void *hDevice)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_CloseDevice", INVALID_HANDLE);
	pSensor->bOpen = pSensor->bArmed = 0;
	pSensor->pfnCallback = NULL;
	return Result("XRay_CloseDevice", SUCCESS);
}

int XRay_GetParameters(void *hDevice, XRay_PARAM_DEMONIAC *pParams, int eSensorType)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_GetParameters", INVALID_HANDLE);
	if (!pParams || eSensorType != pSensor->nIndex % 3)
		return Result("XRay_GetParameters", INVALID_PARAM);
	*pParams = pSensor->Params;
	return Result("XRay_GetParameters", SUCCESS);
}

int XRay_SetParameters(void *hDevice, const XRay_PARAM_DEMONIAC *pParams, int eSensorType)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_SetParameters", INVALID_HANDLE);
	if (!pParams || eSensorType != pSensor->nIndex % 3 || pParams->nIntegrationTime < 0)
		return Result("XRay_SetParameters", INVALID_PARAM);
	pSensor->Params = *pParams;
	return Result("XRay_SetParameters", SUCCESS);
}

int XRay_ArmDevice(void *hDevice, int nMode)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_ArmDevice", INVALID_HANDLE);
	if (nMode < 0 || nMode > 3)
		return Result("XRay_ArmDevice", INVALID_MODE);
	pSensor->nMode = nMode;
	pSensor->bArmed = 1;
	pSensor->bImageReady = 0;
	clock_gettime(CLOCK_MONOTONIC, &pSensor->tArmed);
	return Result("XRay_ArmDevice", SUCCESS);
}

int XRay_DisarmDevice(void *hDevice)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_DisarmDevice", INVALID_HANDLE);
	pSensor->bArmed = 0;
	return Result("XRay_DisarmDevice", SUCCESS);
}

/* Waits for the simulated X-ray: raises EVENT_XRAY_DETECTED, then the image is ready. A
 * disarm during the wait, or a time-out before the X-ray, ends it with "Acquisition Timed Out". */
int XRay_WaitForImage(void *hDevice, int nTimeout)
{
	Sensor *pSensor = FromHandle(hDevice);
	const char *pcExposure = getenv("XRAY_STUB_EXPOSURE_MS");
	long lExposure = pcExposure ? atol(pcExposure) : 200, lWaited = 0;
	if (!pSensor)
		return Result("XRay_WaitForImage", INVALID_HANDLE);
	for (;;) {
		struct timespec tNow;
		long lElapsed;
		if (!pSensor->bArmed)
			return Result("XRay_WaitForImage", TIMED_OUT);
		clock_gettime(CLOCK_MONOTONIC, &tNow);
		lElapsed = (tNow.tv_sec - pSensor->tArmed.tv_sec) * 1000 + (tNow.tv_nsec - pSensor->tArmed.tv_nsec) / 1000000;
		if (lElapsed >= lExposure)
			break;
		if (lWaited >= nTimeout)
			return Result("XRay_WaitForImage", TIMED_OUT);
		usleep(10000);
		lWaited += 10;
	}
	if (pSensor->pfnCallback)
		pSensor->pfnCallback(1, NULL, 0);
	pSensor->bArmed = 0;
	pSensor->nAcquisitions++;
	ComputeImage(pSensor);
	pSensor->bImageReady = 1;
	return Result("XRay_WaitForImage", SUCCESS);
}

int XRay_GetImageFileSize(void *hDevice, int *pFileSize)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor || !pFileSize)
		return Result("XRay_GetImageFileSize", pSensor ? INVALID_PARAM : INVALID_HANDLE);
	*pFileSize = pSensor->bImageReady ? pSensor->nImageBytes : 0;
	return Result("XRay_GetImageFileSize", SUCCESS);
}

int XRay_GetContextualDatasSize(void *hDevice, int *pSize)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor || !pSize)
		return Result("XRay_GetContextualDatasSize", pSensor ? INVALID_PARAM : INVALID_HANDLE);
	*pSize = pSensor->bImageReady ? (int)strlen(pSensor->acContext) + 1 : 0;
	return Result("XRay_GetContextualDatasSize", SUCCESS);
}

/* Returns the number of image bytes written. */
int XRay_GetImageFile(void *hDevice, void *pImageFile, int nBufferImageSize, void *pContext, int nContextSize)
{
	Sensor *pSensor = FromHandle(hDevice);
	int nBytes;
	if (!pSensor)
		return Result("XRay_GetImageFile", INVALID_HANDLE);
	if (!pSensor->bImageReady || !pImageFile || nBufferImageSize < pSensor->nImageBytes)
		return Result("XRay_GetImageFile", INVALID_PARAM);
	nBytes = pSensor->nImageBytes;
	memcpy(pImageFile, pSensor->pusImage, nBytes);
	if (pContext && nContextSize > 0)
		snprintf(pContext, nContextSize, "%s", pSensor->acContext);
	Result("XRay_GetImageFile", SUCCESS);
	return nBytes;
}

int XRay_GetSensorInfo(void *hDevice, XRay_SENSOR_INFO *pInfo)
{
	Sensor *pSensor = FromHandle(hDevice);
	char acSerial[12];
	if (!pSensor || !pInfo)
		return Result("XRay_GetSensorInfo", pSensor ? INVALID_PARAM : INVALID_HANDLE);
	memset(pInfo, 0, sizeof(*pInfo));
	pInfo->usWidth = g_ausWidth[pSensor->nIndex % 3];
	pInfo->usHeight = g_ausHeight[pSensor->nIndex % 3];
	memcpy(pInfo->pcChipNumber, (const char *[]){ "900", "750", "600" }[pSensor->nIndex % 3], 3);
	pInfo->pcChipVersion[0] = 'B';
	memcpy(pInfo->pcClientCode, "IO", 2);
	memcpy(pInfo->pcClientVar, "01", 2);
	snprintf(acSerial, sizeof(acSerial), "%04d", (pSensor->nIndex + 1) % 10000);
	memcpy(pInfo->pcSerialNumber, acSerial, 4);
	memcpy(pInfo->pcID, "RPDA", 4);
	snprintf(acSerial, sizeof(acSerial), "L%03d", (pSensor->nIndex + 1) % 1000);
	memcpy(pInfo->pcLaserUnicID, "LSR-", 4);
	memcpy(pInfo->pcLaserUnicID + 4, acSerial, 4);
	pInfo->EepromInfo = pSensor->Eeprom;
	return Result("XRay_GetSensorInfo", SUCCESS);
}

int XRay_SetSensorInfo(void *hDevice, XRay_EEPROM_INFO Info)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_SetSensorInfo", INVALID_HANDLE);
	pSensor->Eeprom = Info;
	return Result("XRay_SetSensorInfo", SUCCESS);
}

int XRay_GetStatus(void *hDevice, uint64_t *pStatus)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor || !pStatus)
		return Result("XRay_GetStatus", pSensor ? INVALID_PARAM : INVALID_HANDLE);
	*pStatus = (uint64_t)pSensor->bArmed | ((uint64_t)pSensor->bImageReady << 1);
	return Result("XRay_GetStatus", SUCCESS);
}

int XRay_GetLastError(void)
{
	return g_nLastError;
}

int XRay_GetLastErrorText(char *pcBuffer, int nBufferSize)
{
	if (!pcBuffer || nBufferSize <= 0)
		return INVALID_PARAM;
	snprintf(pcBuffer, nBufferSize, "Last result: %d", g_nLastError);
	return SUCCESS;
}

int XRay_LoadCorrectionImageBuffer(void *hDevice, const void *pBuffer, int nBufferSize)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_LoadCorrectionImageBuffer", INVALID_HANDLE);
	if (pBuffer && nBufferSize != Width(pSensor) * Height(pSensor) * 2)
		return Result("XRay_LoadCorrectionImageBuffer", INVALID_PARAM);
	free(pSensor->pusCorrection);
	pSensor->pusCorrection = NULL;
	pSensor->nCorrectionBytes = 0;
	if (pBuffer) {
		pSensor->pusCorrection = malloc(nBufferSize);
		memcpy(pSensor->pusCorrection, pBuffer, nBufferSize);
		pSensor->nCorrectionBytes = nBufferSize;
	}
	return Result("XRay_LoadCorrectionImageBuffer", SUCCESS);
}

static void *ReadFile(const char *pcFile, int *pnSize)
{
	FILE *pFile = fopen(pcFile, "rb");
	void *pData;
	long lSize;
	if (!pFile)
		return NULL;
	fseek(pFile, 0, SEEK_END);
	lSize = ftell(pFile);
	fseek(pFile, 0, SEEK_SET);
	pData = malloc(lSize > 0 ? lSize : 1);
	*pnSize = (int)fread(pData, 1, lSize, pFile);
	fclose(pFile);
	return pData;
}

/* An empty or NULL file name turns the correction off. */
int XRay_LoadCorrectionImageFile(void *hDevice, const char *pcFile)
{
	int nSize = 0, nResult;
	void *pData;
	if (!FromHandle(hDevice))
		return Result("XRay_LoadCorrectionImageFile", INVALID_HANDLE);
	if (!pcFile || !*pcFile)
		return XRay_LoadCorrectionImageBuffer(hDevice, NULL, 0);
	pData = ReadFile(pcFile, &nSize);
	if (!pData)
		return Result("XRay_LoadCorrectionImageFile", FILE_ACCESS);
	nResult = XRay_LoadCorrectionImageBuffer(hDevice, pData, nSize);
	free(pData);
	return nResult;
}

int XRay_ApplyCorrectionToImage(void *hDevice, const char *pcFile, int nBinning)
{
	Sensor *pSensor = FromHandle(hDevice);
	int nSize = 0, nBinnedSize;
	uint16_t *pusImage, *pusCorrection;
	FILE *pFile;
	if (!pSensor)
		return Result("XRay_ApplyCorrectionToImage", INVALID_HANDLE);
	if (!pSensor->pusCorrection || !pcFile)
		return Result("XRay_ApplyCorrectionToImage", INVALID_PARAM);
	pusImage = ReadFile(pcFile, &nSize);
	if (!pusImage)
		return Result("XRay_ApplyCorrectionToImage", FILE_ACCESS);
	/* The correction image is brought to the file's binning by taking one pixel of each 2x2 block. */
	nBinnedSize = (g_ausWidth[pSensor->nIndex % 3] >> (nBinning != 0)) * (g_ausHeight[pSensor->nIndex % 3] >> (nBinning != 0)) * 2;
	pusCorrection = pSensor->pusCorrection;
	if (nSize != nBinnedSize || (nBinnedSize != pSensor->nCorrectionBytes && nBinnedSize * 4 != pSensor->nCorrectionBytes)) {
		free(pusImage);
		return Result("XRay_ApplyCorrectionToImage", INVALID_PARAM);
	}
	if (nBinnedSize * 4 == pSensor->nCorrectionBytes) {
		int nWidth = g_ausWidth[pSensor->nIndex % 3] / 2, nHeight = g_ausHeight[pSensor->nIndex % 3] / 2, x, y;
		pusCorrection = malloc(nBinnedSize);
		for (y = 0; y < nHeight; y++)
			for (x = 0; x < nWidth; x++)
				pusCorrection[y * nWidth + x] = pSensor->pusCorrection[(2 * y) * (2 * nWidth) + 2 * x];
	}
	ApplyCorrection(pusCorrection, pusImage, nSize / 2);
	if (pusCorrection != pSensor->pusCorrection)
		free(pusCorrection);
	pFile = fopen(pcFile, "wb");
	if (pFile) {
		fwrite(pusImage, 1, nSize, pFile);
		fclose(pFile);
	}
	free(pusImage);
	return Result("XRay_ApplyCorrectionToImage", pFile ? SUCCESS : FILE_ACCESS);
}

int XRay_AutoTest(void *hDevice, int nAutoTestMode, int *pnTestResult)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_AutoTest", INVALID_HANDLE);
	if (nAutoTestMode != 1 || !pnTestResult)
		return Result("XRay_AutoTest", INVALID_MODE);
	/* Test 1 checks the register bank: it passes (0) unless a register holds a negative value. */
	*pnTestResult = 0;
	for (int i = 0; i < NB_REGISTERS; i++)
		if (pSensor->anRegisters[i] < 0)
			*pnTestResult = i;
	return Result("XRay_AutoTest", SUCCESS);
}

/* Reports at once, in one batch, each present sensor as plugged and XRAY_STUB_UNPLUG as unplugged. */
int XRay_RegisterCallBackPlugDevice(PlugCallback pfnCallback)
{
	XRay_CALLBACK aRecords[MAX_SENSORS + 1];
	const char *pcUnplugged = getenv("XRAY_STUB_UNPLUG");
	int nCount = 0, i;
	Init();
	if (!pfnCallback)
		return Result("XRay_RegisterCallBackPlugDevice", INVALID_PARAM);
	g_pfnPlug = pfnCallback;
	memset(aRecords, 0, sizeof(aRecords));
	for (i = 0; i < SensorCount(); i++) {
		SensorName(i, aRecords[nCount].pcDeviceName);
		if (pcUnplugged && strcmp(pcUnplugged, aRecords[nCount].pcDeviceName) == 0)
			continue;
		aRecords[nCount++].nState = 0;
	}
	if (pcUnplugged && *pcUnplugged) {
		snprintf(aRecords[nCount].pcDeviceName, NAME_LEN, "%s", pcUnplugged);
		aRecords[nCount++].nState = 1;
	}
	Result("XRay_RegisterCallBackPlugDevice", SUCCESS);
	if (nCount > 0)
		pfnCallback(aRecords, nCount);
	return SUCCESS;
}

int XRay_UnregisterCallBack(PlugCallback pfnCallback)
{
	if (!pfnCallback || pfnCallback != g_pfnPlug)
		return Result("XRay_UnregisterCallBack", INVALID_PARAM);
	g_pfnPlug = NULL;
	return Result("XRay_UnregisterCallBack", SUCCESS);
}

int XRay_RegisterDeviceCallback(void *hDevice, DeviceCallback pfnCallback)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_RegisterDeviceCallback", INVALID_HANDLE);
	pSensor->pfnCallback = pfnCallback;
	return Result("XRay_RegisterDeviceCallback", SUCCESS);
}

int XRay_UnregisterDeviceCallback(void *hDevice, DeviceCallback pfnCallback)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_UnregisterDeviceCallback", INVALID_HANDLE);
	if (pSensor->pfnCallback != pfnCallback)
		return Result("XRay_UnregisterDeviceCallback", INVALID_PARAM);
	pSensor->pfnCallback = NULL;
	return Result("XRay_UnregisterDeviceCallback", SUCCESS);
}

int XRay_SetStatisticsParameters(void *hDevice, int nRoiX, int nRoiY, int nRoiWidth, int nRoiHeight, int nMinLsb, int nMaxLsb, int nExclude)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_SetStatisticsParameters", INVALID_HANDLE);
	if (nRoiX < 0 || nRoiY < 0)
		return Result("XRay_SetStatisticsParameters", INVALID_PARAM);
	pSensor->nRoiX = nRoiX; pSensor->nRoiY = nRoiY; pSensor->nRoiWidth = nRoiWidth; pSensor->nRoiHeight = nRoiHeight;
	pSensor->nMinLsb = nMinLsb; pSensor->nMaxLsb = nMaxLsb; pSensor->bExcludeCorners = nExclude;
	return Result("XRay_SetStatisticsParameters", SUCCESS);
}

int XRay_GetStatisticsParameters(void *hDevice, int *pnRoiX, int *pnRoiY, int *pnRoiWidth, int *pnRoiHeight, int *pnMinLsb, int *pnMaxLsb, int *pnExclude)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_GetStatisticsParameters", INVALID_HANDLE);
	*pnRoiX = pSensor->nRoiX; *pnRoiY = pSensor->nRoiY; *pnRoiWidth = pSensor->nRoiWidth; *pnRoiHeight = pSensor->nRoiHeight;
	*pnMinLsb = pSensor->nMinLsb; *pnMaxLsb = pSensor->nMaxLsb; *pnExclude = pSensor->bExcludeCorners;
	return Result("XRay_GetStatisticsParameters", SUCCESS);
}

int XRay_EnableStatistics(void *hDevice, int nEnable)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_EnableStatistics", INVALID_HANDLE);
	pSensor->bStatistics = nEnable != 0;
	return Result("XRay_EnableStatistics", SUCCESS);
}

/* Min, max, mean and standard deviation over the ROI of the last image (-1 sizes reach the
 * edge); the mean below the minimum exposure is an under exposure, above the maximum an over
 * exposure (-1 limits: 1000 and 3500 LSB). Cut corners leave out the four corner eighths. */
int XRay_GetStatistics(void *hDevice, int *pnMin, int *pnMax, double *pdMean, double *pdStdDev, int *peStatus)
{
	Sensor *pSensor = FromHandle(hDevice);
	int nWidth, nHeight, nX0, nY0, nX1, nY1, nCount = 0, x, y;
	double dSum = 0.0, dSquares = 0.0;
	*peStatus = 0;
	if (!pSensor)
		return Result("XRay_GetStatistics", INVALID_HANDLE);
	if (!pSensor->bStatistics || !pSensor->bImageReady)
		return Result("XRay_GetStatistics", INVALID_PARAM);
	nWidth = Width(pSensor); nHeight = Height(pSensor);
	nX0 = pSensor->nRoiX; nY0 = pSensor->nRoiY;
	nX1 = pSensor->nRoiWidth < 0 ? nWidth : nX0 + pSensor->nRoiWidth;
	nY1 = pSensor->nRoiHeight < 0 ? nHeight : nY0 + pSensor->nRoiHeight;
	if (nX1 > nWidth) nX1 = nWidth;
	if (nY1 > nHeight) nY1 = nHeight;
	*pnMin = 4095; *pnMax = 0;
	for (y = nY0; y < nY1; y++) {
		for (x = nX0; x < nX1; x++) {
			int v = pSensor->pusImage[y * nWidth + x];
			if (pSensor->bExcludeCorners && (x < nWidth / 8 || x >= nWidth - nWidth / 8) && (y < nHeight / 8 || y >= nHeight - nHeight / 8))
				continue;
			if (v < *pnMin) *pnMin = v;
			if (v > *pnMax) *pnMax = v;
			dSum += v; dSquares += (double)v * v; nCount++;
		}
	}
	if (nCount == 0)
		return Result("XRay_GetStatistics", INVALID_PARAM);
	*pdMean = dSum / nCount;
	*pdStdDev = dSquares / nCount - *pdMean * *pdMean > 0 ? __builtin_sqrt(dSquares / nCount - *pdMean * *pdMean) : 0.0;
	if (*pdMean < (pSensor->nMinLsb < 0 ? 1000 : pSensor->nMinLsb))
		*peStatus = 1;
	else if (*pdMean > (pSensor->nMaxLsb < 0 ? 3500 : pSensor->nMaxLsb))
		*peStatus = 2;
	else
		*peStatus = 3;
	return Result("XRay_GetStatistics", SUCCESS);
}

int XRay_GetParametersExt(void *hDevice, int nAddress, int *pnValue)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_GetParametersExt", INVALID_HANDLE);
	if (nAddress < 0 || nAddress >= NB_REGISTERS || !pnValue)
		return Result("XRay_GetParametersExt", INVALID_PARAM);
	*pnValue = pSensor->anRegisters[nAddress];
	return Result("XRay_GetParametersExt", SUCCESS);
}

int XRay_SetParametersExt(void *hDevice, int nAddress, int nValue)
{
	Sensor *pSensor = FromHandle(hDevice);
	if (!pSensor)
		return Result("XRay_SetParametersExt", INVALID_HANDLE);
	if (nAddress < 0 || nAddress >= NB_REGISTERS)
		return Result("XRay_SetParametersExt", INVALID_PARAM);
	pSensor->anRegisters[nAddress] = nValue;
	return Result("XRay_SetParametersExt", SUCCESS);
}

/* The path comes as UTF-16 (LPWStr); only its ASCII part is kept. */
int XRay_CreateLogFile(const uint16_t *pwcPath, int nTrunc, int nLimit, int nMaxKb)
{
	char acPath[1024];
	int i;
	if (!pwcPath)
		return Result("XRay_CreateLogFile", INVALID_PARAM);
	for (i = 0; pwcPath[i] && i < (int)sizeof(acPath) - 1; i++)
		acPath[i] = (char)(pwcPath[i] == '\\' ? '/' : pwcPath[i]);
	acPath[i] = 0;
	if (g_pLog)
		fclose(g_pLog);
	g_pLog = fopen(acPath, nTrunc ? "w" : "a");
	if (!g_pLog)
		return Result("XRay_CreateLogFile", FILE_ACCESS);
	fseek(g_pLog, 0, SEEK_END);
	g_bLogLimit = nLimit;
	g_nLogMaxKb = nMaxKb;
	g_bLogActive = 1;
	return Result("XRay_CreateLogFile", SUCCESS);
}

int XRay_CloseLogFile(void)
{
	if (!g_pLog)
		return Result("XRay_CloseLogFile", INVALID_HANDLE);
	Result("XRay_CloseLogFile", SUCCESS);
	fclose(g_pLog);
	g_pLog = NULL;
	g_bLogActive = 0;
	return SUCCESS;
}

int XRay_ActivateLog(int nEnable)
{
	if (!g_pLog)
		return Result("XRay_ActivateLog", INVALID_HANDLE);
	g_bLogActive = 1;
	Result("XRay_ActivateLog", SUCCESS);
	g_bLogActive = nEnable != 0;
	return SUCCESS;
}
