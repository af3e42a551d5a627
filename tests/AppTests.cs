using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;
using static Module1;

public unsafe class AppTests
{
    [Fact]
    public void StartAndExitRunThroughFrameViewBrowserAndApp()
    {
        // The app's menu at offset 288 is what OnClosingMainFrame later puts back on the frame
        // window; the mutex at 280 is created already owned.
        CMyET2App* app = stackalloc CMyET2App[1];
        *(int*)((nint)app + 280) = CreateMutexW(null, 1, null);
        *(int*)((nint)app + 288) = CreateMenu();
        SimpleApp* cefApp = (SimpleApp*)NewRefCounted(12u);
        CreateClientHandler(cefApp);
        SimpleHandler* handler = *(SimpleHandler**)((nint)cefApp + 8);
        Assert.True(HasOneRef(handler));

        CMainFrame* frame = stackalloc CMainFrame[1];
        tagCREATESTRUCTW* cs = stackalloc tagCREATESTRUCTW[1];
        tagMINMAXINFO* minMax = stackalloc tagMINMAXINFO[1];
        Assert.Equal(1, PreCreateWindow(frame, cs));
        // WS_OVERLAPPEDWINDOW | WS_MAXIMIZE | FWS_ADDTOTITLE
        Assert.Equal(0x00CF0000 | 0x01000000 | 0x8000, *(int*)((nint)cs + 32));
        // MINMAXINFO's minimum tracking size is at offsets 24 and 28, so the frame cannot shrink
        // below 1024 by 768.
        OnGetMinMaxInfo(frame, minMax);
        Assert.Equal(1024, *(int*)((nint)minMax + 24));
        Assert.Equal(768, *(int*)((nint)minMax + 28));

        *(int*)((nint)frame + 32) = CreateWindowExW(0u, null, null, 0u, 0, 0, 0, 0, 0, 0, 0, null);
        *(CMainFrame**)((nint)app + 32) = frame;
        // The browser at view offset 100 and the active view at frame offset 216, where
        // GetActiveView reads, form the path from the frame to the browser host.
        CWebView* view = stackalloc CWebView[1];
        CefBrowser* browser = CreateBrowserSync((CefClient*)handler);
        *(CefBrowser**)((nint)view + 100) = browser;
        *(CWebView**)((nint)frame + 216) = view;
        CefBrowserHost* host = GetBrowserHost(GetHost(browser));

        // State 0, WA_INACTIVE, leaves the host flag at offset 8 clear; state 2, WA_CLICKACTIVE,
        // sets it.
        OnActivate(frame, 0u, null, 0);
        Assert.Equal(0, *(sbyte*)((nint)host + 8));
        OnActivate(frame, 2u, null, 0);
        Assert.Equal(1, *(sbyte*)((nint)host + 8));

        // Given the frame's impl at offset 308, closing restores the app's menu onto the frame
        // window's record.
        OnClosingMainFrame(app, (CFrameImpl*)((nint)frame + 308));
        Assert.Equal(*(int*)((nint)app + 288), ((Window)HandleTarget(*(int*)((nint)frame + 32))).Menu);
        OnClose(frame);
        Assert.Equal(1, *(sbyte*)((nint)host + 9));
        Assert.Equal(1, *(int*)((nint)browser - 8));
        Assert.Equal(0, ExitInstance(app));
        // The first Release leaves a reference and the second drops the last, so the handler holds
        // two references by now.
        Assert.False(Release(handler));
        Assert.True(Release(handler));
    }

    [Fact]
    public void ActivationAndCloseWithoutViewTouchNoBrowser()
    {
        // With no active view and no impl, these calls must return without reaching any browser.
        CMainFrame* frame = stackalloc CMainFrame[1];
        OnActivate(frame, 1u, null, 0);
        OnClose(frame);
        CMyET2App* app = stackalloc CMyET2App[1];
        OnClosingMainFrame(app, null);
        Assert.Equal(0, ExitInstance(app));
    }

    [Fact]
    public void ToolbarSwallowsDragsAndDoubleClicks()
    {
        CMyETToolbar* toolbar = stackalloc CMyETToolbar[1];
        tagMSG* msg = stackalloc tagMSG[1];
        int Send(uint message)
        {
            *(uint*)((nint)msg + 4) = message;
            return PreTranslateMessage(toolbar, msg);
        }
        // 512, 513, 514 and 515 are WM_MOUSEMOVE, WM_LBUTTONDOWN, WM_LBUTTONUP and
        // WM_LBUTTONDBLCLK: a move is swallowed only between button down and up, and the double
        // click is swallowed.
        Assert.Equal(0, Send(512u));
        Assert.Equal(0, Send(513u));
        Assert.Equal(1, Send(512u));
        Assert.Equal(0, Send(514u));
        Assert.Equal(0, Send(512u));
        Assert.Equal(1, Send(515u));
    }

    [Fact]
    public void PlayerCloseShutsTheDeviceAndReaderFreesItsBuffers()
    {
        COwvPool* pool = stackalloc COwvPool[1];
        // The player sits at pool offset 48 with its device handle first; a nonzero handle counts
        // as playing, and closing zeroes it.
        CAudioPlayer* player = (CAudioPlayer*)((nint)pool + 48);
        *(int*)player = 7;
        Assert.True(IsPlaying(pool));
        Assert.True(AudioPlayerClose(player));
        Assert.False(IsPlaying(pool));
        Assert.Equal(0, *(int*)player);

        PCMReader* reader = stackalloc PCMReader[1];
        // FreeBuffers must tolerate null buffer pointers at offsets 4 and 64.
        FreeBuffers(reader);
        *(void**)((nint)reader + 4) = malloc(8u);
        *(void**)((nint)reader + 64) = malloc(8u);
        *(int*)((nint)reader + 68) = 4;
        Assert.Equal(4, GetSampleCount(reader));
        FreeBuffers(reader);
    }

    [Fact]
    public void ServerAnswersUntilClosed()
    {
        MyETHttpServer* server = stackalloc MyETHttpServer[1];
        string url = "http://127.0.0.1:18765/";
        HttpCreateHttpHandle((int*)server, 0u);
        InitCString((ATL.CString*)((nint)server + 12), url);
        HttpAddUrl(*(int*)server, GetString((ATL.CSimpleString*)((nint)server + 12)), null);
        *(int*)((nint)server + 20) = CreateThread(null, 0u, &ServerThreadProc, server, 0u, null);
        // A path the server does not serve must come back as 404, which WebRequest reports as a
        // WebException carrying the response.
        WebException error = Assert.Throws<WebException>(() => WebRequest.Create(url + "page").GetResponse());
        Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)error.Response).StatusCode);
        Close(server);
        WaitForThread(server);
        // After Close the worker ends, and with a null server the thread procedure returns 1.
        Assert.Equal(1u, ServerThreadProc(null));
    }

    [Fact]
    public void CriticalSectionExcludesAnotherThreadUntilUnlocked()
    {
        CCriticalSection* section = stackalloc CCriticalSection[1];
        Assert.Equal(0, InitCriticalSection(section));
        CSingleLock* singleLock = stackalloc CSingleLock[1];
        *(CCriticalSection**)singleLock = section;
        *(int*)((nint)singleLock + 8) = Lock(section, 0u);
        bool entered = false;
        Thread other = new Thread(() =>
        {
            Lock(section, 0u);
            entered = true;
            Unlock(section);
        });
        other.Start();
        // The other thread stays blocked while the test thread holds the section; releasing clears
        // the held flag at offset 8 and lets it in.
        Assert.False(other.Join(200));
        Assert.False(entered);
        ReleaseSingleLock(singleLock);
        Assert.Equal(0, *(int*)((nint)singleLock + 8));
        Assert.True(other.Join(5000));
        Assert.True(entered);
    }

    [Fact]
    public void HResultsBecomeMemoryOrOleExceptions()
    {
        // One HRESULT becomes an OutOfMemoryException, the other a COMException whose ErrorCode is
        // the HRESULT unchanged.
        Assert.Throws<OutOfMemoryException>(() => ThrowHResult(-2147024882));
        COMException ole = Assert.Throws<COMException>(() => ThrowHResult(-2147024809));
        Assert.Equal(-2147024809, ole.ErrorCode);
    }

    [Fact]
    public void DocumentAboutDialogAndControls()
    {
        CMyET2Doc* document = stackalloc CMyET2Doc[1];
        SetModifiedFlag((CDocument*)document, 1);
        Assert.Equal(1, IsModified((CDocument*)document));
        Assert.Equal(1, OnNewDocument(document));
        Assert.Equal(0, IsModified((CDocument*)document));

        CWnd* parent = stackalloc CWnd[1];
        *(int*)((nint)parent + 32) = CreateWindowExW(0u, null, null, 0u, 0, 0, 0, 0, 0, 0, 0, null);
        CAboutDlg* about = stackalloc CAboutDlg[1];
        // Only the template id's low 16 bits are kept, so 0x10064 is stored at offset 96 as 0x64,
        // which is 100.
        Assert.Equal(1, Create((CDialog*)about, 0x10064u, parent));
        Assert.Equal(100, *(int*)((nint)about + 96));
        int dialog = *(int*)((nint)about + 32);
        Assert.Equal((uint)*(int*)((nint)parent + 32), GetParent(dialog));
        // GetOwner gives the parent while the owner handle at offset 92 is zero, and the object
        // made for handle 77 once that is set.
        Assert.Equal(*(int*)((nint)parent + 32), *(int*)((nint)GetOwner((CWnd*)about) + 32));
        *(int*)((nint)about + 92) = 77;
        Assert.Equal(77, *(int*)((nint)GetOwner((CWnd*)about) + 32));
        Destroy(about);

        Window window = (Window)HandleTarget(dialog);
        DisableControl((CWnd*)about);
        Assert.False(window.Enabled);
        EnableControl((CWnd*)about);
        Assert.True(window.Enabled);
        // GetFont is null while WM_GETFONT answers 0; for 4242 it gives the one object FromHandle
        // keeps for that handle, so both calls return the same pointer.
        Assert.True(GetFont((CWnd*)about) == null);
        window.Font = 4242;
        CFont* font = GetFont((CWnd*)about);
        Assert.Equal(4242, *(int*)((nint)font + 4));
        Assert.True(font == GetFont((CWnd*)about));
    }
}
