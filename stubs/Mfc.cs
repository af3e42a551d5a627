// Stand-in for MFC: the base-class members and types that the program's classes reach, with
// plain behaviour: FromHandle maps, the active view, the document's modified flag, CSingleLock,
// and its exceptions thrown as .NET's OutOfMemoryException and COMException.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal struct CObject
{
}

[StructLayout(LayoutKind.Sequential, Size = 96)]
internal struct CWnd
{
}

[StructLayout(LayoutKind.Sequential, Size = 188)]
internal struct CBasePane
{
}

[StructLayout(LayoutKind.Sequential, Size = 380)]
internal struct CPane
{
}

[StructLayout(LayoutKind.Sequential, Size = 380)]
internal struct CMFCBaseToolBar
{
}

[StructLayout(LayoutKind.Sequential, Size = 2992)]
internal struct CMFCToolBar
{
}

internal struct CMFCStatusBar
{
}

internal struct CMFCToolBarButton
{
}

[StructLayout(LayoutKind.Sequential, Size = 52)]
internal struct CMFCToolTipInfo
{
}

internal struct CMFCPopupMenu
{
}

internal struct CDockSite
{
}

internal struct CDockablePane
{
}

internal struct CPaneDivider
{
}

internal struct CPaneFrameWnd
{
}

internal struct CMenu
{
}

internal struct CDC
{
}

internal struct CDataExchange
{
}

internal struct CDumpContext
{
}

internal struct CArchive
{
}

internal struct CException
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CPoint
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CSize
{
}

[StructLayout(LayoutKind.Sequential, Size = 16)]
internal struct CRect
{
}

[StructLayout(LayoutKind.Sequential, Size = 28)]
internal struct CRuntimeClass
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct AFX_MSGMAP
{
}

[StructLayout(LayoutKind.Sequential, Size = 220)]
internal struct CFrameWnd
{
}

[StructLayout(LayoutKind.Sequential, Size = 312)]
internal struct CFrameWndEx
{
}

internal struct CFrameImpl
{
}

[StructLayout(LayoutKind.Sequential, Size = 176)]
internal struct CWinApp
{
}

[StructLayout(LayoutKind.Sequential, Size = 176)]
internal struct CWinAppEx
{
}

[StructLayout(LayoutKind.Sequential, Size = 104)]
internal struct CDialog
{
}

[StructLayout(LayoutKind.Sequential, Size = 104)]
internal struct CDialogEx
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct CSingleLock
{
}

internal struct CSyncObject
{
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct CCriticalSection
{
}

[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct CFont
{
}

[StructLayout(LayoutKind.Sequential, Size = 76)]
internal struct CDocument
{
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct CDocumentAdapter
    {
    }
}

internal enum AFX_DOCK_TYPE
{
    DT_IMMEDIATE = 1
}

internal enum AFX_DOCK_METHOD
{
}
internal partial class Module1
{
    private static readonly Dictionary<int, IntPtr> permanentObjects = new Dictionary<int, IntPtr>();

    /// <summary>
    /// FromHandle: the one object of size bytes kept for a handle, made on first use with the handle
    /// at offset. A zero handle gives null.
    /// </summary>
    internal static unsafe void* FromHandle(int handle, uint size, int offset)
    {
        if (handle == 0)
        {
            return null;
        }
        IntPtr found;
        if (!permanentObjects.TryGetValue(handle, out found))
        {
            found = (IntPtr)calloc(1u, size);
            *(int*)((nint)found + offset) = handle;
            permanentObjects[handle] = found;
        }
        return (void*)found;
    }

    internal static unsafe CWnd* WndFromHandle(uint hWnd)
    {
        return (CWnd*)FromHandle((int)hWnd, 96u, 32);
    }

    internal static unsafe CFont* FontFromHandle(int hFont)
    {
        return (CFont*)FromHandle(hFont, 8u, 4);
    }

    internal static void AfxThrowMemoryException()
    {
        throw new OutOfMemoryException();
    }

    internal static void AfxThrowOleException(int sc)
    {
        throw new COMException(null, sc);
    }

    /// <summary>
    /// CSingleLock::Unlock: a held lock is released through its object's Unlock; 1 when not held.
    /// </summary>
    internal static unsafe int Unlock(CSingleLock* c)
    {
        if (*(int*)((nint)c + 8) != 0)
        {
            *(int*)((nint)c + 8) = Unlock(*(CCriticalSection**)c) == 0 ? 1 : 0;
        }
        return *(int*)((nint)c + 8) == 0 ? 1 : 0;
    }

    internal static unsafe int PreTranslateMessage(CMFCToolBar* c, tagMSG* pMsg)
    {
        return 0;
    }

    internal static unsafe void Destroy(CMFCToolBar* c)
    {
    }

    internal static unsafe void Destroy(CMFCStatusBar* c)
    {
    }

    internal static unsafe void Destroy(CDialogEx* c)
    {
    }

    internal static unsafe void AddDefaultButtonsToCustomizePane(CFrameImpl* c, CMFCPopupMenu* pMenuPane, uint uiToolbarID)
    {
    }

    internal static unsafe void OnClose(CFrameWndEx* c)
    {
    }

    internal static unsafe int PreCreateWindow(CFrameWndEx* c, tagCREATESTRUCTW* cs)
    {
        return 1;
    }

    /// <summary>
    /// The active view is kept at offset 216.
    /// </summary>
    internal static unsafe CWnd* GetActiveView(CFrameWnd* c)
    {
        return *(CWnd**)((nint)c + 216);
    }

    internal static unsafe void OnActivate(CFrameWndEx* c, uint nState, CWnd* pWndOther, int bMinimized)
    {
    }

    internal static unsafe int ExitInstance(CWinAppEx* c)
    {
        return 0;
    }

    /// <summary>
    /// A new document starts unmodified.
    /// </summary>
    internal static unsafe int OnNewDocument(CDocument* c)
    {
        *(int*)((nint)c + 72) = 0;
        return 1;
    }

    /// <summary>
    /// Creates the modeless dialog's window, a child of the parent's, keeping the template at offset
    /// 96 and the parent at offset 100.
    /// </summary>
    internal static unsafe int Create(CDialog* c, char* lpszTemplateName, CWnd* pParentWnd)
    {
        *(char**)((nint)c + 96) = lpszTemplateName;
        *(CWnd**)((nint)c + 100) = pParentWnd;
        int parent = pParentWnd == null ? 0 : *(int*)((nint)pParentWnd + 32);
        *(int*)((nint)c + 32) = CreateWindowExW(0u, null, null, 0u, 0, 0, 0, 0, parent, 0, 0, null);
        return 1;
    }
}
