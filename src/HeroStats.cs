using UnityEngine;

namespace AnimeCrossoverClash
{
    // Card bonuses shared by every hero.
    public static class HeroStats
    {
        public const float FriendRange = 8f;

        // Copies of a card the player currently carries (cardName is ours, shown on the card).
        public static int Count(Player p, string title)
        {
            // Matches by exact cardName, so renaming a card title breaks every check keyed on it.
            int n = 0;
            var cards = p == null ? null : p.data.currentCards;
            if (cards != null)
                foreach (var c in cards)
                    if (c != null && c.cardName == title) n++;
            return n;
        }

        /// <summary>
        /// Capped at three copies: five Training Arcs count as 3, giving MaxKi 190.
        /// </summary>
        private static int Training(Player p) { return Mathf.Min(Count(p, "Training Arc"), TrainingArcCard.MaxCopies); }

        public static float MaxKi(Player p) { return 100f + TrainingArcCard.KiPerCopy * Training(p); }

        public static float KiRegenMult(Player p)
        {
            // E.g. two Training Arcs with a teammate near: config x 1.4 x 1.5 = 2.1 times.
            float m = HeroConfig.KiRegenMult * (1f + 0.2f * Training(p));
            if (FriendNear(p)) m *= 1.5f;
            return m;
        }

        // < 1 = moves cost less Ki (Arcane Overflow).
        public static float KiCostMult(Player p) { return Hero.HasCard(p, "Arcane Overflow") ? 0.75f : 1f; }

        // Shared cooldown pacing: every hero moves at the same rate (see HeroConfig.CooldownMult).
        public static float CooldownMult(Player p) { return HeroConfig.CooldownMult; }

        // Ultimate gauge speed; > 1 = gauge fills faster.
        public static float UltGainMult(Player p) { return HeroConfig.UltGainMult * (Hero.HasCard(p, "Main Character Energy") ? 1.5f : 1f); }

        // Power of Friendship: Nakama within FriendRange.
        public static bool FriendNear(Player p)
        {
            // Self and dead teammates never count; distance is measured in 2D.
            if (p == null || !Hero.HasCard(p, "Power of Friendship") || PlayerManager.instance == null) return false;
            foreach (var o in PlayerManager.instance.players)
                if (o != p && o.teamID == p.teamID && !o.data.dead
                    && Vector2.Distance(o.transform.position, p.transform.position) <= FriendRange) return true;
            return false;
        }

        // Outgoing multiplier: Empowered x config x training x friendship x Rival card vs. last
        // attacker x the main hero's passive.
        public static float DamageMult(Player p, Player target = null)
        {
            // E.g. three Training Arcs, a teammate near and Rival against the last attacker: 1.15
            // x 1.25 x 1.3, about 1.87, before Empowered, config and passive.
            float mult = Empowered.Multiplier(p) * HeroConfig.DamageMult * (1f + TrainingArcCard.DamagePerCopy * Training(p));
            if (FriendNear(p)) mult *= 1.25f;
            if (target != null && p.data.lastSourceOfDamage == target && Hero.HasCard(p, "Rival")) mult *= 1.3f;
            var main = Hero.Main(p);
            if (main != null) mult *= main.PassiveDamage;
            return mult;
        }

        // Final damage amount for an outgoing hit on `target` by `owner`: scales with the gun's
        // damage (floored at 0.2) and with DamageMult.
        public static float Damage(Player owner, float baseDamage, Player target = null)
        {
            var gun = owner.data.weaponHandler != null ? owner.data.weaponHandler.gun : null;
            // The 0.2 floor keeps a tiny gun damage from zeroing hero hits; a missing gun counts
            // as 1.
            return baseDamage * (gun != null ? Mathf.Max(0.2f, gun.damage) : 1f) * DamageMult(owner, target);
        }

        // Apply a hero hit in `dir` with the final amount and credit it to the owner's main hero.
        public static void Deal(Player owner, Player target, Vector2 dir, float baseDamage)
        {
            if (owner == null || target == null) return;
            var amount = Damage(owner, baseDamage, target);
            // A near-zero direction has no usable normal, so the hit is pushed straight up
            // instead.
            var d = dir.sqrMagnitude > 0.0001f ? dir.normalized : Vector2.up;
            target.data.healthHandler.CallTakeDamage(d * amount, target.transform.position, null, owner);
            Credit(owner, amount);
        }

        public static void Credit(Player owner, float damage)
        {
            // Only the client that owns the attacker credits its main hero.
            if (owner == null || !owner.data.view.IsMine) return;
            var main = Hero.Main(owner);
            if (main != null) main.OnDealt(damage);
        }
    }
}
