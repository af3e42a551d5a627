// Stand-in for the Win32 API (user32 and kernel32): handles are GC handles of managed objects,
// windows are plain records, mutexes, critical sections and threads are the framework's own.
using System;
using System.Runtime.InteropServices;
using System.Threading;

/// <summary>
/// Win32 calls are imitated with managed objects: each handle is a GCHandle to a Mutex, Thread,
/// Window record or plain object, and a critical section keeps such a handle in its first four
/// bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct tagMSG
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct tagRECT
{
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct tagCREATESTRUCTW
{
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct tagMINMAXINFO
{
}

internal struct tagTOOLINFOW
{
}

internal struct HICON__
{
}

[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct _RTL_CRITICAL_SECTION
{
}

internal partial class Module1
{
    internal class Window
    {
        internal int Parent;
        internal bool Enabled;
        internal int Menu;
        internal int Font;
        internal int SmallIcon;
        internal int BigIcon;
    }

    internal static int NewHandle(object target)
    {
        return (int)GCHandle.ToIntPtr(GCHandle.Alloc(target));
    }

    internal static object HandleTarget(int handle)
    {
        return GCHandle.FromIntPtr((IntPtr)handle).Target;
    }

    internal static int CloseHandle(int hObject)
    {
        GCHandle handle = GCHandle.FromIntPtr((IntPtr)hObject);
        (handle.Target as IDisposable)?.Dispose();
        handle.Free();
        return 1;
    }

    internal static uint GetLastError()
    {
        return (uint)Marshal.GetLastWin32Error();
    }

    /// <summary>
    /// Unlike CreateMutexW, the name and security attributes are ignored, so every call makes a new
    /// unnamed mutex.
    /// </summary>
    internal static unsafe int CreateMutexW(void* lpMutexAttributes, int bInitialOwner, char* lpName)
    {
        return NewHandle(new Mutex(bInitialOwner != 0));
    }

    internal static int ReleaseMutex(uint hMutex)
    {
        ((Mutex)HandleTarget((int)hMutex)).ReleaseMutex();
        return 1;
    }

    internal static unsafe int InitializeCriticalSectionAndSpinCount(_RTL_CRITICAL_SECTION* lpCriticalSection, uint dwSpinCount)
    {
        *(int*)lpCriticalSection = NewHandle(new object());
        return 1;
    }

    internal static unsafe void EnterCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection)
    {
        Monitor.Enter(HandleTarget(*(int*)lpCriticalSection));
    }

    internal static unsafe void LeaveCriticalSection(_RTL_CRITICAL_SECTION* lpCriticalSection)
    {
        Monitor.Exit(HandleTarget(*(int*)lpCriticalSection));
    }

    /// <summary>
    /// Unlike CreateThread, dwCreationFlags and dwStackSize are ignored, so a suspended start is
    /// not honoured, and lpThreadId is never written.
    /// </summary>
    internal static unsafe int CreateThread(void* lpThreadAttributes, uint dwStackSize, delegate*<void*, uint> lpStartAddress, void* lpParameter, uint dwCreationFlags, uint* lpThreadId)
    {
        Thread thread = new Thread(() => lpStartAddress(lpParameter));
        thread.IsBackground = true;
        thread.Start();
        return NewHandle(thread);
    }

    /// <summary>
    /// Waits for a thread handle to end: 0 when it has, 258 (WAIT_TIMEOUT) when it has not in time.
    /// </summary>
    internal static uint WaitForSingleObject(int hHandle, uint dwMilliseconds)
    {
        return ((Thread)HandleTarget(hHandle)).Join(dwMilliseconds == uint.MaxValue ? Timeout.Infinite : (int)dwMilliseconds) ? 0u : 258u;
    }

    internal static unsafe int CreateWindowExW(uint dwExStyle, char* lpClassName, char* lpWindowName, uint dwStyle, int X, int Y, int nWidth, int nHeight, int hWndParent, int hMenu, int hInstance, void* lpParam)
    {
        // WS_DISABLED
        return NewHandle(new Window { Parent = hWndParent, Enabled = (dwStyle & 0x08000000u) == 0u, Menu = hMenu });
    }

    internal static int CreateMenu()
    {
        return NewHandle(new object());
    }

    internal static uint GetParent(int hWnd)
    {
        return (uint)((Window)HandleTarget(hWnd)).Parent;
    }

    /// <summary>
    /// Returns 1 when the window was disabled before the call.
    /// </summary>
    internal static int EnableWindow(int hWnd, int bEnable)
    {
        Window window = (Window)HandleTarget(hWnd);
        int wasDisabled = window.Enabled ? 0 : 1;
        window.Enabled = bEnable != 0;
        return wasDisabled;
    }

    internal static int SetMenu(int hWnd, int hMenu)
    {
        if (hWnd == 0)
        {
            return 0;
        }
        ((Window)HandleTarget(hWnd)).Menu = hMenu;
        return 1;
    }

    /// <summary>
    /// Answers WM_GETFONT (49) and WM_GETICON (127, wParam 0 small, else big); other messages get 0.
    /// </summary>
    internal static int SendMessageW(int hWnd, uint Msg, uint wParam, int lParam)
    {
        Window window = (Window)HandleTarget(hWnd);
        if (Msg == 49u)
        {
            return window.Font;
        }
        if (Msg == 127u)
        {
            return wParam == 0u ? window.SmallIcon : window.BigIcon;
        }
        return 0;
    }
}
