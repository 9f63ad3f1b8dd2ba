/* Stand-in for the two kernel32 calls the patcher imports, which Mono lacks (not Windows code).
 * Built by src/CumulativePatch.csproj as libkernel32.so beside CumulativePatch.exe; on Windows
 * the real kernel32 is used. Mono hands both functions UTF-8 char* strings. */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return s;
}

/* Copies src into the buffer, cut to fit with its terminating zero, and returns the count copied. */
static int copy_out(const char *src, char *out, int size)
{
    int n = (int)strlen(src);
    if (size <= 0)
        return 0;
    if (n > size - 1)
        n = size - 1;
    memcpy(out, src, n);
    out[n] = '\0';
    return n;
}

/* Reads key in section of the INI file, both matched without regard to case; def when absent. */
int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *out, int size, const char *fileName)
{
    char line[4096];
    int inSection = 0;
    FILE *f = fopen(fileName, "r");
    if (f != NULL)
    {
        while (fgets(line, sizeof line, f) != NULL)
        {
            char *s = trim(line), *eq;
            if (*s == '[')
            {
                char *close = strchr(s, ']');
                if (close != NULL)
                    *close = '\0';
                inSection = strcasecmp(trim(s + 1), section) == 0;
            }
            else if (inSection && *s != ';' && (eq = strchr(s, '=')) != NULL)
            {
                *eq = '\0';
                if (strcasecmp(trim(s), key) == 0)
                {
                    fclose(f);
                    return copy_out(trim(eq + 1), out, size);
                }
            }
        }
        fclose(f);
    }
    return copy_out(def != NULL ? def : "", out, size);
}

/* There are no 8.3 names here: an existing path is copied unchanged and its length returned; a
 * missing one gives 0, and a buffer too small the size it needs, both leaving the buffer empty. */
unsigned int GetShortPathName(const char *longPath, char *shortPath, unsigned int size)
{
    struct stat st;
    unsigned int n = (unsigned int)strlen(longPath);
    if (size > 0)
        shortPath[0] = '\0';
    if (stat(longPath, &st) != 0)
        return 0;
    if (n + 1 > size)
        return n + 1;
    return (unsigned int)copy_out(longPath, shortPath, (int)size);
}
