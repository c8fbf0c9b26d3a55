// Stand-in for the Syncfusion.Blazor package, which the NuGet registry here does not serve:
// the service that holds the right-to-left switch, and its registration.
using Microsoft.Extensions.DependencyInjection;

namespace Syncfusion.Blazor
{
    public class SyncfusionBlazorService
    {
        public bool IsRtl { get; private set; }

        public void EnableRtl(bool enable = true) => IsRtl = enable;
    }

    public static class SyncfusionBlazorExtensions
    {
        public static IServiceCollection AddSyncfusionBlazor(this IServiceCollection services) =>
            services.AddScoped<SyncfusionBlazorService>();
    }
}

namespace Syncfusion.Blazor.Buttons
{
    public enum IconPosition { Left, Right }
}
