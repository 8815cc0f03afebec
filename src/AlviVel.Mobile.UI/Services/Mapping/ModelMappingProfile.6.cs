using AlviVel.Common.Basic;
using AlviVel.Mobile.Models;

namespace AlviVel.Mobile.UI.Services.Mapping
{
    public static partial class ModelMappingProfile
    {
    }
}
