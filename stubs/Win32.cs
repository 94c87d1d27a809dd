// Stand-in for the Windows API the program calls (user32, kernel32, ole32, oleaut32, wininet):
// a window keeps its procedure and user data; handles close plainly; COM memory is freed for real.
using System.Runtime.InteropServices;

internal unsafe struct HWND__
{
    internal delegate*<HWND__*, uint, ulong, long, long> m_pfnWndProc;
    internal long m_lUserData;
}

internal partial class Module1
{
    internal static uint GetTickCount()
    {
        return (uint)Environment.TickCount;
    }

    internal static int CloseHandle(ulong hObject)
    {
        return 1;
    }

    internal static int InternetCloseHandle(ulong hInternet)
    {
        return 1;
    }

    internal static void CoUninitialize()
    {
    }

    internal static void CoTaskMemFree(long pv)
    {
        Marshal.FreeCoTaskMem((nint)pv);
    }

    internal static void SysFreeString(long bstrString)
    {
        Marshal.FreeBSTR((nint)bstrString);
    }

    internal unsafe static long GetWindowLongPtrW(HWND__* hWnd, int nIndex)
    {
        return nIndex == -21 ? hWnd->m_lUserData : 0L;
    }

    internal unsafe static long SendMessageW(HWND__* hWnd, uint Msg, ulong wParam, long lParam)
    {
        return hWnd->m_pfnWndProc(hWnd, Msg, wParam, lParam);
    }

    internal unsafe static long DefWindowProcW(HWND__* hWnd, uint Msg, ulong wParam, long lParam)
    {
        return 0L;
    }
}
