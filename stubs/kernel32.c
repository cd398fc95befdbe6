/*
 * Stand-in for the kernel32 functions that Raylib.IO calls on Windows (IniFile, Files), for Mono
 * on Linux. Built by the tests' and the example's build into libkernel32.so beside the assemblies,
 * where Mono finds it for DllImport("kernel32").
 *
 * GetPrivateProfileString / WritePrivateProfileString follow the Win32 ini rules: [Section]
 * headers, Key=Value lines, names compared without case and trimmed; the default comes back only
 * when the section or key is absent; a value longer than the buffer is cut; writing a null key
 * removes the section, a null value removes the key; writing creates the file, section and key
 * as needed and keeps the other lines.
 * GetDiskFreeSpaceEx answers from statvfs of the given path.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/statvfs.h>

#define MAX_LINES 4096
#define LINE_LEN 4096

static char *trim(char *s)
{
    char *e;
    while (isspace((unsigned char)*s)) s++;
    e = s + strlen(s);
    while (e > s && isspace((unsigned char)e[-1])) *--e = '\0';
    return s;
}

/* Section name of a "[name]" line in out, or 0 when the line is no header. */
static int section_of(const char *line, char *out)
{
    char buf[LINE_LEN], *s, *end;
    strncpy(buf, line, LINE_LEN - 1);
    buf[LINE_LEN - 1] = '\0';
    s = trim(buf);
    if (*s != '[' || (end = strchr(s, ']')) == NULL) return 0;
    *end = '\0';
    strcpy(out, trim(s + 1));
    return 1;
}

/* Key of a "key=value" line in key and a pointer to its value, or 0 when the line has no '='. */
static int key_of(const char *line, char *key, const char **value)
{
    char buf[LINE_LEN];
    const char *eq = strchr(line, '=');
    size_t n;
    if (eq == NULL) return 0;
    n = (size_t)(eq - line) < LINE_LEN - 1 ? (size_t)(eq - line) : LINE_LEN - 1;
    memcpy(buf, line, n);
    buf[n] = '\0';
    strcpy(key, trim(buf));
    *value = eq + 1;
    return 1;
}

static int read_lines(const char *file, char **lines)
{
    char buf[LINE_LEN];
    int n = 0;
    FILE *f = fopen(file, "r");
    if (f == NULL) return 0;
    while (n < MAX_LINES && fgets(buf, sizeof buf, f) != NULL) {
        buf[strcspn(buf, "\r\n")] = '\0';
        lines[n++] = strdup(buf);
    }
    fclose(f);
    return n;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *file)
{
    static char *lines[MAX_LINES];
    char name[LINE_LEN], value[LINE_LEN];
    const char *v, *found = NULL;
    int i, n = read_lines(file, lines), inside = 0;
    size_t len;

    for (i = 0; i < n; i++) {
        if (section_of(lines[i], name))
            inside = strcasecmp(name, section) == 0;
        else if (inside && found == NULL && key_of(lines[i], name, &v) && strcasecmp(name, key) == 0) {
            strncpy(value, v, LINE_LEN - 1);
            value[LINE_LEN - 1] = '\0';
            found = trim(value);
        }
    }
    if (found == NULL) found = def ? def : "";
    if (size <= 0) len = 0;
    else {
        len = strlen(found);
        if (len > (size_t)size - 1) len = (size_t)size - 1;
        memcpy(ret, found, len);
        ret[len] = '\0';
    }
    for (i = 0; i < n; i++) free(lines[i]);
    return (int)len;
}

long WritePrivateProfileString(const char *section, const char *key, const char *value,
                               const char *file)
{
    static char *lines[MAX_LINES];
    char name[LINE_LEN], line[LINE_LEN];
    const char *v;
    int i, n = read_lines(file, lines), start = -1, end = n, keyline = -1;
    FILE *f;

    if (section == NULL) return 0;
    for (i = 0; i < n; i++) {
        if (section_of(lines[i], name)) {
            if (start >= 0) { end = i; break; }
            if (strcasecmp(name, section) == 0) start = i;
        } else if (start >= 0 && key != NULL && keyline < 0 && key_of(lines[i], name, &v)
                   && strcasecmp(name, key) == 0)
            keyline = i;
    }
    /* The section's own lines end after its last non-blank line. */
    while (start >= 0 && end > start + 1 && trim(strcpy(line, lines[end - 1]))[0] == '\0') end--;

    if ((f = fopen(file, "w")) == NULL) return 0;
    for (i = 0; i < n; i++) {
        if (start >= 0 && key == NULL && i >= start && i < end) continue;
        if (i == keyline) {
            if (value != NULL) fprintf(f, "%s=%s\n", key, value);
            continue;
        }
        fprintf(f, "%s\n", lines[i]);
        if (i == end - 1 && start >= 0 && keyline < 0 && key != NULL && value != NULL)
            fprintf(f, "%s=%s\n", key, value);
    }
    if (start < 0 && key != NULL && value != NULL)
        fprintf(f, "[%s]\n%s=%s\n", section, key, value);
    fclose(f);
    for (i = 0; i < n; i++) free(lines[i]);
    return 1;
}

int GetDiskFreeSpaceEx(const char *path, long long *freeToCaller, long long *total,
                       long long *totalFree)
{
    struct statvfs st;
    if (path == NULL || statvfs(path, &st) != 0) return 0;
    if (freeToCaller) *freeToCaller = (long long)st.f_bavail * st.f_frsize;
    if (total) *total = (long long)st.f_blocks * st.f_frsize;
    if (totalFree) *totalFree = (long long)st.f_bfree * st.f_frsize;
    return 1;
}
