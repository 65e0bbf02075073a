/*
 * Six sound categories, numbered 0 (Weapon) through 5 (Alerts).
 */
namespace AIWar
{
    public enum SoundType
    {
        Weapon,
        Explosion,
        Voice,
        Interface,
        ShipSounds,
        Alerts,
    }
}
