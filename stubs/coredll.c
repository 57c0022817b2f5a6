/*
 * Stand-in for coredll.dll, the system library of Windows CE (the Pocket PC cannot be had here).
 * Mono resolves DllImport("coredll.dll") to libcoredll.so in the program's folder. Only the five
 * functions the program calls are given. This library knows no windows of the device: nothing is
 * found, nothing is in the foreground, and nothing is changed.
 */

#include <stdint.h>

/* Window functions */

/*
 * Finds a top-level window by class name and caption: no window is known, so none is found (0).
 */
void *FindWindow(const char *className, const char *windowName)
{
	(void)className;
	(void)windowName;
	return 0;
}

/*
 * Brings a window to the foreground: no window is known, so nothing changes (0, failure).
 */
int SetForegroundWindow(void *hWnd)
{
	(void)hWnd;
	return 0;
}

/*
 * Gives the foreground window: there is none (0).
 */
void *GetForegroundWindow(void)
{
	return 0;
}

/*
 * Sets a window's value at an index: no window is known, so nothing changes (0, failure).
 */
int SetWindowLong(void *hWnd, int16_t index, int32_t newLong)
{
	(void)hWnd;
	(void)index;
	(void)newLong;
	return 0;
}

/*
 * Gives a window's value at an index: no window is known, so 0.
 */
int16_t GetWindowLong(void *hWnd, int32_t index)
{
	(void)hWnd;
	(void)index;
	return 0;
}
