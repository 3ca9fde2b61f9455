/* Stand-in for the C runtime functions the parts call (msvcrt.dll, and the C++ runtime's operator
 * new and delete), under Mono on Linux (see README: stubs). Wide strings are UTF-16. */
#include <stdint.h>
#include <stdlib.h>

#define ERANGE_ 34
#define EINVAL_ 22

void *new(uint32_t size) { return malloc(size ? size : 1); }
void delete(void *p) { free(p); }
void *NewArray(uint32_t size) { return malloc(size ? size : 1); }
void DeleteArray(void *p) { free(p); }

/* Copies src, terminator included, into dest of size characters; a src that does not fit leaves
 * dest empty and gives ERANGE. */
int wcscpy_s(uint16_t *dest, uint32_t size, const uint16_t *src)
{
    if (!dest || size == 0) return EINVAL_;
    if (!src) { dest[0] = 0; return EINVAL_; }
    uint32_t n = 0;
    while (src[n]) n++;
    if (n + 1 > size) { dest[0] = 0; return ERANGE_; }
    for (uint32_t i = 0; i <= n; i++) dest[i] = src[i];
    return 0;
}
