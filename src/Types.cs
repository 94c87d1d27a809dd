/*
 * Gives the memory layouts through which Module1 reaches the program's objects by raw pointer.
 * CChar, CSmartData and CDataRow carry the native buffers they own, which src/Data.cs copies into
 * and frees. The record set and database types hold their base at the start, so one pointer serves
 * both.
 */
global using StringValue = ATL.StringValue;
using System.Runtime.InteropServices;

// The program's own objects, as Module1 reaches them through raw pointers.
// Only the fields that code or tests use by name; a type cast to its base holds that base first.

internal unsafe struct CChar
{
    /// <summary>
    /// 0 selects UTF-8 in AssignChars; other values pick a code page by number.
    /// </summary>
    internal int m_nCodePage;
    /// <summary>
    /// Owned block that ends in two NUL bytes past m_nLength.
    /// </summary>
    internal sbyte* m_pData;
    internal ulong m_nLength;
}

internal unsafe struct CSmartData
{
    internal byte* m_pData;
    /// <summary>
    /// Counts what the setter passed, including the terminator for text, but not the two NUL bytes
    /// ReplaceData adds.
    /// </summary>
    internal ulong m_nSize;
    /// <summary>
    /// 0 once EmptySmartData runs; GetFieldType returns it.
    /// </summary>
    internal int m_nType;
}

/// <summary>
/// The fixed 48-byte size sets the step between rows in row arrays and in CDataRowsPolling, beyond
/// the 24 bytes of the fields listed.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 48)]
internal unsafe struct CDataRow
{
    /// <summary>
    /// Sum of the field sizes, kept up to date by SetFieldBuffer.
    /// </summary>
    internal ulong m_nSize;
    internal long m_nFields;
    internal CSmartData* m_pFields;
}

internal unsafe struct CDataRows
{
    internal CDataRow* m_pRows;
}

internal struct CDataRowsPolling
{
    /// <summary>
    /// Kept adjacent: GetCurrentPollingRow reaches m_row1 by stepping one row past m_row0.
    /// </summary>
    internal CDataRow m_row0, m_row1;
    internal long m_nCurPolling;
}

internal struct CBaseRecordSet
{
    internal long m_pDatabase;
    internal long m_lParam;
    internal ulong m_nFetchRows;
    internal ulong m_nMaxBufferSize;
    internal CDataRow m_row;
    /// <summary>
    /// Receives the text built by BuildBaseInsertStatement.
    /// </summary>
    internal StringValue m_strSQL;
}

internal unsafe struct CODBCRecordSet
{
    internal CBaseRecordSet m_base;
    internal ulong m_nDBType;
    /// <summary>
    /// Null while no statement is open.
    /// </summary>
    internal void* m_hStmt;
}

internal struct CCacheRecordSet { internal CODBCRecordSet m_base; }
internal struct CDB2RecordSet { internal CODBCRecordSet m_base; }
internal struct CSQLServerRecordSet { internal CODBCRecordSet m_base; }
internal struct CSybaseRecordSet { internal CODBCRecordSet m_base; }
internal struct CTeradataRecordSet { internal CODBCRecordSet m_base; }
internal struct CInformixRecordSet { internal CODBCRecordSet m_base; }
internal struct CMySQLRecordSet { internal CBaseRecordSet m_base; }
internal struct COracleRecordSet { internal CBaseRecordSet m_base; }
internal struct CFireBirdRecordSet { internal CBaseRecordSet m_base; }
internal struct CSQLiteRecordSet { internal CBaseRecordSet m_base; }

internal unsafe struct CPostgreSQLRecordSet
{
    internal CBaseRecordSet m_base;
    internal pg_result* m_pRes;
    /// <summary>
    /// Zero-based index of the current tuple in m_pRes.
    /// </summary>
    internal long m_nCurTuple;
}

internal unsafe struct CCPODBCRecordset
{
    internal int m_nHandle;
    /// <summary>
    /// Length of both m_pFieldNames and m_pFieldValues.
    /// </summary>
    internal int m_nFields;
    internal StringValue* m_pFieldNames;
    internal CSmartData* m_pFieldValues;
}

internal unsafe struct CMyRecordset
{
    internal void* m_hstmt;
    internal long m_pDatabase;
}

internal unsafe struct CBaseDatabase
{
    internal void* m_hDbc;
}

internal struct CCacheDatabase { internal CBaseDatabase m_base; }
internal struct CDB2Database { internal CBaseDatabase m_base; }
internal struct CTeradataDatabase { internal CBaseDatabase m_base; }

internal unsafe struct ObjectNameArray
{
    /// <summary>
    /// First slot, one past the last used slot and one past the end of the allocation, as
    /// LoadBaseObjects grows them.
    /// </summary>
    internal StringValue* m_pFirst, m_pLast, m_pEnd;
}

internal unsafe struct CMySQL
{
    internal void* m_pMySQL;
}

internal unsafe struct CMySQLLoadInfo
{
    internal byte* m_pData;
    internal ulong m_nSize;
    /// <summary>
    /// Read position, at most m_nSize; ReadLoadData advances it.
    /// </summary>
    internal ulong m_nPos;
}

internal unsafe struct CSQLite
{
    internal void* m_pDB;
}

internal struct COracle
{
    internal int m_bSessionReady;
}

internal unsafe struct CDynamicBuffer
{
    internal byte* m_pData;
    internal ulong m_nSize;
}

internal struct CDB2Load
{
    internal long m_pDatabase;
    internal int m_bLoading;
}

internal struct CBCPDriver { internal long m_pDatabase; }
internal struct CODBCStatement { internal long m_pDatabase; }
internal struct CSybBCP { internal long m_pDatabase; }

internal struct CCommandLine
{
    internal long m_lpszCmdLine;
    internal int m_bParse;
}

internal struct CCSVFile
{
    internal long m_lpszFileName;
    internal uint m_nCodePage;
    internal uint m_nFlags;
}

internal struct CLicenseKey { internal long m_lpszKey; }
internal struct CCVDBApp { internal CWinApp m_base; }
internal struct CDBThread { internal CWinThread m_base; }
internal struct CStdioFileEx { internal CStdioFile m_base; }
internal struct CFieldMap { internal CMapStringToPtr m_base; }

/// <summary>
/// Matches ODBC's SQL_TIMESTAMP_STRUCT in 16 bytes, with fraction in billionths of a second.
/// </summary>
internal struct tagTIMESTAMP_STRUCT
{
    internal short year;
    internal ushort month, day, hour, minute, second;
    internal uint fraction;
}

/// <summary>
/// Types with no fields here serve only as pointer targets.
/// </summary>
internal struct CBaseConstraintInfo { }
internal struct CBaseTableInfo { }
internal struct CCPODBCDatabase { }
internal struct CDataSourceEnum { }
internal struct CDPIRatio { }
internal struct CEncrypt { }
internal struct CMyDatabase { }
internal struct CMySQLDatabase { }
internal struct CODBCStmtParamInfo { }
internal struct COMBO_TEXT_INFO { }
internal struct COracleDatabase { }
internal struct CPostgreSQL { }
internal struct CPostgreSQLDatabase { }
internal struct CPrepareName { }
internal struct CPrepareNameOption { }
internal struct CSQLiteDatabase { }
internal struct CTransLanguage { }
internal struct FCHttpRequest { }
internal struct FCHttpRequestManager { }
internal struct MongoFieldMeta { }
internal struct CollectionBlock { }
internal struct CollectionHandle { }
internal struct ConstraintInfoArray { }
internal struct FieldInfoArray { }
internal struct IndexInfoArray { }
internal struct UPDATE_PARAM { }

// Handles of the native client libraries (src/NativeMethods.cs).
internal struct MYSQL_BIND { }
internal struct MYSQL_FIELD { }
internal struct MYSQL_RES { }
internal struct MYSQL_STMT { }
internal struct pg_result { }
internal struct sqlite3_stmt { }
internal struct _bson_t { }

namespace MyRegKey
{
    internal struct CRegKey { internal StringValue m_strSection; }
}

namespace inner
{
    internal struct FCInternetHandle { }
    internal struct FCThreadHandle { }
}
