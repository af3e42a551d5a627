/*
 * Reads and writes fields of window, pane, toolbar, document and app objects at fixed byte
 * offsets. It also supplies frame-window handlers, teardown for the browser settings, the HTTP
 * server and the WAV buffers, and a histogram-based pre-amplifier. The pre-amplifier keeps its
 * state in one block: a sample count at offset 64, a 328-slot histogram at 68 and the gain at 56.
 * GetSlot counts samples into slots, and GetPercentileLevel walks the slots to a percentile and
 * maps that slot back to a level through GetSlotLevel. ComputeGain turns the 15th and 95th
 * percentile levels into a capped gain, and Amplify applies it with clipping. The vector helpers
 * grow int storage by half its capacity, capped at MaxSize.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Compares two byte runs. Different sizes give false before any byte is read, and two zero
    /// sizes give true. Otherwise the first differing byte ends the loop with false. Bytes are
    /// compared as unsigned, so a negative sbyte matches only the same bit pattern.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool CharsEqual(sbyte* _Left, uint _Left_size, sbyte* _Right, uint _Right_size)
    {
        if (_Left_size != _Right_size)
        {
            return false;
        }
        for (uint index = 0u; index < _Left_size; index++)
        {
            if ((byte)_Left[index] != (byte)_Right[index])
            {
                return false;
            }
        }
        return true;
    }

    internal static unsafe void delete(void* A_0, void* A_1, d.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe void Destroy(CMyETToolbar* c)
    {
        Destroy((CMFCToolBar*)c);
    }

    /// <summary>
    /// Swallows mouse moves while the flag at offset 3392 is set, which happens between button down
    /// and button up, and swallows every double click. All other messages are passed to the base
    /// toolbar's PreTranslateMessage.
    /// </summary>
    internal static unsafe int PreTranslateMessage(CMyETToolbar* c, tagMSG* pMsg)
    {
        // The message number is read from offset 4 of the MSG record.
        uint message = *(uint*)((nint)pMsg + 4);
        // WM_MOUSEMOVE while the left button is held
        if (message == 512u && *(byte*)((nint)c + 3392) != 0)
        {
            // Returning 1 here skips the base toolbar, so the move is never passed on.
            return 1;
        }
        // WM_LBUTTONDOWN
        if (message == 513u)
        {
            *(sbyte*)((nint)c + 3392) = 1;
        }
        // WM_LBUTTONUP
        if (message == 514u)
        {
            *(sbyte*)((nint)c + 3392) = 0;
        }
        // WM_LBUTTONDBLCLK
        if (message == 515u)
        {
            return 1;
        }
        // The flag is updated before this call, so button down and button up still reach the base
        // toolbar while later moves are already held back.
        return PreTranslateMessage((CMFCToolBar*)c, pMsg);
    }

    /// <summary>
    /// cof through cot, apart from cog and cos, return fixed values and ignore their arguments.
    /// cog, cos, cpz and cqq read toolbar ints at offsets 2988, 2960, 2948 and 2968.
    /// </summary>
    internal static unsafe int cof(CMFCToolBar* c)
    {
        return 1;
    }

    internal static unsafe int cog(CMFCToolBar* c, CMFCToolBarButton* A_0)
    {
        return *(int*)((nint)c + 2988);
    }

    internal static unsafe int coh(CMFCToolBar* c, uint A_0)
    {
        return 0;
    }

    internal static unsafe int coi(CMFCToolBar* c)
    {
        return 0;
    }

    internal static unsafe int coj(CMFCToolBar* c)
    {
        return 1;
    }

    internal static unsafe int cok(CMFCToolBar* c)
    {
        return 0;
    }

    internal static unsafe int col(CMFCToolBar* c, CMFCToolBarButton* A_0)
    {
        return 0;
    }

    /// <summary>
    /// Prefers the owner handle stored at offset 92. When that is zero, the parent of the window
    /// handle at offset 32 is used instead, and either handle is turned into a window object by
    /// WndFromHandle.
    /// </summary>
    internal static unsafe CWnd* GetOwner(CWnd* c)
    {
        uint owner = *(uint*)((nint)c + 92);
        if (owner != 0u)
        {
            return WndFromHandle(owner);
        }
        return WndFromHandle(GetParent(*(int*)((nint)c + 32)));
    }

    internal static unsafe void coo(CMFCToolBar* c, CDC* A_0)
    {
    }

    internal static unsafe void cop(CMFCToolBar* c)
    {
    }

    internal static unsafe int coq(CMFCToolBar* c, CMFCToolBarButton* A_0, uint A_1)
    {
        return 1;
    }

    internal static unsafe int cor(CMFCToolBar* c)
    {
        return 1;
    }

    internal static unsafe int cos(CMFCToolBar* c)
    {
        return *(int*)((nint)c + 2960);
    }

    internal static unsafe int cot(CMFCToolBar* c)
    {
        return 1;
    }

    internal static unsafe void cox(CPane* c, int* A_0)
    {
    }

    internal static unsafe void coy(CPane* c, tagRECT* A_0, tagRECT* A_1)
    {
    }

    internal static unsafe int coz(CPane* c, int nMenuResult)
    {
        return 1;
    }

    internal static unsafe int cpa(CPane* c, CMenu* A_0)
    {
        return 1;
    }

    internal static unsafe int cpb(CMFCBaseToolBar* c, CPoint A_0)
    {
        return 0;
    }

    internal static unsafe void cpc(CPane* c)
    {
    }

    /// <summary>
    /// Clears the caller's flag through the pointer, so bWasDocked must not be null, and hands back
    /// the same pane unchanged.
    /// </summary>
    internal static unsafe CPane* cpd(CPane* c, int* bWasDocked)
    {
        *bWasDocked = 0;
        return c;
    }

    /// <summary>
    /// The value is stored and returned as given, so any nonzero int, not only 1, counts as set
    /// here and in cph.
    /// </summary>
    internal static unsafe int GetExclusiveRowMode(CPane* c)
    {
        return *(int*)((nint)c + 376);
    }

    internal static unsafe void SetExclusiveRowMode(CPane* c, int bExclusive)
    {
        *(int*)((nint)c + 376) = bExclusive;
    }

    internal static unsafe int cpg(CPane* c)
    {
        return 1;
    }

    /// <summary>
    /// This is the inverse of GetExclusiveRowMode: it returns 1 exactly when the flag at offset 376
    /// is zero.
    /// </summary>
    internal static unsafe int cph(CPane* c)
    {
        return *(int*)((nint)c + 376) == 0 ? 1 : 0;
    }

    internal static unsafe int cpi(CPane* c)
    {
        return -1;
    }

    internal static unsafe int cpk(CPane* c)
    {
        return *(int*)((nint)c + 372);
    }

    internal static unsafe int cpl(CBasePane* c)
    {
        return 1;
    }

    internal static unsafe int cpm(CBasePane* c)
    {
        return 1;
    }

    internal static unsafe void cpn(CBasePane* c, CPaneFrameWnd* pMiniFrame)
    {
    }

    internal static unsafe void cpo(CBasePane* c, CPaneDivider* A_0)
    {
    }

    internal static unsafe int cpp(CPane* c, uint dwAlignment, tagRECT* lpRect, uint dwDockFlags, CBasePane* pRelativeBar, int nRelativeIndex, int bOuterEdge)
    {
        return 0;
    }

    internal static unsafe void cpq(CBasePane* c)
    {
    }

    internal static unsafe void cpr(CBasePane* c, int bEnable)
    {
    }

    /// <summary>
    /// cps replaces the whole word at 160 that cpx, cpy, ctw and cqa read. cpt replaces the word at
    /// 156 that cpu edits and cqb returns.
    /// </summary>
    internal static unsafe void cps(CBasePane* c, uint dwNewStyle)
    {
        *(int*)((nint)c + 160) = (int)dwNewStyle;
    }

    internal static unsafe void cpt(CBasePane* c, uint dwNewStyle)
    {
        *(int*)((nint)c + 156) = (int)dwNewStyle;
    }

    /// <summary>
    /// The mask -61441 is every bit except 0xF000, so bits 12 to 15 are cleared and dwAlignment is
    /// ORed in without masking. With 0x5003 stored and 0x2000 passed, the result is 0x2003. Bits of
    /// dwAlignment outside 0xF000 also land in the word.
    /// </summary>
    internal static unsafe void cpu(CBasePane* c, uint dwAlignment)
    {
        *(int*)((nint)c + 156) = *(int*)((nint)c + 156) & -61441 | (int)dwAlignment;
    }

    internal static unsafe int cpv(CBasePane* c)
    {
        return 0;
    }

    internal static unsafe int cpw(CMFCToolBar* c)
    {
        return 0;
    }

    /// <summary>
    /// cpx, cpy and ctw return the masked bit itself, not 0 or 1. With 6 stored at 160, cpx gives
    /// 2, cpy gives 4 and ctw gives 0.
    /// </summary>
    internal static unsafe int cpx(CBasePane* c)
    {
        return *(int*)((nint)c + 160) & 2;
    }

    internal static unsafe int cpy(CBasePane* c)
    {
        return *(int*)((nint)c + 160) & 4;
    }

    internal static unsafe int cpz(CMFCToolBar* c)
    {
        return *(int*)((nint)c + 2948) == 0 ? 1 : 0;
    }

    internal static unsafe uint cqa(CBasePane* c)
    {
        return *(uint*)((nint)c + 160);
    }

    internal static unsafe uint cqb(CBasePane* c)
    {
        return *(uint*)((nint)c + 156);
    }

    /// <summary>
    /// The window handle at offset 32 receives the message with bBigIcon as wParam, and the reply
    /// is taken as the icon handle.
    /// </summary>
    internal static unsafe HICON__* GetIcon(CBasePane* c, int bBigIcon)
    {
        // WM_GETICON
        return (HICON__*)SendMessageW(*(int*)((nint)c + 32), 127u, (uint)bBigIcon, 0);
    }

    internal static unsafe AFX_DOCK_TYPE cqd(CMFCBaseToolBar* c)
    {
        return AFX_DOCK_TYPE.DT_IMMEDIATE;
    }

    /// <summary>
    /// cqe and cqf store and read the same int at 136, while cqg reads the int just before it, at
    /// 132.
    /// </summary>
    internal static unsafe void cqe(CBasePane* c, int bState)
    {
        *(int*)((nint)c + 136) = bState;
    }

    internal static unsafe int cqf(CBasePane* c)
    {
        return *(int*)((nint)c + 136);
    }

    internal static unsafe int cqg(CBasePane* c)
    {
        return *(int*)((nint)c + 132);
    }

    internal static unsafe int cqh(CPane* c)
    {
        return 0;
    }

    internal static unsafe int cqi(CBasePane* c)
    {
        return 0;
    }

    internal static unsafe CDockSite* cqj(CBasePane* c)
    {
        return *(CDockSite**)((nint)c + 184);
    }

    internal static unsafe int cqk(CBasePane* c)
    {
        return 0;
    }

    internal static unsafe uint cql(CBasePane* c)
    {
        return *(uint*)((nint)c + 152);
    }

    internal static unsafe int cqn(CBasePane* c, CBasePane* pBar)
    {
        return 0;
    }

    internal static unsafe int cqp(CPane* c)
    {
        return 0;
    }

    internal static unsafe int cqq(CMFCToolBar* c)
    {
        return *(int*)((nint)c + 2968);
    }

    internal static unsafe void Destroy(CAudioPlayer* c)
    {
        Destroy((CWaveOut*)c);
    }

    internal static unsafe void Destroy(CFileManager* c)
    {
        Destroy((ATL.CString*)c);
    }

    /// <summary>
    /// Edits the NUL-terminated wide string in place. Each of the eleven listed punctuation
    /// characters becomes '-', and every '.' becomes '_', so no extension separator survives.
    /// "take.1:2" becomes "take_1-2". A null pointer is ignored, but a string without a terminating
    /// '\0' is walked past its end.
    /// </summary>
    internal static unsafe void SanitizeFileName(COwvPool* c, char* szString)
    {
        if (szString == null)
        {
            return;
        }
        for (char* current = szString; *current != '\0'; current++)
        {
            switch (*current)
            {
                case '"':
                case '#':
                case '%':
                case '*':
                case '/':
                case ':':
                case '<':
                case '>':
                case '?':
                case '\\':
                case '|':
                    *current = '-';
                    break;
                case '.':
                    *current = '_';
                    break;
            }
        }
    }

    /// <summary>
    /// Folds x into two remainders and combines them. For x = 100, small = 49 and large = 100,
    /// giving 20000 + 7·117649 + 886 + 900/91 = 20000 + 823543 + 886 + 9 = 844438. For negative x
    /// both remainders keep the sign of x, so the cube term turns negative.
    /// </summary>
    internal static unsafe int ComputeCheck(COwvPool* c, int x)
    {
        int small = x % 51;
        int large = x % 325;
        return large * large * 2 + small * small * small * 7 + 886 + x * 9 / 91;
    }

    /// <summary>
    /// The audio player lives inside the pool at offset 48. Main closes the same embedded player
    /// with AudioPlayerClose.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsPlaying(COwvPool* c)
    {
        return IsPlaying((CAudioPlayer*)((nint)c + 48));
    }

    internal static unsafe void csf(CException* c)
    {
    }

    internal static unsafe CRuntimeClass* GetMainFrameThisClass()
    {
        return GetMainFrameClass();
    }

    internal static unsafe AFX_MSGMAP* GetMessageMap(CMainFrame* c)
    {
        return GetMainFrameMessageMap();
    }

    internal static unsafe void Destroy(CCustomStatusBar* c)
    {
        Destroy((CMFCStatusBar*)c);
    }

    /// <summary>
    /// The base handler runs first. The active view then gets browser focus only on the two
    /// activating states. Deactivation, or a frame with no active view, does nothing further.
    /// </summary>
    internal static unsafe void OnActivate(CMainFrame* c, uint nState, CWnd* pWndOther, int bMinimized)
    {
        OnActivate((CFrameWndEx*)c, nState, pWndOther, bMinimized);
        CWebView* view = (CWebView*)GetActiveView((CFrameWnd*)c);
        // WA_ACTIVE or WA_CLICKACTIVE
        if (nState == 1u || nState == 2u)
        {
            if (view != null)
            {
                FocusBrowser(view);
            }
        }
    }

    /// <summary>
    /// A failed base call returns 0 and leaves the create struct as the base left it. On success
    /// the style field at offset 32 is overwritten rather than ORed, so any style bits the base set
    /// are dropped.
    /// </summary>
    internal static unsafe int PreCreateWindow(CMainFrame* c, tagCREATESTRUCTW* cs)
    {
        if (PreCreateWindow((CFrameWndEx*)c, cs) == 0)
        {
            return 0;
        }
        // WS_OVERLAPPEDWINDOW | WS_MAXIMIZE
        *(int*)((nint)cs + 32) = 30375936;
        return 1;
    }

    /// <summary>
    /// Only the minimum tracking size at offsets 24 and 28 is set, to 1024 by 768. The other
    /// members keep whatever the caller put there.
    /// </summary>
    internal static unsafe void OnGetMinMaxInfo(CMainFrame* c, tagMINMAXINFO* lpMMI)
    {
        *(int*)((nint)lpMMI + 24) = 1024;
        *(int*)((nint)lpMMI + 28) = 768;
    }

    /// <summary>
    /// The browser in the active view is closed before the base frame close runs. With no active
    /// view, only the base close happens.
    /// </summary>
    internal static unsafe void OnClose(CMainFrame* c)
    {
        CWebView* view = (CWebView*)GetActiveView((CFrameWnd*)c);
        if (view != null)
        {
            CloseBrowser(view);
        }
        OnClose((CFrameWndEx*)c);
    }

    internal static unsafe int ctd(CFrameWndEx* c, CDockablePane* A_0)
    {
        return 1;
    }

    internal static unsafe int cte(CFrameWndEx* c, CPaneFrameWnd* A_0)
    {
        return 1;
    }

    internal static unsafe int ctf(CFrameWndEx* c, CMFCPopupMenu* A_0, CPane* A_1)
    {
        return 1;
    }

    internal static unsafe void ctg(CFrameWndEx* c, CDC* A_0, CMFCPopupMenu* A_1, CRect* A_2)
    {
    }

    internal static unsafe int cth(CFrameWndEx* c, CMFCToolBarButton* A_0, ATL.CString* A_1)
    {
        return 0;
    }

    internal static unsafe int cti(CFrameWndEx* c, CMFCToolBarButton* A_0, tagTOOLINFOW* A_1)
    {
        return 0;
    }

    /// <summary>
    /// The frame implementation embedded at offset 308 adds the default buttons for the toolbar to
    /// the menu, and the handler reports 1. Main passes the same offset to OnClosingMainFrame.
    /// </summary>
    internal static unsafe int OnShowCustomizePane(CFrameWndEx* c, CMFCPopupMenu* pMenuPane, uint uiToolbarID)
    {
        AddDefaultButtonsToCustomizePane((CFrameImpl*)((nint)c + 308), pMenuPane, uiToolbarID);
        return 1;
    }

    internal static unsafe uint ctk(CFrameWnd* c)
    {
        return *(uint*)((nint)c + 212);
    }

    internal static unsafe void ctl(CPane* c, int A_0)
    {
    }

    internal static unsafe void ctm(CPane* c, CBasePane* A_0, tagRECT* A_1, AFX_DOCK_METHOD A_2)
    {
    }

    /// <summary>
    /// ctn and ctt write a zero width and height into the caller's CSize and return that same
    /// pointer, so result must point to writable storage.
    /// </summary>
    internal static unsafe CSize* ctn(CPane* c, CSize* result, int bVertDock)
    {
        *(int*)result = 0;
        *(int*)((nint)result + 4) = 0;
        return result;
    }

    internal static unsafe int cto(CMFCStatusBar* c)
    {
        return 0;
    }

    internal static unsafe void ctq(CBasePane* c, int A_0)
    {
    }

    internal static unsafe int ctr(CMFCStatusBar* c)
    {
        return 0;
    }

    internal static unsafe void cts(CBasePane* c)
    {
    }

    internal static unsafe CSize* ctt(CBasePane* c, CSize* result, int nLength, int bVert)
    {
        *(int*)result = 0;
        *(int*)((nint)result + 4) = 0;
        return result;
    }

    /// <summary>
    /// Overwrites the word at 152 that cql returns.
    /// </summary>
    internal static unsafe void ctu(CBasePane* c, uint dwAlignment)
    {
        *(int*)((nint)c + 152) = (int)dwAlignment;
    }

    internal static unsafe int ctv(CBasePane* c)
    {
        return 1;
    }

    internal static unsafe int ctw(CBasePane* c)
    {
        return *(int*)((nint)c + 160) & 8;
    }

    internal static unsafe int ctx(CMFCStatusBar* c)
    {
        return 0;
    }

    /// <summary>
    /// Clears fifteen UTF-16 string fields of the settings record, offset 8 among them, with
    /// cef_string_utf16_clear. Nothing else in the record is touched.
    /// </summary>
    internal static unsafe void ClearSettings(_cef_settings_t* s)
    {
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 8));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 20));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 32));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 60));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 72));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 84));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 104));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 116));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 128));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 140));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 156));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 168));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 180));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 212));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 224));
    }

    internal static unsafe AFX_MSGMAP* GetMessageMap(CMyET2App* c)
    {
        return GetAppMessageMap();
    }

    /// <summary>
    /// The main window pointer at offset 32 yields the window handle at its own offset 32, or 0
    /// when no main window is set. SetMenu then attaches the menu handle stored at offset 288. Main
    /// fills both fields: the frame and a CreateMenu handle.
    /// </summary>
    internal static unsafe void OnClosingMainFrame(CMyET2App* c, CFrameImpl* pFrameImpl)
    {
        CWnd* mainWnd = *(CWnd**)((nint)c + 32);
        int mainHandle;
        if (mainWnd == null)
        {
            mainHandle = 0;
        }
        else
        {
            mainHandle = *(int*)((nint)mainWnd + 32);
        }
        SetMenu(mainHandle, *(int*)((nint)c + 288));
    }

    /// <summary>
    /// Browser shutdown comes first. The mutex at 280 is released before its handle is closed,
    /// since a closed handle can no longer be released. A zero handle skips both steps, and the
    /// base ExitInstance result is returned unchanged.
    /// </summary>
    internal static unsafe int ExitInstance(CMyET2App* c)
    {
        CefShutdown();
        uint mutex = *(uint*)((nint)c + 280);
        if (mutex != 0u)
        {
            ReleaseMutex(mutex);
            CloseHandle(*(int*)((nint)c + 280));
        }
        return ExitInstance((CWinAppEx*)c);
    }

    internal static unsafe void Destroy(CAboutDlg* c)
    {
        Destroy((CDialogEx*)c);
    }

    internal static unsafe void DoDataExchange(CAboutDlg* c, CDataExchange* pDX)
    {
    }

    internal static unsafe void cuu(CMyET2App* c)
    {
    }

    internal static unsafe void cuv(CMyET2App* c)
    {
    }

    /// <summary>
    /// The SimpleApp pointer is the first field of the record.
    /// </summary>
    internal static unsafe SimpleApp* GetSimpleApp(ly* c)
    {
        return *(SimpleApp**)c;
    }

    /// <summary>
    /// A null or empty string clears the existing target, if there is one, and returns true without
    /// calling AllocCefString. Otherwise AllocCefString runs before the target at offset 4 is read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SetCefString(fk* c, sbyte* str)
    {
        // A null pointer is treated like an empty string. Otherwise bytes are counted up to the
        // terminating zero, so "abc" gives 3.
        uint length = 0u;
        if (str != null)
        {
            while (str[length] != 0)
            {
                length++;
            }
        }
        if (length == 0u)
        {
            _cef_string_utf16_t* current = *(_cef_string_utf16_t**)((nint)c + 4);
            if (current != null)
            {
                cef_string_utf16_clear(current);
            }
            return true;
        }
        AllocCefString(c);
        _cef_string_utf16_t* target = *(_cef_string_utf16_t**)((nint)c + 4);
        // The conversion signals success with a nonzero value, which becomes true.
        return cef_string_ascii_to_utf16(str, length, target) != 0;
    }

    /// <summary>
    /// The template ID travels in the low 16 bits of a string pointer, the Win32 resource-ID form,
    /// so IDs above 65535 lose their high bits.
    /// </summary>
    internal static unsafe int Create(CDialog* c, uint nIDTemplate, CWnd* pParentWnd)
    {
        return Create(c, (char*)(ushort)nIDTemplate, pParentWnd);
    }

    internal static unsafe void cvg(CWinAppEx* c)
    {
    }

    internal static unsafe int cvh(CWinAppEx* c, CWnd* A_0)
    {
        return 0;
    }

    /// <summary>
    /// cvi through cvk return fixed values. cvl to cvq each return one bit of the flags word at
    /// offset 172, from 32 down to 1, as the masked value itself.
    /// </summary>
    internal static unsafe uint cvi(CWinApp* c)
    {
        return 5000u;
    }

    internal static unsafe void* cvj(CWinApp* c)
    {
        return null;
    }

    internal static unsafe uint cvk(CWinApp* c)
    {
        return 0u;
    }

    internal static unsafe int cvl(CWinApp* c)
    {
        return *(int*)((nint)c + 172) & 32;
    }

    internal static unsafe int cvm(CWinApp* c)
    {
        return *(int*)((nint)c + 172) & 16;
    }

    internal static unsafe int cvn(CWinApp* c)
    {
        return *(int*)((nint)c + 172) & 8;
    }

    internal static unsafe int cvo(CWinApp* c)
    {
        return *(int*)((nint)c + 172) & 4;
    }

    internal static unsafe int cvp(CWinApp* c)
    {
        return *(int*)((nint)c + 172) & 2;
    }

    internal static unsafe int cvq(CWinApp* c)
    {
        return *(int*)((nint)c + 172) & 1;
    }

    /// <summary>
    /// Fills thirteen consecutive ints, offsets 0 to 48, with fixed values and returns the same
    /// pointer so the call can be chained.
    /// </summary>
    internal static unsafe CMFCToolTipInfo* InitToolTipInfo(CMFCToolTipInfo* c)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 1;
        *(int*)((nint)c + 8) = 1;
        *(int*)((nint)c + 12) = 0;
        *(int*)((nint)c + 16) = 1;
        *(int*)((nint)c + 20) = 1;
        *(int*)((nint)c + 24) = 0;
        *(int*)((nint)c + 28) = 200;
        *(int*)((nint)c + 32) = -1;
        *(int*)((nint)c + 36) = -1;
        *(int*)((nint)c + 40) = -1;
        *(int*)((nint)c + 44) = -1;
        *(int*)((nint)c + 48) = -1;
        return c;
    }

    internal static unsafe void delete(void* A_0, void* A_1, g.__clr_placement_new_t A_2)
    {
    }

    internal static unsafe CRuntimeClass* GetDocumentThisClass()
    {
        return GetDocumentClass();
    }

    /// <summary>
    /// Any nonzero base result becomes exactly 1.
    /// </summary>
    internal static unsafe int OnNewDocument(CMyET2Doc* c)
    {
        return OnNewDocument((CDocument*)c) != 0 ? 1 : 0;
    }

    internal static unsafe void Serialize(CMyET2Doc* c, CArchive* ar)
    {
    }

    internal static unsafe void cwf(CDocument* c)
    {
    }

    internal static unsafe void cwg(CDocument* c)
    {
    }

    internal static unsafe void cwh(CDocument* c)
    {
    }

    internal static unsafe void cwi(CDocument* c)
    {
    }

    internal static unsafe void cwj(CDocument* c)
    {
    }

    /// <summary>
    /// The value is stored as given at offset 72, and IsModified returns it unchanged, so a stored
    /// 2 is read back as 2.
    /// </summary>
    internal static unsafe void SetModifiedFlag(CDocument* c, int bModified)
    {
        *(int*)((nint)c + 72) = bModified;
    }

    internal static unsafe int IsModified(CDocument* c)
    {
        return *(int*)((nint)c + 72);
    }

    internal static unsafe void cws(CDocument* c)
    {
    }

    internal static unsafe void* cxb(CDocument.CDocumentAdapter* c)
    {
        return *(void**)((nint)c + 8);
    }

    /// <summary>
    /// A null parameter returns 1 without calling ReceiveLoop. Otherwise 0 is returned once
    /// ReceiveLoop returns.
    /// </summary>
    internal static unsafe uint ServerThreadProc(void* pParam)
    {
        if (pParam == null)
        {
            return 1u;
        }
        ReceiveLoop((MyETHttpServer*)pParam);
        return 0u;
    }

    /// <summary>
    /// The URL string at offset 12 is removed from the request queue at offset 0 while that handle
    /// is still open. The handle is closed only when nonzero, and HttpTerminate runs last.
    /// </summary>
    internal static unsafe void Close(MyETHttpServer* c)
    {
        HttpRemoveUrl(*(int*)c, GetString((ATL.CSimpleString*)((nint)c + 12)));
        int requestQueue = *(int*)c;
        if (requestQueue != 0)
        {
            CloseHandle(requestQueue);
        }
        // HTTP_INITIALIZE_SERVER
        HttpTerminate(1u, 0);
    }

    /// <summary>
    /// The handle at offset 20 is the one Main stores from CreateThread running ServerThreadProc.
    /// </summary>
    internal static unsafe void WaitForThread(MyETHttpServer* c)
    {
        WaitAndCloseThread(*(int*)((nint)c + 20));
    }

    /// <summary>
    /// Offset 4 holds the sample buffer that InitPcmReader gets from malloc. The pointer at 64,
    /// which InitPcmReader sets to 0, is freed only when nonzero.
    /// </summary>
    internal static unsafe void FreeBuffers(PCMReader* c)
    {
        uint dataBuffer = *(uint*)((nint)c + 4);
        if (dataBuffer != 0u)
        {
            free(dataBuffer);
        }
        uint extraBuffer = *(uint*)((nint)c + 64);
        if (extraBuffer != 0u)
        {
            free(extraBuffer);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool cyt(PCMReader* c)
    {
        return true;
    }

    /// <summary>
    /// The count at 68 is the number of 16-bit samples that InitPcmReader copied.
    /// </summary>
    internal static unsafe int GetSampleCount(PCMReader* c)
    {
        return *(int*)((nint)c + 68);
    }

    /// <summary>
    /// Nothing is written when srcLen is zero or negative, or when dstLen is shorter. Main passes
    /// the same buffer as source and destination, which works because each index is read before it
    /// is written.
    /// </summary>
    internal static unsafe void Amplify(PreAmplifier* c, short* srcData, int srcLen, short* dstData, int dstLen)
    {
        if (dstLen < srcLen || srcLen <= 0)
        {
            return;
        }
        double gain = *(double*)((nint)c + 56);
        for (int index = 0; index < srcLen; index++)
        {
            // Magnitudes are scaled, truncated toward zero and capped at 32767, then the sign is
            // put back, so clipping is symmetric. With gain 2, 20000 gives 32767 and -20000 gives
            // -32767, while -1000 with gain 2.5 gives -2500. A zero sample takes sign -1 but stays
            // 0.
            short sample = srcData[index];
            int sign = sample > 0 ? 1 : -1;
            int amplified = (int)(Math.Abs((int)sample) * gain);
            if (amplified > 32767)
            {
                amplified = 32767;
            }
            dstData[index] = (short)(amplified * sign);
        }
    }

    /// <summary>
    /// With no counted samples, the stored gain is returned as is. Otherwise each target (low at
    /// 16, high at 20) is divided by the level at its percentile, the smaller ratio wins, and the
    /// maximum at offset 0 caps it. With targets 1000 and 20000, levels 245 and 5050 and maximum 3,
    /// the ratios are about 4.08 and 3.96, so 3.96 is chosen and capped to 3. A level of 0 makes
    /// its ratio infinite, leaving the other ratio or the cap to decide.
    /// </summary>
    internal static unsafe double ComputeGain(PreAmplifier* c)
    {
        double gain = *(double*)((nint)c + 56);
        if (*(int*)((nint)c + 64) > 0)
        {
            double lowLevel = GetPercentileLevel(c, 15d);
            short highLevel = GetPercentileLevel(c, 95d);
            double highRatio = (double)(*(int*)((nint)c + 20)) / (double)highLevel;
            double lowRatio = *(int*)((nint)c + 16) / lowLevel;
            double candidate = highRatio > lowRatio ? lowRatio : highRatio;
            double maxGain = *(double*)c;
            gain = candidate > maxGain ? maxGain : candidate;
        }
        return gain;
    }

    internal static unsafe short GetLowLevel(PreAmplifier* c)
    {
        return GetPercentileLevel(c, 15d);
    }

    internal static unsafe short GetHighLevel(PreAmplifier* c)
    {
        return GetPercentileLevel(c, 95d);
    }

    /// <summary>
    /// The target is the truncated share of the count: 1000 samples at 15 give 150. The walk stops
    /// at the first slot whose running sum reaches the target; if that is slot 25, the level is
    /// 245. With fewer than 7 samples at 15, the target is 0, so slot 0 matches at once and gives
    /// level 0.
    /// </summary>
    internal static unsafe short GetPercentileLevel(PreAmplifier* c, double percentile)
    {
        int sampleCount = *(int*)((nint)c + 64);
        if (sampleCount <= 0)
        {
            return -1;
        }
        int target = (int)(sampleCount * percentile / 100d);
        int* histogram = (int*)((nint)c + 68);
        int total = 0;
        int slot = 0;
        // If the running count never reaches the target, slot ends at 327, which GetSlotLevel maps
        // to 32700.
        for (; slot < 327; slot++)
        {
            total += histogram[slot];
            if (total >= target)
            {
                break;
            }
        }
        return (short)GetSlotLevel(c, slot);
    }

    /// <summary>
    /// Magnitudes 1 to 1000 map in steps of 10 to slots 1 to 100, and 1001 to 10000 map in steps of
    /// 100 to slots 111 to 200. Anything larger maps in steps of 1000 from slot 211 upward. 2550
    /// lands in 126, and the largest magnitude, 32768, lands in 233, inside the 328 slots.
    /// </summary>
    internal static unsafe int GetSlot(PreAmplifier* c, double value)
    {
        int slot;
        if (value == 0d)
        {
            slot = 0;
        }
        else if (value <= 1000d)
        {
            slot = (int)Math.Ceiling(value / 10d);
        }
        else if (value <= 10000d)
        {
            slot = (int)Math.Ceiling(value / 100d) + 100;
        }
        else
        {
            slot = (int)Math.Ceiling(value / 1000d) + 200;
        }
        return slot;
    }

    /// <summary>
    /// Inverse of GetSlot, returning the midpoint of the slot's range. Slot 126 covers 2501–2600 and
    /// yields 2550, and slot 233 yields 32500. Slots at or below 0 give 0, and slots above 233 give
    /// 32700.
    /// </summary>
    internal static unsafe int GetSlotLevel(PreAmplifier* c, int slotNum)
    {
        int level = 0;
        if (slotNum > 233)
        {
            level = 32700;
        }
        else if (slotNum > 200)
        {
            level = slotNum * 1000 - 200500;
        }
        else if (slotNum > 100)
        {
            level = slotNum * 100 - 10050;
        }
        else if (slotNum > 0)
        {
            level = slotNum * 10 - 5;
        }
        return level;
    }

    /// <summary>
    /// Afterwards the int at 1396 equals the one at 1392; the write is skipped only when they
    /// already match.
    /// </summary>
    internal static unsafe void czg(PreAmplifier* c)
    {
        int first = *(int*)((nint)c + 1392);
        if (first != *(int*)((nint)c + 1396))
        {
            *(int*)((nint)c + 1396) = first;
        }
    }

    /// <summary>
    /// Every slot is halved with integer division, so counts of 1 drop to 0. The slots are then
    /// re-summed so that the count at offset 64 still equals the histogram total that
    /// GetPercentileLevel walks.
    /// </summary>
    internal static unsafe void DecayHistogram(PreAmplifier* c)
    {
        int* histogram = (int*)((nint)c + 68);
        int total = 0;
        // All 328 slots are halved, including slot 327, which the percentile walk never adds in.
        for (int slot = 0; slot < 328; slot++)
        {
            histogram[slot] = histogram[slot] / 2;
            total += histogram[slot];
        }
        *(int*)((nint)c + 64) = total;
    }

    internal static unsafe void VectorDestroy(std.mx* c)
    {
        VectorTidy(c);
    }

    /// <summary>
    /// Offset 4 is the current end and offset 8 the end of storage, since VectorCalculateGrowth
    /// measures capacity from offset 0 to offset 8. VectorEmplaceReallocate is taken only when the
    /// two are equal, meaning no spare room remains.
    /// </summary>
    internal static unsafe int* VectorPushBack(std.mx* c, int* value)
    {
        uint last = *(uint*)((nint)c + 4);
        if ((int)last != *(int*)((nint)c + 8))
        {
            return VectorEmplaceWithUnusedCapacity(c, value);
        }
        return VectorEmplaceReallocate(c, last, value);
    }

    /// <summary>
    /// The return value points just past the moved elements in the destination, so moving 3 ints to
    /// d returns d + 3.
    /// </summary>
    internal static unsafe int* UninitializedMove(int* _First, int* _Last, int* _Dest, std.my* _Al)
    {
        CopyMemmove(_First, _Last, _Dest);
        return _Dest + (_Last - _First);
    }

    /// <summary>
    /// Capacity in elements is the byte span from offset 0 to offset 8 shifted right by 2. When
    /// adding half would pass MaxSize, the maximum is returned; otherwise the larger of 1.5 times
    /// capacity and _Newsize wins. Capacity 10 grows to 15, or to 20 if 20 are needed, and capacity
    /// 0 yields just _Newsize.
    /// </summary>
    internal static unsafe uint VectorCalculateGrowth(std.mx* c, uint _Newsize)
    {
        uint capacity = (uint)(*(int*)((nint)c + 8) - *(int*)c >> 2);
        uint maxSize = MaxSize(c);
        uint half = capacity >> 1;
        if (capacity > maxSize - half)
        {
            return maxSize;
        }
        uint grown = half + capacity;
        return grown >= _Newsize ? grown : _Newsize;
    }

    /// <summary>
    /// 1073741823 ints at 4 bytes each make 4294967292, the largest multiple of 4 that fits in a
    /// uint, so byte counts derived from it cannot wrap. AllocateInts checks against the same
    /// limit.
    /// </summary>
    internal static unsafe uint MaxSize(std.mx* c)
    {
        return 1073741823u;
    }

    /// <summary>
    /// memmove tolerates overlapping ranges. The result is the destination advanced by the same
    /// byte count.
    /// </summary>
    internal static unsafe int* CopyMemmove(int* _First, int* _Last, int* _Dest)
    {
        uint byteCount = (uint)(int)((nint)_Last - (nint)_First);
        memmove((void*)_Dest, (void*)_First, byteCount);
        return (int*)((nint)_Dest + (int)byteCount);
    }

    /// <summary>
    /// Counts above the maximum go to ThrowBadArrayNewLength before the shift, which would otherwise
    /// wrap. Zero bytes yields null, blocks of 4096 bytes or more come from AllocateAligned, and
    /// smaller blocks come from new.
    /// </summary>
    internal static unsafe int* AllocateInts(std.my* c, uint _Count)
    {
        if (_Count > 1073741823u)
        {
            ThrowBadArrayNewLength();
        }
        // 1000 ints make 4000 bytes, below the threshold, while 1024 ints make exactly 4096.
        uint byteCount = _Count << 2;
        void* block;
        if (byteCount == 0u)
        {
            block = null;
        }
        else if (byteCount >= 4096u)
        {
            block = AllocateAligned(byteCount);
        }
        else
        {
            block = @new(byteCount);
        }
        return (int*)block;
    }

    /// <summary>
    /// Both guarded iterators, at offsets 4 and 40, must be valid, and the second is checked only
    /// when the first passes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsValid(CRTEndPointDetection.CBufSegment* c)
    {
        return IsValid((CGuardedBufferVectorIterator*)((nint)c + 4)) && IsValid((CGuardedBufferVectorIterator*)((nint)c + 40));
    }
}
