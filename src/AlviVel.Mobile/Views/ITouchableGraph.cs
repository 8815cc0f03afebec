/*
 * Graph contract exposing the selected minute as a read-write integer.
 */
using AlviVel.Common.Location;

using AlviVel.Maybe;


namespace AlviVel.Mobile.Views
{
  public interface ITouchableGraph
  {
    int SelectedMinute { get; set; }
  }
}
