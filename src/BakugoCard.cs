using UnityEngine;
using Photon.Pun;
using Sonigon;
using ModdingUtils.GameModes;

namespace AnimeCrossoverClash
{
    /// <summary>
    /// Hands BakugoHero.Data to the generic hero card as its info.
    /// </summary>
    public class BakugoCard : HeroCard<BakugoHero> { protected override HeroInfo Info { get { return BakugoHero.Data; } } }
}
