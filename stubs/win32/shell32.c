/* Stands in for the Windows API (shell32.dll) under Mono, where there is no Explorer: only the entry points the code calls. */

/* Windows tells Explorer that something changed; with no Explorer running there is no one to tell. */
void SHChangeNotify(int wEventId, unsigned int uFlags, const void *dwItem1, const void *dwItem2)
{
    (void)wEventId; (void)uFlags; (void)dwItem1; (void)dwItem2;
}
