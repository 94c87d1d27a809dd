/*
 * Runs the database wrappers against live ODBC, MySQL, PostgreSQL and SQLite connections, as well
 * as against hand-built record sets, checking codes, lengths and returned text. Each fact drives a
 * wrapper in caller order (connect or build, execute, bind or fetch, read, free) and checks that
 * pointers released through the wrappers come back null. Several facts cast one record set or
 * database struct to another family's type and call that family's helpers on it. Many wrappers are
 * called with a null object pointer, and the tests expect them to work that way.
 */
using System.Runtime.InteropServices;
using static Module1;
using static Native;

public unsafe class DatabaseTests
{
    [Fact]
    public void ColumnTypesAndBuffers()
    {
        // Type codes are translated as fixed pairs: -115 to -10, 93 to 11 and 4 to -16.
        Assert.Equal((short)-10, MapSqlTypeCode(null, -115));
        Assert.Equal((short)11, MapSqlTypeCode(null, 93));
        Assert.Equal((short)-16, MapSqlTypeCode(null, 4));
        // With size 10, type 3 gives a length of 13 and type 12 gives 11.
        Assert.Equal(13L, ComputeColumnLength(null, 3, 10ul));
        Assert.Equal(11L, ComputeColumnLength(null, 12, 10ul));
        CDBVariant variant;
        long length;
        // For type -16 the value lives inline in variant.m_value with length 4. For type 12 a
        // buffer is allocated, its pointer is stored in m_value and the length is 11.
        Assert.True(GetFieldBufferPointer(null, &variant, -16, &length, 4, 10ul) == &variant.m_value && length == 4L);
        void* text = GetFieldBufferPointer(null, &variant, 1, &length, 12, 10ul);
        Assert.True(text == (void*)variant.m_value && length == 11L);
        Buffer.MemoryCopy(A("abc"), text, 4, 4);
        CODBCFieldInfo info = default;
        // Binding copies the text into m_strName and nulls the caller's buffer pointer.
        BindFieldValue(null, null, 1, 3L, &text, length, &info.m_strName, 12, 1);
        Assert.True(text == null && new string(info.m_strName.m_pszData) == "abc");
        // The wide type -9 doubles 11 to give 22. Binding into a CStringA converts the UTF-16 'é'
        // to UTF-8.
        text = GetFieldBufferPointer(null, &variant, -8, &length, -9, 10ul);
        Assert.Equal(22L, length);
        Buffer.MemoryCopy(W("é"), text, 4, 4);
        ATL.CStringA bytes = default;
        BindFieldValue(null, null, 1, 2L, &text, length, &bytes, -9, -8);
        Assert.Equal("é", Marshal.PtrToStringUTF8((nint)bytes.m_pszData));
        ReleaseFieldInfo(&info);
        Assert.True(info.m_strName.m_pszData == null);
    }

    [Fact]
    public void OdbcColumnTextAndNull()
    {
        // A 5001-char value ending in a non-ASCII char must come back whole. NULL columns set
        // bNull to 1 for both the StringValue and the CStringA overloads.
        string longText = new string('x', 5000) + "é";
        void* dbc = OdbcConnect();
        OdbcExec(dbc, "CREATE TABLE t (a TEXT, b TEXT, c TEXT, d TEXT)");
        OdbcExec(dbc, $"INSERT INTO t VALUES ('{longText}', NULL, 'bytes', NULL)");
        CMyRecordset recordset;
        ConstructMyRecordset(&recordset, 0L);
        // The record set is constructed before the statement handle of the executed SELECT is
        // attached, and one row is fetched before any column is read.
        recordset.m_hstmt = OdbcExec(dbc, "SELECT a, b, c, d FROM t");
        Assert.Equal(0, SQLFetch(recordset.m_hstmt));
        StringValue text = default;
        ATL.CStringA bytes = default;
        int bNull;
        GetStringFieldValue(&recordset, 0, &text, &bNull);
        Assert.True(bNull == 0 && new string(text.m_pszData) == longText);
        GetStringFieldValue(&recordset, 1, &text, &bNull);
        Assert.Equal(1, bNull);
        GetStringFieldValue(&recordset, 2, &bytes, &bNull);
        Assert.True(bNull == 0 && new string(bytes.m_pszData) == "bytes");
        GetStringFieldValue(&recordset, 3, &bytes, &bNull);
        Assert.Equal(1, bNull);
    }

    [Fact]
    public void OdbcEnvironment()
    {
        long env = 0L;
        // The environment holder starts at 0, and a second call on it still returns 1. The handle
        // left there can then allocate a connection of handle type 2.
        Assert.Equal(1, EnumDataSources((CDataSourceEnum*)&env, null, null));
        Assert.Equal(1, EnumDataSources((CDataSourceEnum*)&env, null, null));
        void* dbc;
        Assert.Equal(0, SQLAllocHandle(2, (void*)env, &dbc));
        FreeEnumHandle((CDataSourceEnum*)&env);
    }

    /// <summary>
    /// Reads names from m_pFirst up to, but not including, m_pLast.
    /// </summary>
    private static string[] Names(ObjectNameArray* objects)
    {
        var names = new List<string>();
        for (StringValue* name = objects->m_pFirst; name != objects->m_pLast; name++)
        {
            names.Add(new string(name->m_pszData));
        }
        return names.ToArray();
    }

    [Fact]
    public void OdbcObjectLists()
    {
        CBaseDatabase database = new CBaseDatabase { m_hDbc = OdbcConnect() };
        OdbcExec(database.m_hDbc, "CREATE TABLE first (a INT)");
        OdbcExec(database.m_hDbc, "CREATE TABLE second (b INT)");
        ObjectNameArray cache = default, db2 = default, teradata = default;
        // All three loaders run on one connection through cast database pointers and must list
        // "first" and "second" in that order.
        Assert.Equal(1, LoadObjectSchema((CCacheDatabase*)&database, &cache));
        Assert.Equal(1, LoadDb2Objects((CDB2Database*)&database, &db2));
        Assert.Equal(1, LoadTeradataObjects((CTeradataDatabase*)&database, &teradata));
        Assert.Equal(new[] { "first", "second" }, Names(&cache));
        Assert.Equal(Names(&cache), Names(&db2));
        Assert.Equal(Names(&cache), Names(&teradata));
    }

    [Fact]
    public void OdbcFamilyRecordSets()
    {
        CCacheRecordSet recordset;
        InitCacheRecordSet(&recordset);
        // With no fields, building the insert returns 0. Once field 1 exists, the later call
        // returns 1 with two placeholders.
        Assert.Equal(0, BuildInsertStatement(&recordset, W("t")));
        // Field 1 holds 4 bytes of wide "ab" and reads back as the text "ab" or as 4-byte smart
        // data. Field 2 is absent, so both reads return 0.
        SetSqliteFieldBuffer((CSQLiteRecordSet*)&recordset, 1L, W("ab"), 4ul);
        StringValue text = default;
        CSmartData data = default;
        Assert.Equal(1, GetFieldValue(&recordset, 1L, &text));
        Assert.Equal("ab", new string(text.m_pszData));
        Assert.Equal(1, GetFieldValue(&recordset, 1L, &data));
        Assert.Equal(4ul, data.m_nSize);
        Assert.Equal(0, GetFieldValue(&recordset, 2L, &text));
        Assert.Equal(0, GetFieldValue(&recordset, 2L, &data));
        // Cast to the DB2, SQL Server, Sybase and Teradata types, the same record set must give
        // the same answers.
        Assert.Equal(1, GetDb2FieldValue((CDB2RecordSet*)&recordset, 1L, &text));
        Assert.Equal(1, GetSqlServerFieldValue((CSQLServerRecordSet*)&recordset, 1L, &data));
        Assert.Equal(1, GetSybaseFieldValue((CSybaseRecordSet*)&recordset, 1L, &text));
        Assert.Equal(0, GetTeradataFieldValue((CTeradataRecordSet*)&recordset, 2L, &data));
        Assert.Equal(1, BuildInsertStatement(&recordset, W("t")));
        Assert.Equal("INSERT INTO t VALUES (?, ?)", new string(recordset.m_base.m_base.m_strSQL.m_pszData));

        void* hstmt;
        // A real statement of handle type 3 is attached; CloseCursor must null m_hStmt and drop
        // the row's fields.
        SQLAllocHandle(3, OdbcConnect(), &hstmt);
        recordset.m_base.m_hStmt = hstmt;
        CloseCursor(&recordset);
        Assert.True(recordset.m_base.m_hStmt == null && recordset.m_base.m_base.m_row.m_nFields == 0L);
    }

    [Fact]
    public void CpOdbcSetFieldValueByName()
    {
        // Names and values sit in parallel arrays of four, and SetFieldValue locates the value
        // slot by matching the name.
        CCPODBCRecordset recordset = new CCPODBCRecordset { m_nFields = 4 };
        recordset.m_pFieldNames = (StringValue*)NativeMemory.AllocZeroed(4 * 8);
        recordset.m_pFieldValues = (CSmartData*)NativeMemory.AllocZeroed((nuint)(4 * sizeof(CSmartData)));
        string[] names = { "name", "count", "price", "stamp" };
        for (int i = 0; i < 4; i++)
        {
            AssignStringValue(recordset.m_pFieldNames + i, W(names[i]));
        }
        int count = 7;
        double price = 2.5;
        tagTIMESTAMP_STRUCT stamp = new tagTIMESTAMP_STRUCT { year = 2026, month = 12, day = 10 };
        // Each value keeps its own binary form (wide text, int, double, timestamp struct), which
        // is read back raw from m_pData. An unknown name returns 0.
        Assert.Equal(1, SetFieldValue(&recordset, W("name"), W("ab")));
        Assert.Equal("ab", new string((char*)recordset.m_pFieldValues[0].m_pData));
        Assert.Equal(1, SetFieldValue(&recordset, W("count"), &count));
        Assert.Equal(7, *(int*)recordset.m_pFieldValues[1].m_pData);
        Assert.Equal(1, SetFieldValue(&recordset, W("price"), &price));
        Assert.Equal(2.5, *(double*)recordset.m_pFieldValues[2].m_pData);
        Assert.Equal(1, SetFieldValue(&recordset, W("stamp"), &stamp));
        Assert.Equal(stamp, *(tagTIMESTAMP_STRUCT*)recordset.m_pFieldValues[3].m_pData);
        Assert.Equal(0, SetFieldValue(&recordset, W("missing"), &count));
    }

    [Fact]
    public void MySqlResults()
    {
        CMySQL mysql = new CMySQL { m_pMySQL = MySqlConnect() };
        Assert.Equal(0, mysql_query(mysql.m_pMySQL, "SELECT 'a' AS x, 'bcd' AS y UNION ALL SELECT 'ef', 'g'"));
        MYSQL_RES* res = mysql_store_result(mysql.m_pMySQL);
        // The result has two rows and two columns. FetchMySqlField gives the first field, the
        // direct form takes an index, and the first row's lengths are 1 and 3.
        Assert.Equal(2L, GetMySqlRowCount(&mysql, res));
        Assert.Equal(2L, GetMySqlFieldCount(&mysql, res));
        Assert.Equal("x", new string(*(sbyte**)FetchMySqlField(&mysql, res)));
        Assert.Equal("y", new string(*(sbyte**)FetchMySqlFieldDirect(&mysql, res, 1L)));
        sbyte** row = FetchMySqlRow(&mysql, res);
        ulong* lengths = FetchMySqlFieldLengths(&mysql, res);
        Assert.True(new string(row[1]) == "bcd" && lengths[0] == 1ul && lengths[1] == 3ul);
        // FreeMySqlResult nulls res; afterwards the wrappers give null and 0 for the null result.
        FreeMySqlResult(&mysql, &res);
        Assert.True(res == null && FetchMySqlField(&mysql, res) == null && GetMySqlRowCount(&mysql, res) == 0L);
        CloseMySqlStatement(&mysql, mysql_stmt_init(mysql.m_pMySQL));
        FreeMySqlBindArray(&mysql, (MYSQL_BIND*)@new(64ul));
    }

    [Fact]
    public void MySqlEscaping()
    {
        CMySQL mysql = new CMySQL { m_pMySQL = MySqlConnect() };
        byte[] from = "a'b\\c\0d"u8.ToArray();
        CSmartData dest = default;
        ulong length;
        fixed (byte* p = from)
        {
            // The 7 input bytes include a quote, a backslash and a NUL, and each gains a
            // backslash: 7 + 3 = 10. The 2-byte prefix and suffix bring the total to 14, written
            // into dest.
            byte* escaped = EscapeMySqlString(&mysql, p, 7ul, &length, &dest, A("('"), 2ul, A("')"), 2ul);
            Assert.Equal("('a\\'b\\\\c\\0d')", new string((sbyte*)escaped));
            Assert.True(length == 14ul && escaped == dest.m_pData);
        }
    }

    [Fact]
    public void MySqlLoadFileReading()
    {
        CMySQLLoadInfo info = new CMySQLLoadInfo { m_pData = (byte*)A("abcdefghij"), m_nSize = 10ul };
        void* ptr;
        Assert.Equal(0, InitMySqlLoadFile(&ptr, null, &info));
        sbyte* buffer = stackalloc sbyte[4];
        string read = "";
        // Reads deliver at most 4 of the 10 bytes per call: 4, 4, 2, then 0 once the data runs
        // out.
        foreach (int expected in new[] { 4, 4, 2, 0 })
        {
            int n = ReadMySqlLoadBuffer(ptr, buffer, 4u);
            Assert.Equal(expected, n);
            read += new string(buffer, 0, n);
        }
        Assert.Equal("abcdefghij", read);
        CloseMySqlLoadFile(ptr);
    }

    [Fact]
    public void NativeRecordSetFields()
    {
        COracleRecordSet recordset;
        InitOracleRecordSet(&recordset);
        // Field 1 takes "xyz" with size 3; field 0 does not exist yet, so its size reads 0.
        Assert.Equal(1, SetOracleFieldBuffer(&recordset, 1L, A("xyz"), 3ul));
        Assert.Equal(3, GetMySqlFieldSize((CMySQLRecordSet*)&recordset, 1L));
        Assert.Equal(0, GetMySqlFieldSize((CMySQLRecordSet*)&recordset, 0L));
        // Replacing field 1 with "hello" makes the row size 5. Adding field 0 with 3-byte "ab"
        // plus terminator makes it 5 + 3 = 8.
        Assert.Equal(1, SetPgFieldBuffer((CPostgreSQLRecordSet*)&recordset, 1L, A("hello"), 5ul));
        Assert.Equal(5ul, GetDataRowSize(&recordset.m_base.m_row));
        CSmartData value = default;
        AssignSmartDataText(&value, A("ab"));
        Assert.Equal(1, SetOracleFieldValue(&recordset, 0u, &value));
        Assert.Equal(3, GetMySqlFieldSize((CMySQLRecordSet*)&recordset, 0L));
        Assert.Equal(8ul, GetDataRowSize(&recordset.m_base.m_row));
        GetRowField(&recordset.m_base.m_row, 1L)->m_nType = 7;
        // A type set on field 1 shows through, and the missing field 2 reads 0.
        Assert.Equal(7, GetMySqlFieldType((CMySQLRecordSet*)&recordset, 1L));
        Assert.Equal(0, GetMySqlFieldType((CMySQLRecordSet*)&recordset, 2L));
        // A fetch size of 20000 is clamped to 10000, while 500 is kept as given.
        SetOracleFetchSize(&recordset, 20000ul);
        Assert.Equal(10000ul, recordset.m_base.m_nFetchRows);
        SetOracleFetchSize(&recordset, 500ul);
        Assert.Equal(500ul, recordset.m_base.m_nFetchRows);
    }

    [Fact]
    public void PostgreSqlResults()
    {
        void* conn = PQconnectdb("dbname=postgres");
        pg_result* res = PQexec(conn, "SELECT NULL::int AS a, '\\x00ff41'::bytea AS b, 'xy'::varchar(5) AS c FROM generate_series(1, 2)");
        Assert.Equal(3L, GetPgFieldCount(null, res));
        Assert.Equal(2L, GetPgTupleCount(null, res));
        Assert.Equal(23u, GetPgFieldType(null, res, 0L));
        // varchar(5) reports a modifier of 9, its length plus 4.
        Assert.Equal(9L, GetPgFieldModifier(null, res, 2L));
        Assert.Equal(4L, GetPgFieldSize(null, res, 0L));
        Assert.Equal(0, IsPgBinaryResult(null, res));
        // The NULL int reads as null with length 0, and "xy" reads back with length 2.
        Assert.Equal(1, IsPgFieldNull(null, res, 0L, 0L));
        Assert.Equal(0, IsPgFieldNull(null, res, 0L, 2L));
        Assert.Equal("xy", new string(GetPgFieldValue(null, res, 0L, 2L)));
        Assert.Equal(2L, GetPgFieldLength(null, res, 0L, 2L));
        Assert.Equal(0L, GetPgFieldLength(null, res, 0L, 0L));
        ulong length;
        // The bytea text unescapes to the bytes 0, 255, 65, and the result is released with
        // FreePgMemory.
        byte* bytes = UnescapePgBytea(null, (byte*)GetPgFieldValue(null, res, 0L, 1L), &length);
        Assert.Equal(new byte[] { 0, 255, 65 }, new ReadOnlySpan<byte>(bytes, (int)length).ToArray());
        FreePgMemory(null, bytes);
        CPostgreSQLRecordSet recordset;
        InitPostgreSqlRecordSet(&recordset);
        // With 2 tuples, move is allowed only with a result and a current tuple before the last:
        // no result gives 0, tuple 0 gives 1, tuple 1 gives 0.
        Assert.Equal(0, CanPgRecordSetMove(&recordset));
        recordset.m_pRes = res;
        Assert.Equal(1, CanPgRecordSetMove(&recordset));
        recordset.m_nCurTuple = 1L;
        Assert.Equal(0, CanPgRecordSetMove(&recordset));
        FreePgResult(null, &res);
        Assert.True(res == null);

        PQexec(conn, "CREATE TEMP TABLE t (n int)");
        res = PQexec(conn, "INSERT INTO t VALUES (1), (2), (3)");
        // The multi-row INSERT reports OID 0, and the UPDATE counts all 3 rows.
        Assert.Equal(0u, GetPgInsertOid(null, res));
        res = PQexec(conn, "UPDATE t SET n = n + 1");
        Assert.Equal(3L, GetPgAffectedRows(null, res));
    }

    [Fact]
    public void Sqlite()
    {
        string path = TempPath("sqlite.db");
        CSQLite sqlite = default;
        // Before opening, the file check gives 0. A path under a missing directory fails and
        // leaves m_pDB null, and opening twice succeeds both times.
        Assert.Equal(0, SqliteFileExists(&sqlite, W(path)));
        Assert.Equal(0, OpenSqliteDatabase(&sqlite, W(path + "/missing/x.db")));
        Assert.True(sqlite.m_pDB == null);
        Assert.Equal(1, OpenSqliteDatabase(&sqlite, W(path)));
        Assert.Equal(1, OpenSqliteDatabase(&sqlite, W(path)));
        Assert.Equal(1, SqliteFileExists(&sqlite, W(path)));

        sqlite3_stmt* stmt;
        sqlite3_prepare_v2(sqlite.m_pDB, "CREATE TABLE t (a, b, c, d, e)", -1, &stmt, null);
        sqlite3_step(stmt);
        // FinalizeSqliteStatement nulls the caller's statement pointer.
        FinalizeSqliteStatement(&sqlite, &stmt);
        Assert.True(stmt == null);
        sqlite3_prepare_v2(sqlite.m_pDB, "INSERT INTO t VALUES (?, ?, ?, ?, ?)", -1, &stmt, null);
        Assert.Equal(1, BindSqliteText(&sqlite, stmt, 1L, A("text"), 4L));
        Assert.Equal(1, BindSqliteBlob(&sqlite, stmt, 2L, A("AB"), 2L));
        Assert.Equal(1, BindSqliteInt(&sqlite, stmt, 3L, 42L));
        Assert.Equal(1, BindSqliteInt64(&sqlite, stmt, 4L, 1L << 40));
        Assert.Equal(1, BindSqliteNull(&sqlite, stmt, 5L));
        // The statement has 5 parameters, so binding index 6 returns 0.
        Assert.Equal(0, BindSqliteInt(&sqlite, stmt, 6L, 0L));
        Assert.Equal(101, sqlite3_step(stmt));
        FinalizeSqliteStatement(&sqlite, &stmt);
        sqlite3_prepare_v2(sqlite.m_pDB, "SELECT a, hex(b), c, d, e FROM t", -1, &stmt, null);
        Assert.Equal(100, sqlite3_step(stmt));
        // Columns read back as bound: blob "AB" as hex 4142 and 1 << 40 in decimal. Column e,
        // bound NULL, must test as null.
        string[] expected = { "text", "4142", "42", (1L << 40).ToString() };
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(expected[i], new string(sqlite3_column_text(stmt, i)));
        }
        Assert.Equal(1, IsSqliteColumnNull(&sqlite, stmt, 4L));
        Assert.Equal(0, IsSqliteColumnNull(&sqlite, stmt, 0L));
        FinalizeSqliteStatement(&sqlite, &stmt);
    }

    [Fact]
    public void OracleFailOver()
    {
        COracle session = new COracle { m_bSessionReady = 1 };
        // An error event with no context returns 25410 and leaves the session alone. A
        // reauthentication event clears m_bSessionReady on the passed session and returns 0, also
        // when there is no context.
        Assert.Equal(25410, OracleFailOverCallback(null, null, null, 0, oracle.occi.Connection.FailOverEventType.FO_ERROR));
        Assert.Equal(1, session.m_bSessionReady);
        Assert.Equal(0, OracleFailOverCallback(null, null, &session, 0, oracle.occi.Connection.FailOverEventType.FO_REAUTH));
        Assert.Equal(0, session.m_bSessionReady);
        Assert.Equal(0, OracleFailOverCallback(null, null, null, 0, oracle.occi.Connection.FailOverEventType.FO_REAUTH));
    }
}
