/*
 * Gon's card, describing the hero through GonHero's static Data.
 */
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class GonCard : HeroCard<GonHero>
    {
        protected override HeroInfo Info => GonHero.Data;
    }
}
