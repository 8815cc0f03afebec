// Stand-in for the AlviVel backend: the routes whose shapes come from the DTO projects on top of AlviVel.Common.
using Microsoft.AspNetCore.Builder;

namespace AlviVel.Server
{
    public static partial class Program
    {
        static partial void MapTypedServices(WebApplication app)
        {
            TypedActivity.Map(app.MapGroup("/activity"));
            TypedLegacy.Map(app.MapGroup("/legacy"));
            TypedInsurance.Map(app.MapGroup("/insurance"));
            TypedLocation.Map(app.MapGroup("/location"), app);
        }
    }
}
