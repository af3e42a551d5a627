/*
 * Runs the program once over a recorded WAV file. It loads the samples and sets up the
 * application, frame, browser view and HTTP server. It pre-amplifies and normalizes the recording,
 * writes the result next to the input under a cleaned name, and tears everything down once Enter
 * is pressed. InitPcmReader supplies the buffer, count and rate that later steps read from the
 * reader record, and WriteWaveFile writes them back out. InitPreAmplifier and AddToHistogram must
 * run before ComputeGain, whose result must be stored at offset 56 before Amplify reads it.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

internal partial class Module1
{
    /// <summary>
    /// The program's start: what InitInstance, Run and ExitInstance do, with the recording read from
    /// a WAV file in place of the microphone. ExitInstance's result is the exit code.
    /// </summary>
    internal static unsafe int Main(string[] args)
    {
        PCMReader* reader = stackalloc PCMReader[1];
        try
        {
            // Exit code 2 means a wrong argument count, and 1 means an unreadable or unsupported
            // file. Only I/O and access errors are caught, and only around this read.
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: start.sh RECORDING.wav");
                return 2;
            }
            if (!InitPcmReader(reader, args[0]))
            {
                Console.Error.WriteLine("{0}: not a 16-bit mono PCM WAV file", args[0]);
                return 1;
            }
        }
        catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }

        // The mutex is created already owned, so ExitInstance can release it before closing the
        // handle at 280. The menu at 288 is what OnClosingMainFrame puts back on the main window.
        CMyET2App* app = stackalloc CMyET2App[1];
        *(int*)((nint)app + 280) = CreateMutexW(null, 1, null);
        *(int*)((nint)app + 288) = CreateMenu();
        SimpleApp* cefApp = (SimpleApp*)NewRefCounted(12u);
        CreateClientHandler(cefApp);
        _cef_settings_t* settings = stackalloc _cef_settings_t[1];
        string programPath = typeof(Module1).Assembly.Location;
        // The string is pinned only for this call, and the final 1 asks cef_string_utf16_set to
        // copy it into the settings field.
        fixed (char* path = programPath)
        {
            // browser_subprocess_path
            cef_string_utf16_set(path, (uint)programPath.Length, (_cef_string_utf16_t*)((nint)settings + 8), 1);
        }
        ClearSettings(settings);

        CMainFrame* frame = stackalloc CMainFrame[1];
        tagCREATESTRUCTW* cs = stackalloc tagCREATESTRUCTW[1];
        tagMINMAXINFO* minMax = stackalloc tagMINMAXINFO[1];
        // PreCreateWindow fills the style at offset 32 of cs. The window is then created with that
        // style at the same 1024 by 768 that OnGetMinMaxInfo sets as the minimum. Its frame is
        // stored at app offset 32 for OnClosingMainFrame.
        PreCreateWindow(frame, cs);
        OnGetMinMaxInfo(frame, minMax);
        Console.WriteLine("window style 0x{0:X8}, minimum size {1}x{2}", *(int*)((nint)cs + 32), *(int*)((nint)minMax + 24), *(int*)((nint)minMax + 28));
        *(int*)((nint)frame + 32) = CreateWindowExW(0u, null, null, *(uint*)((nint)cs + 32), 0, 0, 1024, 768, 0, 0, 0, null);
        *(CMainFrame**)((nint)app + 32) = frame;
        CWebView* view = stackalloc CWebView[1];
        // WS_CHILD
        *(int*)((nint)view + 32) = CreateWindowExW(0u, null, null, 0x40000000u, 0, 0, 1024, 768, *(int*)((nint)frame + 32), 0, 0, null);
        *(CefBrowser**)((nint)view + 100) = CreateBrowserSync(*(CefClient**)((nint)cefApp + 8));
        *(CWebView**)((nint)frame + 216) = view;
        // WA_ACTIVE
        OnActivate(frame, 1u, null, 0);

        // The queue handle goes to offset 0, the URL string to 12 and the thread handle to 20.
        // Close and WaitForThread later read these same fields, and the thread receives the server
        // record as its parameter.
        MyETHttpServer* server = stackalloc MyETHttpServer[1];
        string url = ConfigurationManager.AppSettings["ServerUrl"];
        HttpCreateHttpHandle((int*)server, 0u);
        InitCString((ATL.CString*)((nint)server + 12), url);
        HttpAddUrl(*(int*)server, GetString((ATL.CSimpleString*)((nint)server + 12)), null);
        *(int*)((nint)server + 20) = CreateThread(null, 0u, &ServerThreadProc, server, 0u, null);
        Console.WriteLine("server {0}", url);

        short* samples = *(short**)((nint)reader + 4);
        int count = GetSampleCount(reader);
        // The peak level and contrast belong to the recording as read, before any gain.
        int[] blockPeaks = new int[count / 220];
        int peak = 0;
        // Blocks hold 220 samples, and samples past the last full block count toward peak only.
        // With 1000 samples there are 4 blocks covering 880, and the last 120 feed only peak.
        for (int index = 0; index < count; index++)
        {
            int magnitude = Math.Abs((int)samples[index]);
            peak = Math.Max(peak, magnitude);
            if (index / 220 < blockPeaks.Length)
            {
                blockPeaks[index / 220] = Math.Max(blockPeaks[index / 220], magnitude);
            }
        }
        PreAmplifier* amplifier = stackalloc PreAmplifier[1];
        // The maximum gain is parsed with the invariant culture, while the two targets use the
        // current culture's integer rules.
        InitPreAmplifier(amplifier, double.Parse(ConfigurationManager.AppSettings["PreAmpMaxGain"], CultureInfo.InvariantCulture), int.Parse(ConfigurationManager.AppSettings["PreAmpLowTarget"]), int.Parse(ConfigurationManager.AppSettings["PreAmpHighTarget"]));
        // The whole recording is counted before ComputeGain. The gain is written to offset 56
        // because Amplify reads it from there, and the samples are changed in place.
        AddToHistogram(amplifier, samples, count);
        *(double*)((nint)amplifier + 56) = ComputeGain(amplifier);
        Amplify(amplifier, samples, count, samples, count);
        // The histogram is not rebuilt after amplifying, so the printed percentile levels describe
        // the recording before the gain.
        Console.WriteLine("pre-amplifier gain {0:F3}, 15th percentile level {1}, 95th percentile level {2}", *(double*)((nint)amplifier + 56), GetLowLevel(amplifier), GetHighLevel(amplifier));

        ETRecorder* recorder = stackalloc ETRecorder[1];
        InitRecorder(recorder);
        *(short**)((nint)recorder + 224) = samples;
        *(int*)((nint)recorder + 228) = count;
        RequestStop(recorder);
        NormalizeRecording(recorder);
        float contrast;
        fixed (int* first = blockPeaks)
        {
            contrast = GetContrastValue(first, blockPeaks.Length);
        }
        // A -32768 sample gives peak 32768, which does not fit in a short, hence the clamp to
        // 32767.
        Console.WriteLine("peak level {0:F3}, contrast {1:F3}", PeakToLevel(recorder, (short)Math.Min(peak, 32767)), contrast);

        COwvPool* pool = stackalloc COwvPool[1];
        // The terminator is appended because SanitizeFileName walks to '\0', and it is dropped
        // again when the name is rebuilt. "take.1.wav" becomes "take_1_wav.wav" in the input's
        // directory.
        char[] name = (Path.GetFileName(args[0]) + "\0").ToCharArray();
        fixed (char* chars = name)
        {
            SanitizeFileName(pool, chars);
        }
        string output = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[0])), new string(name, 0, name.Length - 1) + ".wav");
        // The sample rate comes from the fmt chunk, stored at reader offset 8.
        WriteWaveFile(output, samples, count, *(int*)((nint)reader + 8));
        Console.WriteLine("normalized recording {0}", output);

        Console.WriteLine("press Enter to exit");
        Console.ReadLine();
        // The menu goes back on the main window before the frame closes.
        OnClosingMainFrame(app, (CFrameImpl*)((nint)frame + 308));
        OnClose(frame);
        // The server is closed before its thread is waited on, and the sample buffer is freed only
        // after the last use of samples. ExitInstance runs last, so browser shutdown follows the
        // view's CloseBrowser.
        Close(server);
        WaitForThread(server);
        AudioPlayerClose((CAudioPlayer*)((nint)pool + 48));
        FreeBuffers(reader);
        return ExitInstance(app);
    }

    /// <summary>
    /// Reads a 16-bit mono PCM WAV file: the samples into a buffer at offset 4, their count at 68
    /// and the sample rate at 8. False for any other file.
    /// </summary>
    internal static unsafe bool InitPcmReader(PCMReader* c, string path)
    {
        // Errors from File.ReadAllBytes propagate to the catch in Main.
        byte[] file = File.ReadAllBytes(path);
        if (file.Length < 12 || Encoding.ASCII.GetString(file, 0, 4) != "RIFF" || Encoding.ASCII.GetString(file, 8, 4) != "WAVE")
        {
            return false;
        }
        bool pcm16Mono = false;
        int size;
        // The walk starts after the 12-byte RIFF header. Each chunk is an 8-byte header plus its
        // size rounded up to even, so a chunk at 12 with size 17 puts the next at 38. A negative
        // size, or a header that does not fit, ends the walk with false.
        for (int chunk = 12; chunk + 8 <= file.Length && (size = BitConverter.ToInt32(file, chunk + 4)) >= 0; chunk += 8 + (size + 1 & ~1))
        {
            string id = Encoding.ASCII.GetString(file, chunk, 4);
            if (id == "fmt " && size >= 16)
            {
                // fmt must come before data and requires format 1 at +8, one channel at +10 and 16
                // bits at +22. The rate at +12 is stored even when the format is rejected.
                pcm16Mono = BitConverter.ToInt16(file, chunk + 8) == 1 && BitConverter.ToInt16(file, chunk + 10) == 1 && BitConverter.ToInt16(file, chunk + 22) == 16;
                *(int*)((nint)c + 8) = BitConverter.ToInt32(file, chunk + 12);
            }
            else if (id == "data" && pcm16Mono)
            {
                // A data chunk claiming more than the file holds is cut to what remains, and an
                // odd trailing byte is dropped, so 1001 available bytes give 500 samples. Offset
                // 64 is set to 0, which FreeBuffers skips.
                int count = Math.Min(size, file.Length - chunk - 8) / 2;
                void* samples = malloc((uint)count * 2u);
                Marshal.Copy(file, chunk + 8, (IntPtr)samples, count * 2);
                *(void**)((nint)c + 4) = samples;
                *(int*)((nint)c + 64) = 0;
                *(int*)((nint)c + 68) = count;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Writes a 44-byte PCM header and then each sample little-endian. The RIFF size is 36 plus the
    /// data bytes, with one channel, a byte rate of rate × 2 and a block alignment of 2. An
    /// existing file at path is replaced.
    /// </summary>
    internal static unsafe void WriteWaveFile(string path, short* samples, int count, int rate)
    {
        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(36 + count * 2);
            writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(rate);
            writer.Write(rate * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(count * 2);
            for (int index = 0; index < count; index++)
            {
                writer.Write(samples[index]);
            }
        }
    }

    /// <summary>
    /// Clears the sample pointer, the count and two other fields, then returns the same pointer.
    /// Main then sets the samples at 224 and the count at 228.
    /// </summary>
    internal static unsafe ETRecorder* InitRecorder(ETRecorder* c)
    {
        *(int*)((nint)c + 224) = 0;
        *(int*)((nint)c + 228) = 0;
        *(sbyte*)((nint)c + 236) = 0;
        *(int*)((nint)c + 1780) = 0;
        return c;
    }

    /// <summary>
    /// The gain starts at 1 with an empty 328-slot histogram and an empty level list at 1392.
    /// </summary>
    internal static unsafe PreAmplifier* InitPreAmplifier(PreAmplifier* c, double maxGain, int lowTarget, int highTarget)
    {
        *(double*)c = maxGain;
        *(int*)((nint)c + 16) = lowTarget;
        *(int*)((nint)c + 20) = highTarget;
        *(double*)((nint)c + 56) = 1d;
        *(int*)((nint)c + 64) = 0;
        // Slots 0 to 327 are cleared, covering every index GetSlot can produce.
        for (int slot = 0; slot < 328; slot++)
        {
            *(int*)((nint)c + 68 + slot * 4) = 0;
        }
        *(int*)((nint)c + 1392) = 0;
        *(int*)((nint)c + 1396) = 0;
        return c;
    }

    /// <summary>
    /// Counts each sample's magnitude in its slot from GetSlot.
    /// </summary>
    internal static unsafe void AddToHistogram(PreAmplifier* c, short* samples, int count)
    {
        // Each sample adds one to its slot and one to the total at offset 64, keeping the two
        // equal as GetPercentileLevel expects. A -32768 sample has magnitude 32768 and lands in
        // slot 233.
        for (int index = 0; index < count; index++)
        {
            *(int*)((nint)c + 68 + GetSlot(c, Math.Abs((int)samples[index])) * 4) += 1;
            *(int*)((nint)c + 64) += 1;
        }
    }
}
