namespace AlviVel.Common.Interfaces.Storage
{
    /// <summary>
    /// A repository that can both read and write T.
    /// </summary>
    public interface IRepository<T> : IReadableRepository<T>, IWritableRepository<T>
        where T : IIdentifiable
    {
    }
}
