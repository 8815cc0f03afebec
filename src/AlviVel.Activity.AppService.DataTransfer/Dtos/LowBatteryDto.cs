/*
 * Carries the name of a dog for a low-battery notice.
 */
namespace AlviVel.Activity.AppService.DataTransfer.Dtos
{
    public class LowBatteryDto
    {
        public string DogName { get; set; }
    }
}
