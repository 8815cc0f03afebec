/*
 * Contract mapping a motivational message category to its display text.
 */
namespace AlviVel.Mobile.Services.Messages
{
  public interface IMessageStrategy
  {
    string GetMessage(MotivationalMessageCategory messageCategoryCategory);
  }
}
