// Stand-in for the MFC classes the program calls: runtime classes, the application and thread bases,
// CSingleLock, CMapStringToPtr, CStdioFile over a C FILE*, and the ODBC field helpers of CRecordset.
using System.Runtime.InteropServices;

internal unsafe struct CRuntimeClass
{
    internal sbyte* m_lpszClassName;
}

internal struct CWinApp
{
    internal int m_nExitCode;
}

internal struct CWinThread { }
internal struct CSyncObject { }
internal struct CException { }
internal struct AFX_EXCEPTION_LINK { }

internal unsafe struct CSingleLock
{
    internal CSyncObject* m_pObject;
    internal int m_bAcquired;
}

/// <summary>
/// Unlike MFC's hash table, this stub keeps the map as a singly linked list: lookups walk it and
/// new keys go in at the head.
/// </summary>
internal unsafe struct CMapStringToPtr
{
    internal CAssoc* m_pHead;

    internal struct CAssoc
    {
        internal CAssoc* pNext;
        internal void* value;
        internal StringValue key;
    }
}

internal unsafe struct CStdioFile
{
    internal void* m_pStream;
}

internal struct CODBCFieldInfo
{
    internal StringValue m_strName;
    internal short m_nSQLType;
    internal ulong m_nPrecision;
}

internal struct CDBVariant
{
    internal uint m_dwType;
    internal long m_value;
}

internal partial class Module1
{
    private unsafe static readonly CRuntimeClass* s_classCObject = NewRuntimeClass("CObject");
    private unsafe static readonly CRuntimeClass* s_classCWinThread = NewRuntimeClass("CWinThread");

    private unsafe static CRuntimeClass* NewRuntimeClass(string name)
    {
        CRuntimeClass* runtimeClass = (CRuntimeClass*)NativeMemory.Alloc(8);
        runtimeClass->m_lpszClassName = (sbyte*)Marshal.StringToHGlobalAnsi(name);
        return runtimeClass;
    }

    internal unsafe static CRuntimeClass* GetBaseRuntimeClass()
    {
        return s_classCObject;
    }

    internal unsafe static CRuntimeClass* GetBaseThreadRuntimeClass()
    {
        return s_classCWinThread;
    }

    internal static void AfxTryCleanup()
    {
    }

    internal unsafe static int ExitBaseInstance(CWinApp* self)
    {
        return self->m_nExitCode;
    }

    internal unsafe static void ExitBaseApplication(CWinApp* self)
    {
    }

    internal unsafe static int InitializeBaseThread(CWinThread* self)
    {
        return 1;
    }

    /// <summary>
    /// Only clears the acquired flag; MFC's Unlock also releases the synchronization object.
    /// </summary>
    internal unsafe static int UnlockBase(CSingleLock* self)
    {
        self->m_bAcquired = 0;
        return 1;
    }

    /// <summary>
    /// nBlockSize is ignored here; MFC uses it as the allocation block size.
    /// </summary>
    internal unsafe static void InitStringMap(CMapStringToPtr* self, long nBlockSize)
    {
        self->m_pHead = null;
    }

    internal unsafe static void ClearStringMap(CMapStringToPtr* self)
    {
        while (self->m_pHead != null)
        {
            CMapStringToPtr.CAssoc* assoc = self->m_pHead;
            self->m_pHead = assoc->pNext;
            DestroyStringValue(&assoc->key);
            NativeMemory.Free(assoc);
        }
    }

    // operator[]: the value's slot for the key, added with a null value when the key is new.
    internal unsafe static void** LookupStringMap(CMapStringToPtr* self, char* key)
    {
        for (CMapStringToPtr.CAssoc* assoc = self->m_pHead; assoc != null; assoc = assoc->pNext)
        {
            if (CompareStringValue(&assoc->key, key) == 0)
            {
                return &assoc->value;
            }
        }
        CMapStringToPtr.CAssoc* added = (CMapStringToPtr.CAssoc*)NativeMemory.AllocZeroed((nuint)sizeof(CMapStringToPtr.CAssoc));
        AssignStringValue(&added->key, key);
        added->pNext = self->m_pHead;
        self->m_pHead = added;
        return &added->value;
    }

    // The next line (with its newline) of at most nMax - 1 characters, null at the end.
    internal unsafe static char* ReadString(CStdioFile* self, char* lpsz, uint nMax)
    {
        byte[] buffer = new byte[nMax];
        fixed (byte* line = buffer)
        {
            if (fgets(line, (int)nMax, self->m_pStream) == null)
            {
                return null;
            }
            string text = Marshal.PtrToStringUTF8((nint)line);
            text.AsSpan().CopyTo(new Span<char>(lpsz, text.Length));
            lpsz[text.Length] = '\0';
        }
        return lpsz;
    }

    // The ODBC C type that an SQL type is read into by default.
    internal static short GetDefaultCType(short nSQLType)
    {
        switch (nSQLType)
        {
            case -7:
                return -7;
            case -6:
                return -28;
            case 5:
                return -15;
            case 4:
                return -16;
            case 7:
                return 7;
            case 6:
            case 8:
                return 8;
            case 9:
            case 10:
            case 11:
            case 91:
            case 92:
            case 93:
                return 11;
            case -2:
            case -3:
            case -4:
                return -2;
            case -8:
            case -9:
            case -10:
                return -8;
            default:
                return 1;
        }
    }

    // The buffer a field of C type nFieldType is read into: the value slot for fixed types,
    // a new buffer for dates and text; *pnLen is its length in bytes.
    internal unsafe static void* GetDataBuffer(CDBVariant* self, short nFieldType, long* pnLen, short nSQLType, ulong nPrecision)
    {
        long size = nFieldType switch { -7 or -28 => 1L, -15 => 2L, -16 or 7 => 4L, 8 => 8L, _ => 0L };
        self->m_dwType = nFieldType switch { -7 => 1u, -28 => 2u, -15 => 3u, -16 => 4u, 7 => 5u, 8 => 6u, 11 => 7u, -2 => 9u, -8 => 11u, _ => 10u };
        if (size != 0L)
        {
            *pnLen = size;
            return &self->m_value;
        }
        *pnLen = nFieldType == 11 ? 16L : ComputeColumnLength(null, nSQLType, nPrecision) * (nFieldType == -8 ? 2L : 1L);
        self->m_value = (long)NativeMemory.AllocZeroed((nuint)(*pnLen));
        return (void*)self->m_value;
    }

    // The string takes the fetched text, then the fetch buffer is freed.
    internal unsafe static void GetLongCharDataAndCleanup(CMyDatabase* pdb, void* hstmt, short nFieldIndex, long nActualSize, void** ppvData, long nLen, StringValue* strValue, short nSQLType, short nSQLCType)
    {
        // hstmt, nActualSize and nLen are ignored, so only text already in the buffer is kept,
        // whereas MFC fetches the rest of a long value with further SQLGetData calls.
        SetStringValue(strValue, nSQLCType == -8 ? new string((char*)*ppvData) : Marshal.PtrToStringUTF8((nint)(*ppvData)));
        NativeMemory.Free(*ppvData);
        *ppvData = null;
    }

    internal unsafe static void GetLongCharDataAndCleanup(CMyDatabase* pdb, void* hstmt, short nFieldIndex, long nActualSize, void** ppvData, long nLen, ATL.CStringA* strValue, short nSQLType, short nSQLCType)
    {
        SetStringValue(strValue, nSQLCType == -8 ? new string((char*)*ppvData) : Marshal.PtrToStringUTF8((nint)(*ppvData)));
        NativeMemory.Free(*ppvData);
        *ppvData = null;
    }
}
