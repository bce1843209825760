/* Stand-in for the controller platform library CE7_PlatFormBase_arm.dll: only
 * model name, slot count, slot selection, the high-resolution counter and the
 * bits of a float.
 * Built with gcc into an ELF shared object named "CE7_PlatFormBase_arm.dll",
 * which Mono loads from the folder of the calling assembly.
 *
 * The simulated controller is described by the data file whose path is in the
 * environment variable DCON_SIM_DATA (read again at each call), see
 * stubs/devices.txt:
 *   pac name=WP9000-CE7 slots=8
 *   module port=0 slot=1 id=8041 code=8041
 *
 * Build: gcc -shared -fPIC -O2 -o CE7_PlatFormBase_arm.dll platform.c
 */
#define _GNU_SOURCE
#include <time.h>
#include "datafile.h"

/* Reads the "pac" line: model name and slot count (defaults "" and 0). */
static void read_pac(char *name, size_t namesz, int *slots)
{
    char line[1024], val[256];
    name[0] = 0;
    *slots = 0;
    FILE *f = open_data();
    if (!f)
        return;
    while (next_line(f, line, sizeof line)) {
        if (!is_kind(line, "pac"))
            continue;
        get_value(line, "name", name, namesz);
        if (get_value(line, "slots", val, sizeof val))
            *slots = atoi(val);
        break;
    }
    fclose(f);
}

/* C# side: static extern bool GetMCUModelName(ref string name). Mono frees the
 * returned string with free(). */
int GetMCUModelName(char **name)
{
    char model[256];
    int slots;
    if (!name)
        return 0;
    read_pac(model, sizeof model, &slots);
    *name = strdup(model);
    return 1;
}

int GetMCUSlotCount(void)
{
    char model[256];
    int slots;
    read_pac(model, sizeof model, &slots);
    return slots;
}

/* Selects a backplane slot: writes its number to ./COM0.slot (read by the
 * device stand-in) and returns the module code of that slot: code=NNNN for a
 * parallel-bus module, 0 for a module without code (serial module answering on
 * COM0), -1 for an empty slot. */
short ChangeSlot(unsigned char slot)
{
    FILE *out = fopen("COM0.slot", "w");
    if (out) {
        fprintf(out, "%u\n", (unsigned)slot);
        fclose(out);
    }

    char line[1024], val[64];
    if (!find_slot(slot, line, sizeof line))
        return -1;
    return get_value(line, "code", val, sizeof val) ? (short)strtol(val, NULL, 10) : 0;
}

/* High-resolution counter: nanoseconds of a monotonic clock. */
int QueryCounter(long long *count)
{
    struct timespec ts;
    if (!count)
        return 0;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    *count = (long long)ts.tv_sec * 1000000000LL + ts.tv_nsec;
    return 1;
}

int QueryFrequency(long long *freq)
{
    if (!freq)
        return 0;
    *freq = 1000000000LL;
    return 1;
}

/* The IEEE 754 bits of a float. */
unsigned int FloatToHex(float value)
{
    unsigned int bits;
    memcpy(&bits, &value, sizeof bits);
    return bits;
}
