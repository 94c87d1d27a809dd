// Stand-in for the MSVC C++ runtime (operator new/delete, the length error, the CRT's invalid-parameter
// handler) and the C++/CLI placement tag: memory comes from and goes back to the native heap.
using System.Runtime.InteropServices;

internal struct __clr_placement_new_t { }

internal partial class Module1
{
    internal unsafe static void* @new(ulong size)
    {
        return NativeMemory.Alloc((nuint)size);
    }

    internal unsafe static void* AllocateLarge(ulong size)
    {
        return NativeMemory.Alloc((nuint)size);
    }

    internal unsafe static void delete(void* memory, ulong size)
    {
        NativeMemory.Free(memory);
    }

    internal unsafe static void free(void* memory)
    {
        NativeMemory.Free(memory);
    }

    internal static void ThrowLengthError()
    {
        throw new ArgumentOutOfRangeException("_Count", "array too long");
    }

    /// <summary>
    /// This only returns, whereas the CRT's default handler ends the process.
    /// </summary>
    internal static void _invalid_parameter_noinfo()
    {
    }
}
