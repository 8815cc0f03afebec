/*
 * Tab positions within a dog's section, numbered from zero as page indexes.
 */
namespace AlviVel.Mobile.Models
{
    public enum DogSectionTabbedPageIndex
    {
        ActivityTab = 0,
        WeightTab = 1,
        BadgesTab = 2,
        PointsTab = 3
    }
}
