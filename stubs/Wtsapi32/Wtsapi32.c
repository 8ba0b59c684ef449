/*
 * Stand-in for Windows' Wtsapi32.dll, built as libWtsapi32.so beside SSAssistant.exe: session
 * change notifications register and unregister with success. Only Windows sends
 * WM_WTSSESSION_CHANGE, so no notification ever follows.
 */
int WTSRegisterSessionNotification(void *hWnd, int dwFlags)
{
    (void)hWnd;
    (void)dwFlags;
    return 1;
}

int WTSUnRegisterSessionNotification(void *hWnd)
{
    (void)hWnd;
    return 1;
}
