/*
 * Writes plain-text diagnostic reports into a reports folder under the per-user local app data
 * root, one new file per call. The startup report records the environment, whether settings are
 * present and free disk space. The exception report records the exception text under a context
 * name that the caller supplies. Both methods log the file they wrote and return its full path.
 */
using JalriTia.PC.Services.Api;
using Serilog;

namespace JalriTia.PC.Services.Diagnostics;

public static class DiagnosticReportWriter
{
    public static string GetAppDataRoot() =>
        Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "JalriTia", "PC");

    public static string WriteStartupReport(string? logPath = null, AppSetting? appSetting = null)
    {
        var reportsDir = Path.Combine(GetAppDataRoot(), "reports");
        // CreateDirectory does nothing when the folder already exists, so it can run on every
        // call.
        Directory.CreateDirectory(reportsDir);

        var reportFile = Path.Combine(
            reportsDir,
            $"startup-report-{DateTime.UtcNow:yyyyMMdd-HHmmss}.txt");

        var builder = new System.Text.StringBuilder();
        builder.AppendLine("JalriTia PC - Startup Diagnostic Report");
        builder.AppendLine("======================================");
        builder.AppendLine($"GeneratedUtc: {DateTime.UtcNow:O}");
        builder.AppendLine($"AppDataRoot: {GetAppDataRoot()}");
        builder.AppendLine($"LogPath: {logPath ?? "(not available)"}");
        builder.AppendLine($"CurrentDirectory: {Environment.CurrentDirectory}");
        builder.AppendLine($"OperatingSystem: {Environment.OSVersion}");
        builder.AppendLine($"RuntimeVersion: {Environment.Version}");
        var arch = Environment.Is64BitProcess ? "x64" : "x86";
        builder.AppendLine($"ProcessArchitecture: {arch}");
        // Only presence is recorded for the client id, while the API base URL is written in full;
        // a null appSetting gives false and the not-configured text.
        builder.AppendLine($"HasApiBaseUrl: {!string.IsNullOrWhiteSpace(appSetting?.ApiBaseUrl)}");
        builder.AppendLine($"ApiBaseUrl: {appSetting?.ApiBaseUrl ?? "(not configured)"}");
        builder.AppendLine($"HasB2CNativeClientId: {!string.IsNullOrWhiteSpace(appSetting?.B2CNativeClientId)}");
        builder.AppendLine();
        builder.AppendLine("Storage");
        builder.AppendLine("------");

        try
        {
            // Free space is read from the volume that holds the app data root, with "/" used when
            // GetPathRoot gives null; any failure here is written into the report instead of
            // stopping it.
            var root = Path.GetPathRoot(GetAppDataRoot()) ?? "/";
            var drive = new DriveInfo(root);
            builder.AppendLine($"Root: {root}");
            builder.AppendLine($"TotalFreeSpaceBytes: {drive.TotalFreeSpace}");
            builder.AppendLine($"AvailableFreeSpaceBytes: {drive.AvailableFreeSpace}");
        }
        catch (Exception ex)
        {
            builder.AppendLine($"StorageInfoError: {ex.Message}");
        }

        // Write failures are not caught, so they reach the caller and no path is returned.
        File.WriteAllText(reportFile, builder.ToString());
        Log.Information("Diagnostics startup report written to {ReportPath}", reportFile);
        return reportFile;
    }

    public static string WriteExceptionReport(Exception exception, string context)
    {
        var reportsDir = Path.Combine(GetAppDataRoot(), "reports");
        Directory.CreateDirectory(reportsDir);

        var reportFile = Path.Combine(
            reportsDir,
            $"{context.ToLowerInvariant()}-report-{DateTime.UtcNow:yyyyMMdd-HHmmss}-{Guid.NewGuid():N}.txt");

        var builder = new System.Text.StringBuilder();
        builder.AppendLine($"JalriTia PC - {context} Report");
        builder.AppendLine("======================================");
        builder.AppendLine($"GeneratedUtc: {DateTime.UtcNow:O}");
        builder.AppendLine($"AppDataRoot: {GetAppDataRoot()}");
        builder.AppendLine($"OperatingSystem: {Environment.OSVersion}");
        builder.AppendLine($"RuntimeVersion: {Environment.Version}");
        builder.AppendLine();
        builder.AppendLine("Exception");
        builder.AppendLine("--------");
        // The fallback keeps a null exception from throwing; Exception.ToString includes the stack
        // trace and inner exceptions.
        builder.AppendLine(exception?.ToString() ?? "(no exception available)");

        File.WriteAllText(reportFile, builder.ToString());
        Log.Error("Exception report written to {ReportPath} for {Context}", reportFile, context);
        return reportFile;
    }
}
