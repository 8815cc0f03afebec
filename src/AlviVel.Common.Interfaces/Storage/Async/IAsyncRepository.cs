namespace AlviVel.Common.Interfaces.Storage.Async
{
    /// <summary>
    /// An async repository that can both read and write T.
    /// </summary>
    public interface IAsyncRepository<T> : IAsyncReadableRepository<T>, IAsyncWritableRepository<T>
        where T : class, IIdentifiable
    {
    }
}
