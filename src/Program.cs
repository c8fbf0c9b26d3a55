/*
 * Starts the WebAssembly panel: mounts App on the #app element, then registers the Syncfusion
 * service, a scoped HttpClient aimed at the ServerAddress setting, the three facades that take it,
 * OpenID Connect sign-in bound from the Oidc section, and StaffOnly as the default authorization
 * policy.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using RideSharing.Facade.Contracts.Offices;
using RideSharing.Facade.Contracts.Trips;
using RideSharing.Facade.Contracts.Users;
using RideSharing_Management;
using RideSharing_Management.Facades;
using Syncfusion.Blazor;

var builder = WebAssemblyHostBuilder.CreateDefault(args);
builder.RootComponents.Add<App>("#app");

builder.Services.AddSyncfusionBlazor();
// A missing ServerAddress makes new Uri throw when the first HttpClient is resolved, not at
// startup.
builder.Services.AddScoped(_ => new HttpClient { BaseAddress = new Uri(builder.Configuration["ServerAddress"]) });
builder.Services.AddScoped<ITripsFacade, TripsFacade>();
builder.Services.AddScoped<IOfficesFacade, OfficesFacade>();
builder.Services.AddScoped<IUsersFacade, UsersFacade>();
builder.Services.AddOidcAuthentication(options => builder.Configuration.Bind("Oidc", options.ProviderOptions));
// StaffOnly matches the role as a substring, so a role such as RideSharing_Admin passes.
builder.Services.AddAuthorizationCore(Program.StaffOnly);

await builder.Build().RunAsync();

public partial class Program
{
    /// <summary>[Authorize] lets in only the staff of the panel: a signed-in user with a "RideSharing" role.</summary>
    public static void StaffOnly(AuthorizationOptions options) => options.DefaultPolicy = new AuthorizationPolicyBuilder()
        .RequireAuthenticatedUser()
        .RequireAssertion(context => context.User.HasClaim(c => c.Type == "role" && c.Value.Contains("RideSharing")))
        .Build();
}
