/*
 * Exercises the program's pointer-based helpers directly, building each struct on the stack or
 * with NativeMemory and checking return codes and the fields left behind. Most facts follow a
 * caller's order: set a value, read it back, then reset or free it and check that the freed
 * pointer was nulled. The areas covered are smart data, code-paged strings, row buffers with
 * polling, a field map, bounded copies, time splits, container storage with iterator orphaning, a
 * window procedure, line reading, registry sections, handle holders and load flags.
 */
using System.Runtime.InteropServices;
using static Module1;
using static Native;

public unsafe class DataTests
{
    [Fact]
    public void SmartData()
    {
        CSmartData data = default;
        // Success is reported as 1 and the size is recorded; a request for ulong.MaxValue bytes is
        // expected to fail with 0.
        Assert.Equal(1, SetSmartDataSize(&data, 16ul));
        Assert.Equal(16ul, data.m_nSize);
        Assert.Equal(0, SetSmartDataSize(&data, ulong.MaxValue));
        // The size includes the terminator: narrow "ab" takes 3 bytes, and wide "ab" takes 6
        // bytes, which is why the next check reads m_nSize / 2 chars.
        AssignSmartDataText(&data, A("ab"));
        Assert.Equal("ab\0", new string((sbyte*)data.m_pData, 0, (int)data.m_nSize));
        AssignSmartDataText(&data, W("ab"));
        Assert.Equal("ab\0", new string((char*)data.m_pData, 0, (int)data.m_nSize / 2));
        Assert.Equal(1, IsSmartDataEqual(&data, W("ab")));
        Assert.Equal(0, IsSmartDataEqual(&data, W("abc")));
        // The tests expect 0.1 to print as "0.1" and the float 1.5, widened to double, to print as
        // "1.5".
        DblToStr(0.1, &data);
        Assert.Equal("0.1", new string((sbyte*)data.m_pData));
        DblToStr(1.5f, &data);
        Assert.Equal("1.5", new string((sbyte*)data.m_pData));
        Assert.True(ResetSmartData(&data) == &data && data.m_pData == null && data.m_nSize == 0ul);
    }

    [Fact]
    public void CCharText()
    {
        CChar text = default;
        // With code page 28591 each char becomes one byte, so "é!" is stored as 0xE9 and '!'.
        // Under code page 0 the same 'é' takes 2 bytes.
        SetCodePage(&text, 28591u);
        Assert.Equal(28591u, GetCodePage(&text));
        SetFromChars(&text, W("é!"), 2ul);
        Assert.Equal(new byte[] { 0xE9, (byte)'!' }, new ReadOnlySpan<byte>(text.m_pData, (int)text.m_nLength).ToArray());
        SetCodePage(&text, 0u);
        SetFromChars(&text, W("é"), 1ul);
        Assert.Equal(2ul, text.m_nLength);
        Assert.True(AssignString(&text, A("abc")) == &text);
        Assert.Equal("abc", new string(text.m_pData));
        // The clone must own a separate buffer with equal text and length.
        CChar* clone = CloneString(&text);
        Assert.True(clone->m_pData != text.m_pData && new string(clone->m_pData) == "abc" && clone->m_nLength == 3ul);
        // A count of 2 copies only "xy"; with no count the whole terminated input is copied, so
        // "hello" gives length 5.
        SetFromBytes(&text, A("xyz"), 2ul);
        Assert.Equal("xy", new string(text.m_pData));
        SetFromBytes(&text, A("hello"));
        Assert.Equal(5ul, text.m_nLength);
        SetCodePage(&text, 936u);
        // Resetting drops the text but keeps the code page, 936 here.
        ResetString(&text);
        Assert.True(text.m_pData == null && text.m_nLength == 0ul && GetCodePage(&text) == 936u);
        ClearString(clone);
        Assert.True(clone->m_pData == null);
    }

    private static CSmartData* NewFields(string value)
    {
        CSmartData* field = (CSmartData*)NativeMemory.AllocZeroed((nuint)sizeof(CSmartData));
        AssignSmartDataText(field, A(value));
        return field;
    }

    [Fact]
    public void RowBuffersAndPolling()
    {
        // The test lays out an 8-byte count just ahead of the rows: 8 + 2 × 48 bytes hold the
        // count 2 and two 48-byte rows. m_pRows points past the count, and that is where
        // GetRowCount is expected to find 2.
        byte* block = (byte*)NativeMemory.AllocZeroed(8 + 2 * 48);
        *(long*)block = 2L;
        CDataRows rows = new CDataRows { m_pRows = (CDataRow*)(block + 8) };
        Assert.Equal(2L, GetRowCount(&rows));
        CDataRow* row = GetRow(&rows, 1ul);
        Assert.True(row == rows.m_pRows + 1);
        row->m_pFields = NewFields("x");
        row->m_nFields = 1L;
        SetDataRowSize(row, 42ul);
        Assert.Equal(42ul, GetDataRowSize(row));
        // FreeRows nulls m_pRows, after which the count reads 0, and ReleaseRows must then accept
        // the emptied rows.
        FreeRows(&rows);
        Assert.True(rows.m_pRows == null && GetRowCount(&rows) == 0L);
        ReleaseRows(&rows);

        CDataRowsPolling polling = default;
        polling.m_row1.m_pFields = NewFields("y");
        polling.m_row1.m_nFields = 1L;
        // Advancing from 0 yields the value stored as the current position, and advancing from 1
        // gives 0. With two rows, the count reads 2.
        polling.m_nCurPolling = AdvancePolling(&polling, 0L);
        Assert.Equal(0L, AdvancePolling(&polling, 1L));
        Assert.Equal(2L, GetPollingCount(&polling));
        Assert.Equal("y", new string((sbyte*)GetPollingField(&polling, 0L)->m_pData));
        // Index 1 and index -1 fall outside the single field on m_row1 and give null.
        Assert.True(GetPollingField(&polling, 1L) == null && GetPollingField(&polling, -1L) == null);
        ReleasePollingRows(&polling, 1);
        Assert.True(polling.m_row1.m_nFields == 0L && polling.m_row1.m_pFields == null);
    }

    [Fact]
    public void FieldMap()
    {
        CFieldMap map;
        Assert.True(InitFieldMap(&map) == &map);
        Assert.Equal(0L, GetFieldIndex(&map, W("a")));
        *(long*)LookupStringMap((CMapStringToPtr*)&map, W("b")) = 3L;
        Assert.Equal(3L, GetFieldIndex(&map, W("b")));
        Assert.Equal(3L, GetFieldOffset(&map, W("b")));
        Assert.Equal(0L, GetFieldIndex(&map, W("B")));
        ClearFieldMap(&map);
        Assert.True(map.m_base.m_pHead == null);
    }

    [Fact]
    public void SafeCopy()
    {
        foreach (delegate*<void*, ulong, void*, ulong, int> copy in new delegate*<void*, ulong, void*, ulong, int>[] { &SafeCopyMemory, &SafeCopyBytes })
        {
            long source = 0x0102030405060708L, dest = 0L;
            Assert.Equal(0, copy(&dest, 8ul, &source, 8ul));
            Assert.Equal(source, dest);
            // Zero-length copies accept null pointers. A null destination or source with size 8
            // returns 22, a 4-byte destination for 8 source bytes returns 34, and errno takes the
            // same value.
            Assert.Equal(0, copy(null, 0ul, null, 0ul));
            Assert.Equal(22, copy(null, 8ul, &source, 8ul));
            Assert.Equal(22, *_errno());
            Assert.Equal(22, copy(&dest, 8ul, null, 8ul));
            Assert.Equal(34, copy(&dest, 4ul, &source, 8ul));
            Assert.Equal(34, *_errno());
        }
    }

    [Fact]
    public void TimeEstimates()
    {
        long hours, minutes, seconds, milliseconds;
        // Backdating by 3723004 ms splits as 3600000 (1 h) + 120000 (2 min) + 3000 (3 s) + 4 ms.
        // The range on milliseconds leaves room for ticks that pass during the call.
        GetEstimateTimes(GetTickCount() - 3723004u, &hours, &minutes, &seconds, &milliseconds);
        Assert.Equal((1L, 2L, 3L), (hours, minutes, seconds));
        Assert.InRange(milliseconds, 4L, 500L);
        // After 60000 ms at a quarter done, the remaining time is 60000 × 0.75 / 0.25 = 180000 ms,
        // which is 0 h 3 min 0 s.
        GetRemainTimes(GetTickCount() - 60000u, 0.25, &hours, &minutes, &seconds, &milliseconds);
        Assert.Equal((0L, 3L, 0L), (hours, minutes, seconds));
        Assert.InRange(milliseconds, 0L, 500L);
    }

    [Fact]
    public void ContainerStorage()
    {
        var allocators = new Func<ulong, nint>[]
        {
            n => (nint)AllocateNodes(null, n), n => (nint)AllocateRequestPointers(null, n), n => (nint)AllocateRequestArray(null, n),
            n => (nint)AllocateEntries(null, n), n => (nint)AllocateBsonArray(null, n), n => (nint)AllocateFieldMeta(null, n),
            n => (nint)AllocatePointers(null, n), n => (nint)AllocateBytes(null, n),
        };
        foreach (Func<ulong, nint> allocate in allocators)
        {
            Assert.Equal(0, allocate(0ul));
            NativeMemory.Free((void*)allocate(2ul));
            NativeMemory.Free((void*)allocate(1000ul));
        }
        // The range [..^1] leaves out the last allocator, AllocateBytes; all the others must throw
        // for ulong.MaxValue / 4 elements.
        foreach (Func<ulong, nint> allocate in allocators[..^1])
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => allocate(ulong.MaxValue / 4ul));
        }
        NativeMemory.Free(AllocateMemory(0ul));

        long container = 0L;
        // ReallocateContainer puts a new proxy in the holder, and its m_pCont points back at that
        // holder.
        ReallocateContainer((std.ContainerBase*)&container);
        std._Container_proxy* proxy = (std._Container_proxy*)container;
        Assert.Equal((long)&container, proxy->m_pCont);
        // Two iterators of the form { proxy, next }, chained through iterators[1] and hung on
        // m_pFirstIter, which FreeMemory must orphan.
        long* iterators = stackalloc long[] { container, 0L, container, 0L };
        iterators[1] = (long)(iterators + 2);
        proxy->m_pFirstIter = (long)iterators;
        FreeMemory((std.MemoryHolder*)&container);
        Assert.True(iterators[0] == 0L && iterators[2] == 0L && proxy->m_pFirstIter == 0L);
        FreeContainer((std.ContainerProxyHolder*)&container);
        Assert.Equal(0L, container);
        ReallocateContainer((std.ContainerBase*)&container);
        ClearBuffer((std.ClearableBuffer*)&container);
        Assert.Equal(0L, container);
        ReallocateContainer((std.ContainerBase*)&container);
        FreeBuffer((std.BufferHolder*)&container);

        // Each helper gets a holder whose first 8 bytes point at heap storage; it must free that
        // storage and zero the pointer.
        var holders = new Action<nint>[]
        {
            p => DestroyBuffer((std.IteratorBase*)p), p => DestroyStorage((std.StorageBlock*)p), p => DestroyArray((std.ArrayBlock*)p),
            p => DestroyPointers((std.PointerBlock*)p), p => DestroyHandles((std.HandleBlock*)p), p => ClearQueue((std.QueueHolder*)p),
            p => ClearPairs((std.PairHolder*)p), p => ReleaseCollectionHandle((CollectionHandle*)p), p => ResetRecordSetHandle((std.RecordSetHandle*)p),
        };
        foreach (Action<nint> destroy in holders)
        {
            long storage = (long)NativeMemory.Alloc(16);
            destroy((nint)(&storage));
            Assert.Equal(0L, storage);
        }
        // These add one more level of indirection: the helper must free the storage that holder
        // points at and zero the pointer inside it.
        var outerHolders = new Action<nint>[]
        {
            p => FreeBlock((std.BlockHolder*)p), p => FreeIterator((std.IteratorHolder*)p),
            p => FreeArrayStorage((std.ArrayHolder*)p), p => FreeStorage((std.StorageHolder*)p),
        };
        foreach (Action<nint> free in outerHolders)
        {
            long storage = (long)NativeMemory.Alloc(16), holder = (long)&storage;
            free((nint)(&holder));
            Assert.Equal(0L, storage);
        }

        // The values 1, 2 and 3 are only copied and never dereferenced; the call must return moved
        // + 3, the end of the range it wrote.
        FCHttpRequest** requests = stackalloc FCHttpRequest*[] { (FCHttpRequest*)1, (FCHttpRequest*)2, (FCHttpRequest*)3 };
        FCHttpRequest** moved = stackalloc FCHttpRequest*[3];
        Assert.True(MoveRequests((FCHttpRequest***)requests, (FCHttpRequest***)(requests + 3), (FCHttpRequest***)moved) == (FCHttpRequest***)(moved + 3));
        Assert.True(moved[0] == requests[0] && moved[2] == requests[2]);
    }

    [Fact]
    public void HttpRequestWindow()
    {
        FCHttpRequestManager manager;
        // SendMessage reaches the manager only through m_lUserData. Once that field is cleared,
        // message 275 must still return 0.
        HWND__ window = new HWND__ { m_pfnWndProc = &HttpWindowProc, m_lUserData = (long)&manager };
        Assert.Equal(0L, SendMessage(&window, 275u, 7ul, 0L));
        for (int nEvent = 0; nEvent < 3; nEvent++)
        {
            Assert.Equal(0L, SendMessage(&window, 32816u, (ulong)nEvent, 7L));
        }
        Assert.Equal(0L, SendMessage(&window, 1u, 0ul, 0L));
        window.m_lUserData = 0L;
        Assert.Equal(0L, SendMessage(&window, 275u, 7ul, 0L));
    }

    [Fact]
    public void ShutdownAndThreads()
    {
        CCVDBApp app = new CCVDBApp { m_base = new CWinApp { m_nExitCode = 3 } };
        ExitApplication(&app);
        Assert.Equal(3, ShutdownApplication(&app));
        CDBThread thread;
        Assert.Equal(1, InitializeThread(&thread));
        Assert.Equal("CObject", new string(GetRuntimeClass()->m_lpszClassName));
        Assert.Equal("CWinThread", new string(GetThreadRuntimeClass()->m_lpszClassName));
    }

    [Fact]
    public void TextLines()
    {
        string path = TempPath("lines.txt");
        File.WriteAllText(path, "one\ntwo");
        CStdioFileEx file = new CStdioFileEx { m_base = new CStdioFile { m_pStream = fopen(path, "r") } };
        char* line = stackalloc char[64];
        // Each line keeps its newline, the final line comes back bare, and end of file gives null.
        Assert.Equal("one\n", new string(ReadStdioLine(&file, line, 64u)));
        Assert.Equal("two", new string(ReadStdioLine(&file, line, 64u)));
        Assert.True(ReadStdioLine(&file, line, 64u) == null);
        fclose(file.m_base.m_pStream);
    }

    [Fact]
    public void RegistryKey()
    {
        MyRegKey.CRegKey key = default;
        EnsureRegKeySection(&key, W("Settings"));
        char* section = key.m_strSection.m_pszData;
        // Repeating a section name must keep the same buffer; a different name replaces the text.
        EnsureRegKeySection(&key, W("Settings"));
        Assert.True(key.m_strSection.m_pszData == section);
        EnsureRegKeySection(&key, W("Recent"));
        Assert.Equal("Recent", new string(key.m_strSection.m_pszData));
        ReleaseRegKey(&key);
        Assert.True(key.m_strSection.m_pszData == null);
    }

    [Fact]
    public void Handles()
    {
        // Each closer releases a CoTaskMem block through a pointer to its handle field and must
        // zero that field.
        var holders = new Action<nint>[]
        {
            p => CloseInternetHandle((inner.FCInternetHandle*)p), p => CloseThreadHandle((inner.FCThreadHandle*)p),
            p => ReleaseHandle((ATL.HandleHolder*)p), p => ReleaseResource((ATL.ResourceHolder*)p),
            p => FreeTaskMemory((ATL.TaskMemoryHolder*)p), p => FreeTaskBuffer((ATL.TaskBufferHolder*)p),
        };
        long handle;
        foreach (Action<nint> close in holders)
        {
            handle = Marshal.AllocCoTaskMem(8);
            close((nint)(&handle));
            Assert.Equal(0L, handle);
        }
        handle = Marshal.StringToBSTR("text");
        ClearBstr((ATL.CComBSTR*)&handle);
    }

    [Fact]
    public void Db2LoaderAndBuffers()
    {
        CDB2Load load = default;
        // The load flag follows StartLoad and StopLoad, and both report 1.
        Assert.Equal(1, StartLoad(&load));
        Assert.Equal(1, load.m_bLoading);
        Assert.Equal(1, StopLoad(&load));
        Assert.Equal(0, load.m_bLoading);
        CDynamicBuffer buffer;
        InitBuffer(&buffer);
        Assert.True(buffer.m_nSize == 8192ul && GetBufferData(&buffer) == buffer.m_pData && buffer.m_pData != null);
    }
}
