internal partial class Module1 {
    /// <summary>
    /// Closes the player by treating self as a CWaveOut and passing it to Close. It returns true no
    /// matter what Close did.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AudioPlayerClose(CAudioPlayer* self) {
        Close((CWaveOut*)self);
        return true;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ConvertToCefString(std.@string* str, _cef_string_utf16_t* s) {
        // The int at byte offset 16 of the string object is its current length. Passing that
        // length bounds the UTF-8 to UTF-16 conversion. The result is true only when CEF reports a
        // nonzero status.
        uint length = (uint)(*(int*)((nint)str + 16));
        return cef_string_utf8_to_utf16(StringChars((std.string_val*)str), length, s) != 0;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ConvertToCefString(std.wstring* str, _cef_string_utf16_t* s) {
        uint length = (uint)(*(int*)((nint)str + 16));
        // The final argument 1 asks CEF to copy the wide characters into s. That way s does not
        // refer to the wstring's own buffer. The length again comes from offset 16.
        return cef_string_utf16_set(StringChars((std.wstring_val*)str), length, s, 1) != 0;
    }
    /// <summary>
    /// Both this method and GetMessageMap return shared per-class data and ignore any instance.
    /// </summary>
    internal static unsafe CRuntimeClass* GetThisClass() {
        return GetWebViewClass();
    }
    internal static unsafe AFX_MSGMAP* GetMessageMap(CWebView* self) {
        return GetWebViewMessageMap();
    }
    internal static unsafe void OnDraw(CWebView* self, CDC* pDC) {
    }
    internal static unsafe void MapDestroy(std.dq* self) {
        // Empties the whole tree by passing self as both the tree and its allocator to
        // TreeEraseHead.
        TreeEraseHead((std.fw*)self, (std.gd*)self);
    }
    /// <summary>
    /// This getter and the ones after it read the raw pointer held in the wrapper's first word.
    /// They do not change any reference count.
    /// </summary>
    internal static unsafe CefBrowserHost* GetBrowserHost(es* self) {
        return *(CefBrowserHost**)self;
    }
    internal static unsafe CefBrowser* GetBrowser(eu* self) {
        return *(CefBrowser**)self;
    }
    internal static unsafe CefFrame* GetFrame(dm* self) {
        return *(CefFrame**)self;
    }
    internal static unsafe std.@string* StringAssign(std.@string* self, sbyte* _Ptr) {
        // Finds the NUL terminator to get the length. An empty string leaves end at _Ptr, so the
        // length is 0. For "abc", end stops 3 bytes in and 3 is passed to the overload that takes
        // a pointer and a length.
        sbyte* end = _Ptr;
        if (*_Ptr != 0) {
            do {
                end = (sbyte*)((nint)end + 1);
            } while (*end != 0);
        }
        int length = (int)((nint)end - (nint)_Ptr);
        return StringAssign(self, _Ptr, (uint)length);
    }
    internal static unsafe std.@string* StringAssign(std.@string* self, std.@string* _Right) {
        // Self-assignment must return early, because StringTidy clears self before
        // StringTakeContents copies from _Right.
        if ((nint)self == (nint)_Right) {
            return self;
        }
        StringTidy(self);
        StringTakeContents(self, _Right);
        return self;
    }
    internal static unsafe void DestroyStorage(std.fx* self) {
    }
    internal static unsafe void DestroyStorage(std.fy* self) {
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SetCefString(fk* self, std.wstring* str) {
        // An empty source string (length 0 at offset 16) does not allocate anything. If a CEF
        // string is already held at offset 4 of self, it is cleared, and the result is true.
        if (*(int*)((nint)str + 16) == 0) {
            _cef_string_utf16_t* value = *(_cef_string_utf16_t**)((nint)self + 4);
            if (value != null) {
                cef_string_utf16_clear(value);
            }
            return true;
        }
        // AllocCefString must run first so that offset 4 holds a target string before the
        // conversion writes into it.
        AllocCefString(self);
        return ConvertToCefString(str, *(_cef_string_utf16_t**)((nint)self + 4));
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool SetCefString(fk* self, std.@string* str) {
        if (*(int*)((nint)str + 16) == 0) {
            _cef_string_utf16_t* value = *(_cef_string_utf16_t**)((nint)self + 4);
            if (value != null) {
                cef_string_utf16_clear(value);
            }
            return true;
        }
        AllocCefString(self);
        return ConvertToCefString(str, *(_cef_string_utf16_t**)((nint)self + 4));
    }
    /// <summary>
    /// The byte at offset 8 marks whether self owns the string at offset 4. An owned string is
    /// cleared and its 12-byte struct deleted. An unowned one is only detached. Both cases leave
    /// the pointer null and the flag zero, so a second call does nothing.
    /// </summary>
    internal static unsafe void ClearCefString(fk* self) {
        _cef_string_utf16_t* value = *(_cef_string_utf16_t**)((nint)self + 4);
        if (value != null) {
            if (*(byte*)((nint)self + 8) != 0) {
                cef_string_utf16_clear(value);
                delete((void*)value, 12u);
            }
            *(_cef_string_utf16_t**)((nint)self + 4) = null;
            *(sbyte*)((nint)self + 8) = 0;
        }
    }
    internal static unsafe void DestroyBuffer(std.wstring_val._Bxty* self) {
    }
    internal static unsafe void DestroyBuffer(std.string_val._Bxty* self) {
    }
    /// <summary>
    /// Puts the string into its empty small-buffer state: length 0 at offset 16, capacity 15 at
    /// offset 20, and a NUL in the inline buffer. No heap memory is involved.
    /// </summary>
    internal static unsafe void StringInitEmpty(std.@string* self) {
        *(int*)((nint)self + 16) = 0;
        *(int*)((nint)self + 20) = 15;
        *(sbyte*)self = 0;
    }
    /// <summary>
    /// The byte at offset 13 of a node is nonzero for the sentinel, which ends both the loop and
    /// the recursion. The subtree linked at offset 8 is erased recursively. The link at offset 0 is
    /// followed in the loop, so the recursion only deepens along offset-8 links.
    /// </summary>
    internal static unsafe void TreeEraseNodes(std.fw* self, std.gd* _Al, std.fv* _Rootnode) {
        if (*(sbyte*)((nint)_Rootnode + 13) == 0) {
            do {
                TreeEraseNodes(self, _Al, *(std.fv**)((nint)_Rootnode + 8));
                // The node is saved and the offset-0 link read before TreeFreeNode runs. Reading
                // the link after the free would touch released memory.
                std.fv* node = _Rootnode;
                _Rootnode = *(std.fv**)_Rootnode;
                TreeFreeNode(_Al, node);
            } while (*(sbyte*)((nint)_Rootnode + 13) == 0);
        }
    }
    /// <summary>
    /// Both MaxSize overloads return fixed caps and never look at self.
    /// </summary>
    internal static unsafe uint MaxSize(std.wstring* self) {
        return 2147483646u;
    }
    internal static unsafe uint MaxSize(std.@string* self) {
        return 2147483647u;
    }
    internal static unsafe sbyte* AllocateChars(std.gb* self, uint _Count) {
        void* memory;
        if (_Count == 0u) {
            memory = null;
        } else if (_Count >= 4096u) {
            memory = AllocateAligned(_Count);
        } else {
            memory = @new(_Count);
        }
        return (sbyte*)memory;
    }
    /// <summary>
    /// Reserves 35 extra bytes: room to round up to a 32-byte boundary plus 4 bytes for a
    /// back-pointer. If adding 35 wraps around, the sum is not larger than _Bytes. For example,
    /// 0xFFFFFFF0 becomes 19, and that raises the bad-length error.
    /// </summary>
    internal static unsafe void* AllocateAligned(uint _Bytes) {
        uint blockSize = _Bytes + 35u;
        if (blockSize <= _Bytes) {
            ThrowBadArrayNewLength();
        }
        void* block = @new(blockSize);
        if (block == null) {
            // A null result from @new is handed to _invoke_watson instead of being returned.
            _invoke_watson(null, null, null, 0u, 0u);
        }
        // Rounds block+35 down to a multiple of 32. The result lies between block+4 and block+35,
        // so _Bytes still fit. Example: block 0x1004 gives 0x1027, which rounds to 0x1020. The raw
        // block address is then stored in the 4 bytes at 0x101C.
        void* aligned = (void*)(((nint)block + 35) & ~(nint)31);
        *(int*)((nint)aligned - 4) = (int)(nint)block;
        return aligned;
    }
    internal static unsafe char* AllocateWideChars(std.gc* self, uint _Count) {
        // The count is rejected before doubling, so _Count << 1 cannot wrap.
        if (_Count > 2147483647u) {
            ThrowBadArrayNewLength();
        }
        // The thresholds use bytes, not characters. 2048 wide chars make 4096 bytes and so take
        // the aligned path.
        uint byteCount = _Count << 1;
        void* memory;
        if (byteCount == 0u) {
            memory = null;
        } else if (byteCount >= 4096u) {
            memory = AllocateAligned(byteCount);
        } else {
            memory = @new(byteCount);
        }
        return (char*)memory;
    }
    internal static unsafe void EnableControl(CWnd* self) {
        // The int at offset 32 is passed as the window handle. A second argument of 1 enables the
        // window and 0 (in DisableControl) disables it.
        EnableWindow(*(int*)((nint)self + 32), 1);
    }
    internal static unsafe void DisableControl(CWnd* self) {
        EnableWindow(*(int*)((nint)self + 32), 0);
    }
    internal static unsafe void DoDataExchange(CWnd* self, CDataExchange* pDX) {
    }
    internal static unsafe void Dump(CObject* self, CDumpContext* dc) {
    }
    internal static unsafe void AssertValid(CObject* self) {
    }
    internal static unsafe void Serialize(CObject* self, CArchive* ar) {
    }
    internal static unsafe void delete(void* pointer, void* place, h.__clr_placement_new_t tag) {
    }
    internal static unsafe void FreeMemory(void* p) {
        delete(p);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool AtomicDecrement(int* ptr) {
        return AtomicIncrement(ptr, -1) != 0;
    }
    /// <summary>
    /// Clears only the eight string fields at these offsets. The first six are 12 bytes apart, one
    /// CEF string struct each. The other fields between and after them are left unchanged.
    /// </summary>
    internal static unsafe void ClearBrowserSettings(_cef_browser_settings_t* s) {
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 8));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 20));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 32));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 44));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 56));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 68));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 96));
        cef_string_utf16_clear((_cef_string_utf16_t*)((nint)s + 180));
    }
    internal static unsafe void OnContextInitialized(CefBrowserProcessHandler* self) {
    }
    /// <summary>
    /// This callback and the similar ones below do nothing except pass their wrapper argument to
    /// Destroy.
    /// </summary>
    internal static unsafe void OnBeforeChildProcessLaunch(CefBrowserProcessHandler* self, fa* command_line) {
        Destroy(command_line);
    }
    internal static unsafe void OnRenderProcessThreadCreated(CefBrowserProcessHandler* self, ey* extra_info) {
        Destroy(extra_info);
    }
    internal static unsafe void OnScheduleMessagePumpWork(CefBrowserProcessHandler* self, long delay_ms) {
    }
    internal static unsafe void OnBeforeCommandLineProcessing(CefApp* self, fk* process_type, fa* command_line) {
        Destroy(command_line);
    }
    internal static unsafe void OnRegisterCustomSchemes(CefApp* self, CefSchemeRegistrar* registrar) {
    }
    /// <summary>
    /// The reference count lives 8 bytes before the SimpleApp pointer. AddRef, Release and
    /// HasOneRef must all use the same offset.
    /// </summary>
    internal static unsafe void AddRef(SimpleApp* self) {
        AtomicIncrement((int*)((nint)self - 8), 1);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Release(SimpleApp* self) {
        return Release((CefRefCount*)((nint)self - 8));
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasOneRef(SimpleApp* self) {
        return HasOneRef((CefRefCount*)((nint)self - 8));
    }
    internal static unsafe void Destroy(CefApp* self) {
    }
    internal static unsafe void Destroy(CefBrowserProcessHandler* self) {
    }
    internal static unsafe void CreateClientHandler(SimpleApp* self) {
        SimpleHandler* handler = (SimpleHandler*)@new(60u);
        SimpleHandler* constructed;
        bool done = false;
        try {
            if (handler != null) {
                constructed = InitSimpleHandler(handler, 1);
            } else {
                constructed = null;
            }
            done = true;
        } finally {
            if (!done) {
                delete((void*)handler, 60u);
            }
        }
        Assign((et*)((nint)self + 8), (CefClient*)constructed);
    }
    internal static unsafe CefCommandLine* GetCefCommandLine(fa* self) {
        return *(CefCommandLine**)self;
    }
    internal static unsafe void delete(void* pointer, void* place, f.__clr_placement_new_t tag) {
    }
    internal static unsafe void OnAfterCreated(CefLifeSpanHandler* self, eu* browser) {
        Destroy(browser);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool DoClose(CefLifeSpanHandler* self, eu* browser) {
        Destroy(browser);
        return false;
    }
    internal static unsafe void OnBeforeClose(CefLifeSpanHandler* self, eu* browser) {
        Destroy(browser);
    }
    internal static unsafe void OnLoadingStateChange(CefLoadHandler* self, eu* browser, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isLoading, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool canGoBack, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool canGoForward) {
        Destroy(browser);
    }
    internal static unsafe void OnPluginCrashed(CefRequestHandler* self, eu* browser, fk* plugin_path) {
        Destroy(browser);
    }
    internal static unsafe void OnRenderViewReady(CefRequestHandler* self, eu* browser) {
        Destroy(browser);
    }
    internal static unsafe void OnRenderProcessTerminated(CefRequestHandler* self, eu* browser, cef_termination_status_t status) {
        Destroy(browser);
    }
    /// <summary>
    /// Same 8-byte back-offset to the reference count as SimpleApp, shared with Release and
    /// HasOneRef below.
    /// </summary>
    internal static unsafe void AddRef(SimpleHandler* self) {
        AtomicIncrement((int*)((nint)self - 8), 1);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Release(SimpleHandler* self) {
        return Release((CefRefCount*)((nint)self - 8));
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasOneRef(SimpleHandler* self) {
        return HasOneRef((CefRefCount*)((nint)self - 8));
    }
    internal static unsafe void Destroy(CefClient* self) {
    }
    internal static unsafe void Destroy(CefLifeSpanHandler* self) {
    }
    internal static unsafe void Destroy(CefLoadHandler* self) {
    }
    internal static unsafe void Destroy(CefContextMenuHandler* self) {
    }
    internal static unsafe void Destroy(CefDownloadHandler* self) {
    }
    internal static unsafe void Destroy(CefRequestHandler* self) {
    }
    internal static unsafe CefBeforeDownloadCallback* GetBeforeDownloadCallback(jg* self) {
        return *(CefBeforeDownloadCallback**)self;
    }
    internal static unsafe CefDownloadItem* GetDownloadItem(ej* self) {
        return *(CefDownloadItem**)self;
    }
    internal static unsafe CefMenuModel* GetMenuModel(em* self) {
        return *(CefMenuModel**)self;
    }
    internal static unsafe CefRequest* GetRequest(ev* self) {
        return *(CefRequest**)self;
    }
    /// <summary>
    /// Wide version of the empty state: capacity 7 and a zero first wide character in the inline
    /// buffer.
    /// </summary>
    internal static unsafe void StringInitEmpty(std.wstring* self) {
        *(int*)((nint)self + 16) = 0;
        *(int*)((nint)self + 20) = 7;
        *(short*)self = 0;
    }
    internal static unsafe void NormalizeRecording(ETRecorder* self) {
        // Normalizes the recorder's own buffer in place. The sample pointer is read from offset
        // 224 and the sample count from offset 228.
        NormalizeVolume(self, *(short**)((nint)self + 224), *(int*)((nint)self + 228));
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool RequestStop(ETRecorder* self) {
        if (*(byte*)((nint)self + 236) != 1) {
            *(sbyte*)((nint)self + 236) = 1;
            SetStop((CRTEndPointDetection*)((nint)self + 248), true);
            *(int*)((nint)self + 1780) = -3;
        }
        return true;
    }
    internal static unsafe void NormalizeVolume(ETRecorder* self, short* pSamples, int nNumOfSamples) {
        // Samples are split into blocks of 220. Any trailing partial block is left out of peak
        // finding but is still scaled below. With fewer than 220 samples, blockCount is 0 and no
        // peaks are collected.
        int blockCount = nNumOfSamples / 220;
        int byteCount;
        // Block counts too large to shift left by 2 pass -1 (0xFFFFFFFF) to NewArray instead of a
        // wrapped small size.
        if ((uint)blockCount <= 1073741823u) {
            byteCount = blockCount << 2;
        } else {
            byteCount = -1;
        }
        int* peaks = (int*)NewArray((uint)byteCount);
        int block = 0;
        short* blockStart;
        if (0 < blockCount) {
            blockStart = pSamples;
            do {
                int peak = -32768;
                short* sample = blockStart;
                uint remaining = 220u;
                do {
                    // The sample is widened to int before Abs, so -32768 yields 32768 without
                    // overflow. Each block's peak is therefore at least 0.
                    int magnitude = System.Math.Abs((int)(*sample));
                    if (peak <= magnitude) {
                        peak = magnitude;
                    }
                    sample = (short*)((nint)sample + 2);
                    remaining = remaining - 1u;
                } while (remaining > 0u);
                *(int*)(block * 4 + (nint)peaks) = peak;
                block = block + 1;
                blockStart = sample;
            } while (block < blockCount);
        }
        int referencePeak = GetReferencePeak(self, peaks, blockCount);
        // A reference of 0 (silence) or -32768 (fewer than three blocks) leaves the samples
        // unchanged. The peak array is still freed.
        if (referencePeak <= 0) {
            FreeMemory((void*)peaks);
            return;
        }
        // The gain scales the reference peak to 13106.8. A reference of 6553 gives a gain of about
        // 2.0.
        float gain = (float)(13106.7998046875 / (float)referencePeak);
        int index = 0;
        if (0 < nNumOfSamples) {
            do {
                // Products are truncated toward zero and then clamped into the short range. With
                // gain 2.0, a sample of 20000 becomes 32767 and -1000 becomes -2000.
                int scaled = (int)((double)(*(short*)(index * 2 + (nint)pSamples)) * (double)gain);
                int clamped;
                if (scaled >= 32767) {
                    clamped = 32767;
                } else if (scaled <= -32768) {
                    clamped = -32768;
                } else {
                    clamped = scaled;
                }
                *(short*)(index * 2 + (nint)pSamples) = (short)clamped;
                index = index + 1;
            } while (index < nNumOfSamples);
        }
        FreeMemory((void*)peaks);
    }
    /// <summary>
    /// The result is the third-highest value. Fewer than three values return -32768, which
    /// NormalizeVolume treats as "do not scale".
    /// </summary>
    internal static unsafe int GetReferencePeak(ETRecorder* self, int* arr, int nSize) {
        int value;
        int highest = -32768;
        int second = -32768;
        int third = -32768;
        int index = 0;
        if (0 < nSize) {
            do {
                value = System.Math.Abs(*(int*)(index * 4 + (nint)arr));
                // Strict comparisons let equal values fill separate ranks. Peaks {5, 5, 3} return
                // 3, and {5, 5, 5} return 5. Values are taken as absolute.
                if (value > highest) {
                    third = second;
                    second = highest;
                    highest = value;
                } else if (value > second) {
                    third = second;
                    second = value;
                } else if (value > third) {
                    third = value;
                }
                index = index + 1;
            } while (index < nSize);
        }
        return third;
    }
    internal static unsafe int GetRecordState(ETRecorder* self) {
        // The state read here is set to -3 by RequestStop.
        return *(int*)((nint)self + 1780);
    }
    internal static unsafe void SetDurationSeconds(ETRecorder* self, double secs) {
        *(double*)((nint)self + 1784) = secs;
    }
    internal static unsafe double PeakToLevel(ETRecorder* self, short peakvalue) {
        // Computes log10(peak / 32767 × 10). A full-scale peak of 32767 gives 1, and 3277 gives
        // about 0. A zero peak gives negative infinity and a negative peak gives NaN, as
        // Math.Log10 does. The result is narrowed to float before being returned as double.
        return (float)System.Math.Log10((double)(float)(peakvalue / 32767d * 10d));
    }
    internal static unsafe void ReleaseSingleLock(CSingleLock* self) {
        Unlock(self);
    }
    /// <summary>
    /// Ignores dwTimeout, blocks on the critical section stored at offset 8, and always returns 1.
    /// </summary>
    internal static unsafe int Lock(CCriticalSection* self, uint dwTimeout) {
        EnterCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 8));
        return 1;
    }
    /// <summary>
    /// The base overload does nothing, and previousCount is left unwritten.
    /// </summary>
    internal static unsafe int Unlock(CSyncObject* self, int count, int* previousCount) {
        return 1;
    }
    internal static unsafe int Unlock(CCriticalSection* self) {
        LeaveCriticalSection((_RTL_CRITICAL_SECTION*)((nint)self + 8));
        return 1;
    }
    internal static unsafe int InitCriticalSection(CCriticalSection* self) {
        // Uses a spin count of 0. Returns 0 on success. On failure a positive Win32 error is
        // turned into an HRESULT as (error & 0xFFFF) | 0x80070000, so error 8 becomes 0x80070008.
        // Values that are zero or negative as int are returned unchanged.
        if (InitializeCriticalSectionAndSpinCount((_RTL_CRITICAL_SECTION*)((nint)self + 8), 0u) == 0) {
            uint error = GetLastError();
            uint result;
            if ((int)error <= 0) {
                result = error;
            } else {
                result = error & 65535u | 2147942400u;
            }
            return (int)result;
        }
        return 0;
    }
    internal static unsafe void Destroy(CObject* self) {
    }
    internal static void ThrowHResult(int hr) {
        // That one HRESULT raises an MFC memory exception. Every other value raises an OLE
        // exception carrying hr.
        if (hr == -2147024882) {
            AfxThrowMemoryException();
        }
        AfxThrowOleException(hr);
    }
    internal static unsafe CFont* GetFont(CWnd* self) {
        // Sends message 49 (WM_GETFONT) to the handle at offset 32 and wraps the returned font
        // handle through FontFromHandle.
        return (CFont*)FontFromHandle(SendMessageW(*(int*)((nint)self + 32), 49u, 0u, 0));
    }
    /// <summary>
    /// Returns 1 − mean/topMean, where topMean averages the largest tenth of the values. Example:
    /// nine 10s and one 100 give a mean of 19, a top of 100, and a result of 0.81. A topMean of 0
    /// returns 1. With fewer than 10 values topCount is 0, so topMean is NaN, which fails the == 0
    /// test and is returned as NaN.
    /// </summary>
    internal static unsafe float GetContrastValue(int* ary, int nSize) {
        float topAverage;
        float average = 0f;
        topAverage = 0f;
        int topIndex;
        int index = 0;
        if (0 < nSize) {
            do {
                average = (float)((double)(float)(*(int*)(index * 4 + (nint)ary)) + (double)average);
                index = index + 1;
            } while (index < nSize);
        }
        average = (float)((double)average / (double)(float)nSize);
        int topCount;
        std.kc pred = default(std.kc);
        int* end = (int*)(nSize * 4 + (nint)ary);
        // Sorts the caller's array in place in descending order. The first topCount entries are
        // then the largest, and the caller sees the reordered array.
        SortDescending(ary, end, (int)((nint)end - (nint)ary >> 2), pred);
        topIndex = 0;
        topCount = nSize / 10;
        if (0 < topCount) {
            do {
                topAverage = (float)((double)(float)(*(int*)(topIndex * 4 + (nint)ary)) + (double)topAverage);
                topIndex = topIndex + 1;
            } while (topIndex < topCount);
        }
        topAverage = (float)((double)topAverage / (double)(float)topCount);
        if (topAverage == 0f) {
            return 1f;
        }
        return (float)(1d - (double)average / (double)topAverage);
    }
    internal static unsafe void TrimTrailingSpace(GetScoreXML* self, ATL.CString* str) {
        int last;
        int length = GetLength((ATL.CSimpleString*)str);
        // Removes at most one trailing space, so "ab  " becomes "ab ". An empty string is left
        // unchanged.
        if (length > 0) {
            last = length - 1;
            if (GetAt((ATL.CSimpleString*)str, last) == ' ') {
                Delete(str, last, 1);
            }
        }
    }
    /// <summary>
    /// Sorts [_First, _Last) in descending order. A value larger than the first element shifts the
    /// whole sorted prefix up one slot through MoveBackward and takes the front. Otherwise larger
    /// neighbours are shifted right until an element that is not smaller is found. The first
    /// element stops that scan, so no bounds check is needed. Equal values keep their order.
    /// Example: [3, 1, 4] becomes [4, 3, 1].
    /// </summary>
    internal static unsafe int* InsertionSortDescending(int* _First, int* _Last, std.kc _Pred) {
        if ((nint)_First != (nint)_Last) {
            int* next = (int*)((nint)_First + 4);
            if ((nint)next != (nint)_Last) {
                do {
                    int* previous;
                    int value;
                    int* hole = next;
                    value = *next;
                    if (value > *_First) {
                        MoveBackward(_First, next, (int*)((nint)next + 4));
                        *_First = value;
                    } else {
                        previous = next;
                        while (true) {
                            previous = (int*)((nint)previous - 4);
                            int previousValue = *previous;
                            if (!(value > previousValue)) {
                                break;
                            }
                            *hole = previousValue;
                            hole = previous;
                        }
                        *hole = value;
                    }
                    next = (int*)((nint)next + 4);
                } while ((nint)next != (nint)_Last);
            }
        }
        return _Last;
    }
    internal static unsafe std.kh* PartitionByPivot(std.kh* self, int* _First, int* _Last, std.kc _Pred) {
        int* pivotFirst, pivotLast, greaterPos, lessPos, probe;
        // The byte distance shifted right by 3 is half the element count, converted back to a
        // 4-byte index. For 10 elements, mid is index 5.
        int* mid = (int*)(((nint)_Last - (nint)_First >> 3) * 4 + (nint)_First);
        // GuessMedian orders the first, middle and last elements so that a median-like value sits
        // at mid and becomes the pivot.
        GuessMedian(_First, mid, (int*)((nint)_Last - 4), _Pred);
        // The pivot range [pivotFirst, pivotLast) first grows over neighbours equal to the pivot.
        // Values are compared only with > in both directions, not through _Pred.
        pivotFirst = mid;
        pivotLast = (int*)((nint)mid + 4);
        if ((nuint)(nint)_First < (nuint)(nint)mid) {
            do {
                int* before = (int*)((nint)pivotFirst - 4);
                int beforeValue = *before;
                int firstPivotValue = *pivotFirst;
                if (beforeValue > firstPivotValue || firstPivotValue > beforeValue) {
                    break;
                }
                pivotFirst = before;
            } while ((nuint)(nint)_First < (nuint)(nint)pivotFirst);
        }
        if ((nuint)(nint)pivotLast < (nuint)(nint)_Last) {
            int pivotValue = *pivotFirst;
            do {
                int afterValue = *pivotLast;
                if (afterValue > pivotValue || pivotValue > afterValue) {
                    break;
                }
                pivotLast = (int*)((nint)pivotLast + 4);
            } while ((nuint)(nint)pivotLast < (nuint)(nint)_Last);
        }
        greaterPos = pivotLast;
        lessPos = pivotFirst;
        while (true) {
            // Scans right. Smaller values stay, equal values are swapped onto the end of the pivot
            // range, and the scan stops at a larger value that belongs on the left.
            if ((nuint)(nint)greaterPos < (nuint)(nint)_Last) {
                do {
                    int upperPivot = *pivotFirst;
                    int upperValue = *greaterPos;
                    if (!(upperPivot > upperValue)) {
                        if (upperValue > upperPivot) {
                            break;
                        }
                        if ((nint)pivotLast != (nint)greaterPos) {
                            int displaced = *pivotLast;
                            *pivotLast = upperValue;
                            *greaterPos = displaced;
                            pivotLast = (int*)((nint)pivotLast + 4);
                        } else {
                            pivotLast = (int*)((nint)pivotLast + 4);
                        }
                    }
                    greaterPos = (int*)((nint)greaterPos + 4);
                } while ((nuint)(nint)greaterPos < (nuint)(nint)_Last);
            }
            // Mirror scan to the left. Larger values stay, equal values join the front of the
            // pivot range, and the scan stops at a smaller value that belongs on the right.
            if ((nuint)(nint)_First < (nuint)(nint)lessPos) {
                probe = (int*)((nint)lessPos - 4);
                do {
                    int lowerValue = *probe;
                    int lowerPivot = *pivotFirst;
                    if (!(lowerValue > lowerPivot)) {
                        if (lowerPivot > lowerValue) {
                            break;
                        }
                        pivotFirst = (int*)((nint)pivotFirst - 4);
                        if ((nint)pivotFirst != (nint)probe) {
                            int displacedLower = *pivotFirst;
                            *pivotFirst = lowerValue;
                            *probe = displacedLower;
                        }
                    }
                    lessPos = (int*)((nint)lessPos - 4);
                    probe = (int*)((nint)probe - 4);
                } while ((nuint)(nint)_First < (nuint)(nint)lessPos);
            }
            // If only the right scan is stuck, the pivot block moves one slot right so the larger
            // value lands just before it. If only the left scan is stuck, the block moves one slot
            // left. If both are stuck, the two values are swapped. The loop ends when both scans
            // reach the bounds.
            if ((nint)lessPos == (nint)_First) {
                if ((nint)greaterPos == (nint)_Last) {
                    break;
                }
                if ((nint)pivotLast != (nint)greaterPos) {
                    int swapLast = *pivotFirst;
                    *pivotFirst = *pivotLast;
                    *pivotLast = swapLast;
                }
                pivotLast = (int*)((nint)pivotLast + 4);
                int swapGreater = *pivotFirst;
                *pivotFirst = *greaterPos;
                *greaterPos = swapGreater;
                pivotFirst = (int*)((nint)pivotFirst + 4);
                greaterPos = (int*)((nint)greaterPos + 4);
            } else if ((nint)greaterPos == (nint)_Last) {
                lessPos = (int*)((nint)lessPos - 4);
                pivotFirst = (int*)((nint)pivotFirst - 4);
                if ((nint)lessPos != (nint)pivotFirst) {
                    int swapLess = *lessPos;
                    *lessPos = *pivotFirst;
                    *pivotFirst = swapLess;
                }
                pivotLast = (int*)((nint)pivotLast - 4);
                int swapPivot = *pivotFirst;
                *pivotFirst = *pivotLast;
                *pivotLast = swapPivot;
            } else {
                lessPos = (int*)((nint)lessPos - 4);
                int swapBoth = *greaterPos;
                *greaterPos = *lessPos;
                *lessPos = swapBoth;
                greaterPos = (int*)((nint)greaterPos + 4);
            }
        }
        *(int**)self = pivotFirst;
        *(int**)((nint)self + 4) = pivotLast;
        return self;
    }
    /// <summary>
    /// Moves the hole down to a leaf, always promoting the smaller child. If the right child is
    /// greater, the left one is taken. Parents therefore never exceed their children, and
    /// PushHeapByIndex then floats *_Val back up from that leaf.
    /// </summary>
    internal static unsafe void PopHeapHoleByIndex(int* _First, int _Hole, int _Bottom, int* _Val, std.kc _Pred) {
        int child, maxNonLeaf;
        int top = _Hole;
        child = _Hole;
        maxNonLeaf = _Bottom - 1 >> 1;
        if (_Hole < maxNonLeaf) {
            do {
                child = child * 2 + 2;
                if (*(int*)(child * 4 + (nint)_First) > *(int*)(child * 4 + (nint)_First - 4)) {
                    child = child - 1;
                }
                *(int*)(_Hole * 4 + (nint)_First) = *(int*)(child * 4 + (nint)_First);
                _Hole = child;
            } while (child < maxNonLeaf);
        }
        // With an even _Bottom, the last internal node has only one child. Example: _Bottom 6
        // gives maxNonLeaf 2, whose only child is index 5, so that element fills the hole.
        if (child == maxNonLeaf && _Bottom % 2 == 0) {
            *(int*)(_Hole * 4 + (nint)_First) = *(int*)(_Bottom * 4 + (nint)_First - 4);
            _Hole = _Bottom - 1;
        }
        PushHeapByIndex(_First, _Hole, top, _Val, _Pred);
    }
    internal static unsafe void GuessMedian(int* _First, int* _Mid, int* _Last, std.kc _Pred) {
        int step;
        int* lastMid, firstMid;
        int twoSteps;
        // _Last points at the last element itself, so count is one less than the number of
        // elements. Above 40, three medians of three are taken around the start, middle and end,
        // then a median of their middles. Example: count 80 gives step 10 and samples at offsets
        // 0, 10, 20 from each end and ±10 around mid.
        int count = (int)((nint)_Last - (nint)_First >> 2);
        if (40 < count) {
            step = count + 1 >> 3;
            twoSteps = step << 1;
            firstMid = (int*)((nint)_First + step * 4);
            MedianOfThree(_First, firstMid, (int*)(twoSteps * 4 + (nint)_First), _Pred);
            MedianOfThree((int*)((nint)_Mid - step * 4), _Mid, (int*)(step * 4 + (nint)_Mid), _Pred);
            lastMid = (int*)((nint)_Last - step * 4);
            MedianOfThree((int*)((nint)_Last - twoSteps * 4), lastMid, _Last, _Pred);
            MedianOfThree(firstMid, _Mid, lastMid, _Pred);
        } else {
            MedianOfThree(_First, _Mid, _Last, _Pred);
        }
    }
    internal static unsafe int* MoveBackward(int* _First, int* _Last, int* _Dest) {
        // Copies [_First, _Last) so that the copy ends at _Dest. memmove allows the ranges to
        // overlap. The return value is the start of the destination.
        uint byteCount = (uint)(int)((nint)_Last - (nint)_First);
        return (int*)memmove((void*)((nint)_Dest - (int)byteCount), (void*)_First, byteCount);
    }
    internal static unsafe void PushHeapByIndex(int* _First, int _Hole, int _Top, int* _Val, std.kc _Pred) {
        // Raises the hole toward _Top while the parent is greater than *_Val, moving each such
        // parent down one level. The value is then written once at the final hole.
        int parent = _Hole - 1 >> 1;
        if (_Top < _Hole) {
            do {
                int value = *(int*)(parent * 4 + (nint)_First);
                if (!(value > *_Val)) {
                    break;
                }
                *(int*)(_Hole * 4 + (nint)_First) = value;
                _Hole = parent;
                parent = parent - 1 >> 1;
            } while (_Top < _Hole);
        }
        *(int*)(_Hole * 4 + (nint)_First) = *_Val;
    }
    /// <summary>
    /// Leaves the three slots so that *_First ≥ *_Mid ≥ *_Last. Example: (1, 2, 3) becomes (2, 1,
    /// 3), then (2, 3, 1), then (3, 2, 1).
    /// </summary>
    internal static unsafe void MedianOfThree(int* _First, int* _Mid, int* _Last, std.kc _Pred) {
        int lastValue, firstValue;
        int midValue = *_Mid;
        firstValue = *_First;
        if (midValue > firstValue) {
            *_Mid = firstValue;
            *_First = midValue;
        }
        lastValue = *_Last;
        if (lastValue > *_Mid) {
            *_Last = *_Mid;
            *_Mid = lastValue;
            int newFirst = *_First;
            if (lastValue > newFirst) {
                *_Mid = newFirst;
                *_First = lastValue;
            }
        }
    }
    internal static unsafe void delete(void* pointer, void* place, k.__clr_placement_new_t tag) {
    }
    internal static unsafe void DestroyObjectStore(std.dj* self) {
        // The string storage at offset 80 has its elements destroyed first. VectorTidy then
        // releases the storage at the same address, and this order is required.
        std.dj* member = (std.dj*)((nint)self + 80);
        DestroyStrings(member);
        VectorTidy((std.fs*)member);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool HasKey(Poco.JSON.Object* self, std.@string* key) {
        // The map starts 4 bytes into the object. MapFind's result is compared with the pointer
        // stored in the map's first word. The method returns true only when the two differ.
        Poco.JSON.Object* values = (Poco.JSON.Object*)((nint)self + 4);
        return (nint)MapFind((std.dq*)values, key) != *(int*)values;
    }
    internal static unsafe void DestroyJsonObject(BranchIO.JSONObject* self) {
        Destroy((Poco.JSON.Object*)self);
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsKeyAtBound(std.dq* self, std.fv* _Bound, std.@string* _Keyval) {
        // True when _Bound is not the sentinel (byte at offset 13 is zero) and _Keyval is not less
        // than the node's key, which is stored at offset 16.
        return *(sbyte*)((nint)_Bound + 13) == 0 && !StringLess(_Keyval, (std.@string*)((nint)_Bound + 16));
    }
    internal static int ConvertOpenMode(int _Mode) {
        int flags;
        // Bit 1 chooses a base of 0 or 4. A clear bit 2 adds 2, bit 8 adds 8, and bit 4 adds 16.
        // Examples: mode 0 gives 6, mode 3 gives 0, mode 9 gives 10, mode 5 gives 18.
        if ((_Mode & 1) != 0) {
            flags = 0;
        } else {
            flags = 4;
        }
        if ((_Mode & 2) == 0) {
            flags = flags | 2;
        }
        if ((_Mode & 8) != 0) {
            flags = flags | 8;
        }
        if ((_Mode & 4) != 0) {
            flags = flags | 16;
        }
        return flags;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool StringLess(std.@string* _Left, std.@string* _Right) {
        uint leftSize;
        // Both lengths come from offset 16. The result is true when CompareChars returns a
        // negative value for the two character ranges.
        uint rightSize = (uint)(*(int*)((nint)_Right + 16));
        leftSize = (uint)(*(int*)((nint)_Left + 16));
        return CompareChars(StringChars((std.string_val*)_Left), leftSize, StringChars((std.string_val*)_Right), rightSize) < 0;
    }
    internal static unsafe MicrophoneController* InitMicrophoneController(MicrophoneController* self) {
        *(int*)self = -1;
        return self;
    }
    internal static unsafe int AdjustVolume(MicrophoneController* self, int bCurrentVolume, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bIncreaseVolume) {
        int lowered;
        // Raising adds 2 and caps the result at 100. Lowering subtracts 1 and floors it at 30.
        // Examples: 99 up gives 100, and 31 down gives 30. A value already below 30 comes back as
        // 30 when lowered. self is not used.
        if (bIncreaseVolume) {
            int raised = bCurrentVolume + 2;
            int result;
            if (raised >= 100) {
                result = 100;
            } else {
                result = raised;
            }
            return result;
        }
        lowered = bCurrentVolume - 1;
        int clamped;
        if (lowered <= 30) {
            clamped = 30;
        } else {
            clamped = lowered;
        }
        return clamped;
    }
    internal static unsafe int ComputeCheck(ModelManager* self, int x) {
        // Remainders use truncating division, so a negative x gives negative remainders. Example:
        // x = 100 gives remainders 15 and 100, and 20000 + 23625 + 2020 + 500/71 (7) = 45652.
        int remainder17 = x - x / 17 * 17;
        int remainder664 = x - x / 664 * 664;
        return remainder664 * remainder664 * 2 + remainder17 * remainder17 * remainder17 * 7 + 2020 + x * 5 / 71;
    }
    internal static unsafe CefListValue* GetListValue(ey* self) {
        return *(CefListValue**)self;
    }
    internal static unsafe CefDictionaryValue* GetDictionaryValue(ez* self) {
        return *(CefDictionaryValue**)self;
    }
    internal static unsafe CefValue* GetValue(kw* self) {
        return *(CefValue**)self;
    }
    internal static unsafe std.@string* StringAppend(std.@string* self, sbyte* _Ptr) {
        // Measures the C string up to its NUL the same way StringAssign does, then appends that
        // many bytes.
        sbyte* end = _Ptr;
        if (*_Ptr != 0) {
            do {
                end = (sbyte*)((nint)end + 1);
            } while (*end != 0);
        }
        int length = (int)((nint)end - (nint)_Ptr);
        return StringAppend(self, _Ptr, (uint)length);
    }
    internal static unsafe std.@string* StringAssignCopy(std.@string* self, std.@string* _Right) {
        // Returns early when both pointers are the same, so nothing is copied. Otherwise _Right's
        // characters and its length at offset 16 are passed to the pointer-and-length
        // StringAssign.
        if ((nint)self == (nint)_Right) {
            return self;
        }
        uint length = (uint)(*(int*)((nint)_Right + 16));
        StringAssign(self, StringChars((std.string_val*)_Right), length);
        return self;
    }
    internal static unsafe uint FindChar(sbyte* _Haystack, uint _Hay_size, uint _Start_at, sbyte _Ch) {
        // A start at or past the end returns uint.MaxValue without searching. A match returns its
        // offset from the start of the haystack, not from _Start_at. Example: "hello" with size 5,
        // start 2 and 'l' gives 2.
        if (_Start_at >= _Hay_size) {
            return uint.MaxValue;
        }
        sbyte* found;
        sbyte* end = (sbyte*)((nint)_Haystack + (int)_Hay_size);
        found = (sbyte*)__std_find_trivial_1((void*)((nint)_Haystack + (int)_Start_at), (void*)end, (byte)_Ch);
        if ((nint)found != (nint)end) {
            return (uint)(int)((nint)found - (nint)_Haystack);
        }
        return uint.MaxValue;
    }
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool StringEquals(std.@string* self, std.@string* _Right) {
        uint selfSize;
        // Both lengths come from offset 16. CharsEqual receives both lengths along with both
        // character pointers.
        uint rightSize = (uint)(*(int*)((nint)_Right + 16));
        selfSize = (uint)(*(int*)((nint)self + 16));
        return CharsEqual(StringChars((std.string_val*)self), selfSize, StringChars((std.string_val*)_Right), rightSize);
    }
}
