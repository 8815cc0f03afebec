// Stand-in for the AlviVel storage account: the service-status text blob (read by the app; written with PUT like a blob).
using System;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace AlviVel.Server
{
    public static class StorageRoutes
    {
        private const string ServiceMessagePath = "/service-status/service-status-message.txt";

        public static void Map(RouteGroupBuilder routes)
        {
            routes.MapGet(ServiceMessagePath, (HttpContext ctx) =>
            {
                lock (Db.Sync)
                {
                    ctx.Response.Headers["Last-Modified"] = Db.ServiceMessageModified.ToString("R");
                    return Results.Text(Db.ServiceMessage, "text/plain", Encoding.UTF8);
                }
            });
            routes.MapMethods(ServiceMessagePath, new[] { "HEAD" }, (HttpContext ctx) => { lock (Db.Sync) return Head.For(ctx, Db.ServiceMessageModified); });
            routes.MapPut(ServiceMessagePath, async (HttpContext ctx) =>
            {
                var text = await Json.Body(ctx.Request);
                lock (Db.Sync)
                {
                    Db.ServiceMessage = text;
                    Db.ServiceMessageModified = Db.Seconds(Settings.UtcNow) > Db.ServiceMessageModified
                        ? Db.Seconds(Settings.UtcNow)
                        : Db.ServiceMessageModified.AddSeconds(1);
                }

                return Results.StatusCode(StatusCodes.Status201Created);
            });
        }
    }
}
