/*
 * Checks where the panel's sign-in components send the user, rendered with bUnit. Most tests fake
 * the signed-in user with bUnit's AddAuthorization; the router test instead registers
 * Program.StaffOnly, a fixed user and RecordingNavigation, so the panel's own policy decides and
 * the redirect is caught.
 */
using System.Security.Claims;
using Bunit;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Authentication;
using Microsoft.Extensions.DependencyInjection;
using RideSharing_Management.Authentication;
using RideSharing_Management.Shared;
using Xunit;

namespace RideSharing_Management.Tests;

public class AuthenticationTests : BunitContext
{
    public AuthenticationTests()
    {
        // Loose mode gives default answers to JS calls the tests do not set up, instead of failing
        // the test.
        JSInterop.Mode = JSRuntimeMode.Loose;
#pragma warning disable CS0618 // LoginDisplay signs out through SignOutSessionStateManager
        Services.AddScoped<SignOutSessionStateManager>();
#pragma warning restore CS0618
    }

    private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    [Fact]
    public void SigninOidcShowsTheIdTokenOfItsQuery()
    {
        // The page reads the token from its own query string, so the address must be set before
        // rendering.
        Navigation.NavigateTo("signin-oidc?id_token=abc.def.ghi");

        Assert.Contains("id_token is : abc.def.ghi", Render<Signin_oidc>().Markup);
    }

    [Fact]
    public void LoginDisplayShowsTheNameAndSignsOut()
    {
        AddAuthorization().SetAuthorized("admin").SetClaims(new Claim("FirstName", "علی"), new Claim("LastName", "رضایی"));
        var display = Render<LoginDisplay>();
        Assert.Contains("علی", display.Find(".dropbtn").TextContent);
        Assert.Contains("رضایی", display.Find(".dropbtn").TextContent);

        display.Find(".dropdown-content a").Click();

        Assert.Equal("http://localhost/authentication/logout", Navigation.Uri);
    }

    [Theory]
    [InlineData("RideSharing_Admin", "http://localhost/")]
    [InlineData("Guest", "http://localhost/AccessDenied")]
    public void AccessDeniedSendsOnlyARideSharingRoleHome(string role, string expectedUri)
    {
        AddAuthorization().SetAuthorized("user").SetClaims(new Claim("role", role));
        // Rendering at AccessDenied shows whether the page stays there, for Guest, or sends a
        // staff role on to the root.
        Navigation.NavigateTo("AccessDenied");

        Render<UnAuthorizedUser>();

        Assert.Equal(expectedUri, Navigation.Uri);
    }

    [Theory]
    [InlineData(null, "http://localhost/authentication/login")]
    [InlineData("Guest", "http://localhost/AccessDenied")]
    public void RouterSendsAnUnauthorizedUserOn(string role, string expectedUri)
    {
        // A ClaimsIdentity made without an authentication type is not authenticated, so null
        // stands for a signed-out user, while Guest is signed in but fails the role check.
        var user = role == null ? new ClaimsIdentity() : new ClaimsIdentity(new[] { new Claim("role", role) }, "oidc");
        Services.AddSingleton<AuthenticationStateProvider>(new FixedUser(new ClaimsPrincipal(user)));
        Services.AddAuthorizationCore(Program.StaffOnly).AddSingleton<IAuthorizationService, DefaultAuthorizationService>();
        var navigation = new RecordingNavigation();
        Services.AddSingleton<NavigationManager>(navigation);

        Render<App>();

        Assert.Equal(expectedUri, navigation.Uri);
    }

    private class FixedUser(ClaimsPrincipal user) : AuthenticationStateProvider
    {
        public override Task<AuthenticationState> GetAuthenticationStateAsync() => Task.FromResult(new AuthenticationState(user));
    }

    /// <summary>Keeps the address it is sent to without routing there, so the test sees where the router sent the user.</summary>
    private class RecordingNavigation : NavigationManager
    {
        /// <summary>
        /// Starting at /reports, away from both expected targets, means a matching Uri shows that a
        /// redirect happened.
        /// </summary>
        public RecordingNavigation() => Initialize("http://localhost/", "http://localhost/reports");

        /// <summary>
        /// ToAbsoluteUri resolves a relative target such as authentication/login against the base
        /// address before it is kept.
        /// </summary>
        protected override void NavigateToCore(string uri, NavigationOptions options) => Uri = ToAbsoluteUri(uri).ToString();
    }
}
