// Stand-in for the OpenID Connect sign-in service that the panel signs in through (not part of this
// repository): discovery, signing keys, a sign-in form, the code exchange with PKCE, userinfo and
// end session; nothing more than Blazor's OpenID Connect client uses.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.WebUtilities;

static class SignIn
{
    // One of the panel's staff, and one user without its role.
    static readonly Dictionary<string, Dictionary<string, object>> Users = new()
    {
        ["admin"] = new() { ["sub"] = "1", ["name"] = "admin", ["FirstName"] = "علی", ["LastName"] = "رضایی", ["role"] = "RideSharing_Admin" },
        ["guest"] = new() { ["sub"] = "2", ["name"] = "guest", ["FirstName"] = "مریم", ["LastName"] = "احمدی", ["role"] = "Guest" }
    };
    static readonly RSA Key = RSA.Create(2048);
    /// <summary>
    /// Codes stay here until exchanged and access tokens for as long as the process runs; OAuth 2.0
    /// has codes expire within minutes and tokens end with their expires_in.
    /// </summary>
    static readonly ConcurrentDictionary<string, (string User, string ClientId, string Nonce, string Challenge)> Codes = new();
    static readonly ConcurrentDictionary<string, string> AccessTokens = new();

    public static void MapSignIn(this WebApplication app)
    {
        app.MapGet("/.well-known/openid-configuration", (HttpRequest request) =>
        {
            var issuer = Issuer(request);
            return new Dictionary<string, object>
            {
                ["issuer"] = issuer,
                ["authorization_endpoint"] = issuer + "/connect/authorize",
                ["token_endpoint"] = issuer + "/connect/token",
                ["userinfo_endpoint"] = issuer + "/connect/userinfo",
                ["end_session_endpoint"] = issuer + "/connect/endsession",
                ["jwks_uri"] = issuer + "/jwks",
                ["response_types_supported"] = new[] { "code" },
                ["subject_types_supported"] = new[] { "public" },
                ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
                ["code_challenge_methods_supported"] = new[] { "S256" },
                ["scopes_supported"] = new[] { "openid", "profile" }
            };
        });
        app.MapGet("/jwks", () =>
        {
            var key = Key.ExportParameters(false);
            return new { keys = new[] { new { kty = "RSA", use = "sig", alg = "RS256", kid = "1", n = WebEncoders.Base64UrlEncode(key.Modulus), e = WebEncoders.Base64UrlEncode(key.Exponent) } } };
        });
        // A silent sign-in (prompt=none) has no session to find here: it is told to sign in.
        app.MapGet("/connect/authorize", (HttpRequest request) => request.Query["prompt"] == "none"
            ? Results.Redirect(QueryHelpers.AddQueryString(request.Query["redirect_uri"].ToString(),
                new Dictionary<string, string> { ["error"] = "login_required", ["state"] = request.Query["state"] }))
            : Form(""));
        app.MapPost("/connect/authorize", async (HttpRequest request) =>
        {
            var userName = (await request.ReadFormAsync())["username"].ToString();
            if (!Users.ContainsKey(userName))
                return Form("کاربری با این نام وجود ندارد");
            var query = request.Query;
            var code = Guid.NewGuid().ToString("N");
            Codes[code] = (userName, query["client_id"], query["nonce"], query["code_challenge"]);
            return Results.Redirect(QueryHelpers.AddQueryString(query["redirect_uri"].ToString(),
                new Dictionary<string, string> { ["code"] = code, ["state"] = query["state"] }));
        });
        app.MapPost("/connect/token", async (HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            var verifierHash = WebEncoders.Base64UrlEncode(SHA256.HashData(Encoding.ASCII.GetBytes(form["code_verifier"].ToString())));
            // A code asked for without code_challenge stores null, which never equals the hash, so
            // this stub requires PKCE, which OAuth 2.0 leaves optional; it also skips matching
            // client_id and redirect_uri to the code, which OAuth 2.0 requires.
            if (!Codes.TryRemove(form["code"].ToString(), out var grant) || grant.Challenge != verifierHash)
                return Results.BadRequest(new { error = "invalid_grant" });
            var accessToken = Guid.NewGuid().ToString("N");
            AccessTokens[accessToken] = grant.User;
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var claims = new Dictionary<string, object>(Users[grant.User])
            {
                ["iss"] = Issuer(request), ["aud"] = grant.ClientId, ["iat"] = now, ["exp"] = now + 3600
            };
            if (!string.IsNullOrEmpty(grant.Nonce))
                claims["nonce"] = grant.Nonce;
            return Results.Ok(new { id_token = Jwt(claims), access_token = accessToken, token_type = "Bearer", expires_in = 3600, scope = "openid profile" });
        });
        app.MapGet("/connect/userinfo", (HttpRequest request) =>
            AccessTokens.TryGetValue(request.Headers.Authorization.ToString().Replace("Bearer ", ""), out var user)
                ? Results.Ok(Users[user]) : Results.Unauthorized());
        app.MapGet("/connect/endsession", (HttpRequest request) => Results.Redirect(QueryHelpers.AddQueryString(
            request.Query["post_logout_redirect_uri"].ToString(), new Dictionary<string, string> { ["state"] = request.Query["state"] })));
    }

    static string Issuer(HttpRequest request) => $"{request.Scheme}://{request.Host}";

    static IResult Form(string error) => Results.Content($"""
        <!DOCTYPE html>
        <html lang="fa" dir="rtl"><head><meta charset="utf-8"><title>ورود</title></head>
        <body><form method="post">
        <label>نام کاربری <input name="username" autofocus></label> <button>ورود</button>
        <p style="color:red">{error}</p>
        </form></body></html>
        """, "text/html; charset=utf-8");

    static string Jwt(object claims)
    {
        var content = Base64Json(new { alg = "RS256", typ = "JWT", kid = "1" }) + "." + Base64Json(claims);
        var signature = Key.SignData(Encoding.ASCII.GetBytes(content), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        return content + "." + WebEncoders.Base64UrlEncode(signature);
    }

    static string Base64Json(object value) => WebEncoders.Base64UrlEncode(JsonSerializer.SerializeToUtf8Bytes(value));
}
