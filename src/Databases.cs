/*
 * Helpers over the native database clients. They list an ODBC connection's tables and escape text
 * for MySQL between a prefix and a suffix. They also feed a LOAD DATA LOCAL INFILE source chunk by
 * chunk, open and close SQLite databases, test paths and clear the Oracle session flag.
 */
using System.Runtime.InteropServices;
using System.Text;

internal partial class Module1
{
    // Appends the name of every table of the connection to arObjects.
    internal unsafe static int LoadBaseObjects(CBaseDatabase* self, ObjectNameArray* arObjects)
    {
        void* hstmt;
        // Handle type 3 is a statement handle; if none can be made, nothing is listed and 0 is
        // returned.
        if (SQLAllocHandle(3, self->m_hDbc, &hstmt) != 0)
        {
            return 0;
        }
        fixed (char* tableType = "TABLE")
        {
            SQLTablesW(hstmt, null, 0, null, 0, null, 0, tableType, 5);
        }
        // Rows come while SQLFetch gives SQL_SUCCESS or SQL_SUCCESS_WITH_INFO; column 3 of the
        // SQLTables result is the table name, read as wide text, and a NULL name is stored as "".
        while (SQLFetch(hstmt) is 0 or 1)
        {
            if (arObjects->m_pLast == arObjects->m_pEnd)
            {
                long count = arObjects->m_pLast - arObjects->m_pFirst;
                // An empty array gets 8 slots and then doubles (8, 16, 32); last and end are
                // rebuilt from the count because Realloc may move the block.
                long capacity = count == 0L ? 8L : count * 2L;
                arObjects->m_pFirst = (StringValue*)NativeMemory.Realloc(arObjects->m_pFirst, (nuint)(capacity * sizeof(StringValue)));
                arObjects->m_pLast = arObjects->m_pFirst + count;
                arObjects->m_pEnd = arObjects->m_pFirst + capacity;
            }
            *arObjects->m_pLast = default;
            SetStringValue(arObjects->m_pLast++, ReadOdbcText(hstmt, 3, -8) ?? "");
        }
        SQLFreeHandle(3, (ulong)hstmt);
        return 1;
    }

    // pDest = prefix + the escaped text + suffix, NUL-ended; *uRet is its length.
    internal unsafe static sbyte* EscapeString(CMySQL* mysql, sbyte* from, ulong uLen, ulong* uRet, CSmartData* pDest, sbyte* prefix, ulong preLen, sbyte* suffix, ulong sufLen)
    {
        // mysql_real_escape_string may write up to twice its input plus a NUL, so prefix 1, text 3
        // and suffix 1 ask for 9 bytes; the buffer is later trimmed to the used length plus the
        // NUL.
        ResizeSmartData(pDest, preLen + uLen * 2ul + 1ul + sufLen);
        sbyte* dest = (sbyte*)pDest->m_pData;
        Buffer.MemoryCopy(prefix, dest, preLen, preLen);
        ulong escaped = mysql_real_escape_string(mysql->m_pMySQL, dest + preLen, from, uLen);
        Buffer.MemoryCopy(suffix, dest + preLen + escaped, sufLen, sufLen);
        *uRet = preLen + escaped + sufLen;
        dest[*uRet] = 0;
        ResizeSmartData(pDest, *uRet + 1ul);
        return (sbyte*)pDest->m_pData;
    }

    // The next bytes of a LOAD DATA LOCAL INFILE source, at most nLen; 0 at the end.
    internal unsafe static ulong ReadLoadData(CMySQLLoadInfo* self, sbyte* buffer, uint nLen)
    {
        // With m_nSize 10, m_nPos 8 and nLen 4, two bytes are copied; at the end the count is 0.
        ulong count = Math.Min(nLen, self->m_nSize - self->m_nPos);
        Buffer.MemoryCopy(self->m_pData + self->m_nPos, buffer, nLen, count);
        self->m_nPos += count;
        return count;
    }

    internal unsafe static void CloseSqlite(CSQLite* self)
    {
        if (self->m_pDB != null)
        {
            sqlite3_close(self->m_pDB);
            self->m_pDB = null;
        }
    }

    internal unsafe static int OpenSqlite(CSQLite* self, char* lpszDB, int nFlags)
    {
        void* db;
        int ret;
        fixed (byte* path = Encoding.UTF8.GetBytes(new string(lpszDB) + "\0"))
        {
            ret = sqlite3_open_v2(path, &db, nFlags, null);
        }
        if (ret != 0)
        {
            // A failed open can still leave a handle, so it is closed before 0 is returned.
            sqlite3_close(db);
            return 0;
        }
        self->m_pDB = db;
        return 1;
    }

    internal unsafe static int FileExists(char* lpszPath, int bDirectory)
    {
        string path = new string(lpszPath);
        return (bDirectory != 0 ? Directory.Exists(path) : File.Exists(path)) ? 1 : 0;
    }

    internal unsafe static void ResetSession(COracle* self)
    {
        self->m_bSessionReady = 0;
    }
}
