namespace AlviVel.Common.Interfaces.Storage
{
    /// <summary>
    /// Marks a type as the stored form of an entity, as kept by a repository.
    /// </summary>
    public interface IStoreable
    {
    }
}
