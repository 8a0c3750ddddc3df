/*
 * Defines ZenitsuHero and its card. ThunderDash wraps Dash with a zigzag effect and a stun on each
 * caught foe, and the first ability, the second ability and the ultimate all use it. Update sends
 * a local heal of 5 once a second while Charging is true. The third ability only applies speed and
 * resistance buffs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class ZenitsuCard : HeroCard<ZenitsuHero>
    {
        protected override HeroInfo Info => ZenitsuHero.Data;
    }

    public class ZenitsuHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Zenitsu",
            Anime = "Demon Slayer",
            Class = HeroClass.Swordsman,
            Look = new HeroLook { Key = "zenitsu", Style = HairStyle.Messy, Weapon = Weapon.Katana, Outfit = new Color(1f, 0.82f, 0.30f), Hair = new Color(1f, 0.85f, 0.25f), Skin = new Color(1f, 0.86f, 0.74f), Glow = new Color(1f, 0.92f, 0.40f), Eye = new Color(0.6f, 0.45f, 0.15f), Accent = new Color(1f, 0.55f, 0.15f) },
            Rarity = CardInfo.Rarity.Uncommon, Theme = CardThemeColor.CardThemeColorType.FirepowerYellow, 
            Flavor = "Terrified of everything, until he falls asleep.",
            Q = "Thunderclap and Flash", E = "Sixfold", R = "Sleep fighting", Ult = "Seventh Form: Honoikazuchi no Kami",
            Speed = 1.20f, Damage = 1.10f,
            Passive = "Asleep (charging): heals 5 HP a second"
        };
        public override HeroInfo Info => Data;

        public override string Cry => "ZAP";
        
        /// <summary>
        /// Time before which the next charging heal can't fire. While not charging it is left
        /// untouched.
        /// </summary>
        private float nextNap;
        protected override void Update()
        {
            base.Update();
            // Unlike the health-limited regeneration elsewhere, this check doesn't compare health
            // with max, so heals are sent even at full health.
            if (IsLocal && Charging && player != null && !player.data.dead && Time.time >= nextNap)
            {
                nextNap = Time.time + 1f;
                HeroNet.SendHeal(player, 5f);
            }
        }

        private List<Player> ThunderDash(Vector2 dir, float distance, float damage, float width, float stun)
        {
            // from is read before Dash, so the zigzag starts at the pre-dash position. Its
            // thickness is 0.5 + 0.4 × width, which is 0.9 for width 1.
            Vector2 from = Pos;
            List<Player> caught = Dash(dir, distance, damage, width, 14f);
            HeroNet.SendZigzag(from, from + dir * Reach(distance), Look.Glow, 0.5f + width * 0.4f);
            // Each caught foe is stunned for the given time. An empty list sends nothing, and the
            // list is returned so callers can count hits.
            foreach (Player foe in caught)
                HeroNet.SendStun(foe, stun);
            return caught;
        }

        protected override void DefineKit()
        {
            Ability(0, 25f, 1.50f, d =>
            {
                Shout("THUNDERCLAP AND FLASH!");
                // The impact plays only when the dash caught at least one foe.
                if (ThunderDash(d, 11f, 28f, 1f, 0.4f).Count > 0) Impact(12f, Look.Glow, 0.2f);
            });

            Ability(1, 40f, 4.00f, d =>
            {
                Shout("SIXFOLD!");
                Repeat(6, 0.10f, () =>
                {
                    Player target = NearestEnemy(14f);
                    // Each of the six dashes re-targets the nearest enemy within 14 and falls back
                    // to AimDir when there is none.
                    ThunderDash(target != null ? Toward(target) : AimDir(), 6f, 12f, 0.9f, 0.2f);
                });
            });

            Ability(2, 30f, 10f, d =>
            {
                Shout("Zzz...");
                SpeedUp(1.40f, 6f);
                Resist(0.65f, 6f);
            });

            Ultimate(d =>
            {
                SpectacleNet.SendOverlay(new Color(0.05f, 0.04f, 0f, 0.6f), 0.4f);
                After(0.4f, () =>
                {
                    Impact(40f, Look.Glow, 0.8f, 0.85f);
                    Vector2 from = Pos;
                    // from is captured before ThunderDash so the bolts below follow the dash line
                    // rather than starting from the new position.
                    List<Player> caught = ThunderDash(d, 30f, 65f, 1.8f, 1.5f);
                    // i / 5 gives 0, 0.2 … 1.0, so the six bolts run from the start to the end
                    // point inclusive, along the same line as the dash's zigzag.
                    for (int i = 0; i < 6; i++) HeroNet.SendLightning(Vector2.Lerp(from, from + d * Reach(30f), i / 5f), Look.Glow);
                    // Each caught foe also gets its own bolt at its current position.
                    foreach (Player foe in caught) HeroNet.SendLightning(foe.transform.position, Look.Glow);
                });
            });
        }
    }
}
