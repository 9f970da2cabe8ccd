/*
 * Stand-in for Windows' setupapi.dll, for CeScannerAPI under Mono on Linux.
 * It holds only the six functions DeviceEnumerator calls, over Linux's USB devices in sysfs:
 * the folder named by the environment variable SETUPAPI_USB_ROOT, else /sys/bus/usb/devices.
 * The USB-device interface GUID lists the device entries (idVendor, idProduct; instance id
 * USB\VID_xxxx&PID_yyyy\<name>); the USB-printer and still-image GUIDs list the interface
 * entries ("1-1:1.0") of class 07 and 06 (instance id USB\VID_xxxx&PID_yyyy&MI_nn\<name>,
 * whose parent is the device entry). Strings are written as Mono marshals CharSet.Auto
 * here (UTF-8). A DevInst is an index into the table of instance ids met so far.
 */
#include <ctype.h>
#include <dirent.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct { uint32_t data1; uint16_t data2, data3; uint8_t data4[8]; } Guid;

static const Guid usb_device = { 0xA5DCBF10, 0x6530, 0x11D2, { 0x90, 0x1F, 0x00, 0xC0, 0x4F, 0xB9, 0x51, 0xED } };
static const Guid usb_printer = { 0x28D78FAD, 0x5A12, 0x11D1, { 0xAE, 0x5B, 0x00, 0x00, 0xF8, 0x03, 0xA8, 0xC2 } };
static const Guid still_image = { 0x6BDD1FC6, 0x810F, 0x11D0, { 0xBE, 0xC7, 0x08, 0x00, 0x2B, 0xE2, 0x09, 0x2F } };

typedef struct { uint32_t size; Guid class_guid; uint32_t dev_inst; uintptr_t reserved; } DevInfoData;
typedef struct { uint32_t size; Guid interface_guid; uint32_t flags; uintptr_t reserved; } DeviceInterfaceData;
typedef struct { uint32_t size; char device_path[256]; } DeviceInterfaceDetailData;

#define ID_LENGTH 200
#define CR_SUCCESS 0x00
#define CR_NO_SUCH_DEVNODE 0x0D
#define CR_BUFFER_SMALL 0x1A

/* every instance id met, with its parent's DevInst (0: none) */
typedef struct { char id[ID_LENGTH]; uint32_t parent; } Node;
static Node *nodes;
static uint32_t node_count;

typedef struct { Guid guid; uint32_t count; uint32_t dev_inst[256]; char path[256][256]; } DeviceSet;

static uint32_t add_node(const char *id, uint32_t parent)
{
    for (uint32_t i = 0; i < node_count; i++)
        if (strcmp(nodes[i].id, id) == 0)
            return i + 1;
    nodes = realloc(nodes, (node_count + 1) * sizeof(Node));
    snprintf(nodes[node_count].id, ID_LENGTH, "%s", id);
    nodes[node_count].parent = parent;
    return ++node_count;
}

/* first line of root/entry/file, upper case; 0 when missing */
static int read_attribute(const char *root, const char *entry, const char *file, char *value, size_t size)
{
    char path[4096];
    FILE *f;
    snprintf(path, sizeof path, "%s/%s/%s", root, entry, file);
    if (!(f = fopen(path, "r")))
        return 0;
    if (!fgets(value, (int)size, f))
        value[0] = 0;
    fclose(f);
    value[strcspn(value, "\r\n")] = 0;
    for (char *c = value; *c; c++)
        *c = (char)toupper((unsigned char)*c);
    return 1;
}

static int device_ids(const char *root, const char *device, char *vid, char *pid)
{
    return read_attribute(root, device, "idVendor", vid, 16) && read_attribute(root, device, "idProduct", pid, 16);
}

void *SetupDiGetClassDevs(const Guid *guid, void *enumerator, void *parent_window, uint32_t flags)
{
    const char *root = getenv("SETUPAPI_USB_ROOT");
    const char *wanted_class = !memcmp(guid, &usb_printer, sizeof(Guid)) ? "07"
        : !memcmp(guid, &still_image, sizeof(Guid)) ? "06" : NULL;
    DeviceSet *set = calloc(1, sizeof(DeviceSet));
    struct dirent *entry;
    DIR *dir;

    set->guid = *guid;
    if (!root || !*root)
        root = "/sys/bus/usb/devices";
    if (!(dir = opendir(root)))
        return set;
    while ((entry = readdir(dir)) && set->count < 256) {
        char vid[16], pid[16], id[ID_LENGTH], value[16], device[256];
        const char *name = entry->d_name, *colon = strchr(name, ':');
        uint32_t parent = 0;

        if (name[0] == '.')
            continue;
        if (!memcmp(guid, &usb_device, sizeof(Guid)) && !colon && device_ids(root, name, vid, pid)) {
            snprintf(id, sizeof id, "USB\\VID_%s&PID_%s\\%s", vid, pid, name);
        } else if (wanted_class && colon && read_attribute(root, name, "bInterfaceClass", value, sizeof value)
                   && strcmp(value, wanted_class) == 0) {
            snprintf(device, sizeof device, "%.*s", (int)(colon - name), name);
            if (!device_ids(root, device, vid, pid) || !read_attribute(root, name, "bInterfaceNumber", value, sizeof value))
                continue;
            snprintf(id, sizeof id, "USB\\VID_%s&PID_%s\\%s", vid, pid, device);
            parent = add_node(id, 0);
            snprintf(id, sizeof id, "USB\\VID_%s&PID_%s&MI_%s\\%s", vid, pid, value, name);
        } else {
            continue;
        }
        set->dev_inst[set->count] = add_node(id, parent);
        snprintf(set->path[set->count], 256, "\\\\?\\usb#vid_%s&pid_%s#%s", vid, pid, name);
        set->count++;
    }
    closedir(dir);
    return set;
}

int SetupDiEnumDeviceInterfaces(DeviceSet *set, DevInfoData *info, const Guid *guid, uint32_t index, DeviceInterfaceData *data)
{
    if (!set || index >= set->count)
        return 0;
    data->interface_guid = set->guid;
    data->flags = 1;
    data->reserved = index;
    return 1;
}

int SetupDiGetDeviceInterfaceDetail(DeviceSet *set, DeviceInterfaceData *data, DeviceInterfaceDetailData *detail,
                                    uint32_t detail_size, uint32_t *required, DevInfoData *info)
{
    uintptr_t index = data->reserved;
    if (!set || index >= set->count)
        return 0;
    if (required)
        *required = (uint32_t)(sizeof(uint32_t) + strlen(set->path[index]) + 1);
    if (detail)
        snprintf(detail->device_path, sizeof detail->device_path, "%s", set->path[index]);
    if (info) {
        info->class_guid = set->guid;
        info->dev_inst = set->dev_inst[index];
    }
    return 1;
}

int SetupDiDestroyDeviceInfoList(DeviceSet *set)
{
    free(set);
    return 1;
}

int CM_Get_Device_ID(uint32_t dev_inst, char *buffer, int length, int flags)
{
    if (dev_inst == 0 || dev_inst > node_count)
        return CR_NO_SUCH_DEVNODE;
    if ((int)strlen(nodes[dev_inst - 1].id) >= length)
        return CR_BUFFER_SMALL;
    strcpy(buffer, nodes[dev_inst - 1].id);
    return CR_SUCCESS;
}

int CM_Get_Parent(uint32_t *parent, uint32_t dev_inst, int flags)
{
    if (dev_inst == 0 || dev_inst > node_count || nodes[dev_inst - 1].parent == 0)
        return CR_NO_SUCH_DEVNODE;
    *parent = nodes[dev_inst - 1].parent;
    return CR_SUCCESS;
}
