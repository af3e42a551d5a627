/*
 * Gives the application's classes fixed byte sizes and no fields. They serve only as pointer
 * targets that the helpers read at raw offsets, and sizeof and pointer steps use these sizes.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 3396)]
internal struct CMyETToolbar
{
}

[StructLayout(LayoutKind.Sequential, Size = 312)]
internal struct CMainFrame
{
}

/// <summary>
/// The browser reference that FocusBrowser and CloseBrowser read occupies the last 4 of the 104
/// bytes, at offset 100.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 104)]
internal struct CWebView
{
}

[StructLayout(LayoutKind.Sequential, Size = 292)]
internal struct CMyET2App
{
}

[StructLayout(LayoutKind.Sequential, Size = 76)]
internal struct CMyET2Doc
{
}

[StructLayout(LayoutKind.Sequential, Size = 104)]
internal struct CAboutDlg
{
}

internal struct CCustomStatusBar
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CAudioPlayer
{
}

/// <summary>
/// Its 4 bytes are the waveOut device handle; Close zeroes it, so a second Close does nothing.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CWaveOut
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CFileManager
{
}

[StructLayout(LayoutKind.Sequential, Size = 52)]
internal struct COwvPool
{
}

[StructLayout(LayoutKind.Sequential, Size = 1792)]
internal struct ETRecorder
{
}

/// <summary>
/// IsValid reads only the first 12 bytes: the buffer's first pointer, its last pointer and the
/// position.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct CGuardedBufferVectorIterator
{
}

[StructLayout(LayoutKind.Sequential, Size = 1400)]
internal struct PreAmplifier
{
}

[StructLayout(LayoutKind.Sequential, Size = 72)]
internal struct PCMReader
{
}

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct MicrophoneController
{
}

internal struct ModelManager
{
}

internal struct GetScoreXML
{
}

/// <summary>
/// ReceiveLoop takes the request queue handle from the first 4 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 24)]
internal struct MyETHttpServer
{
}

[StructLayout(LayoutKind.Sequential, Size = 12)]
internal struct SimpleApp
{
}

[StructLayout(LayoutKind.Sequential, Size = 52)]
internal struct SimpleHandler
{
}

/// <summary>
/// SetStop writes the stop flag into the first byte.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct CRTEndPointDetection
{
    [StructLayout(LayoutKind.Sequential, Size = 76)]
    internal struct CBufSegment
    {
    }
}

namespace d
{
    internal struct __clr_placement_new_t
    {
    }
}

namespace f
{
    internal struct __clr_placement_new_t
    {
    }
}

namespace g
{
    internal struct __clr_placement_new_t
    {
    }
}

namespace h
{
    internal struct __clr_placement_new_t
    {
    }
}

namespace k
{
    internal struct __clr_placement_new_t
    {
    }
}
