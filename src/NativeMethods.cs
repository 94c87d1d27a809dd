/*
 * Declares P/Invoke entry points into the MariaDB, libpq, SQLite, unixODBC, libmongoc and glibc
 * shared libraries, each loaded by its exact soname. Every parameter is a raw pointer or an
 * integer, so no string is marshaled. Text passes as sbyte* or byte* narrow bytes, or as UTF-16
 * char* for the ODBC W call.
 */
using System.Runtime.InteropServices;

// The real client libraries, by Debian soname.
internal partial class Module1
{
    private const string MariaDb = "libmariadb.so.3";
    private const string Pq = "libpq.so.5";
    private const string Sqlite = "libsqlite3.so.0";
    private const string Odbc = "libodbc.so.2";
    private const string Mongoc = "libmongoc-1.0.so.0";
    private const string LibC = "libc.so.6";

    [DllImport(MariaDb)] internal unsafe static extern sbyte mysql_stmt_close(MYSQL_STMT* stmt);
    /// <summary>
    /// Returns null once the rows run out or on error; binary values may hold zero bytes, so take
    /// each length from mysql_fetch_lengths for the same row.
    /// </summary>
    [DllImport(MariaDb)] internal unsafe static extern sbyte** mysql_fetch_row(MYSQL_RES* res);
    [DllImport(MariaDb)] internal unsafe static extern ulong* mysql_fetch_lengths(MYSQL_RES* res);
    [DllImport(MariaDb)] internal unsafe static extern void mysql_free_result(MYSQL_RES* res);
    [DllImport(MariaDb)] internal unsafe static extern MYSQL_FIELD* mysql_fetch_field(MYSQL_RES* res);
    [DllImport(MariaDb)] internal unsafe static extern MYSQL_FIELD* mysql_fetch_field_direct(MYSQL_RES* res, uint fieldnr);
    [DllImport(MariaDb)] internal unsafe static extern ulong mysql_num_rows(MYSQL_RES* res);
    [DllImport(MariaDb)] internal unsafe static extern uint mysql_num_fields(MYSQL_RES* res);
    /// <summary>
    /// to needs room for length * 2 + 1 bytes; the count returned leaves out the zero terminator.
    /// </summary>
    [DllImport(MariaDb)] internal unsafe static extern ulong mysql_real_escape_string(void* mysql, sbyte* to, sbyte* from, ulong length);

    [DllImport(Pq)] internal unsafe static extern void PQclear(pg_result* res);
    [DllImport(Pq)] internal unsafe static extern void PQfreemem(void* ptr);
    /// <summary>
    /// The buffer comes back from libpq and is released with PQfreemem. Its size arrives through
    /// retbuflen, and null means failure.
    /// </summary>
    [DllImport(Pq)] internal unsafe static extern byte* PQunescapeBytea(byte* strtext, ulong* retbuflen);
    [DllImport(Pq)] internal unsafe static extern int PQnfields(pg_result* res);
    [DllImport(Pq)] internal unsafe static extern int PQntuples(pg_result* res);
    [DllImport(Pq)] internal unsafe static extern uint PQftype(pg_result* res, int field_num);
    [DllImport(Pq)] internal unsafe static extern int PQfmod(pg_result* res, int field_num);
    [DllImport(Pq)] internal unsafe static extern int PQfsize(pg_result* res, int field_num);
    [DllImport(Pq)] internal unsafe static extern int PQbinaryTuples(pg_result* res);
    /// <summary>
    /// An SQL NULL reads as an empty string, not null, so check PQgetisnull; the pointer stays
    /// valid only until PQclear frees the result.
    /// </summary>
    [DllImport(Pq)] internal unsafe static extern sbyte* PQgetvalue(pg_result* res, int tup_num, int field_num);
    [DllImport(Pq)] internal unsafe static extern int PQgetisnull(pg_result* res, int tup_num, int field_num);
    [DllImport(Pq)] internal unsafe static extern int PQgetlength(pg_result* res, int tup_num, int field_num);
    [DllImport(Pq)] internal unsafe static extern sbyte* PQcmdTuples(pg_result* res);
    [DllImport(Pq)] internal unsafe static extern uint PQoidValue(pg_result* res);

    /// <summary>
    /// Parameter indexes start at 1. A negative n reads up to the first zero byte. A null
    /// destructor makes SQLite keep the pointer, so the buffer must outlive the binding.
    /// </summary>
    [DllImport(Sqlite)] internal unsafe static extern int sqlite3_bind_text(sqlite3_stmt* stmt, int index, sbyte* text, int n, void* destructor);
    [DllImport(Sqlite)] internal unsafe static extern int sqlite3_bind_blob(sqlite3_stmt* stmt, int index, void* blob, int n, void* destructor);
    [DllImport(Sqlite)] internal unsafe static extern int sqlite3_bind_int(sqlite3_stmt* stmt, int index, int value);
    [DllImport(Sqlite)] internal unsafe static extern int sqlite3_bind_int64(sqlite3_stmt* stmt, int index, long value);
    [DllImport(Sqlite)] internal unsafe static extern int sqlite3_bind_null(sqlite3_stmt* stmt, int index);
    [DllImport(Sqlite)] internal unsafe static extern int sqlite3_finalize(sqlite3_stmt* stmt);
    /// <summary>
    /// Column numbers here start at 0, unlike bind indexes.
    /// </summary>
    [DllImport(Sqlite)] internal unsafe static extern int sqlite3_column_type(sqlite3_stmt* stmt, int iCol);
    /// <summary>
    /// filename is UTF-8. A handle is usually written to ppDb even when opening fails, and it still
    /// needs sqlite3_close; a null zVfs picks the default VFS.
    /// </summary>
    [DllImport(Sqlite)] internal unsafe static extern int sqlite3_open_v2(byte* filename, void** ppDb, int flags, sbyte* zVfs);
    [DllImport(Sqlite)] internal unsafe static extern int sqlite3_close(void* db);

    [DllImport(Odbc)] internal unsafe static extern short SQLAllocEnv(void** phenv);
    [DllImport(Odbc)] internal unsafe static extern short SQLAllocHandle(short handleType, void* inputHandle, void** outputHandle);
    [DllImport(Odbc)] internal static extern short SQLFreeHandle(short handleType, ulong handle);
    /// <summary>
    /// Text is two-byte SQLWCHAR, and each length counts characters, with SQL_NTS (-3) for
    /// zero-terminated strings.
    /// </summary>
    [DllImport(Odbc)] internal unsafe static extern short SQLTablesW(void* hstmt, char* catalog, short catalogLen, char* schema, short schemaLen, char* table, short tableLen, char* tableType, short tableTypeLen);
    [DllImport(Odbc)] internal unsafe static extern short SQLFetch(void* hstmt);
    [DllImport(Odbc)] internal unsafe static extern short SQLGetData(void* hstmt, ushort column, short targetType, void* targetValue, long bufferLength, long* strLenOrInd);

    [DllImport(Mongoc)] internal static extern void mongoc_cleanup();

    [DllImport(LibC)] internal unsafe static extern void* memmove(void* dest, void* src, ulong n);
    [DllImport(LibC)] internal unsafe static extern int atoi(sbyte* str);
    [DllImport(LibC, EntryPoint = "__errno_location")] internal unsafe static extern int* _errno();
    /// <summary>
    /// Stores at most n - 1 bytes plus a terminator; returns null on end of file with nothing read,
    /// or on error.
    /// </summary>
    [DllImport(LibC)] internal unsafe static extern byte* fgets(byte* str, int n, void* stream);
}
