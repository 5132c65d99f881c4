/*
 * Stand-in for TSCLib.dll, the TSC label printer library (012 Printer.BaseTSCPrint DllImports).
 * Built as libTSCLib.so beside Printer.dll, where Mono finds it for "TSCLib.dll".
 * Instead of sending the TSPL commands to a printer, each job (openport .. closeport) is appended
 * to <dir>/<port>.prn, one command per line: dir is $TSCLIB_OUT, else Labels/ beside this library.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static char port_file[4096];
static char *buf;
static size_t len, cap;

static void add(const char *fmt, ...) __attribute__((format(printf, 1, 2)));
#include <stdarg.h>
static void add(const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    int n = vsnprintf(NULL, 0, fmt, ap);
    va_end(ap);
    if (len + n + 2 > cap) { cap = (len + n + 2) * 2; buf = realloc(buf, cap); }
    va_start(ap, fmt);
    vsnprintf(buf + len, n + 1, fmt, ap);
    va_end(ap);
    len += n;
    buf[len++] = '\n';
    buf[len] = 0;
}

#define S(x) ((x) ? (x) : "")

int openport(const char *port)
{
    char dir[4096];
    const char *out = getenv("TSCLIB_OUT");
    if (out && *out) snprintf(dir, sizeof dir, "%s", out);
    else {
        Dl_info info;
        dladdr((void *)openport, &info);
        snprintf(dir, sizeof dir, "%s", info.dli_fname);
        char *slash = strrchr(dir, '/');
        if (slash) strcpy(slash + 1, "Labels"); else strcpy(dir, "Labels");
    }
    mkdir(dir, 0777);
    char name[256];
    size_t i = 0;
    for (const char *p = S(port); *p && i < sizeof name - 1; p++)
        name[i++] = (*p == '/' || *p == '\\' || *p == ' ' || *p == ':') ? '_' : *p;
    name[i] = 0;
    snprintf(port_file, sizeof port_file, "%s/%s.prn", dir, i ? name : "TSC");
    len = 0;
    add("OPENPORT \"%s\"", S(port));
    return 1;
}

int closeport(void)
{
    if (!port_file[0]) return 0;
    add("CLOSEPORT");
    FILE *f = fopen(port_file, "a");
    if (!f) return 0;
    fwrite(buf, 1, len, f);
    fclose(f);
    len = 0;
    port_file[0] = 0;
    return 1;
}

int about(void) { return 1; }

int setup(const char *width, const char *height, const char *speed, const char *density, const char *sensor, const char *vertical, const char *offset)
{
    add("SIZE %s mm, %s mm", S(width), S(height));
    add("SPEED %s", S(speed));
    add("DENSITY %s", S(density));
    add("%s %s mm, %s mm", strcmp(S(sensor), "1") == 0 ? "BLINE" : "GAP", S(vertical), S(offset));
    return 1;
}

int clearbuffer(void) { add("CLS"); return 1; }

int barcode(const char *x, const char *y, const char *type, const char *height, const char *readable, const char *rotation, const char *narrow, const char *wide, const char *code)
{
    add("BARCODE %s,%s,\"%s\",%s,%s,%s,%s,%s,\"%s\"", S(x), S(y), S(type), S(height), S(readable), S(rotation), S(narrow), S(wide), S(code));
    return 1;
}

int printerfont(const char *x, const char *y, const char *font, const char *rotation, const char *xmul, const char *ymul, const char *content)
{
    add("TEXT %s,%s,\"%s\",%s,%s,%s,\"%s\"", S(x), S(y), S(font), S(rotation), S(xmul), S(ymul), S(content));
    return 1;
}

int windowsfont(int x, int y, int height, int rotation, int style, int underline, const char *face, const char *content)
{
    add("WINDOWSFONT %d,%d,%d,%d,%d,%d,\"%s\",\"%s\"", x, y, height, rotation, style, underline, S(face), S(content));
    return 1;
}

int sendcommand(const char *command) { add("%s", S(command)); return 1; }

int downloadpcx(const char *file, const char *name) { add("DOWNLOAD \"%s\",\"%s\"", S(file), S(name)); return 1; }

int printlabel(const char *sets, const char *copies) { add("PRINT %s,%s", S(sets), S(copies)); return 1; }

int formfeed(void) { add("FORMFEED"); return 1; }

int nobackfeed(void) { add("SET TEAR OFF"); return 1; }
