/*
 * String, vector, JSON map, CEF string, open-mode, file-name, check-code and CString helpers are
 * checked, with std::string built as 24 bytes: text inline up to 15 bytes, length at offset 16 and
 * capacity at 20.
 */
using System.Linq;
using System.Text;
using Xunit;
using static Module1;

public unsafe class StdTests
{
    private static std.@string* NewString(string text)
    {
        std.@string* value = (std.@string*)calloc(1u, 24u);
        StringInitEmpty(value);
        fixed (byte* bytes = Encoding.UTF8.GetBytes(text + "\0"))
        {
            return StringAssign(value, (sbyte*)bytes);
        }
    }

    private static string Text(std.@string* value)
    {
        return new string(StringChars((std.string_val*)value), 0, *(int*)((nint)value + 16), Encoding.UTF8);
    }

    [Fact]
    public void LongStringAssignAppendCompare()
    {
        std.@string* value = NewString(new string('a', 5000));
        // Heap buffers are 32-byte aligned.
        Assert.Equal(0, (int)StringChars((std.string_val*)value) & 31);
        StringAppend(value, (sbyte*)StringChars((std.string_val*)NewString("bc")));
        Assert.Equal(new string('a', 5000) + "bc", Text(value));
        std.@string* copy = NewString("");
        StringAssignCopy(copy, value);
        Assert.True(StringEquals(copy, value));
        Assert.False(StringEquals(copy, NewString("abc")));
        Assert.True(StringLess(NewString("abc"), NewString("abd")));
        Assert.True(StringLess(NewString("ab"), NewString("abc")));
        // Bytes compare unsigned: 'z' is 0x7A and é starts with 0xC3 in UTF-8, so z sorts first.
        Assert.True(StringLess(NewString("z"), NewString("\u00e9")));
        // FindChar searches 5002 bytes from the start index: from 5000 it finds 'c' at 5001, while
        // a start at the size, or a byte not present, gives uint.MaxValue.
        Assert.Equal(5001u, FindChar(StringChars((std.string_val*)value), 5002u, 5000u, (sbyte)'c'));
        Assert.Equal(uint.MaxValue, FindChar(StringChars((std.string_val*)value), 5002u, 5002u, (sbyte)'a'));
        Assert.Equal(uint.MaxValue, FindChar(StringChars((std.string_val*)value), 5002u, 0u, (sbyte)'z'));
        // Tidying returns the string to its 15-byte inline buffer.
        StringTidy(value);
        Assert.Equal(15, *(int*)((nint)value + 20));
    }

    [Fact]
    public void InlineBufferHoldsFifteenAndSelfAssignmentKeepsText()
    {
        std.@string* value = NewString("fifteen chars!!");
        Assert.True(StringChars((std.string_val*)value) == (sbyte*)value);
        // The sixteenth byte moves the text to the heap, with capacity 31.
        StringAppend(value, (sbyte*)StringChars((std.string_val*)NewString("x")));
        Assert.True(StringChars((std.string_val*)value) != (sbyte*)value);
        Assert.Equal(31, *(int*)((nint)value + 20));
        StringAssign(value, value);
        StringAssignCopy(value, value);
        Assert.Equal("fifteen chars!!x", Text(value));
        std.@string* moved = NewString("");
        // Assigning from another std::string pointer moves the text, leaving the source empty,
        // while self-assignment keeps it.
        StringAssign(moved, value);
        Assert.Equal("fifteen chars!!x", Text(moved));
        Assert.Equal("", Text(value));
    }

    [Fact]
    public void VectorGrowsByHalfPastItsCapacity()
    {
        std.mx* vector = (std.mx*)calloc(1u, 12u);
        for (int value = 0; value < 1100; value++)
        {
            VectorPushBack(vector, &value);
        }
        int* first = *(int**)vector;
        Assert.Equal(1100, *(int**)((nint)vector + 4) - first);
        // Growth adds half the capacity when full, so 1100 pushes end at capacity 1599 = 1066 +
        // 533.
        Assert.Equal(1599, *(int**)((nint)vector + 8) - first);
        Assert.Equal(0, (int)first & 31);
        Assert.Equal(Enumerable.Range(0, 1100), Enumerable.Range(0, 1100).Select(index => first[index]));
        VectorDestroy(vector);
        Assert.Equal(0, *(int*)vector);
        // A zero count allocates nothing and gives null; 2048 wide chars come 32-byte aligned.
        Assert.True(AllocateInts(null, 0u) == null);
        Assert.Equal(0, (int)AllocateWideChars(null, 2048u) & 31);
        Assert.True(AllocateChars(null, 0u) == null);
    }

    [Fact]
    public void OpenModesMapToFlags()
    {
        Assert.Equal(new[] { 2, 4, 0, 30 }, new[] { 1, 2, 3, 12 }.Select(ConvertOpenMode));
    }

    [Fact]
    public void JsonObjectFindsItsKeysAndIsDestroyed()
    {
        Poco.JSON.Object* json = InitJsonObject((Poco.JSON.Object*)calloc(1u, 12u));
        foreach (string key in new[] { "name", "score", "level" })
        {
            SetJsonValue(json, NewString(key), NewString(key + " value"));
        }
        // Only whole keys match: the prefix scor is not found, and neither is zzz, which sorts
        // past every key.
        Assert.True(HasKey(json, NewString("score")));
        Assert.True(HasKey(json, NewString("level")));
        Assert.False(HasKey(json, NewString("scor")));
        Assert.False(HasKey(json, NewString("zzz")));
        DestroyJsonObject((BranchIO.JSONObject*)json);
    }

    [Fact]
    public void CefStringsConvertSetAndClear()
    {
        _cef_string_utf16_t* cef = (_cef_string_utf16_t*)calloc(1u, 12u);
        // UTF-8 becomes UTF-16 with the length at offset 4; a 0xC3 lead byte followed by b is not
        // valid UTF-8 and fails.
        Assert.True(ConvertToCefString(NewString("h\u00e9llo w\u00f6rld"), cef));
        Assert.Equal("h\u00e9llo w\u00f6rld", new string(*(char**)cef, 0, *(int*)((nint)cef + 4)));
        std.@string* invalid = NewString("ab");
        *(byte*)invalid = 0xC3;
        Assert.False(ConvertToCefString(invalid, cef));

        fk* text = (fk*)calloc(1u, 12u);
        Assert.True(SetCefString(text, NewString("page")));
        _cef_string_utf16_t* owned = *(_cef_string_utf16_t**)((nint)text + 4);
        Assert.Equal("page", new string(*(char**)owned, 0, 4));
        // An empty string keeps the owned CEF string at offset 4 with length 0; clearing nulls
        // that pointer, and a second clear must still pass.
        Assert.True(SetCefString(text, NewString("")));
        Assert.Equal(0, *(int*)((nint)owned + 4));
        ClearCefString(text);
        Assert.Equal(0, *(int*)((nint)text + 4));
        ClearCefString(text);

        fixed (byte* ascii = Encoding.ASCII.GetBytes("en-US\0"))
        {
            // A null source is accepted, as well as plain ASCII.
            Assert.True(SetCefString(text, (sbyte*)null));
            Assert.True(SetCefString(text, (sbyte*)ascii));
        }
        Assert.Equal("en-US", new string(*(char**)*(_cef_string_utf16_t**)((nint)text + 4)));

        _cef_settings_t* settings = (_cef_settings_t*)calloc(1u, 236u);
        ConvertToCefString(NewString("cache"), (_cef_string_utf16_t*)((nint)settings + 224));
        // ClearSettings zeroes the cache path's length at offset 228.
        ClearSettings(settings);
        Assert.Equal(0, *(int*)((nint)settings + 228));
    }

    [Fact]
    public void FileNamesAndCheckCodes()
    {
        char[] name = "a/b:c.d#e%f\0".ToCharArray();
        fixed (char* chars = name)
        {
            SanitizeFileName(null, chars);
            SanitizeFileName(null, null);
        }
        // Slash, colon, hash and percent become hyphens and the dot an underscore; a null name is
        // accepted.
        Assert.Equal("a-b-c_d-e-f", new string(name, 0, 11));
        Assert.Equal(844438, ComputeCheck((COwvPool*)null, 100));
        Assert.Equal(new[] { 2020, 2029 }, new[] { ComputeCheck((ModelManager*)null, 0), ComputeCheck((ModelManager*)null, 1) });
    }

    [Fact]
    public void ScoreTextLosesOneTrailingSpace()
    {
        ATL.CString* score = (ATL.CString*)calloc(1u, 4u);
        foreach (string[] pair in new[] { new[] { "ok  ", "ok " }, new[] { "ok", "ok" }, new[] { "", "" } })
        {
            InitCString(score, pair[0]);
            // Only one trailing space is removed, and an empty string stays empty.
            TrimTrailingSpace(null, score);
            Assert.Equal(pair[1], new string(GetString((ATL.CSimpleString*)score)));
            Destroy(score);
        }
    }
}
