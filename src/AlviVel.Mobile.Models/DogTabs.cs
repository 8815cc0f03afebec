/*
 * Numbers eight dog tabs from 0 to 7; every other name is an alias sharing one of those values, so
 * Location, Map and Walks all equal 2.
 */
namespace AlviVel.Mobile.Models
{
	public enum DogTabs: int
	{
    SummaryTab  = 0,
    ActivityTab = 1,
    LocationTab = 2,
		FoodTab     = 3,
		WeightTab   = 4,
		BadgesTab   = 5,
		InsuranceTab = 6,
		PointsTab    = 7,
		Overview     = SummaryTab,
		Tab1         = SummaryTab,
		Activity     = ActivityTab,
		Location     = LocationTab,
		Map          = LocationTab,
		Walks        = LocationTab,
		Food         = FoodTab,
		Weight       = WeightTab,
		Badges       = BadgesTab,
		Awards       = BadgesTab,
		DogLife      = PointsTab
	}
}
