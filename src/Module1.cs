internal partial class Module1
{
    /// <summary>
    /// Maps a SQL type code to the C type code used to fetch it. Four groups are remapped here:
    /// -102 and -116 both give -4, -103 and -115 both give -10, and 93 gives 11. Any other code
    /// goes to GetDefaultCType. The recordset argument is never read, so the result depends on
    /// nSQLType alone.
    /// </summary>
    internal static unsafe short MapSqlTypeCode(CMyRecordset* recordset, short nSQLType)
    {
        if (nSQLType == -116)
        {
            return -4;
        }
        if (nSQLType == -115 || nSQLType == -103)
        {
            return -10;
        }
        if (nSQLType == -102)
        {
            return -4;
        }
        if (nSQLType == 93)
        {
            return 11;
        }
        // Codes not matched by the checks above fall through to GetDefaultCType. A new special
        // case therefore has to be tested before this line.
        return GetDefaultCType(nSQLType);
    }

    /// <summary>
    /// Hands the field info to DestroyStringValue as a StringValue. This relies on CODBCFieldInfo
    /// beginning with a StringValue.
    /// </summary>
    internal static unsafe void ReleaseFieldInfo(CODBCFieldInfo* fieldInfo)
    {
        DestroyStringValue((StringValue*)fieldInfo);
    }

    /// <summary>
    /// Both BindFieldValue overloads pass every argument unchanged to GetLongCharDataAndCleanup.
    /// The pointer type of strValue chooses which variant of that call runs.
    /// </summary>
    internal static unsafe void BindFieldValue(CMyDatabase* pdb, void* hstmt, short nFieldIndex, long nActualSize, void** ppvData, long nLen, StringValue* strValue, short nSQLType, short nSQLCType)
    {
        GetLongCharDataAndCleanup(pdb, hstmt, nFieldIndex, nActualSize, ppvData, nLen, strValue, nSQLType, nSQLCType);
    }

    internal static unsafe void BindFieldValue(CMyDatabase* pdb, void* hstmt, short nFieldIndex, long nActualSize, void** ppvData, long nLen, ATL.CStringA* strValue, short nSQLType, short nSQLCType)
    {
        GetLongCharDataAndCleanup(pdb, hstmt, nFieldIndex, nActualSize, ppvData, nLen, strValue, nSQLType, nSQLCType);
    }

    /// <summary>
    /// Drops the recordset and forwards to GetDataBuffer. Both the returned pointer and the length
    /// written through pnLen come from that call.
    /// </summary>
    internal static unsafe void* GetFieldBufferPointer(CMyRecordset* recordset, CDBVariant* varValue, short nFieldType, long* pnLen, short nSQLType, ulong nPrecision)
    {
        return GetDataBuffer(varValue, nFieldType, pnLen, nSQLType, nPrecision);
    }

    /// <summary>
    /// Computes a column's buffer length from its SQL type and precision. Types -1 and -4 get a
    /// fixed 1 and type -10 a fixed 2, whatever the precision. Every other type starts from
    /// precision plus one and may add one or two more. The recordset argument is not read.
    /// </summary>
    internal static unsafe long ComputeColumnLength(CMyRecordset* recordset, short nSQLType, ulong nPrecision)
    {
        if (nSQLType == -1 || nSQLType == -4)
        {
            return 1L;
        }
        if (nSQLType == -10)
        {
            return 2L;
        }
        // The cast turns a precision above long.MaxValue into a negative number.
        long length = (long)nPrecision + 1L;
        // The switch is keyed on nSQLType + 5. Case 0 is type -5, and cases 9 and 10 are types 4
        // and 5; these add 1. Cases 7, 8, 11, 12 and 13 are types 2, 3, 6, 7 and 8; these add 2.
        // For precision 10, type 4 gives 11 + 1 = 12, type 3 gives 13, and type 12 matches no case
        // and gives 11.
        switch (nSQLType + 5)
        {
            case 0:
            case 9:
            case 10:
                return length + 1L;
            case 7:
            case 8:
            case 11:
            case 12:
            case 13:
                return length + 2L;
            default:
                return length;
        }
    }

    /// <summary>
    /// The two GetStringFieldValue overloads differ only in the type code given to GetFieldValue:
    /// -8 for a StringValue target and 1 for an ATL.CStringA target. The null flag is written
    /// through bNull by that call.
    /// </summary>
    internal static unsafe void GetStringFieldValue(CMyRecordset* recordset, short nIndex, StringValue* strValue, int* bNull)
    {
        GetFieldValue(recordset, nIndex, strValue, -8, bNull);
    }

    internal static unsafe void GetStringFieldValue(CMyRecordset* recordset, short nIndex, ATL.CStringA* strValue, int* bNull)
    {
        GetFieldValue(recordset, nIndex, strValue, 1, bNull);
    }

    /// <summary>
    /// Returns a fixed constant without asking the server. MySQLGetCollationCount and
    /// PGGetEncodingCount work the same way with their own constants.
    /// </summary>
    internal static long MySQLGetEncodingCount()
    {
        return 42L;
    }

    internal static long MySQLGetCollationCount()
    {
        return 388L;
    }

    /// <summary>
    /// Empty body, so the load info is left untouched.
    /// </summary>
    internal static unsafe void FreeMySqlLoadInfo(CMySQLLoadInfo* loadInfo)
    {
    }

    /// <summary>
    /// Upcasts to CBaseRecordSet and uses the shared base routine. The cast requires
    /// CMySQLRecordSet to start with a CBaseRecordSet.
    /// </summary>
    internal static unsafe int GetMySqlFieldSize(CMySQLRecordSet* recordset, long nIndex)
    {
        return GetFieldSize((CBaseRecordSet*)recordset, nIndex);
    }

    internal static unsafe int GetMySqlFieldType(CMySQLRecordSet* recordset, long nIndex)
    {
        return GetFieldType((CBaseRecordSet*)recordset, nIndex);
    }

    /// <summary>
    /// Reports 1 for every index and value, without looking at the recordset.
    /// </summary>
    internal static unsafe int IsMySqlFieldBound(CMySQLRecordSet* recordset, long nIndex, CSmartData* bv)
    {
        return 1;
    }

    /// <summary>
    /// Stores user_info through ptr, ignores file_name and returns 0. ReadMySqlLoadBuffer casts the
    /// ptr it receives to CMySQLLoadInfo*, so user_info is expected to point to one.
    /// </summary>
    internal static unsafe int InitMySqlLoadFile(void** ptr, sbyte* file_name, void* user_info)
    {
        *ptr = user_info;
        return 0;
    }

    internal static unsafe int ReadMySqlLoadBuffer(void* ptr, sbyte* buffer, uint buffer_len)
    {
        // The count from ReadLoadData is narrowed to int.
        return (int)ReadLoadData((CMySQLLoadInfo*)ptr, buffer, buffer_len);
    }

    internal static unsafe void CloseMySqlLoadFile(void* ptr)
    {
    }

    /// <summary>
    /// HasMySqlRows and CanMySqlMoveNext both answer 1 without reading the recordset.
    /// </summary>
    internal static unsafe int HasMySqlRows(CMySQLRecordSet* recordset)
    {
        return 1;
    }

    internal static unsafe int CanMySqlMoveNext(CMySQLRecordSet* recordset)
    {
        return 1;
    }

    internal static unsafe byte* EscapeMySqlString(CMySQL* mysql, byte* from, ulong uLen, ulong* uRet, CSmartData* pDest, sbyte* prefix, ulong preLen, sbyte* suffix, ulong sufLen)
    {
        // Reinterprets the byte buffers as sbyte for EscapeString and the result back as byte. The
        // prefix, the suffix and their lengths pass straight through, and the output length is
        // written through uRet by EscapeString.
        return (byte*)EscapeString(mysql, (sbyte*)from, uLen, uRet, pDest, prefix, preLen, suffix, sufLen);
    }

    internal static unsafe void FreeMySqlBindArray(CMySQL* mysql, MYSQL_BIND* pBind)
    {
        // Only a non-null array reaches free. The caller's pointer is not cleared, so the same
        // array must not be passed twice.
        if (pBind != null)
        {
            free(pBind);
        }
    }

    internal static unsafe void CloseMySqlStatement(CMySQL* mysql, MYSQL_STMT* pStmt)
    {
        // Closes only a non-null statement and leaves the caller's pointer as it was.
        if (pStmt != null)
        {
            mysql_stmt_close(pStmt);
        }
    }

    internal static unsafe sbyte** FetchMySqlRow(CMySQL* mysql, MYSQL_RES* res)
    {
        // Thin wrapper; the mysql argument is unused. mysql_fetch_row returns null once the rows
        // are exhausted.
        return mysql_fetch_row(res);
    }

    internal static unsafe ulong* FetchMySqlFieldLengths(CMySQL* mysql, MYSQL_RES* res)
    {
        // mysql_fetch_lengths describes the row most recently fetched from res.
        return mysql_fetch_lengths(res);
    }

    internal static unsafe void FreeMySqlResult(CMySQL* mysql, MYSQL_RES** res)
    {
        // Takes the handle's address so it can set the handle to null after freeing. A repeated
        // call then sees null and does nothing.
        if (res != null && *res != null)
        {
            mysql_free_result(*res);
            *res = null;
        }
    }

    internal static unsafe MYSQL_FIELD* FetchMySqlField(CMySQL* mysql, MYSQL_RES* res)
    {
        // A null result set yields null without calling the client library. FetchMySqlFieldDirect
        // does the same.
        if (res == null)
        {
            return null;
        }
        return mysql_fetch_field(res);
    }

    internal static unsafe MYSQL_FIELD* FetchMySqlFieldDirect(CMySQL* mysql, MYSQL_RES* res, long fieldnr)
    {
        if (res == null)
        {
            return null;
        }
        // fieldnr is narrowed to uint, so a negative index becomes a large unsigned value.
        return mysql_fetch_field_direct(res, (uint)fieldnr);
    }

    internal static unsafe long GetMySqlRowCount(CMySQL* mysql, MYSQL_RES* res)
    {
        // The counting helpers return 0 for a null result set. The unsigned row count is cast to
        // long.
        if (res == null)
        {
            return 0L;
        }
        return (long)mysql_num_rows(res);
    }

    internal static unsafe long GetMySqlFieldCount(CMySQL* mysql, MYSQL_RES* res)
    {
        if (res == null)
        {
            return 0L;
        }
        return mysql_num_fields(res);
    }

    /// <summary>
    /// Accepts any schema and returns 1 without reading lpszSchema.
    /// </summary>
    internal static unsafe int ValidateMySqlSchema(CMySQLDatabase* database, char* lpszSchema)
    {
        return 1;
    }

    internal static unsafe void DblToStr(float fltVal, CSmartData* bv)
    {
        // Widens the float to double and reuses the double overload.
        DblToStr((double)fltVal, bv);
    }

    internal static unsafe void SetDatabaseTimeout(CCPODBCDatabase* database, long nSeconds)
    {
        *(long*)database = nSeconds;
    }

    internal static unsafe int GetRecordsetHandle(CCPODBCRecordset* recordset)
    {
        // Reads the first four bytes of the recordset as the handle.
        return *(int*)recordset;
    }

    internal static unsafe int SetFieldValue(CCPODBCRecordset* recordset, char* szFieldName, char* szData)
    {
        // Name-based setters resolve the column with GetFieldIndex, forward to the index-based
        // overload for the same data type and return its result.
        return SetFieldValue(recordset, GetFieldIndex(recordset, szFieldName), szData);
    }

    internal static unsafe int SetFieldValue(CCPODBCRecordset* recordset, int nField, CDBVariant* @var)
    {
        // Returns 0 without writing the variant.
        return 0;
    }

    internal static unsafe int SetFieldValue(CCPODBCRecordset* recordset, char* szFieldName, CDBVariant* @var)
    {
        // The looked-up index is discarded, so the result is 0 for any name.
        GetFieldIndex(recordset, szFieldName);
        return 0;
    }

    internal static unsafe int SetFieldValue(CCPODBCRecordset* recordset, char* szFieldName, int* lData)
    {
        return SetFieldValue(recordset, GetFieldIndex(recordset, szFieldName), lData);
    }

    internal static unsafe int SetFieldValue(CCPODBCRecordset* recordset, char* szFieldName, double* dblData)
    {
        return SetFieldValue(recordset, GetFieldIndex(recordset, szFieldName), dblData);
    }

    internal static unsafe int SetFieldValue(CCPODBCRecordset* recordset, char* szFieldName, tagTIMESTAMP_STRUCT* time)
    {
        return SetFieldValue(recordset, GetFieldIndex(recordset, szFieldName), time);
    }

    internal static unsafe void ReleaseParamInfo(CODBCStmtParamInfo* paramInfo)
    {
    }

    internal static unsafe void BindStatementDatabase(CODBCStatement* statement, CMyDatabase* m_pDatabase)
    {
    }

    /// <summary>
    /// Failover callback. An error event returns 25410 instead of 0. A reauthentication event with
    /// a non-null ctx resets the session of the COracle that ctx points to. Every other event
    /// returns 0 with no action.
    /// </summary>
    internal static unsafe int OracleFailOverCallback(oracle.occi.Environment* env, oracle.occi.Connection* conn, void* ctx, oracle.occi.Connection.FailOverType foType, oracle.occi.Connection.FailOverEventType foEvent)
    {
        if (foEvent == oracle.occi.Connection.FailOverEventType.FO_ERROR)
        {
            return 25410;
        }
        if (foEvent == oracle.occi.Connection.FailOverEventType.FO_REAUTH && ctx != null)
        {
            ResetSession((COracle*)ctx);
        }
        return 0;
    }

    internal static unsafe int IsOracleRecordSetOpen(COracleRecordSet* recordset)
    {
        return 1;
    }

    internal static unsafe void SetOracleFetchSize(COracleRecordSet* recordset, ulong nSize)
    {
        // Caps the fetch size at 10000 before storing it. For example, 25000 becomes 10000, while
        // 500 and 0 pass through unchanged.
        if (nSize > 10000ul)
        {
            nSize = 10000ul;
        }
        SetFetchRows((CBaseRecordSet*)recordset, nSize);
    }

    internal static unsafe int IsOracleRecordSetEof(COracleRecordSet* recordset)
    {
        // Returns 1 on every call.
        return 1;
    }

    internal static unsafe int SetOracleFieldBuffer(COracleRecordSet* recordset, long nIndex, void* pData, ulong nLength)
    {
        // Uses the same base-class forwarding as the PostgreSQL and SQLite buffer setters.
        return SetFieldBuffer((CBaseRecordSet*)recordset, nIndex, pData, nLength);
    }

    internal static unsafe int SetOracleFieldValue(COracleRecordSet* recordset, uint nIndex, CSmartData* bv)
    {
        // Forwards with an extra argument of 1 to the four-argument SetFieldValue.
        return SetFieldValue(recordset, nIndex, bv, 1);
    }

    internal static unsafe int IsOracleFieldReady(COracleRecordSet* recordset, long nIndex, CSmartData* bv)
    {
        return 1;
    }

    internal static unsafe void SetOracleTimeout(COracleDatabase* database, long nTimeOut)
    {
    }

    internal static unsafe int ValidateOracleDatabase(COracleDatabase* database, char* lpszDB)
    {
        // ValidateOracleDatabase and CanOracleDatabaseConnect return 1 regardless of lpszDB.
        return 1;
    }

    internal static unsafe int CanOracleDatabaseConnect(COracleDatabase* database, char* lpszDB)
    {
        return 1;
    }

    /// <summary>
    /// Clears the error flag and reports 1. bError is written unconditionally, so it must not be
    /// null.
    /// </summary>
    internal static unsafe int TryOracleDatabaseConnect(COracleDatabase* database, char* lpszDB, int* bError)
    {
        *bError = 0;
        return 1;
    }

    internal static long PGGetEncodingCount()
    {
        return 42L;
    }

    internal static unsafe void FreePgResult(CPostgreSQL* postgres, pg_result** res)
    {
        // Besides a null handle address and a null handle, the pointer value 1 is also skipped.
        // Any other handle is passed to PQclear and then set to null, so a repeated call does
        // nothing.
        if (res != null && *res != null && *res != (pg_result*)1)
        {
            PQclear(*res);
            *res = null;
        }
    }

    internal static unsafe void FreePgMemory(CPostgreSQL* postgres, void* pBuf)
    {
        // Only non-null buffers reach PQfreemem, and pBuf is not cleared.
        if (pBuf != null)
        {
            PQfreemem(pBuf);
        }
    }

    internal static unsafe byte* UnescapePgBytea(CPostgreSQL* postgres, byte* pData, ulong* uLen)
    {
        // PQunescapeBytea returns a newly allocated buffer and writes its length through uLen.
        // That buffer is released with PQfreemem, which FreePgMemory wraps.
        return PQunescapeBytea(pData, uLen);
    }

    internal static unsafe long GetPgFieldCount(CPostgreSQL* postgres, pg_result* res)
    {
        return PQnfields(res);
    }

    internal static unsafe long GetPgTupleCount(CPostgreSQL* postgres, pg_result* res)
    {
        return PQntuples(res);
    }

    internal static unsafe uint GetPgFieldType(CPostgreSQL* postgres, pg_result* res, long nIndex)
    {
        // Indices are narrowed from long to int for libpq, so values outside int range wrap.
        return PQftype(res, (int)nIndex);
    }

    internal static unsafe long GetPgFieldModifier(CPostgreSQL* postgres, pg_result* res, long nIndex)
    {
        return PQfmod(res, (int)nIndex);
    }

    internal static unsafe long GetPgFieldSize(CPostgreSQL* postgres, pg_result* res, long nIndex)
    {
        return PQfsize(res, (int)nIndex);
    }

    internal static unsafe int IsPgBinaryResult(CPostgreSQL* postgres, pg_result* res)
    {
        // Normalizes the libpq flag to exactly 1 or 0. IsPgFieldNull does the same for the null
        // flag.
        return PQbinaryTuples(res) == 1 ? 1 : 0;
    }

    internal static unsafe sbyte* GetPgFieldValue(CPostgreSQL* postgres, pg_result* res, long nTupIndex, long nFieldIndex)
    {
        return PQgetvalue(res, (int)nTupIndex, (int)nFieldIndex);
    }

    internal static unsafe int IsPgFieldNull(CPostgreSQL* postgres, pg_result* res, long nTupIndex, long nFieldIndex)
    {
        return PQgetisnull(res, (int)nTupIndex, (int)nFieldIndex) == 1 ? 1 : 0;
    }

    internal static unsafe long GetPgFieldLength(CPostgreSQL* postgres, pg_result* res, long nTupIndex, long nFieldIndex)
    {
        long length = PQgetlength(res, (int)nTupIndex, (int)nFieldIndex);
        // Lengths below 1 are reported as 0. For example, -1 becomes 0 and 0 stays 0.
        return length >= 1L ? length : 0L;
    }

    internal static unsafe long GetPgAffectedRows(CPostgreSQL* postgres, pg_result* res)
    {
        // PQcmdTuples returns the count as text. atoi converts it, and text without leading digits
        // yields 0.
        return atoi(PQcmdTuples(res));
    }

    internal static unsafe uint GetPgInsertOid(CPostgreSQL* postgres, pg_result* res)
    {
        return PQoidValue(res);
    }

    internal static unsafe int CanPgRecordSetMove(CPostgreSQLRecordSet* recordset)
    {
        // Delegates to HasNextTuple.
        return HasNextTuple(recordset);
    }

    internal static unsafe int SetPgFieldBuffer(CPostgreSQLRecordSet* recordset, long nIndex, void* pData, ulong nLength)
    {
        return SetFieldBuffer((CBaseRecordSet*)recordset, nIndex, pData, nLength);
    }

    internal static unsafe int SetPgFieldValue(CPostgreSQLRecordSet* recordset, long nIndex, CSmartData* bv)
    {
        // SetPgFieldValue returns 1 and does not store bv. The two table checks below accept any
        // name.
        return 1;
    }

    internal static unsafe int CanPgCreateTable(CPostgreSQLDatabase* database, char* lpszTableName)
    {
        return 1;
    }

    internal static unsafe int CanPgDropTable(CPostgreSQLDatabase* database, char* lpszTableName)
    {
        return 1;
    }

    internal static unsafe CPrepareNameOption* AsPrepareNameOption(CPrepareName* prepareName)
    {
        // Only reinterprets the pointer; nothing is converted or copied.
        return (CPrepareNameOption*)prepareName;
    }

    internal static unsafe void ReleaseRegKey(MyRegKey.CRegKey* regKey)
    {
        // Treats the key as a StringValue, the same layout assumption that ReleaseFieldInfo makes.
        DestroyStringValue((StringValue*)regKey);
    }

    internal static unsafe void EnsureRegKeySection(MyRegKey.CRegKey* regKey, char* lpszSection)
    {
        // Assigns the section only when CompareStringValue reports a difference (nonzero). An
        // equal name leaves the stored string untouched.
        if (CompareStringValue((StringValue*)regKey, lpszSection) != 0)
        {
            AssignStringValue((StringValue*)regKey, lpszSection);
        }
    }

    internal static unsafe int SetSmartDataSize(CSmartData* data, ulong lSize)
    {
        return ResizeSmartData(data, lSize);
    }

    internal static unsafe CSmartData* ResetSmartData(CSmartData* data)
    {
        // Frees first, then empties the value returned by FreeSmartData and returns that pointer.
        return EmptySmartData(FreeSmartData(data));
    }

    internal static unsafe CSmartData* AssignSmartDataText(CSmartData* data, sbyte* lpszValue)
    {
        // Both text overloads return the same data pointer, so calls can be chained.
        SetSmartDataText(data, lpszValue);
        return data;
    }

    internal static unsafe CSmartData* AssignSmartDataText(CSmartData* data, char* lpszValue)
    {
        SetSmartDataText(data, lpszValue);
        return data;
    }

    internal static unsafe int IsSmartDataEqual(CSmartData* data, char* lpszValue)
    {
        // Reads m_pData as null-terminated UTF-16 and compares it ordinally with lpszValue.
        // Returns 1 when they are equal.
        return new string((char*)data->m_pData) == new string(lpszValue) ? 1 : 0;
    }

    internal static unsafe ulong GetDataRowSize(CDataRow* row)
    {
        // The row size lives in the first eight bytes of the row. SetDataRowSize writes that same
        // slot.
        return (ulong)(*(long*)row);
    }

    internal static unsafe void SetDataRowSize(CDataRow* row, ulong nSize)
    {
        *(long*)row = (long)nSize;
    }

    internal static unsafe int OpenSqliteDatabase(CSQLite* sqlite, char* lpszDB)
    {
        // Closes any database already open on this object before opening lpszDB with the value 6.
        CloseSqlite(sqlite);
        return OpenSqlite(sqlite, lpszDB, 6);
    }

    internal static unsafe int BindSqliteText(CSQLite* sqlite, sqlite3_stmt* stmt, long nIndex, sbyte* lpszText, long nLen)
    {
        // The bind wrappers return 1 when SQLite reports 0 (success) and 0 otherwise. A null
        // destructor tells SQLite not to copy the text, so lpszText must stay valid while it is
        // bound. The length is narrowed to int.
        return sqlite3_bind_text(stmt, (int)nIndex, lpszText, (int)nLen, null) == 0 ? 1 : 0;
    }

    internal static unsafe int BindSqliteBlob(CSQLite* sqlite, sqlite3_stmt* stmt, long nIndex, void* lpBlob, long lSize)
    {
        // The blob is bound without a copy in the same way, so lpBlob must outlive the binding.
        return sqlite3_bind_blob(stmt, (int)nIndex, lpBlob, (int)lSize, null) == 0 ? 1 : 0;
    }

    internal static unsafe int BindSqliteInt(CSQLite* sqlite, sqlite3_stmt* stmt, long nIndex, long nValue)
    {
        // nValue is narrowed to int. For example, 3000000000 wraps, so BindSqliteInt64 is the
        // wrapper for values outside int range.
        return sqlite3_bind_int(stmt, (int)nIndex, (int)nValue) == 0 ? 1 : 0;
    }

    internal static unsafe int BindSqliteInt64(CSQLite* sqlite, sqlite3_stmt* stmt, long nIndex, long uValue)
    {
        return sqlite3_bind_int64(stmt, (int)nIndex, uValue) == 0 ? 1 : 0;
    }

    internal static unsafe int BindSqliteNull(CSQLite* sqlite, sqlite3_stmt* stmt, long nIndex)
    {
        return sqlite3_bind_null(stmt, (int)nIndex) == 0 ? 1 : 0;
    }

    internal static unsafe int SqliteFileExists(CSQLite* sqlite, char* lpszDB)
    {
        // Only the path is checked, with 0 as the second argument.
        return FileExists(lpszDB, 0);
    }

    internal static unsafe void FinalizeSqliteStatement(CSQLite* sqlite, sqlite3_stmt** res)
    {
        // Finalizes the statement and then sets the handle to null, so a repeated call does
        // nothing.
        if (res != null && *res != null)
        {
            sqlite3_finalize(*res);
            *res = null;
        }
    }

    internal static unsafe int IsSqliteColumnNull(CSQLite* sqlite, sqlite3_stmt* res, long nIndex)
    {
        // SQLite uses column type 5 for a NULL value.
        return sqlite3_column_type(res, (int)nIndex) == 5 ? 1 : 0;
    }

    internal static unsafe int SqliteHasMoreRows(CSQLiteRecordSet* recordset)
    {
        // Returns 0 on every call.
        return 0;
    }

    internal static unsafe int SetSqliteFieldValue(CSQLiteRecordSet* recordset, long nIndex, CSmartData* bv)
    {
        return 1;
    }

    internal static unsafe int SetSqliteFieldBuffer(CSQLiteRecordSet* recordset, long nIndex, void* pData, ulong nLength)
    {
        return SetFieldBuffer((CBaseRecordSet*)recordset, nIndex, pData, nLength);
    }

    internal static unsafe void SetSqliteTimeout(CSQLiteDatabase* database, long nTimeOut)
    {
    }

    /// <summary>
    /// GetSqliteLockState and SetSqliteEncoding return 0 without using their arguments.
    /// </summary>
    internal static unsafe ulong GetSqliteLockState(CSQLiteDatabase* database)
    {
        return 0ul;
    }

    internal static unsafe int SetSqliteEncoding(CSQLiteDatabase* database, char* lpszEncoding)
    {
        return 0;
    }

    /// <summary>
    /// The three SQL Server navigation checks return 0, while the update and delete checks return
    /// 1.
    /// </summary>
    internal static unsafe int CanSqlServerMovePrev(CSQLServerRecordSet* recordset)
    {
        return 0;
    }

    internal static unsafe int CanSqlServerMoveNext(CSQLServerRecordSet* recordset)
    {
        return 0;
    }

    internal static unsafe int HasSqlServerRows(CSQLServerRecordSet* recordset)
    {
        return 0;
    }

    internal static unsafe int GetSqlServerFieldValue(CSQLServerRecordSet* recordset, long nIndex, StringValue* strValue)
    {
        // Casts to CODBCRecordSet, uses the shared ODBC reader and normalizes any nonzero result
        // to 1.
        return GetOdbcFieldValue((CODBCRecordSet*)recordset, nIndex, strValue) != 0 ? 1 : 0;
    }

    internal static unsafe int GetSqlServerFieldValue(CSQLServerRecordSet* recordset, long nIndex, CSmartData* bv)
    {
        return GetOdbcFieldValue((CODBCRecordSet*)recordset, nIndex, bv) != 0 ? 1 : 0;
    }

    internal static unsafe int SetSqlServerFieldValue(CSQLServerRecordSet* recordset, long nIndex, CSmartData* bv)
    {
        return 1;
    }

    internal static unsafe int CanSqlServerUpdate(CSQLServerRecordSet* recordset)
    {
        return 1;
    }

    internal static unsafe int CanSqlServerDelete(CSQLServerRecordSet* recordset)
    {
        return 1;
    }

    internal static unsafe char* ReadStdioLine(CStdioFileEx* file, char* lpsz, uint nMax)
    {
        // Forwards to CStdioFile's ReadString and returns its pointer.
        return ReadString((CStdioFile*)file, lpsz, nMax);
    }

    internal static unsafe void ReleaseException(CException* exception)
    {
    }

    /// <summary>
    /// The Sybase BOF, EOF and dirty checks all return 0.
    /// </summary>
    internal static unsafe int IsSybaseBof(CSybaseRecordSet* recordset)
    {
        return 0;
    }

    internal static unsafe int IsSybaseEof(CSybaseRecordSet* recordset)
    {
        return 0;
    }

    internal static unsafe int IsSybaseDirty(CSybaseRecordSet* recordset)
    {
        return 0;
    }

    internal static unsafe long FindSybaseTable(CSybaseRecordSet* recordset, char* lpszTableName)
    {
        // Returns -1 for every table name.
        return -1L;
    }

    internal static unsafe int SetSybaseFieldValue(CSybaseRecordSet* recordset, long nIndex, CSmartData* bv)
    {
        return 1;
    }

    internal static unsafe int GetSybaseFieldValue(CSybaseRecordSet* recordset, long nIndex, StringValue* strValue)
    {
        // Uses the same ODBC reader and normalization as the SQL Server getter.
        return GetOdbcFieldValue((CODBCRecordSet*)recordset, nIndex, strValue) != 0 ? 1 : 0;
    }

    /// <summary>
    /// Both Sybase move checks return 1.
    /// </summary>
    internal static unsafe int CanSybaseMovePrev(CSybaseRecordSet* recordset)
    {
        return 1;
    }

    internal static unsafe int CanSybaseMoveNext(CSybaseRecordSet* recordset)
    {
        return 1;
    }

    internal static unsafe StringValue* GetComboTextInfo(COMBO_TEXT_INFO* info)
    {
        // Reads the first pointer-sized field of info as a StringValue*.
        return *(StringValue**)info;
    }

    internal static unsafe int ValidateTeradataSchema(CTeradataDatabase* database, char* lpszSchema)
    {
        return 1;
    }

    internal static unsafe int LoadTeradataObjects(CTeradataDatabase* database, ObjectNameArray* arObjects)
    {
        // Loads through the base routine, then returns 1 whatever LoadBaseObjects reports.
        LoadBaseObjects((CBaseDatabase*)database, arObjects);
        return 1;
    }

    internal static unsafe int CanTeradataEnumerate(CTeradataDatabase* database, ObjectNameArray* arObjects)
    {
        return 1;
    }

    internal static unsafe int CreateTeradataTable(CTeradataDatabase* database, char* lpszTableName, FieldInfoArray* arFieldInfo, IndexInfoArray* arIndexInfo, ulong uAddition)
    {
        // Returns 1 without using the table name or the field and index arrays.
        return 1;
    }

    /// <summary>
    /// The Teradata navigation and row checks all return 0.
    /// </summary>
    internal static unsafe int CanTeradataMovePrev(CTeradataRecordSet* recordset)
    {
        return 0;
    }

    internal static unsafe int CanTeradataMoveNext(CTeradataRecordSet* recordset)
    {
        return 0;
    }

    internal static unsafe int HasTeradataRows(CTeradataRecordSet* recordset)
    {
        return 0;
    }

    internal static unsafe int GetTeradataFieldValue(CTeradataRecordSet* recordset, long nIndex, StringValue* strValue)
    {
        return GetOdbcFieldValue((CODBCRecordSet*)recordset, nIndex, strValue) != 0 ? 1 : 0;
    }

    internal static unsafe int GetTeradataFieldValue(CTeradataRecordSet* recordset, long nIndex, CSmartData* bv)
    {
        return GetOdbcFieldValue((CODBCRecordSet*)recordset, nIndex, bv) != 0 ? 1 : 0;
    }

    internal static unsafe int SetTeradataFieldValue(CTeradataRecordSet* recordset, long nIndex, CSmartData* bv)
    {
        // Returns 0 without storing bv.
        return 0;
    }

    internal static unsafe int GetTransLanguageFlags(CTransLanguage* language)
    {
        // Reads the first four bytes of the language object as its flags.
        return *(int*)language;
    }
}
