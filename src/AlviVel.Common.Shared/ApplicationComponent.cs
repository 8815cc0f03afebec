/*
 * Names the parts of the application; Service has value zero, so an unset ApplicationComponent
 * defaults to Service, not Undefined.
 */
namespace AlviVel.Common.Shared
{
    public enum ApplicationComponent
    {
        Service,
        App,
        Portal,
        CustomerSupport,
        Admin,
        Api,
        Application,
        Client,
        Cp,
        Life,
        Mobile,
        MobileClientState,
        Pandos,
        Server,
        Timing,
        Undefined,
        Unspecified
    }
}
