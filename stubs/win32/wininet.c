/* Stands in for the Windows API (wininet.dll) under Mono: only the entry points the code calls.
 * The connection state is read from the network interfaces. */
#include <ifaddrs.h>
#include <net/if.h>
#include <stddef.h>

#define INTERNET_CONNECTION_LAN 0x02

/* TRUE with the LAN flag when an interface other than loopback is up with an address. */
int InternetGetConnectedState(int *lpdwFlags, int dwReserved)
{
    (void)dwReserved;
    struct ifaddrs *list, *i;
    int connected = 0;
    if (getifaddrs(&list) == 0) {
        for (i = list; i != NULL; i = i->ifa_next) {
            if (i->ifa_addr != NULL && (i->ifa_flags & IFF_UP) && (i->ifa_flags & IFF_RUNNING) && !(i->ifa_flags & IFF_LOOPBACK)) {
                connected = 1;
                break;
            }
        }
        freeifaddrs(list);
    }
    if (lpdwFlags != NULL) *lpdwFlags = connected ? INTERNET_CONNECTION_LAN : 0;
    return connected;
}
