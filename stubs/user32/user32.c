/*
 * Stand-in for the few Windows user32 calls that the forms make on this platform. Builds
 * libuser32.so, which Mono loads for DllImport("user32.dll"). Moving a window by a
 * WM_SYSCOMMAND message is Windows' own: here SendMessage does nothing and returns 0.
 */

/* Windows' default double-click time, in milliseconds */
int GetDoubleClickTime(void) { return 500; }

int ReleaseCapture(void) { return 1; }

long SendMessage(void *hWnd, int msg, int wParam, int lParam) { return 0; }
