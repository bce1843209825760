/* Reading the data file of the stand-ins (path in the environment variable
 * DCON_SIM_DATA, see stubs/devices.txt), shared by the native stand-ins. */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

/* Looks up the value of "key=" among the whitespace separated tokens of line
 * (the first token is the item kind). Copies it into out; returns 1 if found. */
static int get_value(const char *line, const char *key, char *out, size_t outsz)
{
    size_t klen = strlen(key);
    const char *p = line;
    while (*p) {
        while (*p == ' ' || *p == '\t')
            p++;
        const char *tok = p;
        while (*p && *p != ' ' && *p != '\t')
            p++;
        if ((size_t)(p - tok) > klen && strncmp(tok, key, klen) == 0 && tok[klen] == '=') {
            size_t vlen = (size_t)(p - tok) - klen - 1;
            if (vlen >= outsz)
                vlen = outsz - 1;
            memcpy(out, tok + klen + 1, vlen);
            out[vlen] = 0;
            return 1;
        }
    }
    return 0;
}

/* Reads the next item line of the data file into buf: comments (#...) and the
 * line end are cut off, tabs kept. Returns 0 at end of file. */
static int next_line(FILE *f, char *buf, size_t size)
{
    if (!fgets(buf, (int)size, f))
        return 0;
    buf[strcspn(buf, "#\r\n")] = 0;
    return 1;
}

/* Returns 1 when the line's first token equals kind. */
static int is_kind(const char *line, const char *kind)
{
    while (*line == ' ' || *line == '\t')
        line++;
    size_t n = strlen(kind);
    return strncmp(line, kind, n) == 0 && (line[n] == ' ' || line[n] == '\t' || line[n] == 0);
}

static FILE *open_data(void)
{
    const char *path = getenv("DCON_SIM_DATA");
    if (!path || !*path)
        return NULL;
    return fopen(path, "r");
}

/* Finds the line of the module in backplane slot (port=0 slot=N) and copies it
 * into line. Returns 1 if found. */
static int find_slot(int slot, char *line, size_t size)
{
    char val[64];
    int found = 0;
    FILE *f = open_data();
    if (!f)
        return 0;
    while (!found && next_line(f, line, size))
        found = is_kind(line, "module")
            && get_value(line, "port", val, sizeof val) && atoi(val) == 0
            && get_value(line, "slot", val, sizeof val) && atoi(val) == slot;
    fclose(f);
    return found;
}
