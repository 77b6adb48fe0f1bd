/*
 * Stand-in for the Windows device manager (setupapi.dll and its CM_* calls), which a Linux
 * machine does not have. Mono maps "setupapi.dll" to this library through the dllmap in the
 * library's DataLayer.dll.config on operating systems other than Windows.
 *
 * It answers from the text file named by the SETUPAPI_DEVICES setting: one present device a
 * line, its fields separated by tabs:
 *   class name, class GUID, device instance id, friendly name (may be empty), description,
 *   manufacturer, capability flags, device type, parent's instance id (empty for none)
 * A line "dock<TAB>1" says that a docking station is present; lines starting with '#' are
 * comments. Devices are numbered from 1 in the order of the file; that number is the DevInst.
 */
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef int BOOL;
typedef uint32_t DWORD;

typedef struct {
	uint32_t Data1;
	uint16_t Data2;
	uint16_t Data3;
	uint8_t Data4[8];
} GUID;

typedef struct {
	DWORD cbSize;
	GUID ClassGuid;
	DWORD DevInst;
	uintptr_t Reserved;
} SP_DEVINFO_DATA;

#define CR_SUCCESS 0x00
#define CR_INVALID_DEVNODE 0x05
#define CR_NO_SUCH_DEVNODE 0x0D
#define CR_BUFFER_SMALL 0x1A
#define ERROR_INVALID_DATA 13
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_NO_MORE_ITEMS 259
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_USER_BUFFER 1784
#define SPDRP_DEVICEDESC 0
#define SPDRP_MFG 11
#define SPDRP_FRIENDLYNAME 12
#define SPDRP_CAPABILITIES 15
#define SPDRP_DEVTYPE 25
#define REG_DWORD 4

#define MAX_DEVICES 256
#define FIELD_LEN 256

typedef struct {
	char className[FIELD_LEN];
	GUID classGuid;
	char instanceId[FIELD_LEN];
	char friendlyName[FIELD_LEN];
	char description[FIELD_LEN];
	char manufacturer[FIELD_LEN];
	DWORD capabilities;
	DWORD deviceType;
	char parentId[FIELD_LEN];
} Device;

static Device devices[MAX_DEVICES];
static int deviceCount = 0;
static int dockPresent = 0;

/* A device information set: the DevInst numbers of the devices of one class. */
typedef struct {
	int count;
	DWORD devInst[MAX_DEVICES];
} DeviceInfoSet;

static int ParseGuid(const char *text, GUID *guid)
{
	unsigned int d1, d2, d3, b[8];
	if (*text == '{')
		text++;
	if (sscanf(text, "%8x-%4x-%4x-%2x%2x-%2x%2x%2x%2x%2x%2x", &d1, &d2, &d3,
	           &b[0], &b[1], &b[2], &b[3], &b[4], &b[5], &b[6], &b[7]) != 11)
		return 0;
	guid->Data1 = d1;
	guid->Data2 = (uint16_t)d2;
	guid->Data3 = (uint16_t)d3;
	for (int i = 0; i < 8; i++)
		guid->Data4[i] = (uint8_t)b[i];
	return 1;
}

/* Copies the next tab-separated field of *line into field and moves *line past it. */
static void NextField(char **line, char *field)
{
	char *end = strchr(*line, '\t');
	size_t len = end ? (size_t)(end - *line) : strlen(*line);
	if (len >= FIELD_LEN)
		len = FIELD_LEN - 1;
	memcpy(field, *line, len);
	field[len] = '\0';
	*line = end ? end + 1 : *line + strlen(*line);
}

/* Reads the device file again; a missing setting or file means no devices. */
static void LoadDevices(void)
{
	char line[FIELD_LEN * 9 + 16], field[FIELD_LEN];
	const char *path = getenv("SETUPAPI_DEVICES");
	FILE *file = path ? fopen(path, "r") : NULL;
	deviceCount = 0;
	dockPresent = 0;
	if (!file)
		return;
	while (fgets(line, sizeof line, file) && deviceCount < MAX_DEVICES) {
		char *p = line;
		line[strcspn(line, "\r\n")] = '\0';
		if (line[0] == '#' || line[0] == '\0')
			continue;
		if (strncmp(line, "dock\t", 5) == 0) {
			dockPresent = atoi(line + 5) != 0;
			continue;
		}
		Device *d = &devices[deviceCount];
		memset(d, 0, sizeof *d);
		NextField(&p, d->className);
		NextField(&p, field);
		if (!ParseGuid(field, &d->classGuid))
			continue;
		NextField(&p, d->instanceId);
		NextField(&p, d->friendlyName);
		NextField(&p, d->description);
		NextField(&p, d->manufacturer);
		NextField(&p, field);
		d->capabilities = (DWORD)strtoul(field, NULL, 0);
		NextField(&p, field);
		d->deviceType = (DWORD)strtoul(field, NULL, 0);
		NextField(&p, d->parentId);
		deviceCount++;
	}
	fclose(file);
}

static Device *DeviceOf(DWORD devInst)
{
	return (devInst >= 1 && devInst <= (DWORD)deviceCount) ? &devices[devInst - 1] : NULL;
}

/* The device that a set's SP_DEVINFO_DATA names, or NULL with the Win32 error in errno. */
static Device *DeviceOfData(void *set, SP_DEVINFO_DATA *data)
{
	if (!set || set == (void *)-1) {
		errno = ERROR_INVALID_HANDLE;
		return NULL;
	}
	if (!data || data->cbSize != sizeof(SP_DEVINFO_DATA) || !DeviceOf(data->DevInst)) {
		errno = ERROR_INVALID_USER_BUFFER;
		return NULL;
	}
	return DeviceOf(data->DevInst);
}

BOOL SetupDiClassGuidsFromNameA(const char *className, GUID *guids, DWORD guidsSize, DWORD *requiredSize)
{
	LoadDevices();
	*requiredSize = 0;
	for (int i = 0; i < deviceCount; i++) {
		if (strcasecmp(devices[i].className, className) == 0) {
			*requiredSize = 1;
			if (guidsSize < 1) {
				errno = ERROR_INSUFFICIENT_BUFFER;
				return 0;
			}
			*guids = devices[i].classGuid;
			break;
		}
	}
	return 1;
}

void *SetupDiGetClassDevs(const GUID *classGuid, const char *enumerator, void *hwndParent, DWORD flags)
{
	DeviceInfoSet *set = calloc(1, sizeof(DeviceInfoSet));
	LoadDevices();
	for (int i = 0; i < deviceCount; i++) {
		if (memcmp(&devices[i].classGuid, classGuid, sizeof(GUID)) == 0)
			set->devInst[set->count++] = (DWORD)(i + 1);
	}
	return set;
}

BOOL SetupDiDestroyDeviceInfoList(void *set)
{
	if (!set || set == (void *)-1) {
		errno = ERROR_INVALID_HANDLE;
		return 0;
	}
	free(set);
	return 1;
}

BOOL SetupDiEnumDeviceInfo(void *handle, DWORD memberIndex, SP_DEVINFO_DATA *data)
{
	DeviceInfoSet *set = handle;
	if (!set || handle == (void *)-1) {
		errno = ERROR_INVALID_HANDLE;
		return 0;
	}
	if (!data || data->cbSize != sizeof(SP_DEVINFO_DATA)) {
		errno = ERROR_INVALID_USER_BUFFER;
		return 0;
	}
	if (memberIndex >= (DWORD)set->count) {
		errno = ERROR_NO_MORE_ITEMS;
		return 0;
	}
	data->DevInst = set->devInst[memberIndex];
	data->ClassGuid = DeviceOf(data->DevInst)->classGuid;
	return 1;
}

/* The ANSI string properties; an empty one is absent. */
BOOL SetupDiGetDeviceRegistryPropertyA(void *set, SP_DEVINFO_DATA *data, DWORD property,
                                       DWORD *regDataType, char *buffer, DWORD bufferSize, DWORD *requiredSize)
{
	Device *d = DeviceOfData(set, data);
	const char *value;
	if (!d)
		return 0;
	switch (property) {
	case SPDRP_DEVICEDESC: value = d->description; break;
	case SPDRP_MFG: value = d->manufacturer; break;
	case SPDRP_FRIENDLYNAME: value = d->friendlyName; break;
	default: errno = ERROR_INVALID_DATA; return 0;
	}
	if (value[0] == '\0') {
		errno = ERROR_INVALID_DATA;
		return 0;
	}
	if (requiredSize)
		*requiredSize = (DWORD)strlen(value) + 1;
	if (!buffer || bufferSize < strlen(value) + 1) {
		errno = ERROR_INSUFFICIENT_BUFFER;
		return 0;
	}
	strcpy(buffer, value);
	return 1;
}

/* The DWORD properties, into a raw buffer. */
BOOL SetupDiGetDeviceRegistryProperty(void *set, SP_DEVINFO_DATA *data, int property,
                                      int *regDataType, void *buffer, int bufferSize, int *requiredSize)
{
	Device *d = DeviceOfData(set, data);
	DWORD value;
	if (!d)
		return 0;
	switch (property) {
	case SPDRP_CAPABILITIES: value = d->capabilities; break;
	case SPDRP_DEVTYPE: value = d->deviceType; break;
	default: errno = ERROR_INVALID_DATA; return 0;
	}
	*regDataType = REG_DWORD;
	*requiredSize = sizeof(DWORD);
	if (!buffer || bufferSize < (int)sizeof(DWORD)) {
		errno = ERROR_INSUFFICIENT_BUFFER;
		return 0;
	}
	memcpy(buffer, &value, sizeof value);
	return 1;
}

BOOL SetupDiGetDeviceInstanceId(void *set, SP_DEVINFO_DATA *data, char *buffer, int bufferSize, int *requiredSize)
{
	Device *d = DeviceOfData(set, data);
	if (!d)
		return 0;
	if (requiredSize)
		*requiredSize = (int)strlen(d->instanceId) + 1;
	if (!buffer || bufferSize < (int)strlen(d->instanceId) + 1) {
		errno = ERROR_INSUFFICIENT_BUFFER;
		return 0;
	}
	strcpy(buffer, d->instanceId);
	return 1;
}

int CM_Get_Parent(DWORD *parent, DWORD devInst, int flags)
{
	Device *d = DeviceOf(devInst);
	*parent = 0;
	if (!d)
		return CR_INVALID_DEVNODE;
	for (int i = 0; d->parentId[0] && i < deviceCount; i++) {
		if (strcasecmp(devices[i].instanceId, d->parentId) == 0) {
			*parent = (DWORD)(i + 1);
			return CR_SUCCESS;
		}
	}
	return CR_NO_SUCH_DEVNODE;
}

/* The length of the instance id, without its terminating null. */
int CM_Get_Device_ID_Size(int *length, DWORD devInst, int flags)
{
	Device *d = DeviceOf(devInst);
	*length = 0;
	if (!d)
		return CR_INVALID_DEVNODE;
	*length = (int)strlen(d->instanceId);
	return CR_SUCCESS;
}

int CM_Get_Device_ID(DWORD devInst, char *buffer, int bufferLength, int flags)
{
	Device *d = DeviceOf(devInst);
	if (!d)
		return CR_INVALID_DEVNODE;
	if (bufferLength < (int)strlen(d->instanceId) + 1)
		return CR_BUFFER_SMALL;
	strcpy(buffer, d->instanceId);
	return CR_SUCCESS;
}

int CM_Is_Dock_Station_Present(BOOL *present)
{
	LoadDevices();
	*present = dockPresent;
	return CR_SUCCESS;
}
