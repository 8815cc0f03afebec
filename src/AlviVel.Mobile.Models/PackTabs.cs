/*
 * Two pack tabs: Statistics is 0, Leaderboards is 1.
 */
namespace AlviVel.Mobile.Models
{
	public enum PackTabs: int
	{
		Statistics    = 0,
		Leaderboards  = 1
  }
}
