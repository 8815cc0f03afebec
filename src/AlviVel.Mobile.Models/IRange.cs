/*
 * Contract for a range of T that reports whether a value falls inside it.
 */
namespace AlviVel.Mobile.Models
{
	public interface IRange<T>
	{
		bool Contains(T rangeComparer);
	}
}
