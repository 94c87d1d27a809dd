/*
 * Sets up the record set of each database kind and reads and writes the fields of its current row.
 * Every constructor runs ConstructBaseRecordSet on the leading CBaseRecordSet. The ODBC kinds go
 * through ConstructOdbcRecordSet, which relies on each type holding its base as its first field.
 * The current row is a CDataRow that SetFieldBuffer grows and fills, while getters built on
 * GetRowField copy fields back out and give 0 for an index outside the row. CCPODBCRecordset keeps
 * its own name and value arrays, and CMyRecordset reads columns straight from its statement
 * through ReadOdbcText.
 */
using System.Runtime.InteropServices;
using System.Text;

internal partial class Module1
{
    /// <summary>
    /// Zeroes the whole base, row and SQL text included, then sets four fields; any fields a larger
    /// record set keeps after its base are not touched, so each such constructor sets its own.
    /// </summary>
    internal unsafe static void ConstructBaseRecordSet(CBaseRecordSet* self, long pDatabase, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        *self = default;
        self->m_pDatabase = pDatabase;
        self->m_lParam = lParam;
        self->m_nFetchRows = nFetchRows;
        self->m_nMaxBufferSize = nMaxBufferSize;
    }

    internal unsafe static void ConstructMySqlRecordSet(CMySQLRecordSet* self, long pDatabase, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        // The cast holds because the MySQL record set starts with its CBaseRecordSet.
        ConstructBaseRecordSet((CBaseRecordSet*)self, pDatabase, lParam, nFetchRows, nMaxBufferSize);
    }

    internal unsafe static void ConstructPostgreSqlRecordSet(CPostgreSQLRecordSet* self, long pDatabase, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        ConstructBaseRecordSet((CBaseRecordSet*)self, pDatabase, lParam, nFetchRows, nMaxBufferSize);
        // These two lie after the base in memory, outside what the base constructor zeroes.
        self->m_pRes = null;
        self->m_nCurTuple = 0L;
    }

    internal unsafe static void ConstructOracleRecordSet(COracleRecordSet* self, long pDatabase, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        ConstructBaseRecordSet((CBaseRecordSet*)self, pDatabase, lParam, nFetchRows, nMaxBufferSize);
    }

    internal unsafe static void ConstructFirebirdRecordSet(CFireBirdRecordSet* self, long pDatabase, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        ConstructBaseRecordSet((CBaseRecordSet*)self, pDatabase, lParam, nFetchRows, nMaxBufferSize);
    }

    internal unsafe static void ConstructSqliteRecordSet(CSQLiteRecordSet* self, long pDatabase, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        ConstructBaseRecordSet((CBaseRecordSet*)self, pDatabase, lParam, nFetchRows, nMaxBufferSize);
    }

    internal unsafe static void ConstructOdbcRecordSet(CODBCRecordSet* self, long pDatabase, ulong nDBType, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        ConstructBaseRecordSet((CBaseRecordSet*)self, pDatabase, lParam, nFetchRows, nMaxBufferSize);
        // Like the PostgreSQL fields, these lie after the base and are set here; a null m_hStmt
        // means no open cursor.
        self->m_nDBType = nDBType;
        self->m_hStmt = null;
    }

    internal unsafe static void ConstructCacheRecordSet(CCacheRecordSet* self, long pDatabase, ulong nDBType, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        // The Cache, DB2, SQL Server, Sybase, Teradata and Informix record sets each begin with a
        // CODBCRecordSet, so their constructors only forward.
        ConstructOdbcRecordSet((CODBCRecordSet*)self, pDatabase, nDBType, lParam, nFetchRows, nMaxBufferSize);
    }

    internal unsafe static void ConstructDb2RecordSet(CDB2RecordSet* self, long pDatabase, ulong nDBType, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        ConstructOdbcRecordSet((CODBCRecordSet*)self, pDatabase, nDBType, lParam, nFetchRows, nMaxBufferSize);
    }

    internal unsafe static void ConstructSqlServerRecordSet(CSQLServerRecordSet* self, long pDatabase, ulong nDBType, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        ConstructOdbcRecordSet((CODBCRecordSet*)self, pDatabase, nDBType, lParam, nFetchRows, nMaxBufferSize);
    }

    internal unsafe static void ConstructSybaseRecordSet(CSybaseRecordSet* self, long pDatabase, ulong nDBType, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        ConstructOdbcRecordSet((CODBCRecordSet*)self, pDatabase, nDBType, lParam, nFetchRows, nMaxBufferSize);
    }

    internal unsafe static void ConstructTeradataRecordSet(CTeradataRecordSet* self, long pDatabase, ulong nDBType, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        ConstructOdbcRecordSet((CODBCRecordSet*)self, pDatabase, nDBType, lParam, nFetchRows, nMaxBufferSize);
    }

    internal unsafe static void ConstructInformixRecordSet(CInformixRecordSet* self, long pDatabase, ulong nDBType, long lParam, ulong nFetchRows, ulong nMaxBufferSize)
    {
        ConstructOdbcRecordSet((CODBCRecordSet*)self, pDatabase, nDBType, lParam, nFetchRows, nMaxBufferSize);
    }

    internal unsafe static void ConstructMyRecordset(CMyRecordset* self, long pDatabase)
    {
        // This record set has no base; only the statement handle and the database are set.
        self->m_hstmt = null;
        self->m_pDatabase = pDatabase;
    }

    internal unsafe static void CloseOdbcCursor(CODBCRecordSet* self)
    {
        if (self->m_hStmt != null)
        {
            // Type 3 frees a statement handle; nulling it makes a second close skip this step.
            SQLFreeHandle(3, (ulong)self->m_hStmt);
            self->m_hStmt = null;
        }
        ClearDataRow(&self->m_base.m_row, 1);
    }

    internal unsafe static int GetOdbcFieldValue(CODBCRecordSet* self, long nIndex, StringValue* strValue)
    {
        CSmartData* field = GetRowField(&self->m_base.m_row, nIndex);
        if (field == null)
        {
            return 0;
        }
        // The field's m_nSize bytes go straight into the string's buffer, followed by two NUL
        // bytes.
        ReplaceData((void**)&strValue->m_pszData, field->m_pData, field->m_nSize);
        return 1;
    }

    internal unsafe static int GetOdbcFieldValue(CODBCRecordSet* self, long nIndex, CSmartData* bv)
    {
        CSmartData* field = GetRowField(&self->m_base.m_row, nIndex);
        if (field == null)
        {
            return 0;
        }
        SetSmartData(bv, field->m_pData, field->m_nSize);
        return 1;
    }

    // Field nIndex of the current row, grown to hold it, takes a copy of nLength bytes.
    internal unsafe static int SetFieldBuffer(CBaseRecordSet* self, long nIndex, void* pData, ulong nLength)
    {
        CDataRow* row = &self->m_row;
        // Growing to nIndex + 1 zeroes the new slots, so each starts with no buffer and size 0;
        // with 2 fields and nIndex 4, three slots are added.
        if (nIndex >= row->m_nFields)
        {
            row->m_pFields = (CSmartData*)NativeMemory.Realloc(row->m_pFields, (nuint)((nIndex + 1L) * sizeof(CSmartData)));
            NativeMemory.Clear(row->m_pFields + row->m_nFields, (nuint)((nIndex + 1L - row->m_nFields) * sizeof(CSmartData)));
            row->m_nFields = nIndex + 1L;
        }
        CSmartData* field = row->m_pFields + nIndex;
        // m_nSize keeps the sum of all field sizes; replacing 10 bytes with 4 adds 4 - 10, which
        // wraps in unsigned arithmetic and lowers the total by 6.
        row->m_nSize += nLength - field->m_nSize;
        SetSmartData(field, pData, nLength);
        return 1;
    }

    internal unsafe static int GetFieldSize(CBaseRecordSet* self, long nIndex)
    {
        CSmartData* field = GetRowField(&self->m_row, nIndex);
        return field == null ? 0 : (int)field->m_nSize;
    }

    internal unsafe static int GetFieldType(CBaseRecordSet* self, long nIndex)
    {
        CSmartData* field = GetRowField(&self->m_row, nIndex);
        return field == null ? 0 : field->m_nType;
    }

    internal unsafe static void SetFetchRows(CBaseRecordSet* self, ulong nFetchRows)
    {
        self->m_nFetchRows = nFetchRows;
    }

    internal unsafe static int SetFieldValue(COracleRecordSet* self, uint nIndex, CSmartData* bv, int bCopy)
    {
        // bCopy is not consulted; the value is always copied.
        return SetFieldBuffer((CBaseRecordSet*)self, nIndex, bv->m_pData, bv->m_nSize);
    }

    internal unsafe static int HasNextTuple(CPostgreSQLRecordSet* self)
    {
        // m_nCurTuple is zero-based: with 3 tuples, tuple 1 has a next and tuple 2 has none; no
        // result gives 0.
        return self->m_pRes != null && self->m_nCurTuple + 1L < PQntuples(self->m_pRes) ? 1 : 0;
    }

    // INSERT INTO table VALUES (?, ...), one marker for each field of the current row.
    internal unsafe static int BuildBaseInsertStatement(CBaseRecordSet* self, char* lpszInsertInto)
    {
        // A row without fields gives 0 and leaves m_strSQL as it was; with 3 fields and table t
        // the text is INSERT INTO t VALUES (?, ?, ?), the name put in as given, without quoting.
        if (self->m_row.m_nFields == 0L)
        {
            return 0;
        }
        string markers = string.Join(", ", Enumerable.Repeat("?", (int)self->m_row.m_nFields));
        SetStringValue(&self->m_strSQL, "INSERT INTO " + new string(lpszInsertInto) + " VALUES (" + markers + ")");
        return 1;
    }

    internal unsafe static int GetFieldIndex(CCPODBCRecordset* self, char* szFieldName)
    {
        // The first name that compares equal wins.
        for (int i = 0; i < self->m_nFields; i++)
        {
            if (CompareStringValue(self->m_pFieldNames + i, szFieldName) == 0)
            {
                return i;
            }
        }
        return -1;
    }

    // Field nField of a CP-ODBC recordset takes a copy of nSize bytes; 0 for a bad index.
    private unsafe static int SetCpOdbcField(CCPODBCRecordset* self, int nField, void* pData, ulong nSize)
    {
        if (nField < 0 || nField >= self->m_nFields)
        {
            return 0;
        }
        SetSmartData(self->m_pFieldValues + nField, pData, nSize);
        return 1;
    }

    internal unsafe static int SetFieldValue(CCPODBCRecordset* recordset, int nField, char* szData)
    {
        // Two bytes per character, terminator included, so "ab" stores 6 bytes.
        return SetCpOdbcField(recordset, nField, szData, ((ulong)MemoryMarshal.CreateReadOnlySpanFromNullTerminated(szData).Length + 1ul) * 2ul);
    }

    internal unsafe static int SetFieldValue(CCPODBCRecordset* recordset, int nField, int* lData)
    {
        return SetCpOdbcField(recordset, nField, lData, 4ul);
    }

    internal unsafe static int SetFieldValue(CCPODBCRecordset* recordset, int nField, double* dblData)
    {
        return SetCpOdbcField(recordset, nField, dblData, 8ul);
    }

    internal unsafe static int SetFieldValue(CCPODBCRecordset* recordset, int nField, tagTIMESTAMP_STRUCT* time)
    {
        // The struct takes 16 bytes: a short, five ushorts and a uint.
        return SetCpOdbcField(recordset, nField, time, (ulong)sizeof(tagTIMESTAMP_STRUCT));
    }

    // The whole text of column nColumn of the fetched row, read with SQLGetData in C type nCType
    // (SQL_C_WCHAR or SQL_C_CHAR) chunk by chunk; null for SQL NULL.
    private unsafe static string ReadOdbcText(void* hstmt, ushort nColumn, short nCType)
    {
        const int chunk = 4096;
        // -8 is SQL_C_WCHAR, whose parts end in a two-byte terminator; any other type is given one
        // byte.
        int terminator = nCType == -8 ? 2 : 1;
        byte* buffer = stackalloc byte[chunk];
        List<byte> data = new List<byte>();
        long indicator;
        short ret;
        // SQLGetData gives SQL_SUCCESS_WITH_INFO while more of the value remains and SQL_SUCCESS
        // for the last part. Any other result ends the loop, so an error or SQL_NO_DATA before the
        // first part yields an empty string, not null.
        while ((ret = SQLGetData(hstmt, nColumn, nCType, buffer, chunk, &indicator)) == 0 || ret == 1)
        {
            // -1 is SQL_NULL_DATA.
            if (indicator == -1L)
            {
                return null;
            }
            // When the total is unknown (-4, SQL_NO_TOTAL) or more than fits, the driver filled
            // the buffer less the terminator: a 10000-byte narrow value arrives as 4095, 4095,
            // then the last 1810 bytes.
            long length = indicator == -4L || indicator > chunk - terminator ? chunk - terminator : indicator;
            data.AddRange(new ReadOnlySpan<byte>(buffer, (int)length));
            if (ret == 0)
            {
                break;
            }
        }
        // Wide text is decoded as UTF-16 little-endian, narrow text as UTF-8.
        return nCType == -8 ? Encoding.Unicode.GetString(data.ToArray()) : Encoding.UTF8.GetString(data.ToArray());
    }

    internal unsafe static void GetFieldValue(CMyRecordset* self, short nIndex, StringValue* strValue, short nFieldType, int* bNull)
    {
        // ODBC columns are numbered from 1, so field 0 is column 1; the field type is passed on as
        // the C type to read into.
        string text = ReadOdbcText(self->m_hstmt, (ushort)(nIndex + 1), nFieldType);
        *bNull = text == null ? 1 : 0;
        // A NULL value sets *bNull and stores an empty string.
        SetStringValue(strValue, text ?? "");
    }

    internal unsafe static void GetFieldValue(CMyRecordset* self, short nIndex, ATL.CStringA* strValue, short nFieldType, int* bNull)
    {
        string text = ReadOdbcText(self->m_hstmt, (ushort)(nIndex + 1), nFieldType);
        *bNull = text == null ? 1 : 0;
        SetStringValue(strValue, text ?? "");
    }
}
