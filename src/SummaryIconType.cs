/*
 * Four summary icon kinds: mobile or fixed, military or non-military.
 */
namespace AIWar
{
    public enum SummaryIconType
    {
        MobileMilitary,
        FixedMilitary,
        MobileNonMilitary,
        FixedNonMilitary,
    }
}
