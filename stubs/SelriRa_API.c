/* Stand-in for the instrument maker's SelriRa_API.dll, built as libSelriRa_API.so for BERT under
   Mono. It works on the same simulated instrument as libMLMaintenanceAPI.so (instrument.h), which
   it links to, and takes and gives its address, mask and gateway as text. Bools are four bytes here,
   as BERT's DllImports marshal them. */
#include <stdbool.h>
#include <stdlib.h>
#include <string.h>
#include "instrument.h"

static bool connected[256];

int APIConnect(unsigned char instance, const char *ip)
{
    unsigned int address;

    connected[instance] = instrument_parse_ip(ip, &address) && address == instrument_get()->ip;
    return connected[instance];
}

int APIDisconnect(unsigned char instance)
{
    bool was = connected[instance];

    connected[instance] = false;
    return was;
}

/* Read_Write 1 writes Data into the register, 0 reads the register into Data. */
int APIAccessBoardRegister(unsigned char instance, unsigned char Read_Write, unsigned short Index, unsigned short Reg, unsigned short *Data)
{
    return connected[instance] && instrument_access_register(Index, Reg, Read_Write, Data);
}

static int change_text(unsigned char instance, const char *text, unsigned int *target)
{
    return connected[instance] && instrument_parse_ip(text, target);
}

static int read_text(unsigned char instance, char *text, unsigned int value)
{
    if (!connected[instance])
        return false;
    instrument_format_ip(value, text);
    return true;
}

int APIChangeIPConfiguration(unsigned char instance, const char *IP)
{
    return change_text(instance, IP, &instrument_get()->ip);
}

int APISetEthIPMask(unsigned char instance, const char *ipMask)
{
    return change_text(instance, ipMask, &instrument_get()->mask);
}

int APISetEthIPGateway(unsigned char instance, const char *ipGateway)
{
    return change_text(instance, ipGateway, &instrument_get()->gateway);
}

/* The returned copy is freed by the runtime, so it comes from malloc; NULL when not connected. */
char *APIreadIPConfiguration(unsigned char instance, char *myString)
{
    return read_text(instance, myString, instrument_get()->ip) ? strdup(myString) : NULL;
}

int APIreadIPMask(unsigned char instance, char *IPMask)
{
    return read_text(instance, IPMask, instrument_get()->mask);
}

int APIreadGateway(unsigned char instance, char *IPGateway)
{
    return read_text(instance, IPGateway, instrument_get()->gateway);
}

/* -1 when not connected. */
int APIReadBoardID(unsigned char instance)
{
    return connected[instance] ? instrument_setting("INSTRUMENT_BOARD_ID") : -1;
}

/* 1 with the revision in PolariseRevision, 0 when not connected. */
int APICheck4039PolariseRev(unsigned char instance, int *PolariseRevision)
{
    if (!connected[instance])
        return 0;
    *PolariseRevision = instrument_setting("INSTRUMENT_POLARISE_REV");
    return 1;
}
