using System.Runtime.InteropServices;

internal partial class Module1
{
    private static readonly unsafe AFX_MSGMAP* webViewMessageMap = (AFX_MSGMAP*)calloc(1u, (uint)sizeof(AFX_MSGMAP));
    private static readonly unsafe AFX_MSGMAP* mainFrameMessageMap = (AFX_MSGMAP*)calloc(1u, (uint)sizeof(AFX_MSGMAP));
    private static readonly unsafe AFX_MSGMAP* appMessageMap = (AFX_MSGMAP*)calloc(1u, (uint)sizeof(AFX_MSGMAP));
    private static readonly unsafe CRuntimeClass* webViewClass = (CRuntimeClass*)calloc(1u, (uint)sizeof(CRuntimeClass));
    private static readonly unsafe CRuntimeClass* mainFrameClass = (CRuntimeClass*)calloc(1u, (uint)sizeof(CRuntimeClass));
    private static readonly unsafe CRuntimeClass* documentClass = (CRuntimeClass*)calloc(1u, (uint)sizeof(CRuntimeClass));

    internal static unsafe AFX_MSGMAP* GetWebViewMessageMap()
    {
        return webViewMessageMap;
    }

    internal static unsafe AFX_MSGMAP* GetMainFrameMessageMap()
    {
        return mainFrameMessageMap;
    }

    internal static unsafe AFX_MSGMAP* GetAppMessageMap()
    {
        return appMessageMap;
    }

    internal static unsafe CRuntimeClass* GetWebViewClass()
    {
        return webViewClass;
    }

    internal static unsafe CRuntimeClass* GetMainFrameClass()
    {
        return mainFrameClass;
    }

    internal static unsafe CRuntimeClass* GetDocumentClass()
    {
        return documentClass;
    }

    /// <summary>
    /// Constructs the handler in its 60-byte block. The reference count takes the block's first 4
    /// bytes, and the handler pointer returned is the block's +8, where AddRef and Release expect it.
    /// </summary>
    internal static unsafe SimpleHandler* InitSimpleHandler(SimpleHandler* c, int useViews)
    {
        *(int*)c = 0;
        return (SimpleHandler*)((nint)c + 8);
    }

    /// <summary>
    /// The view's browser reference is at offset 100; a view without a browser is skipped.
    /// </summary>
    internal static unsafe void FocusBrowser(CWebView* c)
    {
        CefBrowser* browser = GetBrowser((eu*)((nint)c + 100));
        if (browser != null)
        {
            SetFocus(GetBrowserHost(GetHost(browser)), true);
        }
    }

    internal static unsafe void CloseBrowser(CWebView* c)
    {
        CefBrowser* browser = GetBrowser((eu*)((nint)c + 100));
        if (browser != null)
        {
            CloseBrowser(GetBrowserHost(GetHost(browser)), false);
        }
    }

    /// <summary>
    /// The waveOut device handle at offset 0 is open only while the player plays.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsPlaying(CAudioPlayer* c)
    {
        return *(int*)c != 0;
    }

    internal static unsafe void Close(CWaveOut* c)
    {
        int device = *(int*)c;
        if (device != 0)
        {
            waveOutReset(device);
            waveOutClose(device);
            *(int*)c = 0;
        }
    }

    internal static unsafe void Destroy(CWaveOut* c)
    {
        Close(c);
    }

    internal static unsafe void SetStop(CRTEndPointDetection* c, [MarshalAs(UnmanagedType.U1)] bool bStop)
    {
        *(sbyte*)c = bStop ? (sbyte)1 : (sbyte)0;
    }

    /// <summary>
    /// The iterator holds its buffer's first and last pointers and its position; it is valid for a
    /// buffer that exists when the position lies within it, the end included.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsValid(CGuardedBufferVectorIterator* c)
    {
        uint first = *(uint*)c;
        uint position = *(uint*)((nint)c + 8);
        return first != 0u && position >= first && position <= *(uint*)((nint)c + 4);
    }

    /// <summary>
    /// Receives on the queue at offset 0 until it is closed. No request handler is part of the
    /// server, so each request is answered with 404.
    /// </summary>
    internal static unsafe void ReceiveLoop(MyETHttpServer* c)
    {
        byte* request = stackalloc byte[4096];
        byte* response = stackalloc byte[288];
        // HTTP_RESPONSE StatusCode
        *(ushort*)((nint)response + 8) = 404;
        uint received;
        while (HttpReceiveHttpRequest(*(int*)c, 0ul, 0u, request, 4096u, &received, null) == 0u)
        {
            HttpSendHttpResponse(*(int*)c, *(ulong*)((nint)request + 16), 0u, response, null, null, null, 0u, null, null);
        }
    }

    internal static void WaitAndCloseThread(int hThread)
    {
        WaitForSingleObject(hThread, uint.MaxValue);
        CloseHandle(hThread);
    }
}
