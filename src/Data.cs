/*
 * Keeps the program's strings, field values and rows in native-heap blocks, reached through raw
 * pointers to the structs in src/Types.cs. Each copy into a CChar or CSmartData goes through
 * ReplaceData, which puts the bytes in a fresh block ending in two NUL bytes. Those two bytes keep
 * the text NUL-ended in one-byte and two-byte encodings. A CDataRow owns an array of CSmartData
 * whose buffers ClearDataRow frees when asked. A row array carries its count in the 8 bytes ahead
 * of it, which GetRowArrayCount and DeleteRowArray read.
 */
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

internal partial class Module1
{
    // Replaces the block at *ppData with a copy of nBytes at pSrc, followed by two NUL bytes.
    private unsafe static void ReplaceData(void** ppData, void* pSrc, ulong nBytes)
    {
        byte* data = (byte*)NativeMemory.Alloc((nuint)(nBytes + 2ul));
        Buffer.MemoryCopy(pSrc, data, nBytes, nBytes);
        data[nBytes] = 0;
        data[nBytes + 1ul] = 0;
        // The old block is freed only after the copy, so pSrc may point into it; a freshly zeroed
        // holder passes null here, which frees nothing.
        NativeMemory.Free(*ppData);
        *ppData = data;
    }

    internal unsafe static void FreeStringData(CChar* self)
    {
        NativeMemory.Free(self->m_pData);
        self->m_pData = null;
    }

    internal unsafe static void InitStringData(CChar* self)
    {
        self->m_pData = null;
        self->m_nLength = 0ul;
    }

    internal unsafe static sbyte* GetStringData(CChar* self)
    {
        return self->m_pData;
    }

    internal unsafe static CChar* CopyString(sbyte* pChar)
    {
        // The zeroed holder has code page 0, so AssignChars would later use UTF-8; with "abc",
        // m_nLength is 3 and the block holds 5 bytes.
        CChar* copy = (CChar*)NativeMemory.AllocZeroed((nuint)sizeof(CChar));
        AssignBytes(copy, pChar, GetByteLength(copy, pChar));
        return copy;
    }

    internal unsafe static ulong GetByteLength(CChar* self, sbyte* pChar)
    {
        return (ulong)MemoryMarshal.CreateReadOnlySpanFromNullTerminated((byte*)pChar).Length;
    }

    internal unsafe static void AssignBytes(CChar* self, sbyte* pData, ulong nLen)
    {
        ReplaceData((void**)&self->m_pData, pData, nLen);
        self->m_nLength = nLen;
    }

    // UTF-16 text stored as bytes of the string's code page (0: UTF-8).
    internal unsafe static void AssignChars(CChar* self, char* pData, ulong nLen)
    {
        int codePage = self->m_nCodePage;
        // When the provider lacks the code page it returns null, and Encoding.GetEncoding is
        // tried, which throws if it does not know the page either.
        Encoding encoding = codePage == 0 ? Encoding.UTF8 : CodePagesEncodingProvider.Instance.GetEncoding(codePage) ?? Encoding.GetEncoding(codePage);
        // nLen counts UTF-16 units, while the stored length counts encoded bytes: "é" in UTF-8
        // gives m_nLength 2.
        byte[] bytes = encoding.GetBytes(new string(pData, 0, (int)nLen));
        fixed (byte* p = bytes)
        {
            AssignBytes(self, (sbyte*)p, (ulong)bytes.Length);
        }
    }

    internal unsafe static int ResizeSmartData(CSmartData* self, ulong lSize)
    {
        try
        {
            // If Realloc fails it throws and the old block stays, so m_pData and m_nSize are left
            // as they were and 0 is returned.
            self->m_pData = (byte*)NativeMemory.Realloc(self->m_pData, (nuint)lSize);
        }
        catch (OutOfMemoryException)
        {
            return 0;
        }
        self->m_nSize = lSize;
        return 1;
    }

    internal unsafe static CSmartData* FreeSmartData(CSmartData* self)
    {
        NativeMemory.Free(self->m_pData);
        return self;
    }

    internal unsafe static CSmartData* EmptySmartData(CSmartData* self)
    {
        self->m_pData = null;
        self->m_nSize = 0ul;
        self->m_nType = 0;
        return self;
    }

    // The bytes of the data become a copy of nSize bytes at pData.
    private unsafe static void SetSmartData(CSmartData* self, void* pData, ulong nSize)
    {
        ReplaceData((void**)&self->m_pData, pData, nSize);
        self->m_nSize = nSize;
    }

    internal unsafe static void SetSmartDataText(CSmartData* self, sbyte* lpszValue)
    {
        // The size counts the NUL: "abc" gives m_nSize 4, in a 6-byte block.
        SetSmartData(self, lpszValue, (ulong)MemoryMarshal.CreateReadOnlySpanFromNullTerminated((byte*)lpszValue).Length + 1ul);
    }

    internal unsafe static void SetSmartDataText(CSmartData* self, char* lpszValue)
    {
        SetSmartData(self, lpszValue, ((ulong)MemoryMarshal.CreateReadOnlySpanFromNullTerminated(lpszValue).Length + 1ul) * 2ul);
    }

    internal unsafe static void DblToStr(double dblVal, CSmartData* bv)
    {
        // "R" keeps the value round-trippable and the invariant culture gives a dot as decimal
        // point, so 0.1 becomes "0.1" with m_nSize 4.
        fixed (byte* text = Encoding.ASCII.GetBytes(dblVal.ToString("R", CultureInfo.InvariantCulture) + "\0"))
        {
            SetSmartDataText(bv, (sbyte*)text);
        }
    }

    internal unsafe static CSmartData* GetRowField(CDataRow* row, long nIndex)
    {
        // With three fields, indexes 0 to 2 give a field, while -1 or 3 give null.
        if (nIndex < 0L || nIndex >= row->m_nFields)
        {
            return null;
        }
        return row->m_pFields + nIndex;
    }

    // Empties the row, freeing its fields' buffers when bFree is set.
    private unsafe static void ClearDataRow(CDataRow* row, int bFree)
    {
        for (long i = 0L; bFree != 0 && i < row->m_nFields; i++)
        {
            FreeSmartData(row->m_pFields + i);
        }
        // The field array is freed whether or not bFree is set; resetting the row then zeroes its
        // size, count and pointer.
        NativeMemory.Free(row->m_pFields);
        *row = default;
    }

    // A row array is new[]-style: its row count stands in the 8 bytes before the first row.
    internal unsafe static long GetRowArrayCount(long rows)
    {
        return rows == 0L ? 0L : *(long*)(rows - 8L);
    }

    internal unsafe static void DeleteRowArray(ulong rows, uint flags)
    {
        long count = GetRowArrayCount((long)rows);
        for (long i = 0L; i < count; i++)
        {
            ClearDataRow((CDataRow*)rows + i, 1);
        }
        // Bit 1 of flags also frees the whole block, starting at its count prefix; without it the
        // rows are only emptied.
        if ((flags & 1u) != 0u)
        {
            NativeMemory.Free((void*)(rows - 8ul));
        }
    }

    internal unsafe static CDataRow* GetCurrentPollingRow(CDataRowsPolling* self)
    {
        // Index 0 or 1 picks m_row0 or m_row1, which lie back to back, 48 bytes apart.
        return &self->m_row0 + self->m_nCurPolling;
    }

    internal unsafe static void ReleasePollingRow(CDataRowsPolling* self, long nIndex, int bFree)
    {
        ClearDataRow(&self->m_row0 + nIndex, bFree);
    }
}
