/* Stands in for the Windows API (user32.dll) under Mono: only the entry points the code calls.
 * Mono's X11 driver draws the windows and their frames, and there is no GDI device context, so
 * each entry answers as Windows would for a window whose frame the system draws: no window DC
 * and no window rectangle to paint a custom frame into (ChameleonForm then leaves the frame to
 * Mono), no layered-window composition (LayeredForm keeps its plain window). */
#include <unistd.h>

typedef struct { int left, top, right, bottom; } RECT;

/* No device context for the screen or a window: NULL, as Windows returns on failure. */
void *GetDC(void *hWnd) { (void)hWnd; return 0; }
void *GetWindowDC(void *hWnd) { (void)hWnd; return 0; }

/* A NULL DC was never obtained, so it is not released. */
int ReleaseDC(void *hWnd, void *hDC) { (void)hWnd; return hDC != 0; }

/* Zero: the window rectangle is not known here, so no frame is painted over Mono's. */
int GetWindowRect(void *hWnd, RECT *lpRect) { (void)hWnd; (void)lpRect; return 0; }

/* X11 windows are not layered: FALSE, the window keeps its ordinary contents. */
int UpdateLayeredWindow(void *hwnd, void *hdcDst, void *pptDst, void *psize, void *hdcSrc, void *pptSrc, int crKey, void *pblend, int dwFlags)
{
    (void)hwnd; (void)hdcDst; (void)pptDst; (void)psize; (void)hdcSrc; (void)pptSrc; (void)crKey; (void)pblend; (void)dwFlags;
    return 0;
}

/* Tracking is accepted, as Windows does for a valid window; Mono sends no non-client leave. */
int TrackMouseEvent(void *lpEventTrack) { return lpEventTrack != 0; }

/* There is no ghosting of hung windows to turn off. */
void DisableProcessWindowsGhosting(void) { }

/* Icons handed out by this library are never real handles: nothing to free. */
int DestroyIcon(void *hIcon) { return hIcon != 0; }

#define SPI_SETDESKWALLPAPER 20

/* Only the wallpaper is set through here. There is no desktop to show it, so the call succeeds
 * when Windows would, that is when the image file can be read. */
int SystemParametersInfo(int uiAction, int uiParam, const char *pvParam, int fWinIni)
{
    (void)uiParam; (void)fWinIni;
    if (uiAction == SPI_SETDESKWALLPAPER && pvParam != 0)
        return access(pvParam, R_OK) == 0;
    return 0;
}
