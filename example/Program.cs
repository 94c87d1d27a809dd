/*
 * Drives Module1 routines through the static import; the temp path is pinned so its UTF-16
 * characters reach OpenSqliteDatabase and SqliteFileExists as a char pointer.
 */
using static Module1;

// Calls a few Module1 routines on input it makes and prints what they return.
unsafe
{
    string path = Path.Combine(Path.GetTempPath(), "example.db");
    CSQLite sqlite = default;
    fixed (char* lpszDB = path)
    {
        Console.WriteLine($"OpenSqliteDatabase({path}) = {OpenSqliteDatabase(&sqlite, lpszDB)}");
        Console.WriteLine($"SqliteFileExists = {SqliteFileExists(&sqlite, lpszDB)}");
    }
    long source = 42L, dest = 0L;
    Console.WriteLine($"SafeCopyMemory = {SafeCopyMemory(&dest, 8ul, &source, 8ul)}, copied {dest}");
    Console.WriteLine($"SafeCopyMemory into 4 bytes = {SafeCopyMemory(&dest, 4ul, &source, 8ul)} (ERANGE)");
    Console.WriteLine($"ComputeColumnLength(SQL_DECIMAL, 10) = {ComputeColumnLength(null, 3, 10ul)}");
    long hours, minutes, seconds, milliseconds;
    // 3723004 ms is 3600000 + 120000 + 3000 + 4, the 1h 2m 3s 4ms in the label; the uint
    // subtraction wraps if the tick count is smaller.
    GetEstimateTimes(GetTickCount() - 3723004u, &hours, &minutes, &seconds, &milliseconds);
    Console.WriteLine($"GetEstimateTimes(1h 2m 3s 4ms ago) = {hours}h {minutes}m {seconds}s {milliseconds}ms");
}
