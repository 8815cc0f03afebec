using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;

namespace AlviVel.Sdk.Resources.Localisation
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    public class PointsResources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal PointsResources()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("AlviVel.Sdk.Resources.Localisation.PointsResources", typeof(PointsResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        
        public static string DogTierBronze
        {
            get
            {
                return ResourceManager.GetString("DogTierBronze", resourceCulture);
            }
        }
        
        public static string DogTierGold
        {
            get
            {
                return ResourceManager.GetString("DogTierGold", resourceCulture);
            }
        }
        
        public static string DogTierPlatinum
        {
            get
            {
                return ResourceManager.GetString("DogTierPlatinum", resourceCulture);
            }
        }
        
        public static string DogTierSilver
        {
            get
            {
                return ResourceManager.GetString("DogTierSilver", resourceCulture);
            }
        }

        public static string LineItemActivityGoalDaily
        {
            get
            {
                return ResourceManager.GetString("LineItemActivityGoalDaily", resourceCulture);
            }
        }

        public static string LineItemCorrectionCredit
        {
            get
            {
                return ResourceManager.GetString("LineItemCorrectionCredit", resourceCulture);
            }
        }
        
        public static string LineItemCouponCode
        {
            get
            {
                return ResourceManager.GetString("LineItemCouponCode", resourceCulture);
            }
        }
        
        public static string LineItemDogBirthday
        {
            get
            {
                return ResourceManager.GetString("LineItemDogBirthday", resourceCulture);
            }
        }
        
        public static string LineItemDoggyLottery
        {
            get
            {
                return ResourceManager.GetString("LineItemDoggyLottery", resourceCulture);
            }
        }
        
        public static string LineItemFetchDaily
        {
            get
            {
                return ResourceManager.GetString("LineItemFetchDaily", resourceCulture);
            }
        }
        
        public static string LineItemGoalStreak
        {
            get
            {
                return ResourceManager.GetString("LineItemGoalStreak", resourceCulture);
            }
        }
        
        public static string LineItemIdealWeightYearly
        {
            get
            {
                return ResourceManager.GetString("LineItemIdealWeightYearly", resourceCulture);
            }
        }

        public static string LineItemMembershipAnniversaryPlural
        {
            get
            {
                return ResourceManager.GetString("LineItemMembershipAnniversaryPlural", resourceCulture);
            }
        }

        public static string LineItemMembershipAnniversarySingular
        {
            get
            {
                return ResourceManager.GetString("LineItemMembershipAnniversarySingular", resourceCulture);
            }
        }

        public static string LineItemMembershipChange
        {
            get
            {
                return ResourceManager.GetString("LineItemMembershipChange", resourceCulture);
            }
        }

        public static string LineItemPoints
        {
            get
            {
                return ResourceManager.GetString("LineItemPoints", resourceCulture);
            }
        }

        public static string LineItemPrizeAwarded
        {
            get
            {
                return ResourceManager.GetString("LineItemPrizeAwarded", resourceCulture);
            }
        }

        public static string LineItemProfilePhoto
        {
            get
            {
                return ResourceManager.GetString("LineItemProfilePhoto", resourceCulture);
            }
        }
        
        public static string LineItemRefurFriend
        {
            get
            {
                return ResourceManager.GetString("LineItemRefurFriend", resourceCulture);
            }
        }
        
        public static string LineItemRefurralCode
        {
            get
            {
                return ResourceManager.GetString("LineItemRefurralCode", resourceCulture);
            }
        }
        
        public static string LineItemSocialMediaWeekly
        {
            get
            {
                return ResourceManager.GetString("LineItemSocialMediaWeekly", resourceCulture);
            }
        }
        
        public static string LineItemUnknown
        {
            get
            {
                return ResourceManager.GetString("LineItemUnknown", resourceCulture);
            }
        }
        
        public static string LineItemWeighWeekly
        {
            get
            {
                return ResourceManager.GetString("LineItemWeighWeekly", resourceCulture);
            }
        }
        
        public static string TariffActivityGoalDaily
        {
            get
            {
                return ResourceManager.GetString("TariffActivityGoalDaily", resourceCulture);
            }
        }
        
        public static string TierNameBronze
        {
            get
            {
                return ResourceManager.GetString("TierNameBronze", resourceCulture);
            }
        }
        
        public static string TierNameGold
        {
            get
            {
                return ResourceManager.GetString("TierNameGold", resourceCulture);
            }
        }
        
        public static string TierNamePlatinum
        {
            get
            {
                return ResourceManager.GetString("TierNamePlatinum", resourceCulture);
            }
        }
        
        public static string TierNameSilver
        {
            get
            {
                return ResourceManager.GetString("TierNameSilver", resourceCulture);
            }
        }
        
        public static string TierPointsBoundary
        {
            get
            {
                return ResourceManager.GetString("TierPointsBoundary", resourceCulture);
            }
        }
    }
}
