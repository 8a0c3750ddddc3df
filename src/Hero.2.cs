using UnityEngine;
using Photon.Pun;
using UnboundLib.Cards;
using ModdingUtils.RoundsEffects;
using AnimeCrossoverClash;

namespace AnimeCrossoverClash
{
    public enum HeroClass { Brawler, Swordsman, Shinobi, Caster }

    public enum Weapon { None, Katana, BigBlade, Daggers }

    /// <summary>
    /// The kinds passed to Minions; Jinwoo summons Shadow and Knight.
    /// </summary>
    public enum MinionKind { Clone, Shadow, Knight, Crow }
}
