/*
 * Binds the Bakugo card to BakugoHero and that hero's static Data.
 */
using UnityEngine;
using Photon.Pun;

namespace AnimeCrossoverClash
{
    public class BakugoCard : HeroCard<BakugoHero> { protected override HeroInfo Info { get { return BakugoHero.Data; } } }
}
