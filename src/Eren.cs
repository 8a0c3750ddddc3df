/*
 * Pairs ErenCard, which shows ErenHero.Data, with ErenHero. The hero adds a once-a-second
 * regeneration tick in Update and registers four abilities in DefineKit. The tick runs only on the
 * local instance and sends each heal through HeroNet.SendHeal. The hardening ability raises five
 * spikes one after another through delayed closures, and each spike hits whoever stands at its
 * spot when it appears.
 */
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class ErenCard : HeroCard<ErenHero>
    {
        protected override HeroInfo Info => ErenHero.Data;
    }

    public class ErenHero : Hero
    {
        private static readonly Color Bolt = new Color(1f, 0.85f, 0.45f);
        private static readonly Color Crystal = new Color(0.70f, 0.95f, 1f);
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Eren",
            Anime = "Attack on Titan",
            Class = HeroClass.Brawler,
            Look = new HeroLook { Key = "eren", Style = HairStyle.Messy, Outfit = new Color(0.45f, 0.35f, 0.25f), Hair = new Color(0.30f, 0.20f, 0.15f), Skin = new Color(1f, 0.85f, 0.72f), Glow = new Color(1f, 0.85f, 0.45f), Eye = new Color(0.20f, 0.75f, 0.6f), Accent = new Color(0.20f, 0.40f, 0.26f) },
            Rarity = CardInfo.Rarity.Uncommon, Theme = CardThemeColor.CardThemeColorType.NatureBrown,
            Flavor = "The Attack Titan. He keeps moving forward.",
            Q = "Titan punch", E = "Hardening: crystal spikes", R = "Titan Roar", Ult = "Titan Shift",
            Health = 1.30f,
            Passive = "Titan regeneration: heals 2 HP a second"
        };
        public override HeroInfo Info => Data;
        public override string Cry => "TATAKAE";

        private float nextRegen;
        protected override void Update()
        {
            // Calls base.Update first so the base class's per-frame work still runs.
            base.Update();
            // Heals 2 only when local, alive and below max health. At full health nextRegen isn't
            // advanced, so the first tick after damage can fire at once.
            if (IsLocal && player != null && !player.data.dead && player.data.health < player.data.maxHealth && Time.time >= nextRegen)
            {
                nextRegen = Time.time + 1f;
                HeroNet.SendHeal(player, 2f);
            }
        }

        protected override void DefineKit()
        {
            Ability(0, 15f, 1.00f, d =>
            {
                Punch(d, 26f, 3.2f, 55f, 30f);
                Impact(8f);
            });

            Ability(1, 35f, 4.00f, d =>
            {
                Shout("HARDENING!");
                // A d.x of zero or more sends the spikes right and anything else sends them left.
                // A straight vertical aim therefore counts as right.
                float side = d.x >= 0 ? 1f : -1f;
                for (int i = 1; i <= 5; i++)
                {
                    // Spike i is placed i × 1.6 units to the side, from 1.6 out to 8 for i = 1..5,
                    // and 2 units up, before Ground is applied. spot is declared inside the loop,
                    // so each closure keeps its own position.
                    Vector2 spot = Ground(Pos + new Vector2(side * i * 1.6f, 2f));
                    // Delays grow by 0.06 s per spike, so the fifth spike comes 0.3 s after the
                    // call.
                    After(i * 0.06f, () =>
                    {
                        IceWall(spot, 0.9f, 2.5f, 3f);
                        foreach (Player foe in EnemiesWithin(spot, 1.2f))
                        {
                            Hit(foe, Vector2.up, 14f);
                            HeroNet.SendPush(foe, Vector2.up * 30f, 0.2f);
                        }
                    });
                }
                Impact(12f, Crystal, 0.15f);
            });

            Ability(2, 40f, 6.00f, d =>
            {
                Shout("RAAAAARGH!");
                Ring(Pos, 0.5f, Reach(14f), 0.6f, false);
                Ring(Pos, 0.5f, Reach(10f), 0.45f, false);
                Impact(30f, null, 0.92f);
                // Every enemy within 14 is hit upward and stunned for 1.3 s.
                foreach (Player foe in EnemiesWithin(14f))
                {
                    Hit(foe, Vector2.up, 8f);
                    HeroNet.SendStun(foe, 1.3f);
                }
            });

            Ultimate(d =>
            {
                Shout("TATAKAE!!");
                HeroNet.SendLightning(Pos, Bolt);
                Blast(Pos, 5f, 35f, 40f, Bolt);
                Impact(45f, Bolt, 0.7f, 0.85f);
                GrowGiant(2.6f, 12f);
                Empower(1.50f, 12f);
                Resist(0.5f, 12f);
            });
        }
    }
}
