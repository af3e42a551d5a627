// Stand-in for CEF: the libcef C API's string calls and CefShutdown, the C++ wrapper's CefString,
// CefRefCount and CefRefPtr members, and a browser with its host that calls the client's life-span
// handler as CEF does. Reference-counted objects keep their count 8 bytes before their pointer.
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct _cef_string_utf16_t
{
}

[StructLayout(LayoutKind.Sequential, Size = 236)]
internal struct _cef_settings_t
{
}

[StructLayout(LayoutKind.Sequential, Size = 192)]
internal struct _cef_browser_settings_t
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct fk
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CefRefCount
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CefBrowser
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct CefBrowserHost
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct es
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct eu
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct dm
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ey
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ez
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct fa
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct jg
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ej
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct em
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ev
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct kw
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct et
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct ly
{
}

internal struct CefApp
{
}

internal struct CefBeforeDownloadCallback
{
}

internal struct CefBrowserProcessHandler
{
}

internal struct CefClient
{
}

internal struct CefCommandLine
{
}

internal struct CefContextMenuHandler
{
}

internal struct CefDictionaryValue
{
}

internal struct CefDownloadHandler
{
}

internal struct CefDownloadItem
{
}

internal struct CefFrame
{
}

internal struct CefLifeSpanHandler
{
}

internal struct CefListValue
{
}

internal struct CefLoadHandler
{
}

internal struct CefMenuModel
{
}

internal struct CefRequest
{
}

internal struct CefRequestHandler
{
}

internal struct CefSchemeRegistrar
{
}

internal struct CefValue
{
}

internal enum cef_termination_status_t
{
}
internal partial class Module1
{
    internal static unsafe void cef_string_utf16_clear(_cef_string_utf16_t* str)
    {
        delegate*<void*, void> dtor = *(delegate*<void*, void>*)((nint)str + 8);
        if (dtor != null && *(void**)str != null)
        {
            dtor(*(void**)str);
        }
        *(int*)str = 0;
        *(int*)((nint)str + 4) = 0;
        *(int*)((nint)str + 8) = 0;
    }

    /// <summary>
    /// A copy is owned by the string and freed by its dtor; otherwise the string points at src.
    /// </summary>
    internal static unsafe int cef_string_utf16_set(char* src, uint src_len, _cef_string_utf16_t* output, int copy)
    {
        cef_string_utf16_clear(output);
        if (copy != 0)
        {
            char* chars = (char*)NewArray((src_len + 1u) * 2u);
            memmove(chars, src, src_len * 2u);
            chars[src_len] = '\0';
            src = chars;
            *(delegate*<void*, void>*)((nint)output + 8) = &FreeMemory;
        }
        *(char**)output = src;
        *(uint*)((nint)output + 4) = src_len;
        return 1;
    }

    internal static unsafe int cef_string_utf8_to_utf16(sbyte* src, uint src_len, _cef_string_utf16_t* output)
    {
        string text;
        try
        {
            text = new UTF8Encoding(false, true).GetString((byte*)src, (int)src_len);
        }
        catch (ArgumentException)
        {
            return 0;
        }
        fixed (char* chars = text)
        {
            return cef_string_utf16_set(chars, (uint)text.Length, output, 1);
        }
    }

    internal static unsafe int cef_string_ascii_to_utf16(sbyte* src, uint src_len, _cef_string_utf16_t* output)
    {
        char[] chars = new char[src_len];
        for (uint index = 0u; index < src_len; index++)
        {
            chars[index] = (char)(byte)src[index];
        }
        fixed (char* first = chars)
        {
            return cef_string_utf16_set(first, src_len, output, 1);
        }
    }

    /// <summary>
    /// Does nothing in this stub, unlike CEF, where CefShutdown shuts the framework down.
    /// </summary>
    internal static void CefShutdown()
    {
    }

    internal static unsafe void AllocCefString(fk* c)
    {
        if (*(int*)((nint)c + 4) == 0)
        {
            *(void**)((nint)c + 4) = calloc(1u, 12u);
            *(sbyte*)((nint)c + 8) = 1;
        }
    }

    internal static unsafe int AtomicIncrement(int* ptr, int delta)
    {
        return Interlocked.Add(ref *ptr, delta);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool Release(CefRefCount* c)
    {
        return !AtomicDecrement((int*)c);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool HasOneRef(CefRefCount* c)
    {
        return Volatile.Read(ref *(int*)c) == 1;
    }

    internal static unsafe void ReleaseRef(void* p)
    {
        if (p != null)
        {
            Release((CefRefCount*)((nint)p - 8));
        }
    }

    internal static unsafe void Destroy(eu* c)
    {
        ReleaseRef(*(void**)c);
    }

    internal static unsafe void Destroy(ey* c)
    {
        ReleaseRef(*(void**)c);
    }

    internal static unsafe void Destroy(fa* c)
    {
        ReleaseRef(*(void**)c);
    }

    internal static unsafe et* Assign(et* c, CefClient* p)
    {
        if (p != null)
        {
            AtomicIncrement((int*)((nint)p - 8), 1);
        }
        void* old = *(void**)c;
        *(CefClient**)c = p;
        ReleaseRef(old);
        return c;
    }

    /// <summary>
    /// A zeroed object of size bytes after its reference count, which starts at 1.
    /// </summary>
    internal static unsafe void* NewRefCounted(uint size)
    {
        int* block = (int*)calloc(1u, size + 8u);
        *block = 1;
        return block + 2;
    }

    internal static unsafe eu BrowserRef(CefBrowser* browser)
    {
        AtomicIncrement((int*)((nint)browser - 8), 1);
        eu result;
        *(CefBrowser**)&result = browser;
        return result;
    }

    /// <summary>
    /// The browser holds its host at offset 0; the host holds a reference to the client at 0, the
    /// browser at 4 and its focus and closed flags at 8 and 9. The caller owns the browser's first
    /// reference.
    /// </summary>
    internal static unsafe CefBrowser* CreateBrowserSync(CefClient* client)
    {
        // Opens no window and loads no page, unlike CEF's CreateBrowserSync, which also takes
        // window info, a URL and settings; here only the client is wired to the browser.
        CefBrowser* browser = (CefBrowser*)NewRefCounted(4u);
        CefBrowserHost* host = (CefBrowserHost*)NewRefCounted(12u);
        *(CefBrowserHost**)browser = host;
        AtomicIncrement((int*)((nint)client - 8), 1);
        *(CefClient**)host = client;
        *(CefBrowser**)((nint)host + 4) = browser;
        eu created = BrowserRef(browser);
        OnAfterCreated((CefLifeSpanHandler*)client, &created);
        return browser;
    }

    internal static unsafe es* GetHost(CefBrowser* c)
    {
        return (es*)c;
    }

    /// <summary>
    /// Only stores the flag at offset 8, unlike CEF, which moves keyboard focus to the browser.
    /// </summary>
    internal static unsafe void SetFocus(CefBrowserHost* c, [MarshalAs(UnmanagedType.U1)] bool focus)
    {
        *(sbyte*)((nint)c + 8) = focus ? (sbyte)1 : (sbyte)0;
    }

    /// <summary>
    /// The life-span handler may keep the browser open by returning true from DoClose; otherwise it
    /// closes and the handler hears OnBeforeClose.
    /// </summary>
    internal static unsafe void CloseBrowser(CefBrowserHost* c, [MarshalAs(UnmanagedType.U1)] bool force_close)
    {
        // Runs DoClose and OnBeforeClose before returning and ignores force_close, unlike CEF,
        // which closes browsers asynchronously.
        CefLifeSpanHandler* handler = *(CefLifeSpanHandler**)c;
        CefBrowser* browser = *(CefBrowser**)((nint)c + 4);
        eu closing = BrowserRef(browser);
        if (!DoClose(handler, &closing))
        {
            eu closed = BrowserRef(browser);
            OnBeforeClose(handler, &closed);
            *(sbyte*)((nint)c + 9) = 1;
        }
    }
}
