/*
 * Fills fields of native structs through raw pointers: each Construct routine stores its
 * arguments, and InitBufferWithSize takes its buffer from the native heap. The process command
 * line is marshaled once, into unmanaged UTF-16, when Module1 is first initialized. Every
 * CCommandLine built without a line of its own shares that one pointer. OnHttpMessage maps event
 * codes 0, 1 and 2 to the queued, completed and cancelled handlers. OnHttpTimer goes straight to
 * the completed handler.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    private static readonly long s_lpszProcessCmdLine = (long)Marshal.StringToHGlobalUni(Environment.CommandLine);

    internal unsafe static void ConstructDriver(CBCPDriver* self, long pDatabase)
    {
        self->m_pDatabase = pDatabase;
    }

    internal unsafe static void ConstructStatement(CODBCStatement* self, long pDatabase)
    {
        self->m_pDatabase = pDatabase;
    }

    internal unsafe static void ConstructLoader(CDB2Load* self, long pDatabase)
    {
        self->m_pDatabase = pDatabase;
        self->m_bLoading = 0;
    }

    internal unsafe static void ConstructBulkCopy(CSybBCP* self, long pDatabase)
    {
        self->m_pDatabase = pDatabase;
    }

    // With no command line given, the process's own.
    internal unsafe static void ConstructCommandLine(CCommandLine* self, long lpszCmdLine, int bParse)
    {
        self->m_lpszCmdLine = lpszCmdLine != 0L ? lpszCmdLine : s_lpszProcessCmdLine;
        self->m_bParse = bParse;
    }

    internal unsafe static void ConstructCsvFile(CCSVFile* self, long lpszFileName, uint nCodePage, uint nFlags)
    {
        self->m_lpszFileName = lpszFileName;
        self->m_nCodePage = nCodePage;
        self->m_nFlags = nFlags;
    }

    internal unsafe static void ConstructLicense(CLicenseKey* self, long lpszKey)
    {
        self->m_lpszKey = lpszKey;
    }

    internal unsafe static void InitBufferWithSize(CDynamicBuffer* self, ulong nSize)
    {
        // NativeMemory.Alloc throws on failure, so m_nSize is set only once a buffer exists; the
        // bytes are left uninitialized.
        self->m_pData = (byte*)NativeMemory.Alloc((nuint)nSize);
        self->m_nSize = nSize;
    }

    internal unsafe static int SetLoadState(CDB2Load* self, int bLoading)
    {
        self->m_bLoading = bLoading;
        return 1;
    }

    internal unsafe static void OnHttpMessage(FCHttpRequestManager* self, int nEvent, long lParam)
    {
        // Codes other than 0, 1 or 2 fall through and do nothing; for the three handled codes,
        // lParam must be a pointer to an FCHttpRequest.
        switch (nEvent)
        {
            case 0:
                OnRequestQueued(self, (FCHttpRequest*)lParam);
                break;
            case 1:
                OnRequestCompleted(self, (FCHttpRequest*)lParam);
                break;
            case 2:
                OnRequestCancelled(self, (FCHttpRequest*)lParam);
                break;
        }
    }

    // A timer's id is the request it was set for.
    internal unsafe static void OnHttpTimer(FCHttpRequestManager* self, ulong nIDEvent)
    {
        OnRequestCompleted(self, (FCHttpRequest*)nIDEvent);
    }
}
