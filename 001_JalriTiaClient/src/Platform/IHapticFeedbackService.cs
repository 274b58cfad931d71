/*
 * Contract with a single parameterless, synchronous Perform method for haptic feedback.
 */
namespace JalriTia.Client.Platform;

public interface IHapticFeedbackService
{
    void Perform();
}
