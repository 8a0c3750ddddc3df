/*
 * Sets up a Brawler hero with faster barrage settings, a short damage resist after blocking, and a
 * shared GiantFist helper used by one ability. It also adds a card class linked to the same Data.
 * The ultimate buffs the hero, then teleports behind the nearest enemy and runs a barrage three
 * times.
 */
using UnityEngine;
namespace AnimeCrossoverClash
{
    public class LuffyHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Luffy",
            Anime = "One Piece",
            Class = HeroClass.Brawler,
            Rarity = CardInfo.Rarity.Rare,
            Theme = CardThemeColor.CardThemeColorType.DestructiveRed,
            Flavor = "A rubber pirate who'll be King of the Pirates.",
            Q = "Gum-Gum Pistol",
            E = "Gum-Gum Rocket",
            R = "Gear Third: Elephant Gun",
            Ult = "Gear Second: Jet Gatling",
            Health = 1.3f,
            Passive = "Rubber: blocking also shrugs off the next hits",
            Look = new HeroLook
            {
                Key = "luffy",
                Style = HairStyle.StrawHat,
                Outfit = new Color(0.85f, 0.15f, 0.15f),
                Hair = new Color(0.1f, 0.1f, 0.12f),
                Skin = new Color(1f, 0.82f, 0.62f),
                Glow = new Color(1f, 0.45f, 0.4f),
                Eye = new Color(0.1f, 0.1f, 0.12f),
                Accent = new Color(0.95f, 0.85f, 0.45f)
            }
        };
        public override HeroInfo Info { get { return Data; } }
        public override string Cry { get { return "GOMU"; } }
        /// <summary>
        /// These overrides replace the base barrage values used when this hero calls Barrage.
        /// </summary>
        public override int BarrageHits { get { return 16; } }
        public override float HitInterval { get { return 0.04f; } }

        /// <summary>
        /// Every successful block grants Resist(0.5, 1.2), the effect described by the Passive
        /// text.
        /// </summary>
        protected override void OnBlocked()
        {
            Resist(0.5f, 1.2f);
        }
        /// <summary>
        /// Shout and lunge happen at once. The beam comes 0.25 s later along the original dir, not
        /// the current aim. The ring sits at 80% of Reach(length) with a size of width × 2.5; for
        /// Elephant Gun that is 1.6 × 2.5 = 4.
        /// </summary>
        protected void GiantFist(Vector2 dir, float length, float width, float damage, string shout)
        {
            Shout(shout);
            Lunge(dir);
            After(0.25f, delegate
            {
                Beam(dir, length, width, damage, 40f, new Color(1f, 0.82f, 0.62f));
                HeroNet.SendRing(Pos + dir * Reach(length) * 0.8f, new Color(1f, 0.85f, 0.7f, 0.9f), 0.5f, width * 2.5f, 0.35f, true);
                Impact(22f, 0f, 0.92f);
            });
        }
        protected override void DefineKit()
        {
            Ability(0, 15f, 1f, delegate (Vector2 dir)
            {
                Shout("GUM-GUM PISTOL!");
                // The arm line is drawn from the current position out to Reach(9) before the punch
                // resolves.
                Line(Pos, Pos + dir * Reach(9f), 0.5f);
                Punch(dir, 26f, 9f, 10f, 26f);
            }
            );
            Ability(1, 20f, 2f, delegate (Vector2 dir)
            {
                Shout("ROCKET!");
                // The line is drawn from the start point before Dash moves the hero, so it shows
                // the full 14-unit rocket path.
                Line(Pos, Pos + dir * Reach(14f), 0.2f);
                Dash(dir, 14f, 18f, 1f, 24f);
            }
            );
            Ability(2, 40f, 5f, delegate (Vector2 dir)
            {
                GiantFist(dir, 10f, 1.6f, 45f, "GEAR THIRD: ELEPHANT GUN!");
            }
            );
            Ultimate(delegate (Vector2 dir)
            {
                Shout("GEAR SECOND!");
                Empower(1.4f, 10f);
                SpeedUp(1.35f, 10f);
                Impact(15f, 0f, 0.9f);
                // Each of the 3 rounds, 0.85 s apart, picks the nearest enemy within 18 again. It
                // teleports 2 units behind that enemy if one is found, otherwise it barrages along
                // the current aim from where the hero stands.
                Repeat(3, 0.85f, delegate
                {
                    Player victim = NearestEnemy(18f);
                    if (victim != null)
                    {
                        Teleport(SpotBehind(victim, 2f));
                    }
                    Shout("JET GATLING!");
                    Barrage(victim != null ? Toward(victim) : AimDir(), 6f, 22f, 5f, 40f);
                });
            }
            );
        }
    }
    public class LuffyCard : HeroCard<LuffyHero>
    {
        protected override HeroInfo Info { get { return LuffyHero.Data; } }
    }
}
