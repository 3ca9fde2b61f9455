/* Stand-in for the dongle SDK (a device), under Mono on Linux (see README: stubs): it hands out its
 * factory, and no dongle is ever present, so it creates no dog. */
#include <stdint.h>
#include <stddef.h>

static struct { int32_t version; } factory = { 1 };

void *DongleSdk_GetFactory(void) { return &factory; }

void *DongleSdk_CreateDog(void *fac, int32_t lockType, int32_t softwareId, const uint16_t *productName,
                          int32_t loginMode, const uint16_t *serverName, const uint16_t *ip, int32_t timeOut)
{
    (void)fac; (void)lockType; (void)softwareId; (void)productName;
    (void)loginMode; (void)serverName; (void)ip; (void)timeOut;
    return NULL;    /* no dongle present */
}
