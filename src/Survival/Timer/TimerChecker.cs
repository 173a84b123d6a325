/*
 * Declares the TimerChecker class in Survival.Timer; it holds no members.
 */
namespace Survival.Timer
{
    public class TimerChecker
    {
    }
}
