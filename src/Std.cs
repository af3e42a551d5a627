/*
 * Mirrors standard-library strings, int vectors and a string-keyed tree map as opaque sized
 * structs, and works on them through raw offsets. A narrow string keeps its characters inline in
 * its first 16 bytes while its capacity at offset 20 is 15 or less. Otherwise that space holds a
 * heap pointer, and the size sits at offset 16. The write, tidy and take functions keep that rule
 * together. Vectors are three pointers, and SortDescending orders int ranges with a bounded
 * quicksort.
 */
using System;
using System.Runtime.InteropServices;

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct @string
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct wstring
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct string_val
    {
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        internal struct _Bxty
        {
        }
    }

    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal struct wstring_val
    {
        [StructLayout(LayoutKind.Sequential, Size = 16)]
        internal struct _Bxty
        {
        }
    }

    internal struct gb
    {
    }

    internal struct gc
    {
    }

    /// <summary>
    /// MapFind reads its first word as the pointer to the tree's head node, whose offset 4 holds
    /// the root.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct dq
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct fw
    {
    }

    internal struct gd
    {
    }

    /// <summary>
    /// A 64-byte tree node as MapFind and TreeFreeNode read it: left child at 0, right child at 8,
    /// a byte at 13 that ends the search when nonzero, the key string at 16 and the mapped string
    /// at 40.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    internal struct fv
    {
    }

    internal struct fx
    {
    }

    internal struct fy
    {
    }

    /// <summary>
    /// DestroyStrings takes its first two words as the bounds of a run of 24-byte strings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 92)]
    internal struct dj
    {
    }

    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct fs
    {
    }

    /// <summary>
    /// Three pointers at 0, 4 and 8: the first element, the end of the elements and the end of the
    /// storage.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct mx
    {
    }

    internal struct my
    {
    }

    internal struct kc
    {
    }

    /// <summary>
    /// Filled by PartitionByPivot with two pointers that bound the pivot range.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct kh
    {
    }
}

internal partial class Module1
{
    /// <summary>
    /// Throws for a count whose byte size cannot be represented; it never returns.
    /// </summary>
    internal static void ThrowBadArrayNewLength()
    {
        throw new OutOfMemoryException("bad array new length");
    }

    /// <summary>
    /// Frees a block of byteCount bytes from AllocateChars, AllocateWideChars or AllocateInts. Blocks
    /// of 4096 bytes or more came from AllocateAligned and are freed through the address stored
    /// before them.
    /// </summary>
    internal static unsafe void Deallocate(void* memory, uint byteCount)
    {
        if (byteCount >= 4096u)
        {
            memory = (void*)*(int*)((nint)memory - 4);
        }
        delete(memory, byteCount);
    }

    internal static unsafe sbyte* StringChars(std.string_val* c)
    {
        // Capacities above 15 no longer fit the 16-byte buffer, which then holds a heap pointer.
        if (*(uint*)((nint)c + 20) > 15u)
        {
            return *(sbyte**)c;
        }
        return (sbyte*)c;
    }

    internal static unsafe char* StringChars(std.wstring_val* c)
    {
        // Eight wide characters fill the 16 bytes, so only capacities up to 7 plus the terminator
        // stay inline.
        if (*(uint*)((nint)c + 20) > 7u)
        {
            return *(char**)c;
        }
        return (char*)c;
    }

    internal static unsafe std.@string* StringAssign(std.@string* c, sbyte* _Ptr, uint _Count)
    {
        return StringWriteAt(c, 0u, _Ptr, _Count);
    }

    internal static unsafe std.@string* StringAppend(std.@string* c, sbyte* _Ptr, uint _Count)
    {
        // The current size at offset 16 becomes the keep count, so the new characters land after
        // the old ones.
        return StringWriteAt(c, *(uint*)((nint)c + 16), _Ptr, _Count);
    }

    /// <summary>
    /// Keeps the first keep characters and writes _Count characters from _Ptr after them. A larger
    /// buffer grows the capacity by half, or to the new size rounded up to 15 mod 16 if that is more;
    /// _Ptr may point into the old buffer, which is freed only after the copy.
    /// </summary>
    internal static unsafe std.@string* StringWriteAt(std.@string* c, uint keep, sbyte* _Ptr, uint _Count)
    {
        uint size = keep + _Count;
        uint capacity = *(uint*)((nint)c + 20);
        sbyte* old = StringChars((std.string_val*)c);
        sbyte* chars = old;
        if (size > capacity)
        {
            // The test is written as a subtraction so that capacity plus half cannot overflow;
            // past that limit the capacity becomes MaxSize.
            uint grown = capacity > MaxSize(c) - capacity / 2u ? MaxSize(c) : capacity + capacity / 2u;
            // For example, capacity 15 and size 20 give grown 22 and size | 15 of 31, so 31 wins
            // and 32 bytes are allocated, leaving room for the terminator.
            capacity = (size | 15u) > grown ? size | 15u : grown;
            chars = AllocateChars((std.gb*)c, capacity + 1u);
            memmove(chars, old, keep);
        }
        memmove(chars + keep, _Ptr, _Count);
        chars[size] = 0;
        if (chars != old)
        {
            StringTidy(c);
            *(sbyte**)c = chars;
            *(uint*)((nint)c + 20) = capacity;
        }
        *(uint*)((nint)c + 16) = size;
        return c;
    }

    internal static unsafe void StringTidy(std.@string* c)
    {
        uint capacity = *(uint*)((nint)c + 20);
        if (capacity > 15u)
        {
            // Frees the same capacity + 1 bytes that StringWriteAt allocated; an inline string
            // owns no heap memory.
            Deallocate(*(void**)c, capacity + 1u);
        }
        StringInitEmpty(c);
    }

    internal static unsafe void StringTakeContents(std.@string* c, std.@string* _Right)
    {
        // All 24 bytes (pointer or buffer, size and capacity) move at once. The previous contents
        // of c are overwritten, not freed. _Right is reset so that only c owns the heap buffer.
        memmove(c, _Right, 24u);
        StringInitEmpty(_Right);
    }

    internal static unsafe int CompareChars(sbyte* _Left, uint _Left_size, sbyte* _Right, uint _Right_size)
    {
        uint count = _Left_size < _Right_size ? _Left_size : _Right_size;
        for (uint index = 0u; index < count; index++)
        {
            // Bytes compare as unsigned values; with a common prefix the shorter side is less, so
            // "ab" against "abc" gives -1.
            if ((byte)_Left[index] != (byte)_Right[index])
            {
                return (byte)_Left[index] < (byte)_Right[index] ? -1 : 1;
            }
        }
        return _Left_size < _Right_size ? -1 : _Left_size > _Right_size ? 1 : 0;
    }

    internal static unsafe void VectorTidy(std.mx* c)
    {
        int first = *(int*)c;
        if (first != 0)
        {
            // Frees end minus first bytes, the whole storage rather than just the used part; a
            // vector with no storage is left as is.
            Deallocate((void*)first, (uint)(*(int*)((nint)c + 8) - first));
            *(int*)c = 0;
            *(int*)((nint)c + 4) = 0;
            *(int*)((nint)c + 8) = 0;
        }
    }

    internal static unsafe int* VectorEmplaceWithUnusedCapacity(std.mx* c, int* value)
    {
        // Writes at last without checking it against the end at offset 8, so the caller must know
        // that spare capacity exists.
        int* last = *(int**)((nint)c + 4);
        *last = *value;
        *(int**)((nint)c + 4) = last + 1;
        return last;
    }

    /// <summary>
    /// Moves the elements into new storage sized by VectorCalculateGrowth, with the value placed at
    /// _Whereptr, and frees the old storage.
    /// </summary>
    internal static unsafe int* VectorEmplaceReallocate(std.mx* c, uint _Whereptr, int* value)
    {
        int* first = *(int**)c;
        int* last = *(int**)((nint)c + 4);
        int* where = (int*)_Whereptr;
        // The size counts the new element. For example, 3 elements with where at index 1 give size
        // 4: the value goes to storage[1], element 0 to storage[0], and elements 1 and 2 to
        // storage[2] and storage[3].
        uint size = (uint)(last - first) + 1u;
        uint capacity = VectorCalculateGrowth(c, size);
        int* storage = AllocateInts((std.my*)c, capacity);
        int* placed = storage + (where - first);
        *placed = *value;
        UninitializedMove(first, where, storage, (std.my*)c);
        UninitializedMove(where, last, placed + 1, (std.my*)c);
        VectorTidy(c);
        *(int**)c = storage;
        *(int**)((nint)c + 4) = storage + size;
        *(int**)((nint)c + 8) = storage + capacity;
        return placed;
    }

    internal static unsafe std.fv* MapFind(std.dq* c, std.@string* _Keyval)
    {
        std.fv* head = *(std.fv**)c;
        std.fv* bound = head;
        std.fv* node = *(std.fv**)((nint)head + 4);
        // A lower-bound walk: a node whose key is not less than _Keyval becomes the bound and the
        // walk goes left; otherwise it goes right.
        while (*(sbyte*)((nint)node + 13) == 0)
        {
            if (StringLess((std.@string*)((nint)node + 16), _Keyval))
            {
                node = *(std.fv**)((nint)node + 8);
            }
            else
            {
                bound = node;
                node = *(std.fv**)node;
            }
        }
        // The bound is the first key not less than _Keyval; returning the head means the key was
        // not found.
        return IsKeyAtBound(c, bound, _Keyval) ? bound : head;
    }

    internal static unsafe void TreeFreeNode(std.gd* _Al, std.fv* _Pnode)
    {
        StringTidy((std.@string*)((nint)_Pnode + 16));
        StringTidy((std.@string*)((nint)_Pnode + 40));
        delete(_Pnode, 64u);
    }

    internal static unsafe void TreeEraseHead(std.fw* c, std.gd* _Al)
    {
        std.fv* head = *(std.fv**)c;
        // Erases every node below the root first, then the head itself; the pointer at c is left
        // pointing at freed memory.
        TreeEraseNodes(c, _Al, *(std.fv**)((nint)head + 4));
        delete(head, 64u);
    }

    internal static unsafe void DestroyStrings(std.dj* c)
    {
        for (nint element = *(nint*)c; element != *(nint*)((nint)c + 4); element += 24)
        {
            StringTidy((std.@string*)element);
        }
    }

    internal static unsafe void VectorTidy(std.fs* c)
    {
        VectorTidy((std.mx*)c);
    }

    /// <summary>
    /// Insertion sort at 32 elements or fewer, heap sort once _Ideal runs out, else a partition with
    /// the smaller side sorted by recursion. _Ideal shrinks to three quarters at each partition.
    /// </summary>
    internal static unsafe void SortDescending(int* _First, int* _Last, int _Ideal, std.kc _Pred)
    {
        while (true)
        {
            int count = (int)(_Last - _First);
            if (count <= 32)
            {
                InsertionSortDescending(_First, _Last, _Pred);
                return;
            }
            if (_Ideal <= 0)
            {
                // Builds the heap by sifting each parent down, from index count/2 - 1 back to the
                // root.
                for (int hole = count >> 1; hole > 0;)
                {
                    hole--;
                    int value = _First[hole];
                    PopHeapHoleByIndex(_First, hole, count, &value, _Pred);
                }
                // Each pass moves the root into the last slot of the shrinking heap and sifts the
                // displaced value down over count - 1 elements.
                for (; count >= 2; count--)
                {
                    int value = _First[count - 1];
                    _First[count - 1] = *_First;
                    PopHeapHoleByIndex(_First, 0, count - 1, &value, _Pred);
                }
                return;
            }
            std.kh pivots;
            PartitionByPivot(&pivots, _First, _Last, _Pred);
            int* pivotFirst = *(int**)&pivots;
            int* pivotLast = *(int**)((nint)(&pivots) + 4);
            // Keeps three quarters of the budget; for example, 100 becomes 50 + 25 = 75.
            _Ideal = (_Ideal >> 1) + (_Ideal >> 2);
            // Recursing on the smaller side and looping on the larger keeps the recursion depth
            // logarithmic.
            if (pivotFirst - _First < _Last - pivotLast)
            {
                SortDescending(_First, pivotFirst, _Ideal, _Pred);
                _First = pivotLast;
            }
            else
            {
                SortDescending(pivotLast, _Last, _Ideal, _Pred);
                _Last = pivotFirst;
            }
        }
    }
}
