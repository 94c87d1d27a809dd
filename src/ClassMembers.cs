internal partial class Module1
{
    internal unsafe static int IsFieldBindable(CBaseRecordSet* self, long nIndex, CSmartData* bv)
    {
        return 1;
    }

    internal unsafe static int HasPendingFieldChange(CBaseRecordSet* self, long nIndex)
    {
        return 0;
    }

    internal unsafe static void ResetRecordSetHandle(std.RecordSetHandle* self)
    {
        DestroyRecordSetHandle(self);
    }

    internal unsafe static void delete(void* memory, void* place, __clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// Copies _SourceSize bytes with memmove, so overlapping ranges are handled, but only after
    /// checks in a fixed order. A zero size succeeds at once, even when either pointer is null.
    /// After that, a null destination, then a null source, then a destination smaller than the
    /// source each set errno, call _invalid_parameter_noinfo and return that code. On any failure
    /// the destination is left untouched.
    /// </summary>
    internal unsafe static int SafeCopyMemory(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
    {
		// OK
		if (_SourceSize == 0ul) {
			return 0;
		}

		// Destination validation
		if (_Destination == null) {
			*_errno() = 22;
			_invalid_parameter_noinfo();
			return 22; // EINVAL
		}

		// Source validation
		if (_Source == null) {
			*_errno() = 22; // EINVAL
			_invalid_parameter_noinfo();
			return 22; // EINVAL
		}

		// Equal sizes pass and only a strictly smaller destination is rejected. For example, 16
		// bytes into a 16-byte destination copies, while 17 bytes into it returns 34.
		if (_DestinationSize < _SourceSize) {
			*_errno() = 34; // ERANGE
			_invalid_parameter_noinfo();
			return 34; // ERANGE
		}

		memmove(_Destination, _Source, _SourceSize);
		return 0;
    }

    /// <summary>
    /// Calls ConstructDriver with 0 as the second argument. CloseRecordset, CloseStatement,
    /// CloseLoader, CloseBulkCopy and ResetLicense follow the same pattern with their own Construct
    /// routines.
    /// </summary>
    internal unsafe static void ResetDriver(CBCPDriver* self)
    {
        ConstructDriver(self, 0L);
    }

    internal unsafe static CRuntimeClass* GetRuntimeClass()
    {
        return GetBaseRuntimeClass();
    }

    internal unsafe static void CleanupExceptionLink(AFX_EXCEPTION_LINK* self)
    {
        AfxTryCleanup();
    }

    internal unsafe static void AttachDatabase(CBCPDriver* self, CMyDatabase* m_pDatabase)
    {
    }

    internal unsafe static void CloseRecordset(CMyRecordset* self)
    {
        ConstructMyRecordset(self, 0L);
    }

    /// <summary>
    /// Every Init*RecordSet helper in this class passes 1000 and 20971520 as its last two
    /// arguments. ODBC, cache, DB2, SQL Server, Sybase, Teradata and Informix differ only in the
    /// third argument (0 here, other constants elsewhere). MySQL, PostgreSQL, Oracle, Firebird and
    /// SQLite take no third argument at all.
    /// </summary>
    internal unsafe static void InitOdbcRecordSet(CODBCRecordSet* self)
    {
        ConstructOdbcRecordSet(self, 0L, 0ul, 0L, 1000ul, 20971520ul);
    }

    internal unsafe static void InitCacheRecordSet(CCacheRecordSet* self)
    {
        ConstructCacheRecordSet(self, 0L, 28674ul, 0L, 1000ul, 20971520ul);
    }

    /// <summary>
    /// Reports success (1) for any table definition without reading its arguments. The schema
    /// methods down to TruncateTable follow the same pattern, except that OpenDatabase and
    /// OpenSchema also clear *bError and LoadObjectSchema forwards to LoadBaseObjects.
    /// </summary>
    internal unsafe static int CreateTable(CCacheDatabase* self, char* lpszDestTableName, IndexInfoArray* arIndexInfo, FieldInfoArray* arFieldInfo)
    {
        return 1;
    }

    internal unsafe static int CreateTableFromInfo(CCacheDatabase* self, CBaseTableInfo* pTableInfo, FieldInfoArray* arFieldInfo, IndexInfoArray* arIndexInfo, ConstraintInfoArray* arConstraintInfo)
    {
        return 1;
    }

    internal unsafe static int AddConstraint(CCacheDatabase* self, CBaseConstraintInfo* pConstraintInfo)
    {
        return 1;
    }

    internal unsafe static int LoadObjectSchema(CCacheDatabase* self, ObjectNameArray* arObjects)
    {
        // The outcome of LoadBaseObjects is not inspected, and 1 is returned whatever it loads.
        LoadBaseObjects((CBaseDatabase*)self, arObjects);
        return 1;
    }

    internal unsafe static int DropObjects(CCacheDatabase* self, ObjectNameArray* arObjects)
    {
        return 1;
    }

    internal unsafe static int AddColumns(CCacheDatabase* self, char* lpszTableName, FieldInfoArray* arFieldInfo, ulong uAddition)
    {
        return 1;
    }

    internal unsafe static int ModifyColumns(CCacheDatabase* self, char* lpszTableName, FieldInfoArray* arFieldInfo, ulong uAddition)
    {
        return 1;
    }

    /// <summary>
    /// bError must point to writable memory, because it is set to 0 before 1 is returned. Callers
    /// therefore always see a cleared error flag here.
    /// </summary>
    internal unsafe static int OpenDatabase(CCacheDatabase* self, char* lpszDB, int* bError)
    {
        *bError = 0;
        return 1;
    }

    internal unsafe static int OpenSchema(CCacheDatabase* self, char* lpszSchema, int* bError)
    {
        *bError = 0;
        return 1;
    }

    internal unsafe static int CloseSchema(CCacheDatabase* self, char* lpszSchema)
    {
        return 1;
    }

    internal unsafe static int DropTable(CCacheDatabase* self, char* lpszTableName)
    {
        return 1;
    }

    internal unsafe static int TruncateTable(CCacheDatabase* self, char* lpszTableName, int bTrunc)
    {
        return 1;
    }

    /// <summary>
    /// The cast relies on CCacheRecordSet starting with a CODBCRecordSet layout, because the ODBC
    /// routine reads self through it. The field getters below and the DB2 getters make the same
    /// cast.
    /// </summary>
    internal unsafe static void CloseCursor(CCacheRecordSet* self)
    {
        CloseOdbcCursor((CODBCRecordSet*)self);
    }

    /// <summary>
    /// The cache record set answers 1 to every capability query here: scroll, update, append,
    /// bookmark and requery.
    /// </summary>
    internal unsafe static int CanScroll(CCacheRecordSet* self)
    {
        return 1;
    }

    internal unsafe static int CanUpdate(CCacheRecordSet* self)
    {
        return 1;
    }

    internal unsafe static int CanAppend(CCacheRecordSet* self)
    {
        return 1;
    }

    internal unsafe static int CanBookmark(CCacheRecordSet* self)
    {
        return 1;
    }

    internal unsafe static int CanRequery(CCacheRecordSet* self)
    {
        return 1;
    }

    /// <summary>
    /// The table statistics are fixed at 0 for any table name, including a null one, since
    /// lpszTableName is never read.
    /// </summary>
    internal unsafe static long GetRowCountForTable(CCacheRecordSet* self, char* lpszTableName)
    {
        return 0L;
    }

    internal unsafe static long GetFieldCountForTable(CCacheRecordSet* self, char* lpszTableName)
    {
        return 0L;
    }

    internal unsafe static long GetIndexCountForTable(CCacheRecordSet* self, char* lpszTableName)
    {
        return 0L;
    }

    internal unsafe static int BuildInsertStatement(CCacheRecordSet* self, char* lpszInsertInto)
    {
        return BuildBaseInsertStatement((CBaseRecordSet*)self, lpszInsertInto);
    }

    internal unsafe static int BindField(CCacheRecordSet* self, long nIndex, CSmartData* bv)
    {
        return 1;
    }

    /// <summary>
    /// Normalizes any non-zero result of GetOdbcFieldValue to exactly 1, so callers can compare
    /// with 1, while failure stays 0. For example, a result of 5 becomes 1.
    /// </summary>
    internal unsafe static int GetFieldValue(CCacheRecordSet* self, long nIndex, ATL.StringValue* strValue)
    {
        return GetOdbcFieldValue((CODBCRecordSet*)self, nIndex, strValue) != 0 ? 1 : 0;
    }

    internal unsafe static int GetFieldValue(CCacheRecordSet* self, long nIndex, CSmartData* bv)
    {
        return GetOdbcFieldValue((CODBCRecordSet*)self, nIndex, bv) != 0 ? 1 : 0;
    }

    internal unsafe static int PollAffectedRecords(CCacheRecordSet* self, long nPolling, ulong* nAffectedRecords)
    {
        return 1;
    }

    /// <summary>
    /// strName is destroyed here before 0 is returned. The caller hands over the string and must
    /// not use it after this call.
    /// </summary>
    internal unsafe static long GetParameterIndex(CCacheRecordSet* self, ATL.StringValue* strName)
    {
        DestroyStringValue(strName);
        return 0L;
    }

    /// <summary>
    /// Frees the current string data and then reinitializes the fields, leaving an empty CChar that
    /// can be reused. The free comes first so the old data is released before its pointer is reset.
    /// ClearString below performs the same two steps.
    /// </summary>
    internal unsafe static void ResetString(CChar* self)
    {
        FreeStringData(self);
        InitStringData(self);
    }

    internal unsafe static void ClearString(CChar* self)
    {
        FreeStringData(self);
        InitStringData(self);
    }

    /// <summary>
    /// The code page occupies the first 32-bit int of the CChar. GetCodePage and SetCodePage read
    /// and write only that slot, converting between int and uint.
    /// </summary>
    internal unsafe static uint GetCodePage(CChar* self)
    {
        return (uint)(*(int*)self);
    }

    internal unsafe static void SetCodePage(CChar* self, uint nCodePage)
    {
        *(int*)self = (int)nCodePage;
    }

    /// <summary>
    /// Builds a new CChar from self's data through CopyString and leaves self unchanged.
    /// </summary>
    internal unsafe static CChar* CloneString(CChar* self)
    {
        return CopyString(GetStringData(self));
    }

    /// <summary>
    /// GetByteLength measures pChar and AssignBytes stores that many bytes. Returning self lets
    /// assignments be chained.
    /// </summary>
    internal unsafe static CChar* AssignString(CChar* self, sbyte* pChar)
    {
        AssignBytes(self, pChar, GetByteLength(self, pChar));
        return self;
    }

    // Overload: pData (sbyte*)
    internal unsafe static void SetFromBytes(CChar* self, sbyte* pData)
    {
        // Performs the same measuring and storing as AssignString but returns nothing.
        AssignBytes(self, pData, GetByteLength(self, pData));
    }

    // Overload: pData + nLen
    internal unsafe static void SetFromBytes(CChar* self, sbyte* pData, ulong nLen)
    {
        // nLen is passed through unchanged, so the caller decides how many bytes are stored
        // instead of GetByteLength measuring them.
        AssignBytes(self, pData, nLen);
    }

    // Overload: wchar_t* pData + nLen count
    internal unsafe static void SetFromChars(CChar* self, char *pData, ulong nLen)
    {
        AssignChars(self, pData, nLen);
    }

    internal unsafe static void ParseCommandLine(CCommandLine* self)
    {
        ConstructCommandLine(self, 0L, 1);
    }

    internal unsafe static void ResetCsvFile(CCSVFile* self)
    {
        ConstructCsvFile(self, 0L, 0u, 0u);
    }

    /// <summary>
    /// Returns a fixed count of 151. FBGetEncodingCount and GetMyDataTypeCount return their own
    /// fixed counts in the same way.
    /// </summary>
    internal static long CSVGetEncodingCount()
    {
        return 151L;
    }

    internal unsafe static void ExitApplication(CCVDBApp* self)
    {
        ExitBaseApplication((CWinApp*)self);
    }

    /// <summary>
    /// Shuts down the MongoDB C driver and then COM, then runs ExitBaseInstance and returns its
    /// value unchanged. Both library cleanups happen before the base exit runs.
    /// </summary>
    internal unsafe static int ShutdownApplication(CCVDBApp* self)
    {
        mongoc_cleanup();
        CoUninitialize();
        return ExitBaseInstance((CWinApp*)self);
    }

    internal unsafe static uint GetWaitTimeout(CWinApp* self)
    {
        return 5000u;
    }

    internal unsafe static void* GetDefaultHandle(CWinApp* self)
    {
        return null;
    }

    internal unsafe static uint GetStartupFlags(CWinApp* self)
    {
        return 0u;
    }

    /// <summary>
    /// Passes the row array held in the first member to DeleteRowArray and then zeroes that member.
    /// A second call therefore finds 0 and does nothing. ReleaseRows below repeats these exact
    /// steps.
    /// </summary>
    internal unsafe static void FreeRows(CDataRows* self)
    {
        // 第一个成员是 CDataRow*
        ulong rows = (ulong)(*(long*)self);

        if (rows != 0) {
            DeleteRowArray(rows, 3u);
            *(long*)self = 0L;
        }
    }

    internal unsafe static long GetRowCount(CDataRows* self)
    {
        return GetRowArrayCount(*(long*)self);
    }

    /// <summary>
    /// Rows lie 48 bytes apart from the array pointer, so index 2 yields base + 96. nIndex is not
    /// checked here and must stay below GetRowCount.
    /// </summary>
    internal unsafe static CDataRow* GetRow(CDataRows* self, ulong nIndex)
    {
        return (CDataRow*)((long)(nIndex * 48ul) + *(long*)self);
    }

    internal unsafe static void ReleaseRows(CDataRows* self)
    {
        ulong ptr = (ulong)(*(long*)self);

        if (ptr != 0ul) {
            DeleteRowArray(ptr, 3u);
            *(long*)self = 0L;
        }
    }

    /// <summary>
    /// Advances the polling slot and wraps at 2 to match GetPollingCount, so 0 becomes 1 and 1
    /// becomes 0. Any value of 1 or more wraps to 0, while a negative value just rises by one (for
    /// example, -5 becomes -4).
    /// </summary>
    internal unsafe static long AdvancePolling(CDataRowsPolling* self, long nCurPolling)
    {
        nCurPolling++;
        return nCurPolling < 2L ? nCurPolling : 0L;
    }

    internal unsafe static CSmartData* GetPollingField(CDataRowsPolling* self, long nFieldIndex)
    {
        return GetRowField(GetCurrentPollingRow(self), nFieldIndex);
    }

    internal unsafe static long GetPollingCount(CDataRowsPolling* self)
    {
        return 2L;
    }

    /// <summary>
    /// Releases slots 0 and 1 in that order and passes bFree to each call. The bound test comes
    /// after the call, so slot 0 is released before any check. The count 2 must stay equal to
    /// GetPollingCount.
    /// </summary>
    internal unsafe static void ReleasePollingRows(CDataRowsPolling* self, int bFree)
    {
        long index = 0L;
        long count = 2L;

        while (true) {
            ReleasePollingRow(self, index, bFree);
            index++;

            if (index >= count) {
                break;
            }
        }
    }

    internal unsafe static void UnlockResource(CSingleLock* self)
    {
        UnlockBase(self);
    }

    /// <summary>
    /// Frees the ODBC environment handle (handle type 1, SQL_HANDLE_ENV) stored in the first
    /// member, but only when it is non-zero.
    /// </summary>
    internal unsafe static void FreeEnumHandle(CDataSourceEnum* self)
    {
        ulong ptr = (ulong)(*(long*)self);
        if (ptr != 0ul) {
            SQLFreeHandle(1, ptr);
        }
    }

    /// <summary>
    /// Frees any existing environment handle and zeroes the slot. SQLAllocEnv then writes a new
    /// handle into the same first member through the cast of self.
    /// </summary>
    internal unsafe static int EnumDataSources(CDataSourceEnum* self, ATL.StringValue* strDriver, ATL.StringValue* strDescription)
    {
        // 释放旧的 ODBC env handle（首个成员）
        ulong ptr = (ulong)(*(long*)self);

        if (ptr != 0ul) {
            SQLFreeHandle(1, ptr);
            *(long*)self = 0L;
        }

        short status = SQLAllocEnv((void**)self);
        // Masking with -2 clears the low bit. Both 0 (SQL_SUCCESS) and 1 (SQL_SUCCESS_WITH_INFO)
        // give 1, and any other status, such as -1, gives 0.
        return (status & -2) == 0 ? 1 : 0;
    }

    internal static long GetMyDataTypeCount()
    {
        return 79L;
    }

    /// <summary>
    /// Passes the BSTR stored in the first member to SysFreeString.
    /// </summary>
    internal unsafe static void ClearBstr(ATL.CComBSTR* self)
    {
        SysFreeString(*(long*)self);
    }

    internal unsafe static void CloseStatement(CODBCStatement* self)
    {
        ConstructStatement(self, 0L);
    }

    internal unsafe static void ReleaseCollectionHandle(CollectionHandle* self)
    {
        ReleaseBlock((CollectionBlock*)self);
    }

    internal unsafe static void CloseLoader(CDB2Load* self)
    {
        ConstructLoader(self, 0L);
    }

    internal unsafe static void InitDb2RecordSet(CDB2RecordSet* self)
    {
        ConstructDb2RecordSet(self, 0L, 12290ul, 0L, 1000ul, 20971520ul);
    }

    internal unsafe static int OpenDb2Database(CDB2Database* self, char* lpszDB, int* bError)
    {
        *bError = 0;
        return 1;
    }

    internal unsafe static int LoadDb2Objects(CDB2Database* self, ObjectNameArray* arObjects)
    {
        LoadBaseObjects((CBaseDatabase*)self, arObjects);
        return 1;
    }

    internal unsafe static int DropDb2Objects(CDB2Database* self, ObjectNameArray* arObjects)
    {
        return 1;
    }

    /// <summary>
    /// Forwards 1 to SetLoadState and returns its result. StopLoad does the same with 0.
    /// </summary>
    internal unsafe static int StartLoad(CDB2Load* self)
    {
        return SetLoadState(self, 1);
    }

    internal unsafe static int StopLoad(CDB2Load* self)
    {
        return SetLoadState(self, 0);
    }

    /// <summary>
    /// The DB2 record set answers 0 for paging, bookmarks and refresh, whereas the cache record
    /// set's capability queries all answer 1.
    /// </summary>
    internal unsafe static int SupportsPaging(CDB2RecordSet* self)
    {
        return 0;
    }

    internal unsafe static int SupportsBookmarks(CDB2RecordSet* self)
    {
        return 0;
    }

    internal unsafe static int SupportsRefresh(CDB2RecordSet* self)
    {
        return 0;
    }

    internal unsafe static int BindDb2Field(CDB2RecordSet* self, long nIndex, CSmartData* bv)
    {
        return 1;
    }

    internal unsafe static int GetDb2FieldValue(CDB2RecordSet* self, long nIndex, ATL.StringValue* strValue)
    {
        // As with the cache record set, any non-zero ODBC result is reported as 1.
        return GetOdbcFieldValue((CODBCRecordSet*)self, nIndex, strValue) != 0 ? 1 : 0;
    }

    internal unsafe static int GetDb2FieldValue(CDB2RecordSet* self, long nIndex, CSmartData* bv)
    {
        return GetOdbcFieldValue((CODBCRecordSet*)self, nIndex, bv) != 0 ? 1 : 0;
    }

    internal unsafe static void* AllocateMemory(ulong nSize)
    {
        return @new(nSize);
    }

    /// <summary>
    /// Passes 8192 to InitBufferWithSize as the initial size.
    /// </summary>
    internal unsafe static void InitBuffer(CDynamicBuffer* self)
    {
        InitBufferWithSize(self, 8192ul);
    }

    internal unsafe static void InitMySqlRecordSet(CMySQLRecordSet* self)
    {
        ConstructMySqlRecordSet(self, 0L, 0L, 1000ul, 20971520ul);
    }

    internal unsafe static void InitSqlServerRecordSet(CSQLServerRecordSet* self)
    {
        ConstructSqlServerRecordSet(self, 0L, 34ul, 0L, 1000ul, 20971520ul);
    }

    internal unsafe static void CloseBulkCopy(CSybBCP* self)
    {
        ConstructBulkCopy(self, 0L);
    }

    internal unsafe static void InitSybaseRecordSet(CSybaseRecordSet* self)
    {
        ConstructSybaseRecordSet(self, 0L, 24578ul, 0L, 1000ul, 20971520ul);
    }

    internal unsafe static void InitTeradataRecordSet(CTeradataRecordSet* self)
    {
        ConstructTeradataRecordSet(self, 0L, 20482ul, 0L, 1000ul, 20971520ul);
    }

    internal unsafe static void InitInformixRecordSet(CInformixRecordSet* self)
    {
        ConstructInformixRecordSet(self, 0L, 12306ul, 0L, 1000ul, 20971520ul);
    }

    internal unsafe static void InitPostgreSqlRecordSet(CPostgreSQLRecordSet* self)
    {
        ConstructPostgreSqlRecordSet(self, 0L, 0L, 1000ul, 20971520ul);
    }

    internal unsafe static void InitOracleRecordSet(COracleRecordSet* self)
    {
        ConstructOracleRecordSet(self, 0L, 0L, 1000ul, 20971520ul);
    }

    internal unsafe static void InitFirebirdRecordSet(CFireBirdRecordSet* self)
    {
        ConstructFirebirdRecordSet(self, 0L, 0L, 1000ul, 20971520ul);
    }

    internal unsafe static void InitSqliteRecordSet(CSQLiteRecordSet* self)
    {
        ConstructSqliteRecordSet(self, 0L, 0L, 1000ul, 20971520ul);
    }

    /// <summary>
    /// Closes the WinINet handle in the first member only when it is non-zero. The slot is zeroed
    /// in either case, so a repeated call finds 0 and closes nothing. CloseThreadHandle applies the
    /// same steps with CloseHandle.
    /// </summary>
    internal unsafe static void CloseInternetHandle(inner.FCInternetHandle* self)
    {
        // 对应析构：if (handle != 0) InternetCloseHandle(handle); handle = 0;
        ulong ptr = (ulong)(*(long*)self);

        if (ptr != 0ul) {
            InternetCloseHandle(ptr);
        }

        *(long*)self = 0L;
    }

    internal unsafe static void CloseThreadHandle(inner.FCThreadHandle* self)
    {
        // 对应析构：if (handle != 0) CloseHandle(handle); handle = 0;
        ulong ptr = (ulong)(*(long*)self);

        if (ptr != 0ul) {
            CloseHandle(ptr);
        }

        *(long*)self = 0L;
    }

    /// <summary>
    /// The queue, completion and cancellation hooks have empty bodies, so these request events
    /// cause no action here.
    /// </summary>
    internal unsafe static void OnRequestQueued(FCHttpRequestManager* self, FCHttpRequest* rTask)
    {
    }

    internal unsafe static void OnRequestCompleted(FCHttpRequestManager* self, FCHttpRequest* rTask)
    {
    }

    internal unsafe static void OnRequestCancelled(FCHttpRequestManager* self, FCHttpRequest* rTask)
    {
    }

    /// <summary>
    /// Window procedure for the request manager's window. The manager pointer is read from the
    /// window's user-data slot (-21, GWLP_USERDATA). While that slot holds null, and for any
    /// unlisted message, DefWindowProcW handles the call.
    /// </summary>
    internal unsafe static long HttpWindowProc(HWND__* m_hWnd, uint uMsg, ulong wParam, long lParam)
    {
        // 对应：
        // FCHttpRequestManager* thisPointer =
        //      (FCHttpRequestManager*)::GetWindowLongPtr(m_hWnd, GWLP_USERDATA);
        // if (thisPointer != NULL) { ... }
        FCHttpRequestManager* manager = (FCHttpRequestManager*)GetWindowLongPtrW(m_hWnd, -21);

        if (manager != null) {
            switch (uMsg) {
                // 275 is WM_TIMER. wParam carries the timer id, which OnHttpTimer receives
                // unchanged.
                case 275u:
                    OnHttpTimer(manager, wParam);
                    return 0L;

                // wParam is narrowed to int for OnHttpMessage. Both handled cases return 0 and
                // skip default processing.
                case 32816u:
                    OnHttpMessage(manager, (int)wParam, lParam);
                    return 0L;
            }
        }

        return DefWindowProcW(m_hWnd, uMsg, wParam, lParam);
    }

    internal unsafe static void ClearBuffer(std.ClearableBuffer* self)
    {
        ResetContainer((std.ContainerBase*)self);
    }

    internal unsafe static void ResetLicense(CLicenseKey* self)
    {
        ConstructLicense(self, 0L);
    }

    /// <summary>
    /// Frees the COM task memory held in the first member and zeroes it, so a later call passes 0
    /// rather than the freed block. FreeTaskBuffer below is identical.
    /// </summary>
    internal unsafe static void FreeTaskMemory(ATL.TaskMemoryHolder* self)
    {
        CoTaskMemFree(*(long*)self);
        *(long*)self = 0L;
    }

    internal unsafe static void ResetUpdateParam(UPDATE_PARAM* self)
    {
    }

    internal unsafe static CRuntimeClass* GetThreadRuntimeClass()
    {
        return GetBaseThreadRuntimeClass();
    }

    internal unsafe static int CanStopThread(CDBThread* self)
    {
        return 1;
    }

    internal unsafe static int InitializeThread(CDBThread* self)
    {
        return InitializeBaseThread((CWinThread*)self);
    }

    /// <summary>
    /// Splits the time elapsed since dwOldTimes into parts. Unsigned subtraction keeps the
    /// difference correct when the tick counter wraps. For example, 3,725,500 ms gives 3725 total
    /// seconds, 500 ms, 62 total minutes, 5 seconds, 2 minutes and 1 hour.
    /// </summary>
    internal unsafe static void GetEstimateTimes(uint dwOldTimes, long* nHours, long* nMinutes, long* nSeconds, long* nMilliseconds)
    {
		uint elapsed = GetTickCount() - dwOldTimes;
		uint totalSeconds = elapsed / 1000u;
		*nMilliseconds = elapsed - totalSeconds * 1000L;
		// Minutes are reduced modulo 60 from totalMinutes. Hours come from totalSeconds / 3600 and
		// are also reduced modulo 60.
		uint totalMinutes = totalSeconds / 60u;
		*nSeconds = totalSeconds - totalMinutes * 60L;
		*nMinutes = totalMinutes % 60u;
		*nHours = totalSeconds / 3600u % 60u;
    }

    /// <summary>
    /// Estimates the time still needed from the time used so far and the completed fraction
    /// fPercent, as elapsed × (1/fPercent − 1), then splits it as GetEstimateTimes does. For
    /// example, 10,000 ms elapsed at 0.25 gives 30,000 ms, that is 30 seconds. At 1.0 the estimate
    /// is 0. fPercent must be above zero for the result to mean anything.
    /// </summary>
    internal unsafe static void GetRemainTimes(uint dwOldTimes, double fPercent, long* nHours, long* nMinutes, long* nSeconds, long* nMilliseconds)
	{
        uint remaining = (uint)((GetTickCount() - dwOldTimes) * (1.0 / fPercent - 1.0));

        uint totalSeconds = remaining / 1000u;

        *nMilliseconds = remaining - totalSeconds * 1000u;

        uint totalMinutes = totalSeconds / 60u;

        *nSeconds = totalSeconds - totalMinutes * 60u;

        *nMinutes = totalMinutes % 60u;

        *nHours = totalSeconds / 3600u % 60u;
    }

    /// <summary>
    /// Closes the handle in the first member and zeroes the slot. ReleaseResource below performs
    /// the same two steps.
    /// </summary>
    internal unsafe static void ReleaseHandle(ATL.HandleHolder* self)
    {
        CloseHandle((ulong)(*(long*)self));
        *(long*)self = 0L;
    }

    internal unsafe static void ResetContainer(std.ContainerBase* self)
    {
        FreeContainerProxy((std.ContainerAllocator*)self, (std.AllocatorBase*)self);
    }

    /// <summary>
    /// Orphans all iterators first, while the proxy they refer to still exists. It then takes the
    /// proxy pointer out of the first member, zeroes the slot and frees the 16-byte proxy.
    /// </summary>
    internal unsafe static void FreeContainer(std.ContainerProxyHolder* self)
    {
        OrphanAll(self);

        std._Container_proxy* proxy = (std._Container_proxy*)(*(long*)self);
        *(long*)self = 0L;

        delete(proxy, 16ul);
    }

    internal unsafe static void DestroyBuffer(std.IteratorBase* self)
    {
        DestroyIteratorBase(self);
    }

    internal unsafe static void DestroyStorage(std.StorageBlock* self)
    {
        DestroyStorageBlock(self);
    }

    internal unsafe static void DestroyArray(std.ArrayBlock* self)
    {
        DestroyArrayBlock(self);
    }

    internal unsafe static void DestroyPointers(std.PointerBlock* self)
    {
        DestroyPointerBlock(self);
    }

    internal unsafe static void DestroyHandles(std.HandleBlock* self)
    {
        DestroyHandleBlock(self);
    }

    /// <summary>
    /// Releases the accessors already bound, treating pUnk as an IRowset, before binding again
    /// through BindAccessorBase. The result of BindAccessorBase is returned.
    /// </summary>
    internal unsafe static int BindAccessor(ATL.AccessorHolder* self, IUnknown* pUnk)
    {
        ReleaseAccessors(self, 0, (IRowset*)pUnk);
        return BindAccessorBase((ATL.CAccessorBase*)self, pUnk);
    }

    /// <summary>
    /// Deletes the 16-byte block in the first member only when the pointer is non-zero.
    /// </summary>
    internal unsafe static void FreeBuffer(std.BufferHolder* self)
    {
        if (*(long*)self != 0L)
            delete((void*)(*(long*)self), 16ul);
    }

    internal unsafe static void ClearQueue(std.QueueHolder* self)
    {
        ClearPairStorage((std.PairStorage*)self);
    }

    /// <summary>
    /// Stores a newly allocated proxy in the first member.
    /// </summary>
    internal unsafe static void ReallocateContainer(std.ContainerBase* self)
    {
        *(long*)self = AllocateContainerProxy((std.AllocatorBase*)self);
    }

    internal unsafe static std._Container_proxy* AllocateNodes(std.NodeAllocator* self, ulong _Count)
    {
        if (_Count > 1152921504606846975ul)
        {
            ThrowLengthError();
        }

        ulong num = _Count * 16ul;
        std._Container_proxy* result;

        if (num == 0ul)
        {
            result = null;
        }
        else if (num >= 4096ul)
        {
            result = (std._Container_proxy*)AllocateLarge(num);
        }
        else
        {
            result = (std._Container_proxy*)@new(num);
        }

        return result;
    }

    internal unsafe static void FreeMemory(std.MemoryHolder* self)
    {
        if (*(long*)self != 0L)
            OrphanAll(*(long*)self);
    }

    /// <summary>
    /// Uses the same scheme with 8-byte entries. The cap ulong.MaxValue / 8 keeps _Count × 8 in
    /// range, and 512 pointers (4096 bytes) is the first count routed to AllocateLarge.
    /// </summary>
    internal unsafe static FCHttpRequest** AllocateRequestPointers(std.RequestPointerAllocator* self, ulong _Count)
    {
        if (_Count > 2305843009213693951ul)
        {
            ThrowLengthError();
        }

        ulong num = _Count * 8ul;
        FCHttpRequest** result;

        if (num == 0ul)
        {
            result = null;
        }
        else if (num >= 4096ul)
        {
            result = (FCHttpRequest**)AllocateLarge(num);
        }
        else
        {
            result = (FCHttpRequest**)@new(num);
        }

        return result;
    }

    internal unsafe static void FreeBlock(std.BlockHolder* self)
    {
        if (*(long*)self != 0L)
            DestroyPointerBlock(*(long*)self);
    }

    internal unsafe static void FreeIterator(std.IteratorHolder* self)
    {
        if (*(long*)self != 0L)
            DestroyIteratorBase(*(long*)self);
    }

    internal unsafe static void FreeArrayStorage(std.ArrayHolder* self)
    {
        if (*(long*)self != 0L)
            DestroyArrayBlock(*(long*)self);
    }

    internal unsafe static void FreeStorage(std.StorageHolder* self)
    {
        if (*(long*)self != 0L)
            DestroyStorageBlock(*(long*)self);
    }

    internal unsafe static void ClearPairs(std.PairHolder* self)
    {
        ClearPairStorage((std.PairStorage*)self);
    }

    internal unsafe static FCHttpRequest*** MoveRequests(FCHttpRequest*** _First, FCHttpRequest*** _Last, FCHttpRequest*** _Dest)
    {
        return MoveRange(_First, _Last, _Dest);
    }

    internal unsafe static void ResetPool(std.PoolHolder* self)
    {
    }

    internal unsafe static void ResetBucket(std.BucketHolder* self)
    {
    }

    /// <summary>
    /// These fixed limits match the caps the allocators enforce. 461168601842738790 is
    /// ulong.MaxValue / 40, 2305843009213693951 is ulong.MaxValue / 8, 384307168202282325 is
    /// ulong.MaxValue / 48, and 9223372036854775807 is long.MaxValue.
    /// </summary>
    internal unsafe static ulong GetMaxSize(std.ContainerBase* self)
    {
        return 461168601842738790ul;
    }

    internal unsafe static ulong GetMaxCount(std.ContainerProxyHolder* self)
    {
        return 2305843009213693951ul;
    }

    internal unsafe static ulong GetMaxOffset(std.IteratorBase* self)
    {
        return 9223372036854775807ul;
    }

    internal unsafe static ulong GetMaxStorage(std.StorageBlock* self)
    {
        return 2305843009213693951ul;
    }

    internal unsafe static ulong GetMaxArrayCount(std.ArrayBlock* self)
    {
        return 384307168202282325ul;
    }

    internal unsafe static ulong GetMaxPointers(std.PointerBlock* self)
    {
        return 9223372036854775807ul;
    }

    internal unsafe static ulong GetMaxHandles(std.HandleBlock* self)
    {
        return 2305843009213693951ul;
    }

    internal unsafe static void FreeTaskBuffer(ATL.TaskBufferHolder* self)
    {
        CoTaskMemFree(*(long*)self);
        *(long*)self = 0L;
    }

    /// <summary>
    /// MoveRequests forwards here, and this forwards to CopyRequestRange, whose result both return
    /// unchanged.
    /// </summary>
    internal unsafe static FCHttpRequest*** MoveRange(FCHttpRequest*** _First, FCHttpRequest*** _Last, FCHttpRequest*** _Dest)
    {
        return CopyRequestRange(_First, _Last, _Dest);
    }

    internal unsafe static void ReleaseResource(ATL.ResourceHolder* self)
    {
        CloseHandle((ulong)(*(long*)self));
        *(long*)self = 0L;
    }

    internal unsafe static std.EntryArray* AllocateEntries(std.AllocatorBase* self, ulong _Count)
    {
        if (_Count > 461168601842738790ul)
        {
            ThrowLengthError();
        }

        ulong num = _Count * 40ul;
        std.EntryArray* result;

        if (num == 0ul)
        {
            result = null;
        }
        else if (num >= 4096ul)
        {
            result = (std.EntryArray*)AllocateLarge(num);
        }
        else
        {
            result = (std.EntryArray*)@new(num);
        }

        return result;
    }

    /// <summary>
    /// Uses the same 8-byte scheme as AllocateRequestPointers, with one more level of indirection
    /// in the result type.
    /// </summary>
    internal unsafe static FCHttpRequest*** AllocateRequestArray(std.RequestArrayAllocator* self, ulong _Count)
    {
        if (_Count > 2305843009213693951ul)
        {
            ThrowLengthError();
        }

        ulong num = _Count * 8ul;
        FCHttpRequest*** result;

        if (num == 0ul)
        {
            result = null;
        }
        else if (num >= 4096ul)
        {
            result = (FCHttpRequest***)AllocateLarge(num);
        }
        else
        {
            result = (FCHttpRequest***)@new(num);
        }

        return result;
    }

    internal unsafe static _bson_t** AllocateBsonArray(std.BsonArrayAllocator* self, ulong _Count)
    {
        if (_Count > 2305843009213693951ul)
        {
            ThrowLengthError();
        }

        ulong num = _Count * 8ul;
        _bson_t** result;

        if (num == 0ul)
        {
            result = null;
        }
        else if (num >= 4096ul)
        {
            result = (_bson_t**)AllocateLarge(num);
        }
        else
        {
            result = (_bson_t**)@new(num);
        }

        return result;
    }

    internal unsafe static MongoFieldMeta* AllocateFieldMeta(std.FieldMetaAllocator* self, ulong _Count)
    {
        if (_Count > 384307168202282325ul)
        {
            ThrowLengthError();
        }

        ulong num = _Count * 48ul;
        MongoFieldMeta* result;

        if (num == 0ul)
        {
            result = null;
        }
        else if (num >= 4096ul)
        {
            result = (MongoFieldMeta*)AllocateLarge(num);
        }
        else
        {
            result = (MongoFieldMeta*)@new(num);
        }

        return result;
    }

    /// <summary>
    /// Each element is one byte, so the byte size equals _Count and no overflow cap is applied.
    /// Only the zero and 4096 thresholds choose the path.
    /// </summary>
    internal unsafe static byte* AllocateBytes(std.ByteAllocator* self, ulong _Count)
    {
        byte* result;

        if (_Count == 0ul)
        {
            result = null;
        }
        else if (_Count >= 4096ul)
        {
            result = (byte*)AllocateLarge(_Count);
        }
        else
        {
            result = (byte*)@new(_Count);
        }

        return result;
    }

    /// <summary>
    /// Uses the same 8-byte rule as the other pointer allocators: a zero count gives null, and 512
    /// or more pointers use AllocateLarge.
    /// </summary>
    internal unsafe static void** AllocatePointers(std.PointerAllocator* self, ulong _Count)
    {
        if (_Count > 2305843009213693951ul)
        {
            ThrowLengthError();
        }

        ulong num = _Count * 8ul;
        void** result;

        if (num == 0ul)
        {
            result = null;
        }
        else if (num >= 4096ul)
        {
            result = (void**)AllocateLarge(num);
        }
        else
        {
            result = (void**)@new(num);
        }

        return result;
    }

    internal unsafe static long SendMessage(HWND__* hWnd, uint Msg, ulong wParam, long lParam)
    {
        return SendMessageW(hWnd,Msg,wParam,lParam);
    }

    internal static int _AfxInitManaged()
    {
        return 0;
    }

    /// <summary>
    /// Reports 1 without touching flag or state, so state keeps whatever the caller stored.
    /// </summary>
    internal unsafe static int TryLockSyncObject(CSyncObject* self, int flag, int* state)
    {
        return 1;
    }

    /// <summary>
    /// Behaves exactly like SafeCopyMemory. A zero size succeeds first; after that a null
    /// destination or null source returns 22, and a destination smaller than the source returns 34.
    /// </summary>
    internal unsafe static int SafeCopyBytes(void* _Destination, ulong _DestinationSize, void* _Source, ulong _SourceSize)
	{
		// OK: 什么都不做
		if (_SourceSize == 0ul) {
			return 0;
		}

		// 参数校验
		if (_Destination == null) {
			*_errno() = 22;  // EINVAL
			_invalid_parameter_noinfo();
			return 22;
		}

		if (_Source == null) {
			*_errno() = 22;  // EINVAL
			_invalid_parameter_noinfo();
			return 22;
		}

		if (_DestinationSize < _SourceSize) {
			*_errno() = 34;  // ERANGE
            _invalid_parameter_noinfo();
			return 34;
		}

		// 内存拷贝
		memmove(_Destination, _Source, _SourceSize);
		return 0;
    }

    internal unsafe static void ResetDpiRatio(CDPIRatio* self)
    {
        // 空函数
    }

    /// <summary>
    /// Returns the byte pointer stored in the first member. GetEncryptedData below reads its first
    /// member the same way.
    /// </summary>
    internal unsafe static byte* GetBufferData(CDynamicBuffer* self)
    {
        return (byte*)(*(long*)self);
    }

    internal unsafe static byte* GetEncryptedData(CEncrypt* self)
    {
        return (byte*)(*(long*)self);
    }

    /// <summary>
    /// Initializes the underlying string map with 10 and returns self so the call can be chained.
    /// </summary>
    internal unsafe static CFieldMap* InitFieldMap(CFieldMap* self)
    {
        InitStringMap((CMapStringToPtr*)self, 10L);
        return self;
    }

    internal unsafe static void ClearFieldMap(CFieldMap* self)
    {
        ClearStringMap((CMapStringToPtr*)self);
    }

    /// <summary>
    /// Looks the name up in the string map and reads a long through the returned pointer. The
    /// lookup result is dereferenced directly, so the name must already be in the map.
    /// GetFieldIndex performs the identical lookup.
    /// </summary>
    internal unsafe static long GetFieldOffset(CFieldMap* self, char* lpszFieldName)
    {
        return *(long*)LookupStringMap((CMapStringToPtr*)self, lpszFieldName);
    }

    internal unsafe static long GetFieldIndex(CFieldMap* self, char* lpszFieldName)
    {
        return *(long*)LookupStringMap((CMapStringToPtr*)self, lpszFieldName);
    }

    internal static long FBGetEncodingCount()
    {
        return 48L;
    }
}
