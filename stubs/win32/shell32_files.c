/* Stands in for the Windows API (shell32.dll) under Mono, where there is no Explorer shell:
 * the file entry points the code calls. */
#include <string.h>

/* SHFILEINFO as Mono lays it out: CharSet.Auto strings are UTF-8 bytes on Linux. */
typedef struct {
    void *hIcon;
    int iIcon;
    unsigned int dwAttributes;
    char szDisplayName[260];
    char szTypeName[80];
} SHFILEINFO;

/* There are no shell icons to hand out: the lookup fails (0) with an empty result, as Windows
 * answers for a path it has no icon for. */
void *SHGetFileInfo(const char *pszPath, unsigned int dwFileAttributes, SHFILEINFO *psfi, unsigned int cbFileInfo, unsigned int uFlags)
{
    (void)pszPath; (void)dwFileAttributes; (void)uFlags;
    if (psfi != 0 && cbFileInfo >= sizeof(SHFILEINFO))
        memset(psfi, 0, sizeof(SHFILEINFO));
    return 0;
}
