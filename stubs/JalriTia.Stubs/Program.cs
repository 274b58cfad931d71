/*
 * Starts the stand-ins of the backend API and the B2C sign-in authority (see StubServer.cs).
 * Settings come from the command line (--ApiPort=5180 --AuthorityPort=5443 --CertificatePath=…
 * --CertificateKeyPath=… --SeedPath=… --AccessTokenMinutes=15) or JALRITIA_STUBS_* variables;
 * stubs/start-stubs.sh passes them.
 */
using JalriTia.Stubs;

var options = new ConfigurationBuilder()
    .AddEnvironmentVariables("JALRITIA_STUBS_")
    .AddCommandLine(args)
    .Build()
    .Get<StubOptions>() ?? new StubOptions();
options.LogToConsole = true;

await using var server = await StubServer.StartAsync(options);
Console.WriteLine($"API stand-in on {server.ApiBaseUrl}, B2C authority stand-in on {server.AuthorityInstance}");
await server.WaitForShutdownAsync();
