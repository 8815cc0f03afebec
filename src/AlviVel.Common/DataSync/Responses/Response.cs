/*
 * Base for sync responses, recording only whether the request succeeded.
 */
namespace AlviVel.Common.DataSync.Responses
{
	public abstract class Response : IResponse
	{
		protected Response(bool success)
		{
			Success = success;
		}

		public bool Success { get; }
	}
}
