// Stand-in for the AlviVel identity server: accounts (register, verify, reissue code, reset password) and connect/token.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace AlviVel.Server
{
    public static class IdentityRoutes
    {
        private const int MinimumPasswordLength = 6;
        private const int VerificationAttempts = 5;

        public static void Map(RouteGroupBuilder group)
        {
            group.MapPost("/accountapi/register", async (HttpContext ctx) =>
            {
                var fields = await Fields(ctx.Request);
                var email = Field(fields, "username")?.Trim();
                var password = Field(fields, "password");
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password)) return IdentityError("MissingParameter", "username and password are required");
                if (!email.Contains("@") || email.StartsWith("@") || email.EndsWith("@")) return IdentityError("InvalidEmail", $"Email '{email}' is invalid.");
                if (password.Length < MinimumPasswordLength) return IdentityError("PasswordTooShort", $"Passwords must be at least {MinimumPasswordLength} characters.");

                Account account;
                lock (Db.Sync)
                {
                    if (Db.Accounts.Values.Any(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
                        return IdentityError("DuplicateUserName", $"User name '{email}' is already taken.");
                    account = new Account { AuthId = Guid.NewGuid(), Email = email, Password = password, Code = NewCode() };
                    Db.Accounts[account.AuthId] = account;
                    Db.SendMail(email, "Verify your AlviVel account", $"userId={account.AuthId:D} code={account.Code}");
                }

                return Json.Ok(new Dictionary<string, string> { ["userid"] = account.AuthId.ToString("D") });
            });

            group.MapGet("/accountapi/verify", (HttpContext ctx) =>
            {
                var code = ctx.Request.Query["code"].ToString();
                if (!Guid.TryParse(ctx.Request.Query["userId"].ToString(), out var authId) || string.IsNullOrEmpty(code))
                    return IdentityError("MissingParameter", "userId and code are required");
                lock (Db.Sync)
                {
                    if (!Db.Accounts.TryGetValue(authId, out var account)) return IdentityError("InvalidToken", "Unknown user");
                    if (account.Verified) return Results.Ok();
                    if (account.FailedVerifications >= VerificationAttempts) return IdentityError("CodeReset", "Too many attempts; request a new code");
                    if (!string.Equals(account.Code, code.Trim(), StringComparison.OrdinalIgnoreCase))
                    {
                        account.FailedVerifications++;
                        return IdentityError(account.FailedVerifications >= VerificationAttempts ? "CodeReset" : "InvalidToken", "The code is not valid");
                    }

                    account.Verified = true;
                    account.Code = null;
                    return Results.Ok();
                }
            });

            group.MapMethods("/accountapi/verify", new[] { "HEAD" }, (HttpContext ctx) =>
            {
                if (!Guid.TryParse(ctx.Request.Query["userId"].ToString(), out var authId)) return Results.BadRequest();
                lock (Db.Sync)
                    return Db.Accounts.TryGetValue(authId, out var account) && account.Verified ? Results.Ok() : Results.NotFound();
            });

            group.MapPost("/accountapi/reissuecode", async (HttpContext ctx) =>
            {
                var fields = await Fields(ctx.Request);
                if (!Guid.TryParse(Field(fields, "userId"), out var authId)) return IdentityError("MissingParameter", "userId is required");
                lock (Db.Sync)
                {
                    if (!Db.Accounts.TryGetValue(authId, out var account)) return IdentityError("IdNotFound", "Unknown user");
                    if (account.Verified) return Results.Ok();
                    account.Code = NewCode();
                    account.FailedVerifications = 0;
                    Db.SendMail(account.Email, "Your new AlviVel verification code", $"userId={account.AuthId:D} code={account.Code}");
                }

                return Results.Ok();
            });

            group.MapPost("/accountapi/resetpassword", async (HttpContext ctx) =>
            {
                var fields = await Fields(ctx.Request);
                var email = Field(fields, "username")?.Trim();
                if (string.IsNullOrEmpty(email)) return IdentityError("MissingParameter", "username is required");
                lock (Db.Sync)
                {
                    var account = Db.Accounts.Values.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
                    // The answer is the same whether or not the address has an account.
                    if (account != null)
                    {
                        account.ResetToken = Auth.Base64Url(RandomNumberGenerator.GetBytes(16));
                        Db.SendMail(account.Email, "Reset your AlviVel password", $"reset token={account.ResetToken}");
                    }
                }

                return Results.Ok();
            });

            // The reset page the mailed link opens: the new password replaces the old one and, as the password changed,
            // the account's refresh tokens stop working (signed-in devices must sign in again once their access token ends).
            group.MapPost("/accountapi/setpassword", async (HttpContext ctx) =>
            {
                var fields = await Fields(ctx.Request);
                var email = Field(fields, "username")?.Trim();
                var token = Field(fields, "token");
                var password = Field(fields, "password");
                if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(token) || string.IsNullOrEmpty(password))
                    return IdentityError("MissingParameter", "username, token and password are required");
                if (password.Length < MinimumPasswordLength) return IdentityError("PasswordTooShort", $"Passwords must be at least {MinimumPasswordLength} characters.");
                lock (Db.Sync)
                {
                    var account = Db.Accounts.Values.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
                    if (account?.ResetToken == null || account.ResetToken != token) return IdentityError("InvalidToken", "Invalid token.");
                    account.Password = password;
                    account.ResetToken = null;
                    foreach (var revoked in Db.RefreshTokens.Where(t => t.Value == account.AuthId).Select(t => t.Key).ToList())
                        Db.RefreshTokens.Remove(revoked);
                }

                return Results.Ok();
            });

            group.MapPost("/connect/token", async (HttpContext ctx) =>
            {
                var fields = await Fields(ctx.Request);
                if (Field(fields, "client_id") != "AlviVelApp") return TokenError("invalid_client");
                var scope = Field(fields, "scope");
                Account account;
                string refreshToken;
                switch (Field(fields, "grant_type"))
                {
                    case "password":
                        var email = Field(fields, "username")?.Trim();
                        var password = Field(fields, "password");
                        lock (Db.Sync)
                        {
                            account = Db.Accounts.Values.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase));
                            if (account == null || account.Password != password) return TokenError("invalid_grant", "invalid_username_or_password");
                            if (!account.Verified) return TokenError("invalid_grant", "EmailUnconfirmed");
                            refreshToken = Auth.NewRefreshToken(account);
                        }

                        break;
                    case "refresh_token":
                        refreshToken = Field(fields, "refresh_token");
                        lock (Db.Sync)
                        {
                            if (string.IsNullOrEmpty(refreshToken) || !Db.RefreshTokens.TryGetValue(refreshToken, out var authId) ||
                                !Db.Accounts.TryGetValue(authId, out account))
                                return TokenError("invalid_grant");
                        }

                        break;
                    default:
                        return TokenError("unsupported_grant_type");
                }

                return Json.Ok(new Dictionary<string, object>
                {
                    ["access_token"] = Auth.AccessToken(account, scope),
                    ["expires_in"] = Settings.AccessTokenLifetimeSeconds,
                    ["token_type"] = "Bearer",
                    ["refresh_token"] = refreshToken,
                    ["scope"] = scope ?? ""
                });
            });
        }

        /// <summary>
        /// Identity errors as a JSON array; "code" reads both as the legacy numeric enum (by name) and as the SDK's
        /// string code.
        /// </summary>
        private static IResult IdentityError(string code, string description) =>
            Json.Ok(new[] { new Dictionary<string, string> { ["code"] = code, ["description"] = description } }, StatusCodes.Status400BadRequest);

        private static IResult TokenError(string error, string description = null)
        {
            var body = new Dictionary<string, string> { ["error"] = error };
            if (description != null) body["error_description"] = description;
            return Json.Ok(body, StatusCodes.Status400BadRequest);
        }

        /// <summary>
        /// Form fields, with query values for those the form lacks (the SDK sends these as query parameters).
        /// </summary>
        private static async Task<Dictionary<string, string>> Fields(HttpRequest request)
        {
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (request.HasFormContentType)
            {
                var form = await request.ReadFormAsync();
                foreach (var pair in form) fields[pair.Key] = pair.Value.ToString();
            }

            foreach (var pair in request.Query)
                if (!fields.ContainsKey(pair.Key)) fields[pair.Key] = pair.Value.ToString();
            return fields;
        }

        private static string Field(Dictionary<string, string> fields, string name) =>
            fields.TryGetValue(name, out var value) ? value : null;

        private static string NewCode() => RandomNumberGenerator.GetInt32(0, 100000).ToString("D5");
    }
}
