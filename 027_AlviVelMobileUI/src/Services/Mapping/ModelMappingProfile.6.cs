using AlviVel.Common.Basic;
using AlviVel.Mobile.Models;
using AlviVel.Mobile.Models.Types;

namespace AlviVel.Mobile.UI.Services.Mapping
{
    public static partial class ModelMappingProfile
    {
    }
}
