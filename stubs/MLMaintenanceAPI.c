/* Stand-in for the instrument maker's MLMaintenanceAPI.dll, built as libMLMaintenanceAPI.so for
   USBConnector and IPConnector under Mono. It holds the one simulated instrument (instrument.h).
   Its address, mask and gateway start from the environment variables INSTRUMENT_IP (default
   127.0.0.1), INSTRUMENT_MASK (default 255.0.0.0) and INSTRUMENT_GATEWAY (default 0.0.0.0). Its
   fixed values are read from INSTRUMENT_MAC (as 11-22-33-44-55-66), INSTRUMENT_BOARD_ID and
   INSTRUMENT_POLARISE_REV (default 0), and its USB device list from INSTRUMENT_USB_DEVICES,
   "position=DEVICES value" pairs split by commas, such as "3=6,5=1". */
#include <arpa/inet.h>
#include <stdbool.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include "instrument.h"

#define CONNECTORTYPE_USB 1
#define DEVICE_SLOTS 32
#define REGISTER_SLOTS 256

struct instanceparams
{
    int type;
    int pid_vid;
    int instance;
};

struct connector
{
    struct instanceparams param;
    bool connected;
};

static struct instrument device;
static bool loaded;
static struct { unsigned int index, reg; unsigned short value; } registers[REGISTER_SLOTS];
static int register_count;

int instrument_parse_ip(const char *text, unsigned int *ip)
{
    unsigned char octets[4];

    if (text == NULL || inet_pton(AF_INET, text, octets) != 1)
        return 0;
    *ip = octets[0] | octets[1] << 8 | octets[2] << 16 | (unsigned int)octets[3] << 24;
    return 1;
}

void instrument_format_ip(unsigned int ip, char *text)
{
    sprintf(text, "%u.%u.%u.%u", ip & 0xff, ip >> 8 & 0xff, ip >> 16 & 0xff, ip >> 24);
}

static unsigned int env_ip(const char *name, const char *fallback)
{
    unsigned int ip = 0;

    if (!instrument_parse_ip(getenv(name), &ip))
        instrument_parse_ip(fallback, &ip);
    return ip;
}

long instrument_setting(const char *name)
{
    const char *text = getenv(name);

    return text ? strtol(text, NULL, 0) : 0;
}

struct instrument *instrument_get(void)
{
    if (!loaded)
    {
        device.ip = env_ip("INSTRUMENT_IP", "127.0.0.1");
        device.mask = env_ip("INSTRUMENT_MASK", "255.0.0.0");
        device.gateway = env_ip("INSTRUMENT_GATEWAY", "0.0.0.0");
        loaded = true;
    }
    return &device;
}

/* write 1 stores data in the register, 0 reads the register into data. A register never written
   reads 0; fails once every slot is taken. */
int instrument_access_register(unsigned int index, unsigned int reg, int write, unsigned short *data)
{
    int i = 0;

    while (i < register_count && (registers[i].index != index || registers[i].reg != reg))
        i++;
    if (i == REGISTER_SLOTS)
        return 0;
    if (i == register_count)
    {
        registers[i].index = index;
        registers[i].reg = reg;
        register_count++;
    }
    if (write == 1)
        registers[i].value = *data;
    else
        *data = registers[i].value;
    return 1;
}

static bool connected(struct connector *conn)
{
    return conn != NULL && conn->connected;
}

void *mlconnector_createInstance(struct instanceparams param)
{
    struct connector *conn = calloc(1, sizeof *conn);

    if (conn)
        conn->param = param;
    return conn;
}

void mlconnector_destroyInstance(struct connector *conn)
{
    free(conn);
}

bool mlconnector_getMLDevices(int *devices)
{
    const char *list = getenv("INSTRUMENT_USB_DEVICES");
    int position, type, used;

    if (devices == NULL)
        return false;
    memset(devices, 0, DEVICE_SLOTS * sizeof *devices);
    while (list && sscanf(list, "%d=%d%n", &position, &type, &used) == 2)
    {
        if (position >= 0 && position < DEVICE_SLOTS)
            devices[position] = type;
        list = strchr(list + used, ',');
        if (list)
            list++;
    }
    return true;
}

/* USB opens at a listed position of the instance's device type; IP at the instrument's address. */
bool mlconnector_openConnection(struct connector *conn, const char *address)
{
    int devices[DEVICE_SLOTS];
    unsigned int ip;
    int position;

    if (conn == NULL)
        return false;
    if (conn->param.type == CONNECTORTYPE_USB)
    {
        position = conn->param.instance;
        conn->connected = mlconnector_getMLDevices(devices) && position >= 0 && position < DEVICE_SLOTS
            && devices[position] != 0 && devices[position] == conn->param.pid_vid;
    }
    else
        conn->connected = instrument_parse_ip(address, &ip) && ip == instrument_get()->ip;
    return conn->connected;
}

bool mlconnector_closeConnection(struct connector *conn)
{
    if (!connected(conn))
        return false;
    conn->connected = false;
    return true;
}

/* op is REGOP: 0 reads the register into data, 1 writes data into it. */
bool mlconnector_accessRegister(struct connector *conn, int op, unsigned char index, unsigned short reg, unsigned short *data)
{
    return connected(conn) && instrument_access_register(index, reg, op, data);
}

bool mlconnector_bootLoader(struct connector *conn, unsigned char read_write, unsigned char index, unsigned short reg, unsigned short *data)
{
    return mlconnector_accessRegister(conn, read_write, index, reg, data);
}

/* A read stores the instrument's value in the caller's; a write stores the caller's in the instrument. */
static bool store(struct connector *conn, unsigned int *target, unsigned int value)
{
    if (!connected(conn))
        return false;
    *target = value;
    return true;
}

bool mlconnector_ipReader(struct connector *conn, unsigned int *ip)
{
    return store(conn, ip, instrument_get()->ip);
}

bool mlconnector_maskReader(struct connector *conn, unsigned int *mask)
{
    return store(conn, mask, instrument_get()->mask);
}

bool mlconnector_gatewayReader(struct connector *conn, unsigned int *gateIp)
{
    return store(conn, gateIp, instrument_get()->gateway);
}

bool mlconnector_ipChanger(struct connector *conn, unsigned int ip)
{
    return store(conn, &instrument_get()->ip, ip);
}

bool mlconnector_maskChanger(struct connector *conn, unsigned int mask)
{
    return store(conn, &instrument_get()->mask, mask);
}

bool mlconnector_gatewayChanger(struct connector *conn, unsigned int gateIp)
{
    return store(conn, &instrument_get()->gateway, gateIp);
}

/* The compatible mode is the other way some instruments take their address: the same address. */
bool mlconnector_ipCompatibleModeReader(struct connector *conn, unsigned int *ip)
{
    return mlconnector_ipReader(conn, ip);
}

bool mlconnector_ipCompatibleModeChanger(struct connector *conn, unsigned int ip)
{
    return mlconnector_ipChanger(conn, ip);
}

bool mlconnector_boardIdReader(struct connector *conn, unsigned short *bid)
{
    if (!connected(conn))
        return false;
    *bid = (unsigned short)instrument_setting("INSTRUMENT_BOARD_ID");
    return true;
}

/* The first byte of the text goes to the low byte, which IPConfiguration shows first. */
bool mlconnector_MACAddrReader(struct connector *conn, unsigned long long *macAddr)
{
    const char *mac = getenv("INSTRUMENT_MAC");
    unsigned int bytes[6] = { 0 };

    if (!connected(conn))
        return false;
    if (mac)
        sscanf(mac, "%x-%x-%x-%x-%x-%x", &bytes[0], &bytes[1], &bytes[2], &bytes[3], &bytes[4], &bytes[5]);
    *macAddr = 0;
    for (int i = 5; i >= 0; i--)
        *macAddr = *macAddr << 8 | (bytes[i] & 0xff);
    return true;
}
