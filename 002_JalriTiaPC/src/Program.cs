/*
 * Entry point: sets up the Serilog file log, the diagnostic exception reports for unhandled
 * exceptions, then starts Avalonia with the classic desktop lifetime.
 */
using Avalonia;
using JalriTia.PC.Services.Diagnostics;
using Serilog;

namespace JalriTia.PC;

public static class Program
{
    /// <summary>The rolling log file; App passes it to the startup report.</summary>
    public static readonly string LogPath = Path.Combine(DiagnosticReportWriter.GetAppDataRoot(), "logs", "jalritia-.log");

    [STAThread]
    public static void Main(string[] args)
    {
        // Daily rolling file log keeping seven files, set up first so the exception handlers and
        // startup below can write to it.
        Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Information()
            .WriteTo.File(LogPath, rollingInterval: RollingInterval.Day, retainedFileCountLimit: 7)
            .CreateLogger();

        // Last-chance handler for exceptions thrown on any thread: it logs, writes a report, and
        // flushes the log because the process may be ending.
        AppDomain.CurrentDomain.UnhandledException += (_, e) =>
        {
            if (e.ExceptionObject is Exception ex)
            {
                Log.Fatal(ex, "Unhandled exception");
                DiagnosticReportWriter.WriteExceptionReport(ex, "UnhandledException");
                Log.CloseAndFlush();
            }
        };
        // Faulted tasks whose exception nobody observed are logged and reported, but the log is
        // not flushed here.
        TaskScheduler.UnobservedTaskException += (_, e) =>
        {
            Log.Error(e.Exception, "Unobserved task exception");
            DiagnosticReportWriter.WriteExceptionReport(e.Exception, "UnobservedTaskException");
        };

        try
        {
            BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "Application terminated unexpectedly");
            DiagnosticReportWriter.WriteExceptionReport(ex, "Startup");
            // Rethrows after the report so the process still ends with the original exception.
            throw;
        }
        finally
        {
            // Flushes the log on normal exit as well as after a failure.
            Log.CloseAndFlush();
        }
    }

    /// <summary>
    /// Builds the Avalonia app with platform-detected backends and Avalonia's own logging sent to
    /// trace; Main starts it.
    /// </summary>
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .LogToTrace();
}
