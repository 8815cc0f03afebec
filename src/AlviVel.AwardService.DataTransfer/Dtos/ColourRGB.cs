/*
 * Holds a colour as separate red, green and blue integer channels.
 */
namespace AlviVel.AwardService.DataTransfer.Dtos
{
    public class ColourRGB
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
    }
}
