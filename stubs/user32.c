/* Stand-in for the few functions of Windows' user32 that Cactus calls (NativeMethods.cs).
   Mono loads it as libuser32.so from beside Cactus.exe. There is no other window to talk to
   here, so all but RegisterWindowMessage only report success. */

/* The same text gives the same id in every process, in the range Windows uses: 0xC000-0xFFFF. */
int RegisterWindowMessage(const char *message)
{
    unsigned int hash = 2166136261u;
    while (*message)
        hash = (hash ^ (unsigned char)*message++) * 16777619u;
    return 0xC000 + (int)(hash % 0x4000);
}

int PostMessage(void *hwnd, int msg, void *wparam, void *lparam) { return 1; }
int SetForegroundWindow(void *hwnd) { return 1; }
int LockSetForegroundWindow(int lockCode) { return 1; }
int AllowSetForegroundWindow(int processId) { return 1; }
int keybd_event(int vKey, int bScan, int flags, int extraInfo) { return 1; }
