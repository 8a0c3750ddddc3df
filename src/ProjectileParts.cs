using UnityEngine;
using Photon.Pun;

namespace AnimeCrossoverClash
{
    /// <summary>
    /// The kind passed to Volley, as in Zoro's Crescent volley.
    /// </summary>
    public enum ProjectileKind
    {
        Kunai, Shuriken, Bolt, KiBlast, BigBang, SpiritBomb, Fireball, Rasenshuriken,
        Crescent, BigCrescent, Clone, Shadow, Purple, Ice, APShot, AirBlast,
        ThunderSpear, Nen, YoYo, Fuga, Dismantle, BeastBomb, Water, GreatFireball,
    }

    /// <summary>
    /// The effect passed to Zone; Bakugo's Howitzer uses Lift.
    /// </summary>
    public enum ZoneEffect { None, Slow, Pull, Lift, Stun }
}
