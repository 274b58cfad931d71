/*
 * Writes plain-text diagnostic reports into a reports folder under the app's local data root and
 * returns each report's path. The startup report records environment, configuration and free-disk
 * details. The exception report records a context label and the full exception text. Both build
 * the text in a StringBuilder, write it in one call and log the path through Serilog.
 */
using System;
using System.IO;
using System.Text;
using JalriTia.PC.Services.Api;
using Serilog;

namespace JalriTia.PC.Services.Diagnostics;

public static class DiagnosticReportWriter
{
    /// <summary>
    /// Resolves to LocalApplicationData/JalriTia/PC, the same root the Windows key files sit under.
    /// </summary>
    public static string GetAppDataRoot()
    {
        return Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "JalriTia",
            "PC");
    }

    public static string WriteStartupReport(string? logPath = null, AppSetting? appSetting = null)
    {
        var root = GetAppDataRoot();
        var reportDirectory = Path.Combine(root, "reports");
        Directory.CreateDirectory(reportDirectory);

        // The name has one-second resolution, so two startup reports in the same second write to
        // the same file and the later one replaces the earlier.
        var reportPath = Path.Combine(reportDirectory, $"startup-report-{DateTime.UtcNow:yyyyMMdd-HHmmss}.txt");
        var builder = new StringBuilder();
        builder.AppendLine("JalriTia PC - Startup Diagnostic Report");
        builder.AppendLine("======================================");
        builder.AppendLine($"GeneratedUtc: {DateTime.UtcNow:O}");
        builder.AppendLine($"AppDataRoot: {root}");
        builder.AppendLine($"LogPath: {logPath ?? "(not available)"}");
        builder.AppendLine($"CurrentDirectory: {Environment.CurrentDirectory}");
        builder.AppendLine($"OperatingSystem: {Environment.OSVersion}");
        builder.AppendLine($"RuntimeVersion: {Environment.Version}");
        // The label comes only from pointer width, so every 64-bit process reads x64.
        var processArchitecture = Environment.Is64BitProcess
            ? "x64"
            : "x86";
        builder.AppendLine($"ProcessArchitecture: {processArchitecture}");
        // The API base URL is printed in full, while for the B2C client id only whether it is set
        // is recorded.
        builder.AppendLine($"HasApiBaseUrl: {!string.IsNullOrWhiteSpace(appSetting?.ApiBaseUrl)}");
        builder.AppendLine($"ApiBaseUrl: {appSetting?.ApiBaseUrl ?? "(not configured)"}");
        builder.AppendLine($"HasB2CNativeClientId: {!string.IsNullOrWhiteSpace(appSetting?.B2CNativeClientId)}");
        builder.AppendLine();

        builder.AppendLine("Storage");
        builder.AppendLine("------");
        try
        {
            // Falls back to "/" when GetPathRoot returns null. For example, a path on drive C
            // gives "C:\" on Windows, and a home-relative path gives "/" on macOS.
            var root2 = Path.GetPathRoot(GetAppDataRoot()) ?? "/";
            var drive = new DriveInfo(root2);
            builder.AppendLine($"Root: {root2}");
            builder.AppendLine($"TotalFreeSpaceBytes: {drive.TotalFreeSpace}");
            builder.AppendLine($"AvailableFreeSpaceBytes: {drive.AvailableFreeSpace}");
        }
        catch (Exception ex)
        {
            builder.AppendLine($"StorageInfoError: {ex.Message}");
        }

        File.WriteAllText(reportPath, builder.ToString());
        Log.Information("Diagnostics startup report written to {ReportPath}", reportPath);
        return reportPath;
    }

    public static string WriteExceptionReport(Exception exception, string context)
    {
        var root = GetAppDataRoot();
        var reportDirectory = Path.Combine(root, "reports");
        Directory.CreateDirectory(reportDirectory);
        // The context is lower-cased into the file name, and the GUID in N format keeps names
        // unique even within the same second.
        var reportPath = Path.Combine(
            reportDirectory,
            $"{context.ToLowerInvariant()}-report-{DateTime.UtcNow:yyyyMMdd-HHmmss}-{Guid.NewGuid():N}.txt");

        var builder = new StringBuilder();
        builder.AppendLine($"JalriTia PC - {context} Report");
        builder.AppendLine("======================================");
        builder.AppendLine($"GeneratedUtc: {DateTime.UtcNow:O}");
        builder.AppendLine($"AppDataRoot: {root}");
        builder.AppendLine($"OperatingSystem: {Environment.OSVersion}");
        builder.AppendLine($"RuntimeVersion: {Environment.Version}");
        builder.AppendLine();
        builder.AppendLine("Exception");
        builder.AppendLine("--------");
        // A null exception is tolerated here and written as a placeholder line.
        builder.AppendLine(exception?.ToString() ?? "(no exception available)");

        File.WriteAllText(reportPath, builder.ToString());
        // Only the path and context are logged at error level, and the exception details live in
        // the report file.
        Log.Error("Exception report written to {ReportPath} for {Context}", reportPath, context);
        return reportPath;
    }
}
