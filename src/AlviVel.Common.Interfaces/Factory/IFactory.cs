namespace AlviVel.Common.Interfaces.Factory
{
	/// <typeparam name="T">The item this factory creates</typeparam>
	public interface IFactory<T>
	{
		/// <summary>
		/// Each call is expected to return a newly created T.
		/// </summary>
		T Make();
	}
}
