// Stand-in for ATL and OLE DB: CStringW (StringValue) and CStringA over the native heap,
// the COM holder types, and the accessor calls, which do nothing here.
using System.Runtime.InteropServices;
using System.Text;

namespace ATL
{
    internal unsafe struct StringValue
    {
        internal char* m_pszData;
    }

    internal unsafe struct CStringA
    {
        internal sbyte* m_pszData;
    }

    internal struct AccessorHolder { }
    internal struct CAccessorBase { }
    internal struct CComBSTR { }
    internal struct HandleHolder { }
    internal struct ResourceHolder { }
    internal struct TaskBufferHolder { }
    internal struct TaskMemoryHolder { }
}

internal struct IUnknown { }
internal struct IRowset { }

internal partial class Module1
{
    internal unsafe static void DestroyStringValue(StringValue* self)
    {
        // Frees the buffer at once, whereas ATL's CStringW is reference-counted and frees shared
        // data only when its last holder releases it.
        NativeMemory.Free(self->m_pszData);
        self->m_pszData = null;
    }

    internal unsafe static int CompareStringValue(StringValue* self, char* psz)
    {
        return string.CompareOrdinal(new string(self->m_pszData), new string(psz));
    }

    internal unsafe static void AssignStringValue(StringValue* self, char* psz)
    {
        SetStringValue(self, new string(psz));
    }

    private unsafe static void SetStringValue(StringValue* self, string text)
    {
        fixed (char* p = text)
        {
            ReplaceData((void**)&self->m_pszData, p, (ulong)text.Length * 2ul);
        }
    }

    private unsafe static void SetStringValue(ATL.CStringA* self, string text)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        fixed (byte* p = bytes)
        {
            ReplaceData((void**)&self->m_pszData, p, (ulong)bytes.Length);
        }
    }

    internal unsafe static void ReleaseAccessors(ATL.AccessorHolder* self, int bForce, IRowset* pRowset)
    {
    }

    internal unsafe static int BindAccessorBase(ATL.CAccessorBase* self, IUnknown* pUnk)
    {
        return 0;
    }
}
