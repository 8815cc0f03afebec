namespace AlviVel.Mobile.DataAccess.Database.UserTraceEvent
{
	/// <summary>
	/// Queue of trace events waiting to be sent, read with their User and Dog attached.
	/// </summary>
	public interface IUserTraceEventRepository : IBaseRepository<Models.UserTraceEvent>
	{
	}
}
