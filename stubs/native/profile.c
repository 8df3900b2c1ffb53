/*
 * Stand-in for Windows' private-profile (INI) functions of kernel32, so that the suite's INI code
 * runs on Linux: GetPrivateProfileStringW/IntW and WritePrivateProfileStringW behaviour under the
 * plain names. Built twice: with PROFILE_UTF16 as kernel32.dll (DllImport("kernel32.dll",
 * CharSet = CharSet.Unicode), UTF-16 strings) and without it as libkernel32.so
 * (DllImport("kernel32") with the default charset, UTF-8 strings on Linux).
 * Section and key names match case-insensitively with surrounding blanks ignored; a missing
 * file, section or key gives the default; a write creates the file, section or key, or replaces
 * the value, and keeps the rest of the file. Backslashes in paths are read as slashes.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#ifdef PROFILE_UTF16
typedef uint16_t tchar;
#else
typedef char tchar;
#endif

/* Converts a caller's string to UTF-8 (malloc'd); NULL stays NULL. */
static char *to_utf8(const tchar *s)
{
    if (!s) return NULL;
#ifdef PROFILE_UTF16
    size_t n = 0;
    while (s[n]) n++;
    char *out = malloc(n * 3 + 1), *p = out;
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        }
        if (c < 0x80) *p++ = (char)c;
        else if (c < 0x800) { *p++ = (char)(0xC0 | c >> 6); *p++ = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { *p++ = (char)(0xE0 | c >> 12); *p++ = (char)(0x80 | (c >> 6 & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
        else { *p++ = (char)(0xF0 | c >> 18); *p++ = (char)(0x80 | (c >> 12 & 0x3F)); *p++ = (char)(0x80 | (c >> 6 & 0x3F)); *p++ = (char)(0x80 | (c & 0x3F)); }
    }
    *p = 0;
    return out;
#else
    return strdup(s);
#endif
}

/* Copies UTF-8 text into the caller's buffer of size units, cut to fit; returns units copied. */
static uint32_t copy_out(const char *s, tchar *buf, uint32_t size)
{
    if (!buf || size == 0) return 0;
    uint32_t n = 0;
#ifdef PROFILE_UTF16
    const unsigned char *p = (const unsigned char *)s;
    while (*p) {
        uint32_t c = *p++;
        if (c >= 0xF0) { c = (c & 0x07) << 18; c |= (*p++ & 0x3F) << 12; c |= (*p++ & 0x3F) << 6; c |= *p++ & 0x3F; }
        else if (c >= 0xE0) { c = (c & 0x0F) << 12; c |= (*p++ & 0x3F) << 6; c |= *p++ & 0x3F; }
        else if (c >= 0xC0) { c = (c & 0x1F) << 6; c |= *p++ & 0x3F; }
        if (c >= 0x10000) {
            if (n + 2 > size - 1) break;
            buf[n++] = (tchar)(0xD800 + ((c - 0x10000) >> 10));
            buf[n++] = (tchar)(0xDC00 + ((c - 0x10000) & 0x3FF));
        } else {
            if (n + 1 > size - 1) break;
            buf[n++] = (tchar)c;
        }
    }
#else
    n = (uint32_t)strlen(s);
    if (n > size - 1) n = size - 1;
    memcpy(buf, s, n);
#endif
    buf[n] = 0;
    return n;
}

static char *unix_path(const tchar *path)
{
    char *p = to_utf8(path);
    for (char *c = p; c && *c; c++) if (*c == '\\') *c = '/';
    return p;
}

/* Trims surrounding blanks in place and returns the start. */
static char *trim(char *s)
{
    while (*s && isspace((unsigned char)*s)) s++;
    size_t n = strlen(s);
    while (n && isspace((unsigned char)s[n - 1])) s[--n] = 0;
    return s;
}

static int same_name(const char *a, const char *b, size_t blen)
{
    char *x = strdup(a), *y = strndup(b, blen);
    int same = strcasecmp(trim(x), trim(y)) == 0;
    free(x);
    free(y);
    return same;
}

static char *read_file(const char *path)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END);
    long n = ftell(f);
    fseek(f, 0, SEEK_SET);
    char *text = malloc(n + 1);
    n = (long)fread(text, 1, n, f);
    text[n] = 0;
    fclose(f);
    return text;
}

/*
 * Finds the key in the section. Sets *line_start and *line_end to the key's line, or, when the key is
 * missing, both to the end of the section (where a new key goes); *section_found tells whether
 * the section exists. Returns the value's start and sets *value_len, or NULL.
 */
static const char *find_key(const char *text, const char *section, const char *key,
                            const char **line_start, const char **line_end, int *section_found)
{
    int in_section = 0;
    const char *line = text, *section_end = text + strlen(text);
    *section_found = 0;
    while (*line) {
        const char *eol = strchr(line, '\n');
        const char *next = eol ? eol + 1 : line + strlen(line);
        const char *s = line;
        while (s < next && (*s == ' ' || *s == '\t')) s++;
        if (*s == '[') {
            if (in_section) { section_end = line; break; }
            const char *close = memchr(s, ']', next - s);
            if (close && same_name(section, s + 1, close - s - 1)) { in_section = 1; *section_found = 1; }
        } else if (in_section && *s != ';') {
            const char *eq = memchr(s, '=', next - s);
            if (eq && same_name(key, s, eq - s)) {
                *line_start = line;
                *line_end = next;
                return eq + 1;
            }
        }
        if (in_section) section_end = next;
        line = next;
    }
    *line_start = *line_end = section_end;
    return NULL;
}

/* The value of section/key as trimmed UTF-8 (malloc'd), or NULL when missing. */
static char *lookup(const char *path, const char *section, const char *key)
{
    char *text = read_file(path), *value = NULL;
    if (!text) return NULL;
    const char *ls, *le;
    int found;
    const char *v = find_key(text, section, key, &ls, &le, &found);
    if (v) {
        const char *end = v;
        while (*end && *end != '\n' && *end != '\r') end++;
        char *raw = strndup(v, end - v);
        value = strdup(trim(raw));
        free(raw);
    }
    free(text);
    return value;
}

uint32_t GetPrivateProfileString(const tchar *section, const tchar *key, const tchar *def,
                                 tchar *buf, uint32_t size, const tchar *file)
{
    char *path = unix_path(file), *s = to_utf8(section), *k = to_utf8(key), *d = to_utf8(def);
    char *value = (path && s && k) ? lookup(path, s, k) : NULL;
    uint32_t n = copy_out(value ? value : (d ? trim(d) : ""), buf, size);
    free(value); free(path); free(s); free(k); free(d);
    return n;
}

uint32_t GetPrivateProfileInt(const tchar *section, const tchar *key, int32_t def, const tchar *file)
{
    char *path = unix_path(file), *s = to_utf8(section), *k = to_utf8(key);
    char *value = (path && s && k) ? lookup(path, s, k) : NULL;
    int32_t n = value ? (int32_t)strtol(value, NULL, 10) : def;
    free(value); free(path); free(s); free(k);
    return (uint32_t)n;
}

int32_t WritePrivateProfileString(const tchar *section, const tchar *key, const tchar *value,
                                  const tchar *file)
{
    char *path = unix_path(file), *s = to_utf8(section), *k = to_utf8(key), *v = to_utf8(value);
    int ok = 0;
    if (path && s && k && v) {
        char *text = read_file(path);
        if (!text) text = strdup("");
        const char *ls, *le;
        int found;
        find_key(text, s, k, &ls, &le, &found);
        FILE *f = fopen(path, "wb");
        if (f) {
            fwrite(text, 1, ls - text, f);
            if (!found) {
                if (ls > text && ls[-1] != '\n') fputs("\n", f);
                fprintf(f, "[%s]\n", s);
            } else if (ls > text && ls[-1] != '\n') {
                fputs("\n", f);
            }
            fprintf(f, "%s=%s\n", k, v);
            fputs(le, f);
            ok = fclose(f) == 0;
        }
        free(text);
    }
    free(path); free(s); free(k); free(v);
    return ok;
}
