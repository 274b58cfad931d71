/*
 * Stands in for the hosting of two outside services: the JalriTia backend REST API (plain HTTP on
 * ApiPort) and the Azure AD B2C sign-in authority (HTTPS on AuthorityPort). Both run in one process
 * on 127.0.0.1 and share one in-memory StubStore; both listeners serve every route.
 *
 * How the project is laid out (read this before adding endpoints):
 * - StubServer (this file) builds the web app: the two listeners, the shared services (StubStore,
 *   AppTokens, B2CAuthority, StubOptions) and the catch-all that turns every failure into a 4xx
 *   BaseResponseDto envelope (never a 5xx). It maps every IEndpointGroup it finds in this assembly.
 * - An endpoint group is one file under Endpoints/ (SessionEndpoints.cs, later CatalogEndpoints.cs,
 *   ReadingEndpoints.cs ...): a class implementing IEndpointGroup whose Map adds its routes. Nothing
 *   else needs to change to add one.
 * - Handlers reply through Reply (Infrastructure/Reply.cs) and take a `Caller caller` parameter for a
 *   signed-in user (401 without a valid bearer) or `Caller? caller` where the bearer is optional
 *   (Infrastructure/Caller.cs).
 * - Data lives in StubStore (Data/StubStore.cs), seeded from seed.json; a group that needs more kinds
 *   of rows adds its lists in its own partial file, e.g. Data/StubStore.Comments.cs.
 * Tests start it in-process with StartAsync and ports 0, and read the bound ports back.
 */
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using JalriTia.Domain.Constants;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace JalriTia.Stubs;

/// <summary>One group of routes, kept in its own file under Endpoints/.</summary>
public interface IEndpointGroup
{
    void Map(IEndpointRouteBuilder routes);
}

public class StubOptions
{
    public int ApiPort { get; set; } = 5180;
    public int AuthorityPort { get; set; } = 5443;
    /// <summary>PEM certificate and key for the authority; without them a self-signed one is made.</summary>
    public string? CertificatePath { get; set; }
    public string? CertificateKeyPath { get; set; }
    public string SeedPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "seed.json");
    /// <summary>Lifetime of the app's access tokens; the client refreshes 2 minutes before the end.</summary>
    public double AccessTokenMinutes { get; set; } = 15;
    public bool LogToConsole { get; set; }
}

public sealed class StubServer : IAsyncDisposable
{
    private readonly WebApplication _app;

    private StubServer(WebApplication app, X509Certificate2 certificate)
    {
        _app = app;
        Certificate = certificate;
        var addresses = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses;
        ApiBaseUrl = addresses.First(a => a.StartsWith("http://")) + "/";
        AuthorityInstance = addresses.First(a => a.StartsWith("https://"));
    }

    /// <summary>The API's base address, ending with "/" as the app's ApiBaseUrl does.</summary>
    public string ApiBaseUrl { get; }
    /// <summary>The authority's instance, as the app's AzureAdB2C:Instance.</summary>
    public string AuthorityInstance { get; }
    public X509Certificate2 Certificate { get; }
    public StubStore Store => _app.Services.GetRequiredService<StubStore>();

    public static async Task<StubServer> StartAsync(StubOptions options)
    {
        var certificate = options.CertificatePath is { } path
            ? X509Certificate2.CreateFromPemFile(path, options.CertificateKeyPath)
            : CreateSelfSignedCertificate();

        var builder = WebApplication.CreateSlimBuilder();
        if (!options.LogToConsole)
            builder.Logging.ClearProviders();
        builder.WebHost.ConfigureKestrel(kestrel =>
        {
            kestrel.Listen(IPAddress.Loopback, options.ApiPort);
            kestrel.Listen(IPAddress.Loopback, options.AuthorityPort, listen => listen.UseHttps(certificate));
        });
        builder.Services.Configure<RouteHandlerOptions>(o => o.ThrowOnBadRequest = true);
        builder.Services.AddSingleton(options);
        builder.Services.AddSingleton(StubStore.Load(options.SeedPath));
        builder.Services.AddSingleton<AppTokens>();
        builder.Services.AddSingleton<B2CAuthority>();

        var app = builder.Build();
        app.Use(ReplyWithEnvelopeOnFailure);
        foreach (var type in typeof(StubServer).Assembly.GetTypes()
                     .Where(t => t.IsClass && !t.IsAbstract && typeof(IEndpointGroup).IsAssignableFrom(t)))
            ((IEndpointGroup)Activator.CreateInstance(type)!).Map(app);

        await app.StartAsync();
        return new StubServer(app, certificate);
    }

    public Task WaitForShutdownAsync() => _app.WaitForShutdownAsync();

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    /// <summary>A failure is an answer: 401 for a missing or dead token, otherwise a 4xx envelope.</summary>
    private static async Task ReplyWithEnvelopeOnFailure(HttpContext context, RequestDelegate next)
    {
        try
        {
            await next(context);
        }
        catch (Exception ex) when (!context.Response.HasStarted)
        {
            var reply = ex switch
            {
                NotSignedInException => Reply.Unauthorized(),
                BadHttpRequestException bad => Reply.Fail(bad.Message, bad.StatusCode),
                _ => Reply.Fail($"{GeneralResponse.failureMessage}: {ex.Message}"),
            };
            context.Response.Clear();
            await reply.ExecuteAsync(context);
        }
    }

    private static X509Certificate2 CreateSelfSignedCertificate()
    {
        using var key = RSA.Create(2048);
        var request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var names = new SubjectAlternativeNameBuilder();
        names.AddIpAddress(IPAddress.Loopback);
        names.AddDnsName("localhost");
        request.CertificateExtensions.Add(names.Build());
        return request.CreateSelfSigned(DateTimeOffset.UtcNow.AddMinutes(-5), DateTimeOffset.UtcNow.AddYears(1));
    }
}
