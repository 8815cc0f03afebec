namespace AlviVel.Common.Shared.Serialisation
{
    /// <summary>
    /// Both directions of serialisation, to and from strings and JSON tokens.
    /// </summary>
    public interface ISerialisation : ISerialise, IDeserialise, IJsonTokenSerialiser, IJsonTokenDeserialiser
    {
    }
}
