/*
 * Declares native bindings into the MariaDB, PostgreSQL, SQLite, ODBC and C libraries for tests,
 * plus helpers that build unmanaged strings, temporary paths and open connections. The connect and
 * exec helpers check each native result with Assert, so a failure stops the test at that call.
 * OdbcConnect returns a connection handle that OdbcExec then uses to allocate a statement through
 * Module1.
 */
using System.Runtime.InteropServices;

// What the program's callers do before they hand a handle to Module1: connect, run a query, fetch.
internal static unsafe class Native
{
    [DllImport("libmariadb.so.3")] internal static extern void* mysql_init(void* mysql);
    [DllImport("libmariadb.so.3")] internal static extern void* mysql_real_connect(void* mysql, string host, string user, string passwd, string db, uint port, string socket, ulong flags);
    [DllImport("libmariadb.so.3")] internal static extern int mysql_query(void* mysql, string query);
    [DllImport("libmariadb.so.3")] internal static extern MYSQL_RES* mysql_store_result(void* mysql);
    [DllImport("libmariadb.so.3")] internal static extern MYSQL_STMT* mysql_stmt_init(void* mysql);
    [DllImport("libpq.so.5")] internal static extern void* PQconnectdb(string conninfo);
    [DllImport("libpq.so.5")] internal static extern pg_result* PQexec(void* conn, string query);
    [DllImport("libsqlite3.so.0")] internal static extern int sqlite3_prepare_v2(void* db, string sql, int nByte, sqlite3_stmt** stmt, void* tail);
    [DllImport("libsqlite3.so.0")] internal static extern int sqlite3_step(sqlite3_stmt* stmt);
    [DllImport("libsqlite3.so.0")] internal static extern sbyte* sqlite3_column_text(sqlite3_stmt* stmt, int iCol);
    [DllImport("libodbc.so.2", CharSet = CharSet.Unicode)] internal static extern short SQLDriverConnectW(void* hdbc, void* hwnd, string connection, short length, char* outConnection, short outMax, short* outLength, ushort completion);
    [DllImport("libodbc.so.2", CharSet = CharSet.Unicode)] internal static extern short SQLExecDirectW(void* hstmt, string sql, int length);
    [DllImport("libc.so.6")] internal static extern void* fopen(string path, string mode);
    [DllImport("libc.so.6")] internal static extern int fclose(void* stream);

    /// <summary>
    /// Copies the text into unmanaged memory via Marshal.StringToHGlobalUni; nothing here frees it,
    /// so the caller owns the pointer and must release it with Marshal.FreeHGlobal.
    /// </summary>
    internal static char* W(string text) => (char*)Marshal.StringToHGlobalUni(text);
    internal static sbyte* A(string text) => (sbyte*)Marshal.StringToHGlobalAnsi(text);
    /// <summary>
    /// Each call creates a new temporary subdirectory, so two calls with the same name still get
    /// different paths. The directory is not removed here.
    /// </summary>
    internal static string TempPath(string name) => Path.Combine(Directory.CreateTempSubdirectory().FullName, name);

    internal static void* MySqlConnect()
    {
        void* mysql = mysql_init(null);
        // A null host, socket and database, with port 0, leave the client library's defaults in
        // place; a null return means the connection failed.
        Assert.True(mysql_real_connect(mysql, null, "root", null, null, 0, null, 0) != null);
        return mysql;
    }

    // A connection through unixODBC's SQLite3 driver to a new database file.
    internal static void* OdbcConnect()
    {
        void* env, dbc;
        Module1.SQLAllocEnv(&env);
        Module1.SQLAllocHandle(2, env, &dbc);
        // The check accepts any non-negative return, so success-with-info results pass as well as
        // plain success.
        Assert.True(SQLDriverConnectW(dbc, null, "DRIVER=SQLite3;Database=" + TempPath("odbc.db"), -3, null, 0, null, 0) >= 0);
        return dbc;
    }

    internal static void* OdbcExec(void* dbc, string sql)
    {
        void* hstmt;
        Module1.SQLAllocHandle(3, dbc, &hstmt);
        // The statement handle is returned still open, and nothing here frees it.
        Assert.True(SQLExecDirectW(hstmt, sql, -3) >= 0);
        return hstmt;
    }
}
