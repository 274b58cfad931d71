/*
 * Stands in for the Azure AD B2C user flow pages and token endpoint under
 * {Instance}/tfp/{Domain}/{Policy}/oauth2/v2.0/ (served over HTTPS by StubServer):
 * - GET  authorize: the sign-in page, a form asking for a user name, carrying the request along;
 * - POST authorize: signs the name in (or up), then hands the code and state to the redirect_uri,
 *   by an auto-posting form for response_mode=form_post, else by a redirect with them in the query;
 * - POST token: redeems the code (PKCE checked) for access, id and refresh tokens and client_info.
 * The stand-in browser stubs/bin/xdg-open fills in that form the way a person would.
 */
using System.Net;
using System.Text;

namespace JalriTia.Stubs;

public class AuthorityEndpoints : IEndpointGroup
{
    public void Map(IEndpointRouteBuilder routes)
    {
        var flow = routes.MapGroup("tfp/{domain}/{policy}/oauth2/v2.0");
        flow.MapGet("authorize", (string domain, string policy, HttpRequest request) =>
            Authorize(domain, policy, request.Query.ToDictionary(p => p.Key, p => p.Value.ToString()), null));
        flow.MapPost("authorize", async (string domain, string policy, HttpRequest request, B2CAuthority authority) =>
        {
            var form = (await request.ReadFormAsync()).ToDictionary(p => p.Key, p => p.Value.ToString());
            return Authorize(domain, policy, form, authority);
        });
        flow.MapPost("token", async (string domain, string policy, HttpRequest request, B2CAuthority authority) =>
        {
            if (!IsThisTenant(domain, policy))
                return Results.Json(new { error = "invalid_request", error_description = "unknown tenant or policy" }, statusCode: 400);
            var form = (await request.ReadFormAsync()).ToDictionary(p => p.Key, p => p.Value.ToString());
            var issuer = $"{request.Scheme}://{request.Host}/{B2CAuthority.TenantId}/v2.0/";
            var (tokens, error, description) = authority.RedeemCode(form, issuer);
            return tokens != null
                ? Results.Json(tokens)
                : Results.Json(new { error, error_description = description }, statusCode: 400);
        });
    }

    /// <summary>Without an authority: the sign-in form. With one: the form was posted, so sign in and answer the redirect_uri.</summary>
    private static IResult Authorize(string domain, string policy, Dictionary<string, string> request, B2CAuthority? authority)
    {
        var problem = IsThisTenant(domain, policy) ? B2CAuthority.CheckAuthorizeRequest(request) : "unknown tenant or policy";
        if (problem != null)
            return Page("Sign-in error", $"<p>{WebUtility.HtmlEncode(problem)}</p>", 400);

        var userName = request.GetValueOrDefault("username")?.Trim();
        if (authority is null || string.IsNullOrEmpty(userName))
        {
            var carried = request.Where(p => p.Key != "username").Select(p => Hidden(p.Key, p.Value));
            return Page("Sign in", $"""
                <h1>Sign in to JalriTia</h1>
                <form method="post">{string.Concat(carried)}
                <p><label>User name or e-mail <input type="text" name="username" autofocus></label></p>
                <p>A name that is not known yet signs up.</p>
                <button type="submit">Sign in</button></form>
                """);
        }

        var code = authority.IssueCode(request, authority.SignIn(userName));
        var redirectUri = request["redirect_uri"];
        var state = request.GetValueOrDefault("state");
        if (request.GetValueOrDefault("response_mode") == "form_post")
            return Page("Signing in", $"""
                <form method="post" action="{WebUtility.HtmlEncode(redirectUri)}">{Hidden("code", code)}{(state != null ? Hidden("state", state) : "")}
                <noscript><button type="submit">Continue</button></noscript></form>
                <script>document.forms[0].submit();</script>
                """);
        var query = $"code={Uri.EscapeDataString(code)}" + (state != null ? $"&state={Uri.EscapeDataString(state)}" : "");
        return Results.Redirect(redirectUri + (redirectUri.Contains('?') ? "&" : "?") + query);
    }

    private static bool IsThisTenant(string domain, string policy)
        => string.Equals(domain, B2CAuthority.Domain, StringComparison.OrdinalIgnoreCase)
           && string.Equals(policy, B2CAuthority.Policy, StringComparison.OrdinalIgnoreCase);

    private static string Hidden(string name, string value)
        => $"<input type=\"hidden\" name=\"{WebUtility.HtmlEncode(name)}\" value=\"{WebUtility.HtmlEncode(value)}\">";

    private static IResult Page(string title, string body, int status = 200)
        => Results.Content($"<!doctype html><html><head><meta charset=\"utf-8\"><title>{title}</title></head><body>{body}</body></html>",
            "text/html", Encoding.UTF8, status);
}
