/*
 * Three exclusion kinds valued 0 to 2; the longer names are aliases of them.
 */
namespace AlviVel.Mobile.Models.Pack
{
  public enum ExclusionType
  {
    NoMembership,
    Invisible,
    Filtered,
    DogOwnerHasNoMembership = NoMembership,
    DogHasLowActivityInPeriod = Invisible,
    NoDataOnTheSelectedPeriod = Filtered
  }
}
