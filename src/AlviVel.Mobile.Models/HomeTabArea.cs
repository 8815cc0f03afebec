/*
 * Two home areas numbered 0 and 1; DogStacked equals Dogs.
 */
namespace AlviVel.Mobile.Models
{
	public enum HomeTabArea: int
	{
		Dogs = 0,
		Pack = 1,
		DogStacked = Dogs
	}
}
