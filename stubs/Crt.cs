// Stand-in for the C runtime: operator new and delete, malloc, calloc, free, memmove, fail-fast
// and the find loop of the standard library's vectorized algorithms, over the framework's
// native memory calls.
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    internal static unsafe void* @new(uint size)
    {
        return (void*)Marshal.AllocHGlobal((IntPtr)(long)size);
    }

    internal static unsafe void* NewArray(uint size)
    {
        return @new(size);
    }

    internal static unsafe void delete(void* block)
    {
        if (block != null)
        {
            Marshal.FreeHGlobal((IntPtr)block);
        }
    }

    internal static unsafe void delete(void* block, uint size)
    {
        delete(block);
    }

    internal static unsafe void* malloc(uint size)
    {
        return @new(size);
    }

    internal static unsafe void* calloc(uint count, uint size)
    {
        byte* block = (byte*)@new(count * size);
        for (uint index = 0u; index < count * size; index++)
        {
            block[index] = 0;
        }
        return block;
    }

    internal static unsafe void free(uint block)
    {
        delete((void*)block);
    }

    /// <summary>
    /// Copies backward when dest lies above src, so overlapping ranges come out right.
    /// </summary>
    internal static unsafe void* memmove(void* dest, void* src, uint count)
    {
        byte* to = (byte*)dest;
        byte* from = (byte*)src;
        for (uint index = 0u; index < count; index++)
        {
            if (to > from)
            {
                to[count - 1u - index] = from[count - 1u - index];
            }
            else
            {
                to[index] = from[index];
            }
        }
        return dest;
    }

    internal static unsafe void _invoke_watson(char* expression, char* function, char* file, uint line, uint reserved)
    {
        Environment.FailFast("invalid parameter");
    }

    internal static unsafe void* __std_find_trivial_1(void* first, void* last, byte value)
    {
        byte* current = (byte*)first;
        while (current != last && *current != value)
        {
            current++;
        }
        return current;
    }
}
