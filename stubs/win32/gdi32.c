/* Stands in for the Windows API (gdi32.dll) under Mono: only the entry points the code calls.
 * There is no GDI device under X11: the DCs handed out by user32.c are NULL, and each entry
 * fails as Windows does for a NULL or foreign handle. */

void *CreateCompatibleDC(void *hdc) { (void)hdc; return 0; }

void *CreateCompatibleBitmap(void *hdc, int cx, int cy) { (void)hdc; (void)cx; (void)cy; return 0; }

void *SelectObject(void *hdc, void *h) { (void)hdc; (void)h; return 0; }

int BitBlt(void *hdc, int x, int y, int cx, int cy, void *hdcSrc, int x1, int y1, unsigned int rop)
{
    (void)hdc; (void)x; (void)y; (void)cx; (void)cy; (void)hdcSrc; (void)x1; (void)y1; (void)rop;
    return 0;
}

/* The only objects passed here are bitmaps made by libgdiplus (Bitmap.GetHbitmap), not GDI
 * objects: they are left alone. */
int DeleteObject(void *ho) { (void)ho; return 0; }

int DeleteDC(void *hdc) { (void)hdc; return 0; }
