namespace AlviVel.Mobile.Services.Database.UserTraceEvent
{
    /// <summary>
    /// Stores user trace events locally until they have been uploaded.
    /// </summary>
    public interface IUserTraceEventRepository : IBaseRepository<Models.UserTraceEvent>
    {
    }
}
