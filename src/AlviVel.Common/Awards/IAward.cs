/*
 * An award that reports only whether it is complete.
 */
namespace AlviVel.Common.Awards
{
	public interface IAward
	{
		bool IsComplete { get; }
	}
}
