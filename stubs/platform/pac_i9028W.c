/* Stand-in for pac_i9028W.dll, the driver of the I-9028W analog output card in
 * a backplane slot (the card is a device), with the calls the card's screen
 * makes. Built with gcc into an ELF shared object named "pac_i9028W.dll" next
 * to LANNOTRA.dll, whose pac9028WNet.pac9028W calls it.
 *
 * Init finds the card in the data file named by DCON_SIM_DATA (a line
 * "module port=0 slot=7 code=9028"). The card has 8 channels; it keeps each
 * channel's output, power-on and safe value with their gain (range code 0..5,
 * as the screen lists them) as written, the power-on type and the module
 * watchdog. The watchdog, when enabled, times out when it is not refreshed (or
 * set again) within its timeout in milliseconds: the timeout status then stays
 * until the next refresh, and with ifWDT_Overwrite set the outputs take their
 * safe values. Results:
 * 0 OK, -1 no card in the slot, -2 bad channel, -3 bad gain (our own codes).
 * Everything is kept while the program runs.
 *
 * Build: gcc -shared -fPIC -O2 -o pac_i9028W.dll pac_i9028W.c
 */
#include <time.h>
#include "datafile.h"

enum { NO_ERROR = 0, ID_ERROR = -1, CHANNEL_ERROR = -2, GAIN_ERROR = -3 };
enum { SLOTS = 16, CHANNELS = 8, GAINS = 6 };
enum { OUTPUT, POWER_ON, SAFE };

struct value { short gain, hex; };

static struct card {
    int present;
    struct value values[3][CHANNELS];   /* OUTPUT, POWER_ON, SAFE */
    short power_on_type, wdt_enabled, wdt_overwrite, timed_out;
    unsigned int wdt_timeout;
    long long refreshed;
} cards[SLOTS];

static long long now_ms(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    return (long long)ts.tv_sec * 1000 + ts.tv_nsec / 1000000;
}

/* The card in slot, after its watchdog has been checked; NULL if none. */
static struct card *card_at(int slot)
{
    if (slot < 0 || slot >= SLOTS || !cards[slot].present)
        return NULL;
    struct card *c = &cards[slot];
    if (c->wdt_enabled && !c->timed_out && now_ms() - c->refreshed > c->wdt_timeout) {
        c->timed_out = 1;
        if (c->wdt_overwrite)
            memcpy(c->values[OUTPUT], c->values[SAFE], sizeof c->values[OUTPUT]);
    }
    return c;
}

/* Checks the card, channel and gain of a call; 0 when all are valid. */
static short check(int slot, int ch, int gain)
{
    if (!card_at(slot))
        return ID_ERROR;
    if (ch < 0 || ch >= CHANNELS)
        return CHANNEL_ERROR;
    return gain < 0 || gain >= GAINS ? GAIN_ERROR : NO_ERROR;
}

short pac_i9028W_Init(int slot)
{
    char line[1024], val[64];
    if (slot < 0 || slot >= SLOTS || !find_slot(slot, line, sizeof line)
        || !get_value(line, "code", val, sizeof val) || atoi(val) != 9028)
        return ID_ERROR;
    cards[slot].present = 1;
    return NO_ERROR;
}

short pac_i9028W_GetLibVersion(void)
{
    return 0x0100;
}

short pac_i9028W_GetFirmwareVersion(int slot, short *firmware)
{
    if (!card_at(slot))
        return ID_ERROR;
    *firmware = 0x0105;
    return NO_ERROR;
}

short pac_i9028W_GetPowerONType(int slot)
{
    struct card *c = card_at(slot);
    return c ? c->power_on_type : ID_ERROR;
}

short pac_i9028W_SetPowerONType(int slot, short powerType)
{
    struct card *c = card_at(slot);
    if (!c)
        return ID_ERROR;
    c->power_on_type = powerType;
    return NO_ERROR;
}

static short write_value(int kind, int slot, int ch, int gain, short hVal)
{
    short ret = check(slot, ch, gain);
    if (ret == NO_ERROR)
        cards[slot].values[kind][ch] = (struct value){ (short)gain, hVal };
    return ret;
}

static short read_value(int kind, int slot, int ch, short *gain, short *hVal)
{
    short ret = check(slot, ch, 0);
    if (ret == NO_ERROR) {
        *gain = cards[slot].values[kind][ch].gain;
        *hVal = cards[slot].values[kind][ch].hex;
    }
    return ret;
}

short pac_i9028W_WriteAOHex(int slot, int ch, int gain, short aoHex)
{
    return write_value(OUTPUT, slot, ch, gain, aoHex);
}

void pac_i9028W_ReadAOHex(int slot, int ch, short *gain, short *aoHex)
{
    read_value(OUTPUT, slot, ch, gain, aoHex);
}

short pac_i9028W_WritePowerOnHex(int slot, int ch, short gain, short hVal)
{
    return write_value(POWER_ON, slot, ch, gain, hVal);
}

short pac_i9028W_ReadPowerOnHex(int slot, int ch, short *gain, short *hVal)
{
    return read_value(POWER_ON, slot, ch, gain, hVal);
}

short pac_i9028W_WriteSafeHex(int slot, int ch, short gain, short hVal)
{
    return write_value(SAFE, slot, ch, gain, hVal);
}

short pac_i9028W_ReadSafeHex(int slot, int ch, short *gain, short *hVal)
{
    return read_value(SAFE, slot, ch, gain, hVal);
}

/* Setting the watchdog starts its time again and clears a timeout. */
short pac_i9028W_SetModuleWDTConfig(int slot, short enStatus, unsigned int wdtTimeout, short ifWDT_Overwrite)
{
    struct card *c = card_at(slot);
    if (!c)
        return ID_ERROR;
    c->wdt_enabled = enStatus;
    c->wdt_timeout = wdtTimeout;
    c->wdt_overwrite = ifWDT_Overwrite;
    c->timed_out = 0;
    c->refreshed = now_ms();
    return NO_ERROR;
}

short pac_i9028W_GetModuleWDTConfig(int slot, short *enStatus, unsigned int *wdtTimeout, short *ifWDT_Overwrite)
{
    struct card *c = card_at(slot);
    if (!c)
        return ID_ERROR;
    *enStatus = c->wdt_enabled;
    *wdtTimeout = c->wdt_timeout;
    *ifWDT_Overwrite = c->wdt_overwrite;
    return NO_ERROR;
}

/* 1 after the watchdog has timed out, 0 otherwise. */
short pac_i9028W_IsWDTTimeout(int slot)
{
    struct card *c = card_at(slot);
    return c ? c->timed_out : ID_ERROR;
}

void pac_i9028W_RefreshWDT(int slot)
{
    struct card *c = card_at(slot);
    if (c) {
        c->timed_out = 0;
        c->refreshed = now_ms();
    }
}
