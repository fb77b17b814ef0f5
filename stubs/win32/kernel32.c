/* Stands in for the Windows API (kernel32.dll) under Mono: only the entry points the code calls.
 * The file search does the real work over the directory (opendir, fnmatch, stat). */
#define _GNU_SOURCE
#include <dirent.h>
#include <errno.h>
#include <fnmatch.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define FILE_ATTRIBUTE_READONLY 0x01
#define FILE_ATTRIBUTE_DIRECTORY 0x10
#define FILE_ATTRIBUTE_NORMAL 0x80
#define ERROR_FILE_NOT_FOUND 2
#define ERROR_PATH_NOT_FOUND 3
#define INVALID_HANDLE_VALUE ((void *)(intptr_t)-1)

typedef struct { uint32_t dwLowDateTime, dwHighDateTime; } FILETIME;

/* WIN32_FIND_DATA as Mono lays it out: the struct is CharSet.Auto, whose strings are UTF-8
 * bytes on Linux (320 bytes in all). */
typedef struct {
    uint32_t dwFileAttributes;
    FILETIME ftCreationTime;
    FILETIME ftLastAccessTime;
    FILETIME ftLastWriteTime;
    uint32_t nFileSizeHigh;
    uint32_t nFileSizeLow;
    uint32_t dwReserved0;
    uint32_t dwReserved1;
    char cFileName[260];
    char cAlternateFileName[14];
} WIN32_FIND_DATA;

typedef struct {
    DIR *dir;
    char *folder;
    char *pattern;
} FIND_HANDLE;

/* Seconds since 1970 to 100-nanosecond intervals since 1601. */
static FILETIME to_filetime(struct timespec t)
{
    uint64_t v = ((uint64_t)t.tv_sec + 11644473600ULL) * 10000000ULL + (uint64_t)t.tv_nsec / 100;
    FILETIME ft = { (uint32_t)v, (uint32_t)(v >> 32) };
    return ft;
}

/* UTF-16 (CharSet.Unicode) to UTF-8, with Windows separators turned into '/'. */
static char *from_utf16(const uint16_t *s)
{
    size_t n = 0, o = 0;
    while (s[n]) n++;
    char *r = malloc(n * 3 + 1);
    for (size_t i = 0; i < n; i++) {
        uint32_t c = s[i];
        if (c >= 0xD800 && c < 0xDC00 && i + 1 < n && s[i + 1] >= 0xDC00 && s[i + 1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[++i] - 0xDC00);
        }
        if (c == '\\') c = '/';
        if (c < 0x80) r[o++] = (char)c;
        else if (c < 0x800) { r[o++] = 0xC0 | (c >> 6); r[o++] = 0x80 | (c & 0x3F); }
        else if (c < 0x10000) { r[o++] = 0xE0 | (c >> 12); r[o++] = 0x80 | ((c >> 6) & 0x3F); r[o++] = 0x80 | (c & 0x3F); }
        else { r[o++] = 0xF0 | (c >> 18); r[o++] = 0x80 | ((c >> 12) & 0x3F); r[o++] = 0x80 | ((c >> 6) & 0x3F); r[o++] = 0x80 | (c & 0x3F); }
    }
    r[o] = 0;
    return r;
}

/* Reads entries until one matches the pattern (case-insensitively, as Windows does) and fills
 * the find data from it. */
static int next_match(FIND_HANDLE *h, WIN32_FIND_DATA *data)
{
    struct dirent *e;
    while ((e = readdir(h->dir)) != 0) {
        if (fnmatch(h->pattern, e->d_name, FNM_CASEFOLD | FNM_NOESCAPE) != 0) continue;
        size_t len = strlen(h->folder) + strlen(e->d_name) + 2;
        char *path = malloc(len);
        snprintf(path, len, "%s/%s", h->folder, e->d_name);
        struct stat st;
        int ok = stat(path, &st) == 0 || lstat(path, &st) == 0;
        free(path);
        if (!ok) continue;
        memset(data, 0, sizeof(*data));
        data->dwFileAttributes = S_ISDIR(st.st_mode) ? FILE_ATTRIBUTE_DIRECTORY : 0;
        if (!(st.st_mode & S_IWUSR)) data->dwFileAttributes |= FILE_ATTRIBUTE_READONLY;
        if (data->dwFileAttributes == 0) data->dwFileAttributes = FILE_ATTRIBUTE_NORMAL;
        data->ftCreationTime = to_filetime(st.st_ctim);
        data->ftLastAccessTime = to_filetime(st.st_atim);
        data->ftLastWriteTime = to_filetime(st.st_mtim);
        data->nFileSizeHigh = (uint32_t)((uint64_t)st.st_size >> 32);
        data->nFileSizeLow = (uint32_t)st.st_size;
        strncpy(data->cFileName, e->d_name, sizeof(data->cFileName) - 1);
        return 1;
    }
    return 0;
}

static void close_handle(FIND_HANDLE *h)
{
    closedir(h->dir);
    free(h->folder);
    free(h->pattern);
    free(h);
}

/* lpFileName is a folder, a separator and a file pattern such as "*.jpg".
 * FindExSearchLimitToDirectories is only advisory on Windows too, so files are returned as well
 * and the caller tests the attributes. */
void *FindFirstFileEx(const uint16_t *lpFileName, int fInfoLevelId, WIN32_FIND_DATA *lpFindFileData, int fSearchOp, void *lpSearchFilter, int dwAdditionalFlags)
{
    (void)fInfoLevelId; (void)fSearchOp; (void)lpSearchFilter; (void)dwAdditionalFlags;
    char *path = from_utf16(lpFileName);
    char *slash = strrchr(path, '/');
    FIND_HANDLE *h = calloc(1, sizeof(FIND_HANDLE));
    h->folder = strdup(slash == 0 ? "." : (slash == path ? "/" : (*slash = 0, path)));
    h->pattern = strdup(slash == 0 ? path : slash + 1);
    free(path);
    /* "*.*" matches every name on Windows, with or without a dot. */
    if (strcmp(h->pattern, "*.*") == 0) h->pattern[1] = 0;
    h->dir = opendir(h->folder);
    if (h->dir == 0) {
        free(h->folder); free(h->pattern); free(h);
        errno = ERROR_PATH_NOT_FOUND;
        return INVALID_HANDLE_VALUE;
    }
    if (!next_match(h, lpFindFileData)) {
        close_handle(h);
        errno = ERROR_FILE_NOT_FOUND;
        return INVALID_HANDLE_VALUE;
    }
    return h;
}

int FindNextFile(void *hFindFile, WIN32_FIND_DATA *lpFindFileData)
{
    if (hFindFile == 0 || hFindFile == INVALID_HANDLE_VALUE) return 0;
    return next_match((FIND_HANDLE *)hFindFile, lpFindFileData);
}

int FindClose(void *hFindFile)
{
    if (hFindFile == 0 || hFindFile == INVALID_HANDLE_VALUE) return 0;
    close_handle((FIND_HANDLE *)hFindFile);
    return 1;
}

void RtlZeroMemory(void *Destination, size_t Length)
{
    memset(Destination, 0, Length);
}
