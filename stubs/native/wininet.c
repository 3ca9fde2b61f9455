/* Stand-in for wininet.dll under Mono on Linux (see README: stubs).
 * InternetGetConnectedState: connected when any network interface of this machine is up, loopback
 * included (the servers used here run on loopback). */
#include <ifaddrs.h>
#include <net/if.h>
#include <stddef.h>

#define INTERNET_CONNECTION_LAN 0x02

int InternetGetConnectedState(int *flags, int reserved)
{
    struct ifaddrs *list, *a;
    int up = 0;
    (void)reserved;
    if (getifaddrs(&list) != 0) return 0;
    for (a = list; a; a = a->ifa_next)
        if (a->ifa_addr && (a->ifa_flags & IFF_UP)) up = 1;
    freeifaddrs(list);
    if (flags) *flags = up ? INTERNET_CONNECTION_LAN : 0;
    return up;
}
