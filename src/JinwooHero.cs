/*
 * Links a card to the Sung Jinwoo hero and defines his kit. Update runs a kill-tracking passive
 * that rewards Ki, ultimate charge and a shadow minion for each enemy this player kills. The
 * wasAlive set is the state it keeps between frames. DefineKit registers a dagger rush, a
 * blink-behind strike, a lift-and-slam field and a summoning ultimate.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AnimeCrossoverClash
{
    public class JinwooCard : HeroCard<JinwooHero>
    {
        protected override HeroInfo Info { get { return JinwooHero.Data; } }
    }

    public class JinwooHero : Hero
    {
        public static readonly HeroInfo Data = new HeroInfo
        {
            Title = "Sung Jinwoo",
            Anime = Anime.SoloLeveling,
            Class = HeroClass.Shinobi,
            Rarity = CardInfo.Rarity.Rare,
            Theme = CardThemeColor.CardThemeColorType.EvilPurple,
            Flavor = "The weakest hunter who became the Shadow Monarch.",
            Q = "Dagger rush",
            E = "Shadow Exchange",
            R = "Ruler's Authority",
            Ult = "Arise",
            Health = 1.15f, Damage = 1.1f,
            Passive = "Level up: every kill grants 50 ki and 25% ultimate",
            Look = new HeroLook
            {
                Key = "sung_jinwoo", Style = HairStyle.Messy, Weapon = Weapon.Daggers,
                Outfit = new Color(0.1f, 0.1f, 0.15f), Hair = new Color(0.08f, 0.08f, 0.12f),
                Skin = new Color(1f, 0.87f, 0.78f), Glow = new Color(0.6f, 0.4f, 1f),
                Eye = new Color(0.55f, 0.6f, 1f), Accent = new Color(0.5f, 0.3f, 0.9f),
            },
        };

        static readonly Color Shadow = new Color(0.55f, 0.35f, 1f);
        /// <summary>
        /// Holds enemies seen alive on an earlier frame. A death counts only on the first frame it
        /// is seen after the enemy was in this set.
        /// </summary>
        readonly HashSet<Player> wasAlive = new HashSet<Player>();

        public override HeroInfo Info { get { return Data; } }

        public override string Cry { get { return "ARISE"; } }

        // Leveling: his own kills grant the level-up bonus (ki and ult)
        protected override void Update()
        {
            base.Update();
            // Only the local instance tallies kills, which keeps the reward from being granted
            // once per client.
            if (!IsLocal || player == null || PlayerManager.instance == null) { return; }
            foreach (var e in PlayerManager.instance.players)
            {
                // Self and teammates are skipped, so only enemy deaths can level him up.
                if (e == player || e.teamID == player.teamID) { continue; }
                if (!e.data.dead) { wasAlive.Add(e); continue; }
                // Remove returns false for a corpse already handled or one never seen alive. A
                // kill by someone else still clears the entry. Example: alive on frame 1 (added),
                // dead on frame 2 with this player as last damage source (reward), still dead on
                // frame 3 (Remove fails, skipped).
                if (!wasAlive.Remove(e) || e.data.lastSourceOfDamage != player) { continue; }
                // The Ki gain is clamped. With Ki 70 and MaxKi 100, the result is 100, not 120.
                Ki = Mathf.Min(MaxKi, Ki + 50f);
                AddUlt(25f);
                PopText.Spawn("LEVEL UP!", BodyCenter + Vector2.up * 2.5f, new Color(0.55f, 0.75f, 1f), 7f, 1.2f, Vector3.up * 0.6f);
                Sfx.Play("chime", 0.9f, 1.2f);
                Minions(MinionKind.Shadow, 1, 8f);
            }
        }

        protected override void DefineKit()
        {
            Ability(0, 20f, 1.5f, (dir) =>
            {
                Repeat(3, 0.12f, () =>
                {
                    // The target is picked again on each of the three dashes. When no enemy is
                    // within 9, the dash follows AimDir.
                    Player target = NearestEnemy(9f);
                    Vector2 line = target != null ? Toward(target) : AimDir();
                    var hurt = Dash(line, 5f, 12f, 0.9f, 10f);
                    foreach (var e in hurt) { Mark(e.transform.position, 0.3f, 1.2f, 8f, Shadow); }
                });
            });
            Ability(1, 25f, 2.5f, (dir) =>
            {
                // Shadow exchange: blink behind the nearest enemy, then the dagger
                Player target = NearestEnemy(30f);
                Resist(0f, 0.4f); // the exchange itself is a dodge
                Teleport(SpotBehind(target, 1.4f));
                // The target can die during the 0.08 delay, so the strike checks it again before
                // punching.
                After(0.08f, () =>
                {
                    if (target == null || target.data.dead) { return; }
                    Punch(Toward(target), 20f, 3f, 70f, 16f);
                });
            }, EnemyWithin(30f));
            Ability(2, 40f, 5f, (dir) =>
            {
                // Ruler's Authority: a killing field of crushing shadow
                Shout("RULER'S AUTHORITY");
                // The field's victims are fixed at cast time and reused for both lift-and-slam
                // cycles.
                var caught = EnemiesWithin(12f);
                Repeat(2, 0.8f, () =>
                {
                    foreach (var e in caught) { if (e != null && !e.data.dead) { HeroNet.SendPush(e, Vector2.up * 30f, 0.3f); } }
                    // In each cycle, the upward push of 30 is followed 0.4 later by a Hit, a
                    // downward push of 60 and a ring on every surviving victim.
                    After(0.4f, () =>
                    {
                        foreach (var e in caught)
                        {
                            if (e == null || e.data.dead) { continue; }
                            Hit(e, Vector2.down, 16f);
                            HeroNet.SendPush(e, Vector2.down * 60f, 0.25f);
                            HeroNet.SendRing(e.transform.position, Hero.WithAlpha(Shadow, 0.9f), 0.4f, 2f, 0.3f);
                        }
                        Impact(14f);
                    });
                });
            }, EnemyWithin(12f));
            Ultimate(delegate(Vector2 dir)
            {
                Shout("ARISE.");
                SpectacleNet.SendOverlay(new Color(0.08f, 0.02f, 0.18f, 0.5f), 1f);
                Impact(25f, Shadow, 0.4f, 0.88f);
                Empower(1.25f, 12f);
                Minions(MinionKind.Knight, 2, 12f);
                Minions(MinionKind.Shadow, 7, 12f);
                // Eight rings are scattered at random horizontal offsets within 6 of the hero,
                // slightly below his position.
                for (int i = 0; i < 8; i++) { HeroNet.SendRing(Pos + new Vector2(Random.Range(-6f, 6f), -0.5f), Hero.WithAlpha(Shadow, 0.8f), 0.4f, 1.6f, 0.6f); }
            });
        }
    }
}
