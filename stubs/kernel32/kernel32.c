/*
 * Stand-in for the Windows kernel32 calls that GartaNo P/Invokes (NMIniFile, NMSecurity), so that
 * they run under Mono on Linux: private-profile (INI) read and write, and the volume serial number.
 * Paths are taken as given, with '\' turned into '/' and a drive root ("c:\") read as "/".
 * Build: gcc -shared -fPIC -o libkernel32.so kernel32.c
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/statvfs.h>

typedef uint16_t wchar16;

static char *narrow(const wchar16 *w)
{
    if (!w) return NULL;
    size_t n = 0;
    while (w[n]) n++;
    char *s = malloc(n * 3 + 1), *p = s;
    for (size_t i = 0; i < n; i++) {
        unsigned c = w[i];
        if (c < 0x80) *p++ = c == '\\' ? '/' : (char)c;
        else if (c < 0x800) { *p++ = 0xC0 | (c >> 6); *p++ = 0x80 | (c & 0x3F); }
        else { *p++ = 0xE0 | (c >> 12); *p++ = 0x80 | ((c >> 6) & 0x3F); *p++ = 0x80 | (c & 0x3F); }
    }
    *p = 0;
    return s;
}

static size_t widen(const char *s, wchar16 *out, size_t size)
{
    size_t n = 0;
    const unsigned char *p = (const unsigned char *)s;
    while (*p && n + 1 < size) {
        unsigned c = *p++;
        if (c >= 0xE0) { c = ((c & 0x0F) << 12) | ((p[0] & 0x3F) << 6) | (p[1] & 0x3F); p += 2; }
        else if (c >= 0xC0) { c = ((c & 0x1F) << 6) | (p[0] & 0x3F); p += 1; }
        out[n++] = (wchar16)c;
    }
    if (size) out[n] = 0;
    return n;
}

static char *trim(char *s)
{
    while (*s == ' ' || *s == '\t') s++;
    char *e = s + strlen(s);
    while (e > s && (e[-1] == ' ' || e[-1] == '\t' || e[-1] == '\r' || e[-1] == '\n')) *--e = 0;
    return s;
}

/* Reads the whole file as lines; returns the count. */
static int load(const char *file, char ***lines)
{
    FILE *f = fopen(file, "r");
    int n = 0, cap = 16;
    *lines = malloc(cap * sizeof(char *));
    if (!f) return 0;
    char buf[4096];
    while (fgets(buf, sizeof buf, f)) {
        if (n == cap) *lines = realloc(*lines, (cap *= 2) * sizeof(char *));
        buf[strcspn(buf, "\r\n")] = 0;
        (*lines)[n++] = strdup(buf);
    }
    fclose(f);
    return n;
}

/* Section header name of a line, or NULL. */
static int is_section(const char *line, const char *name)
{
    char tmp[4096];
    strncpy(tmp, line, sizeof tmp - 1);
    tmp[sizeof tmp - 1] = 0;
    char *t = trim(tmp);
    size_t n = strlen(t);
    if (n < 2 || t[0] != '[' || t[n - 1] != ']') return 0;
    t[n - 1] = 0;
    return name ? strcasecmp(trim(t + 1), name) == 0 : 1;
}

/* Value of key if this line is "key=value", else NULL (points into a static copy). */
static char *key_value(const char *line, const char *key)
{
    static char tmp[4096];
    strncpy(tmp, line, sizeof tmp - 1);
    tmp[sizeof tmp - 1] = 0;
    char *eq = strchr(tmp, '=');
    if (!eq) return NULL;
    *eq = 0;
    return strcasecmp(trim(tmp), key) == 0 ? trim(eq + 1) : NULL;
}

uint32_t GetPrivateProfileStringW(const wchar16 *section, const wchar16 *key, const wchar16 *def,
                                  wchar16 *ret, uint32_t size, const wchar16 *file)
{
    char *sec = narrow(section), *k = narrow(key), *d = narrow(def), *path = narrow(file);
    char **lines;
    int n = load(path, &lines), in = 0;
    const char *found = NULL;
    for (int i = 0; i < n && sec && k && !found; i++) {
        if (is_section(lines[i], NULL)) in = is_section(lines[i], sec);
        else if (in) found = key_value(lines[i], k);
    }
    uint32_t len = (uint32_t)widen(found ? found : (d ? d : ""), ret, size);
    for (int i = 0; i < n; i++) free(lines[i]);
    free(lines); free(sec); free(k); free(d); free(path);
    return len;
}

int WritePrivateProfileStringW(const wchar16 *section, const wchar16 *key, const wchar16 *value,
                               const wchar16 *file)
{
    char *sec = narrow(section), *k = narrow(key), *v = narrow(value), *path = narrow(file);
    char **lines;
    int n = load(path, &lines), in = 0, done = 0, have_sec = 0;
    FILE *f = sec ? fopen(path, "w") : NULL;
    if (!f) { free(sec); free(k); free(v); free(path); return 0; }
    for (int i = 0; i < n; i++) {
        if (is_section(lines[i], NULL)) {
            if (in && !done && k && v) { fprintf(f, "%s=%s\n", k, v); done = 1; }
            in = is_section(lines[i], sec);
            have_sec |= in;
            if (in && !k) continue;                     /* a null key removes the section */
        } else if (in && (!k || key_value(lines[i], k))) {
            if (!k || done) continue;
            if (v) fprintf(f, "%s=%s\n", k, v);         /* a null value removes the key */
            done = 1;
            continue;
        }
        fprintf(f, "%s\n", lines[i]);
    }
    if (k && v && !done) {
        if (!have_sec) fprintf(f, "[%s]\n", sec);
        fprintf(f, "%s=%s\n", k, v);
    }
    fclose(f);
    for (int i = 0; i < n; i++) free(lines[i]);
    free(lines); free(sec); free(k); free(v); free(path);
    return 1;
}

int GetVolumeInformationW(const wchar16 *root, wchar16 *volume_name, uint32_t volume_name_size,
                          uint32_t *serial, uint32_t *max_component, uint32_t *flags,
                          wchar16 *fs_name, uint32_t fs_name_size)
{
    char *path = narrow(root);
    const char *p = path;
    if (p && strlen(p) >= 2 && p[1] == ':') p += 2;     /* drive letter: this machine's root */
    if (!p || !*p) p = "/";
    struct statvfs st;
    int ok = statvfs(p, &st) == 0;
    free(path);
    if (!ok) return 0;
    uint64_t fsid = (uint64_t)st.f_fsid;
    if (serial) *serial = (uint32_t)(fsid ^ (fsid >> 32));
    if (max_component) *max_component = (uint32_t)st.f_namemax;
    if (flags) *flags = 0;
    if (volume_name && volume_name_size) volume_name[0] = 0;
    if (fs_name && fs_name_size) fs_name[0] = 0;
    return 1;
}
