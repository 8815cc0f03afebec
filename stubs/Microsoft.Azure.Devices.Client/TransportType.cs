// Stand-in for the Microsoft.Azure.Devices.Client package: the transport the code asks for.
namespace Microsoft.Azure.Devices.Client
{
    public enum TransportType
    {
        Http1
    }
}
