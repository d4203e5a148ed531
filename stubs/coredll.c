/* Stand-in for coredll.dll, the system library of Windows CE, built into libcoredll.so beside
   mbrowser.exe: ShowWindow, which Kiosk.Minimize calls, writes its two values to stderr. */
#include <stdio.h>

int ShowWindow(void *hwnd, int cmd)
{
	fprintf(stderr, "ShowWindow(%p, %d)\n", hwnd, cmd);
	return 1;
}
