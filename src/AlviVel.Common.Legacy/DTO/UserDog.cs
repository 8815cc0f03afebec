/*
 * An empty type with no members of its own.
 */
namespace AlviVel.Common.Legacy.DTO
{
    public class UserDog
    {
    }
}
