/* Stand-in for the kernel32 module and resource functions and user32!LoadImageW, under Mono on
 * Linux (see README: stubs). LoadLibraryExW reads a PE file (.exe or .dll) into memory;
 * FindResourceW walks its resource directory (type, then name, then the first language), and
 * LoadResource, SizeofResource and LockResource hand out the resource's bytes. GetLastError tells
 * the last failure of these functions. LoadImageW gives a blank icon: under Mono an HICON is a
 * libgdiplus bitmap. */
#include <dlfcn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_BAD_EXE_FORMAT 193
#define ERROR_RESOURCE_DATA_NOT_FOUND 1812
#define ERROR_RESOURCE_TYPE_NOT_FOUND 1813
#define ERROR_RESOURCE_NAME_NOT_FOUND 1814

static __thread uint32_t last_error;

int WideCharToMultiByte(uint32_t codePage, uint32_t flags, const uint16_t *src, int len,
                        char *out, int outSize, const char *defChar, int *usedDef);

uint32_t GetLastError(void) { return last_error; }

typedef struct {
    uint8_t *data;
    size_t size;
    uint32_t rsrc_rva;      /* the resource directory's RVA and size */
    uint32_t rsrc_size;
} module_t;

static uint32_t u16(const uint8_t *p) { return p[0] | p[1] << 8; }
static uint32_t u32(const uint8_t *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }

/* The file offset of an RVA, through the section table; 0 when no section holds it. */
static size_t rva_to_offset(const module_t *m, uint32_t rva)
{
    uint32_t pe = u32(m->data + 0x3C);
    uint32_t sections = u16(m->data + pe + 6), optional = u16(m->data + pe + 20);
    const uint8_t *s = m->data + pe + 24 + optional;
    for (uint32_t i = 0; i < sections; i++, s += 40) {
        if ((size_t)(s - m->data) + 40 > m->size) break;
        uint32_t va = u32(s + 12), vsize = u32(s + 8), raw = u32(s + 20), rawsize = u32(s + 16);
        if (vsize < rawsize) vsize = rawsize;
        if (rva >= va && rva < va + vsize) return raw + (rva - va);
    }
    return 0;
}

void *LoadLibraryExW(const uint16_t *path, void *file, uint32_t flags)
{
    (void)file; (void)flags;
    char local[4096];
    if (!path || WideCharToMultiByte(0, 0, path, -1, local, sizeof local, NULL, NULL) == 0) {
        last_error = ERROR_FILE_NOT_FOUND;
        return NULL;
    }
    for (char *c = local; *c; c++) if (*c == '\\') *c = '/';
    FILE *f = fopen(local, "rb");
    if (!f) { last_error = ERROR_FILE_NOT_FOUND; return NULL; }
    module_t *m = calloc(1, sizeof *m);
    fseek(f, 0, SEEK_END);
    m->size = (size_t)ftell(f);
    fseek(f, 0, SEEK_SET);
    m->data = malloc(m->size ? m->size : 1);
    m->size = fread(m->data, 1, m->size, f);
    fclose(f);
    uint32_t pe = m->size >= 0x40 ? u32(m->data + 0x3C) : 0;
    if (m->size < 0x40 || m->data[0] != 'M' || m->data[1] != 'Z' || pe + 24 > m->size
        || memcmp(m->data + pe, "PE\0\0", 4) != 0) {
        free(m->data);
        free(m);
        last_error = ERROR_BAD_EXE_FORMAT;
        return NULL;
    }
    const uint8_t *opt = m->data + pe + 24;
    uint32_t dirs = u16(opt) == 0x20B ? 112 : 96;                /* PE32+ or PE32 */
    if (pe + 24 + dirs + 24 <= m->size) {
        m->rsrc_rva = u32(opt + dirs + 16);                      /* data directory 2 */
        m->rsrc_size = u32(opt + dirs + 20);
    }
    return m;
}

int FreeLibrary(void *handle)
{
    module_t *m = handle;
    if (!m) { last_error = ERROR_INVALID_HANDLE; return 0; }
    free(m->data);
    free(m);
    return 1;
}

/* Whether a directory entry's name is the id or UTF-16 string that key gives. */
static int entry_matches(const module_t *m, size_t dir, const uint8_t *entry, const uint16_t *key)
{
    uint32_t name = u32(entry);
    if ((uintptr_t)key < 0x10000) return !(name & 0x80000000u) && name == (uintptr_t)key;
    if (!(name & 0x80000000u)) return 0;
    size_t at = dir + (name & 0x7FFFFFFFu);
    if (at + 2 > m->size) return 0;
    uint32_t len = u16(m->data + at);
    for (uint32_t i = 0; i < len; i++)
        if (at + 4 + 2 * i > m->size || u16(m->data + at + 2 + 2 * i) != key[i]) return 0;
    return key[len] == 0;
}

/* The entry of a directory (at file offset dir) whose name matches key, or the first one for a
 * null key; NULL when none. */
static const uint8_t *find_entry(const module_t *m, size_t base, size_t dir, const uint16_t *key)
{
    if (dir + 16 > m->size) return NULL;
    uint32_t count = u16(m->data + dir + 12) + u16(m->data + dir + 14);
    for (uint32_t i = 0; i < count; i++) {
        const uint8_t *entry = m->data + dir + 16 + 8 * i;
        if ((size_t)(entry - m->data) + 8 > m->size) return NULL;
        if (!key || entry_matches(m, base, entry, key)) return entry;
    }
    return NULL;
}

void *FindResourceW(void *handle, const uint16_t *name, const uint16_t *type)
{
    module_t *m = handle;
    if (!m) { last_error = ERROR_INVALID_HANDLE; return NULL; }
    size_t base = m->rsrc_rva ? rva_to_offset(m, m->rsrc_rva) : 0;
    if (!base) { last_error = ERROR_RESOURCE_DATA_NOT_FOUND; return NULL; }
    const uint8_t *entry = find_entry(m, base, base, type);
    if (!entry || !(u32(entry + 4) & 0x80000000u)) { last_error = ERROR_RESOURCE_TYPE_NOT_FOUND; return NULL; }
    entry = find_entry(m, base, base + (u32(entry + 4) & 0x7FFFFFFFu), name);
    if (!entry || !(u32(entry + 4) & 0x80000000u)) { last_error = ERROR_RESOURCE_NAME_NOT_FOUND; return NULL; }
    entry = find_entry(m, base, base + (u32(entry + 4) & 0x7FFFFFFFu), NULL);   /* first language */
    if (!entry || (u32(entry + 4) & 0x80000000u) || base + u32(entry + 4) + 16 > m->size) {
        last_error = ERROR_RESOURCE_NAME_NOT_FOUND;
        return NULL;
    }
    return m->data + base + u32(entry + 4);                      /* the IMAGE_RESOURCE_DATA_ENTRY */
}

uint32_t SizeofResource(void *handle, void *resource)
{
    if (!handle || !resource) { last_error = ERROR_INVALID_HANDLE; return 0; }
    return u32((const uint8_t *)resource + 4);
}

void *LoadResource(void *handle, void *resource)
{
    module_t *m = handle;
    if (!m || !resource) { last_error = ERROR_INVALID_HANDLE; return NULL; }
    const uint8_t *entry = resource;
    size_t at = rva_to_offset(m, u32(entry));
    if (!at || at + u32(entry + 4) > m->size) { last_error = ERROR_RESOURCE_DATA_NOT_FOUND; return NULL; }
    return m->data + at;
}

void *LockResource(void *loaded) { return loaded; }

/* A blank (transparent) bitmap of the asked size from libgdiplus, which Mono takes as an HICON. */
void *LoadImageW(void *instance, const uint16_t *name, uint32_t type, int cx, int cy, uint32_t flags)
{
    (void)instance; (void)name; (void)type; (void)flags;
    static int (*create)(int, int, int, int, void *, void **);
    if (!create) {
        void *gdiplus = dlopen("libgdiplus.so.0", RTLD_LAZY);
        if (!gdiplus) gdiplus = dlopen("libgdiplus.so", RTLD_LAZY);
        if (gdiplus) create = (int (*)(int, int, int, int, void *, void **))dlsym(gdiplus, "GdipCreateBitmapFromScan0");
    }
    void *bitmap = NULL;
    if (!create || create(cx > 0 ? cx : 16, cy > 0 ? cy : 16, 0, 0x26200A /* 32bpp ARGB */, NULL, &bitmap) != 0)
        return NULL;
    return bitmap;
}
