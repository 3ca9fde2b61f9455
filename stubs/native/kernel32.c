/* Stand-in for the kernel32 functions the parts call, for Mono on Linux (see README: stubs).
 * Private profile (INI) files: read and write "[section]" / "key=value" lines in UTF-8. Paths may
 * come joined with backslashes: they are mapped to slashes. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

static char *unix_path(const char *path)
{
    char *p = strdup(path), *r = p, *w = p;
    for (; *r; r++) {
        char c = *r == '\\' ? '/' : *r;
        if (c == '/' && w > p && w[-1] == '/') continue;
        *w++ = c;
    }
    *w = 0;
    return p;
}

static char *read_all(const char *path)
{
    char *local = unix_path(path);
    FILE *f = fopen(local, "rb");
    free(local);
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

/* Finds key in section. Returns 1 and the value's bounds, or 0; also gives where the section's
 * lines end (for an insert) and whether the section exists. */
static int find_key(char *text, const char *section, const char *key,
                    char **value, char **value_end, char **line, char **line_end, char **section_end, int *has_section)
{
    int in_section = 0;
    *has_section = 0;
    *section_end = NULL;
    for (char *p = text; *p;) {
        char *eol = strchr(p, '\n');
        char *next = eol ? eol + 1 : p + strlen(p);
        char *s = p;
        while (s < next && (*s == ' ' || *s == '\t')) s++;
        if (*s == '[') {
            char *close = memchr(s, ']', next - s);
            if (close) {
                size_t n = close - s - 1;
                in_section = strlen(section) == n && strncasecmp(s + 1, section, n) == 0;
                if (in_section) { *has_section = 1; *section_end = next; }
            }
        } else if (in_section) {
            char *eq = memchr(s, '=', next - s);
            if (eq) {
                char *k = s, *ke = eq;
                while (ke > k && isspace((unsigned char)ke[-1])) ke--;
                if ((size_t)(ke - k) == strlen(key) && strncasecmp(k, key, ke - k) == 0) {
                    char *v = eq + 1, *ve = eol ? eol : next;
                    while (v < ve && (*v == ' ' || *v == '\t')) v++;
                    while (ve > v && isspace((unsigned char)ve[-1])) ve--;
                    *value = v; *value_end = ve; *line = p; *line_end = next;
                    return 1;
                }
            }
            *section_end = next;
        }
        p = next;
    }
    return 0;
}

int64_t GetPrivateProfileString(const char *section, const char *key, const char *def,
                                char *buffer, int size, const char *path)
{
    if (!buffer || size <= 0) return 0;
    const char *result = def ? def : "";
    char *text = section && key && path ? read_all(path) : NULL;
    char *v, *ve, *line, *line_end, *section_end;
    int has_section;
    if (text && find_key(text, section, key, &v, &ve, &line, &line_end, &section_end, &has_section)) {
        *ve = 0;
        result = v;
    }
    size_t n = strlen(result);
    if (n > (size_t)size - 1) n = size - 1;
    memcpy(buffer, result, n);
    buffer[n] = 0;
    free(text);
    return (int64_t)n;
}

int64_t WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    if (!section || !key || !path) return 0;
    char *text = read_all(path);
    if (!text) text = strdup("");
    char *v, *ve, *line, *line_end, *section_end;
    int has_section;
    int found = find_key(text, section, key, &v, &ve, &line, &line_end, &section_end, &has_section);
    char *local = unix_path(path);
    FILE *f = fopen(local, "wb");
    free(local);
    if (!f) { free(text); return 0; }
    if (found) {                                   /* replace (or, with no value, drop) the line */
        fwrite(text, 1, line - text, f);
        if (value) fprintf(f, "%s=%s\n", key, value);
        fputs(line_end, f);
    } else if (value && has_section) {      /* add the key at the section's end */
        fwrite(text, 1, section_end - text, f);
        if (section_end > text && section_end[-1] != '\n') fputc('\n', f);
        fprintf(f, "%s=%s\n", key, value);
        fputs(section_end, f);
    } else if (value) {                     /* add the section and the key */
        fputs(text, f);
        if (*text && text[strlen(text) - 1] != '\n') fputc('\n', f);
        fprintf(f, "[%s]\n%s=%s\n", section, key, value);
    } else {
        fputs(text, f);
    }
    fclose(f);
    free(text);
    return 1;
}

/* Code pages: the "ANSI" code page (0) and UTF-8 are both UTF-8 here; wide strings are UTF-16. */

/* Converts UTF-16 to UTF-8. len -1: up to and with the terminator. outSize 0: only counts. */
int WideCharToMultiByte(uint32_t codePage, uint32_t flags, const uint16_t *src, int len,
                        char *out, int outSize, const char *defChar, int *usedDef)
{
    (void)codePage; (void)flags; (void)defChar;
    if (usedDef) *usedDef = 0;
    if (!src) return 0;
    if (len < 0) { len = 0; while (src[len]) len++; len++; }
    int n = 0;
    for (int i = 0; i < len; i++) {
        uint32_t c = src[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < len && src[i + 1] >= 0xDC00 && src[i + 1] < 0xE000)
            c = 0x10000 + ((c - 0xD800) << 10) + (src[++i] - 0xDC00);
        char b[4];
        int k;
        if (c < 0x80) { b[0] = (char)c; k = 1; }
        else if (c < 0x800) { b[0] = (char)(0xC0 | c >> 6); b[1] = (char)(0x80 | (c & 0x3F)); k = 2; }
        else if (c < 0x10000) { b[0] = (char)(0xE0 | c >> 12); b[1] = (char)(0x80 | ((c >> 6) & 0x3F)); b[2] = (char)(0x80 | (c & 0x3F)); k = 3; }
        else { b[0] = (char)(0xF0 | c >> 18); b[1] = (char)(0x80 | ((c >> 12) & 0x3F)); b[2] = (char)(0x80 | ((c >> 6) & 0x3F)); b[3] = (char)(0x80 | (c & 0x3F)); k = 4; }
        if (outSize > 0) {
            if (n + k > outSize) return 0;
            for (int j = 0; j < k; j++) out[n + j] = b[j];
        }
        n += k;
    }
    return n;
}

/* Converts UTF-8 to UTF-16. len -1: up to and with the terminator. outSize 0: only counts. */
int MultiByteToWideChar(uint32_t codePage, uint32_t flags, const char *src, int len, uint16_t *out, int outSize)
{
    (void)codePage; (void)flags;
    if (!src) return 0;
    const unsigned char *s = (const unsigned char *)src;
    if (len < 0) len = (int)strlen(src) + 1;
    int n = 0;
    for (int i = 0; i < len;) {
        uint32_t c = s[i++];
        int extra = c >= 0xF0 ? 3 : c >= 0xE0 ? 2 : c >= 0xC0 ? 1 : 0;
        if (extra) c &= 0x3F >> extra;
        while (extra-- > 0 && i < len) c = (c << 6) | (s[i++] & 0x3F);
        int k = c >= 0x10000 ? 2 : 1;
        if (outSize > 0) {
            if (n + k > outSize) return 0;
            if (k == 2) { c -= 0x10000; out[n] = (uint16_t)(0xD800 + (c >> 10)); out[n + 1] = (uint16_t)(0xDC00 + (c & 0x3FF)); }
            else out[n] = (uint16_t)c;
        }
        n += k;
    }
    return n;
}
