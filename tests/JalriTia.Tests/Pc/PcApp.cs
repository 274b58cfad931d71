using Avalonia;
using Avalonia.Headless;
using JalriTia.PC;

[assembly: Avalonia.Headless.AvaloniaTestApplication(typeof(JalriTia.Tests.Pc.PcApp))]

namespace JalriTia.Tests.Pc;

/// <summary>The desktop App on the headless platform, and its service wiring over a scratch data folder.</summary>
public static class PcApp
{
    public static AppBuilder BuildAvaloniaApp() =>
        AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

    public static IServiceProvider Services()
    {
        // The app keeps its data under the local application data folder, XDG_DATA_HOME here.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("jalritia-pc-").FullName);
        return ((App)Application.Current!).BuildServiceProvider();
    }
}
