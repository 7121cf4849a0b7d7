/* Stand-in for kernel32's SetLocalTime, which Mono lacks. It reports the time it was asked
   to set (on standard error, and appended to the file that SETLOCALTIME_LOG names) and leaves
   the machine's clock alone. */
#include <stdio.h>
#include <stdlib.h>

typedef struct {
    short year, month, dayOfWeek, day, hour, minute, second, milliseconds;
} SYSTEMTIME;

int SetLocalTime(const SYSTEMTIME *st)
{
    const char *path = getenv("SETLOCALTIME_LOG");
    FILE *out = path ? fopen(path, "a") : stderr;
    if (!out) return 0;
    fprintf(out, "SetLocalTime %04d-%02d-%02d %02d:%02d:%02d.%03d\n", st->year, st->month, st->day,
            st->hour, st->minute, st->second, st->milliseconds);
    if (out != stderr) fclose(out);
    return 1;
}
