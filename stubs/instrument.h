/* Stand-in for the measurement instrument behind the maker's native libraries, which can't be had
   here: one simulated device, shared by the stand-ins libMLMaintenanceAPI.so (which holds it) and
   libSelriRa_API.so. Addresses are packed as the connectors pack them, first octet in the low byte. */
#ifndef INSTRUMENT_H
#define INSTRUMENT_H

struct instrument
{
    unsigned int ip;
    unsigned int mask;
    unsigned int gateway;
};

struct instrument *instrument_get(void);
long instrument_setting(const char *name);
int instrument_parse_ip(const char *text, unsigned int *ip);
void instrument_format_ip(unsigned int ip, char *text);
int instrument_access_register(unsigned int index, unsigned int reg, int write, unsigned short *data);

#endif
