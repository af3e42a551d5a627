// Stand-in for ATL's CString (CStringT and CSimpleStringT): a pointer to NUL-terminated wide
// characters, with the length kept in the 4 bytes before them.
using System.Runtime.InteropServices;

namespace ATL
{
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct CString
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 4)]
    internal struct CSimpleString
    {
    }
}

internal partial class Module1
{
    internal static unsafe void InitCString(ATL.CString* c, string value)
    {
        int* block = (int*)@new((uint)(4 + (value.Length + 1) * 2));
        *block = value.Length;
        char* chars = (char*)(block + 1);
        for (int index = 0; index < value.Length; index++)
        {
            chars[index] = value[index];
        }
        chars[value.Length] = '\0';
        *(char**)c = chars;
    }

    internal static unsafe char* GetString(ATL.CSimpleString* c)
    {
        return *(char**)c;
    }

    internal static unsafe int GetLength(ATL.CSimpleString* c)
    {
        return *(int*)(*(nint*)c - 4);
    }

    internal static unsafe char GetAt(ATL.CSimpleString* c, int iChar)
    {
        return (*(char**)c)[iChar];
    }

    /// <summary>
    /// Deletes nCount characters at iIndex, moving the rest and the terminator down; returns the new
    /// length.
    /// </summary>
    internal static unsafe int Delete(ATL.CString* c, int iIndex, int nCount)
    {
        char* chars = *(char**)c;
        int length = *(int*)((nint)chars - 4) - nCount;
        memmove(chars + iIndex, chars + iIndex + nCount, (uint)(length - iIndex + 1) * 2u);
        *(int*)((nint)chars - 4) = length;
        return length;
    }

    internal static unsafe void Destroy(ATL.CString* c)
    {
        delete((void*)(*(nint*)c - 4));
        *(nint*)c = 0;
    }
}
