/* Stands in for the Windows API (uxtheme.dll) under Mono: only the entry points the code calls.
 * Mono draws its own window styles, so there is no visual style to change: S_OK, as Windows
 * answers when themes are off. */

int SetWindowTheme(void *hwnd, const unsigned short *pszSubAppName, const unsigned short *pszSubIdList)
{
    (void)hwnd; (void)pszSubAppName; (void)pszSubIdList;
    return 0;
}
