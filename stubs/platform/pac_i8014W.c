/* Stand-in for pac_i8014W.dll, the driver of the I-8014W analog input card in a
 * backplane slot (the card is a device), with the calls the card's screen makes.
 * Built with gcc into an ELF shared object named "pac_i8014W.dll" next to the
 * plug-in that calls it.
 *
 * Init finds the card in the data file named by DCON_SIM_DATA, a line
 *   module port=0 slot=6 code=8014 se=1 ai0=2.5 ai1=-7.25
 * se=1 is the single-ended jumper (16 channels, else 8 differential ones) and
 * aiN gives channel N's input in volts (default 0). Gain codes 0..3 are the
 * ranges +/-10, 5, 2.5 and 1.25 V. A reading is the input as a 16-bit code of
 * the range, corrected by that gain's calibration values (our own formula):
 *   hex = code * gainValue / 32768 + offsetValue,  volts = hex * range / 32768
 * Each gain has the calibration values in use, a user set (register type 1),
 * which Init puts in use, and the factory set (type 0: 32768, 0).
 * RecoverDefaultSetting puts a set in use and in the user set. Everything is
 * kept while the program runs.
 *
 * Build: gcc -shared -fPIC -O2 -o pac_i8014W.dll pac_i8014W.c
 */
#include <math.h>
#include "datafile.h"

enum { NO_ERROR = 0, ID_ERROR = -1, CHANNEL_ERROR = -3, GAIN_ERROR = -4 };
enum { SLOTS = 16, CHANNELS = 16, GAINS = 4, FACTORY = 0, USER = 1 };

struct cal { unsigned short gain; short offset; };

static struct card {
    int present, single_ended;
    float input[CHANNELS];
    struct cal in_use[GAINS], set[2][GAINS];
} cards[SLOTS];

static const float ranges[GAINS] = { 10.0f, 5.0f, 2.5f, 1.25f };

static struct card *card_at(short slot)
{
    return slot >= 0 && slot < SLOTS && cards[slot].present ? &cards[slot] : NULL;
}

short pac_i8014W_Init(short slot)
{
    char line[1024], key[16], val[64];
    if (slot < 0 || slot >= SLOTS || !find_slot(slot, line, sizeof line)
        || !get_value(line, "code", val, sizeof val) || atoi(val) != 8014)
        return ID_ERROR;
    struct card *c = &cards[slot];
    if (!c->present) {
        for (int g = 0; g < GAINS; g++)
            c->set[FACTORY][g] = c->set[USER][g] = (struct cal){ 32768, 0 };
        c->present = 1;
    }
    c->single_ended = get_value(line, "se", val, sizeof val) && atoi(val) == 1;
    for (int ch = 0; ch < CHANNELS; ch++) {
        snprintf(key, sizeof key, "ai%d", ch);
        c->input[ch] = get_value(line, key, val, sizeof val) ? (float)atof(val) : 0.0f;
    }
    memcpy(c->in_use, c->set[USER], sizeof c->in_use);
    return NO_ERROR;
}

short pac_i8014W_GetLibVersion(void)
{
    return 0x0100;
}

short pac_i8014W_GetFirmwareVer_L1(short slot)
{
    return card_at(slot) ? 0x0103 : 0;
}

short pac_i8014W_GetFirmwareVer_L2(short slot)
{
    return card_at(slot) ? 0x0201 : 0;
}

/* 1 when the jumper is set to single-ended inputs. */
short pac_i8014W_GetSingleEndJumper(short slot)
{
    struct card *c = card_at(slot);
    return c ? (short)c->single_ended : 0;
}

static long clamp16(double v)
{
    return v > 32767 ? 32767 : v < -32768 ? -32768 : lround(v);
}

short pac_i8014W_ReadAIHex(short slot, short ch, short gain, short *hVal)
{
    struct card *c = card_at(slot);
    if (!c)
        return ID_ERROR;
    if (ch < 0 || ch >= (c->single_ended ? 16 : 8))
        return CHANNEL_ERROR;
    if (gain < 0 || gain >= GAINS)
        return GAIN_ERROR;
    long code = clamp16(c->input[ch] / ranges[gain] * 32768.0);
    *hVal = (short)clamp16((double)code * c->in_use[gain].gain / 32768.0 + c->in_use[gain].offset);
    return NO_ERROR;
}

short pac_i8014W_ReadAI(short slot, short ch, short gain, float *fVal)
{
    short hex = 0;
    short ret = pac_i8014W_ReadAIHex(slot, ch, gain, &hex);
    if (ret == NO_ERROR)
        *fVal = hex * ranges[gain] / 32768.0f;
    return ret;
}

short pac_i8014W_ReadGainOffset_Info(short slot, short gain, unsigned short *gainValue, short *offsetValue)
{
    struct card *c = card_at(slot);
    if (!c)
        return ID_ERROR;
    if (gain < 0 || gain >= GAINS)
        return GAIN_ERROR;
    *gainValue = c->in_use[gain].gain;
    *offsetValue = c->in_use[gain].offset;
    return NO_ERROR;
}

short pac_i8014W_SetGainOffset_Info(short slot, short gain, unsigned short gainValue, short offsetValue)
{
    struct card *c = card_at(slot);
    if (!c)
        return ID_ERROR;
    if (gain < 0 || gain >= GAINS)
        return GAIN_ERROR;
    c->in_use[gain] = (struct cal){ gainValue, offsetValue };
    return NO_ERROR;
}

/* Register type 0 writes the factory set, any other the user set. */
short pac_i8014W_SaveDefaultSetting(short slot, short gain, unsigned short gainValue, short offsetValue, short type)
{
    struct card *c = card_at(slot);
    if (!c)
        return ID_ERROR;
    if (gain < 0 || gain >= GAINS)
        return GAIN_ERROR;
    c->set[type ? USER : FACTORY][gain] = (struct cal){ gainValue, offsetValue };
    return NO_ERROR;
}

short pac_i8014W_RecoverDefaultSetting(short slot, short type)
{
    struct card *c = card_at(slot);
    if (!c)
        return ID_ERROR;
    memmove(c->set[USER], c->set[type ? USER : FACTORY], sizeof c->set[USER]);
    memcpy(c->in_use, c->set[USER], sizeof c->in_use);
    return NO_ERROR;
}
