/*
 * Font styles passed to the renderer; SmallInfo draws floating displays and ChatText draws alert
 * lines.
 */
namespace AIWar
{
    public enum FontType
    {
        Normal,
        SmallInfo,
        MediumInfo,
        TinyBold,
        SemiMiniscule,
        MediumTooltip,
        MediumBold,
        SmallBold,
        MediumNumbers,
        NormalSmaller,
        ChatText,
    }
}
