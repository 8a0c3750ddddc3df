using UnityEngine;
using System.Collections.Generic;

namespace AnimeCrossoverClash
{
    // Plot Armor: once per round, a killing blow leaves the carrier at 1 HP instead.
    public static class PlotArmor
    {
        private static readonly HashSet<int> spent = new HashSet<int>();

        public static void ResetRound()
        {
            spent.Clear();
        }

        // Returns true (and shrinks the hit) when the carrier should survive this strike.
        public static bool Save(Player p, ref Vector2 damage)
        {
            // One save per playerID until ResetRound clears the set.
            if (p == null || spent.Contains(p.playerID) || !Hero.HasCard(p, "Plot Armor")) return false;
            float hp = p.data.health;
            // A hit equal to current health counts as lethal.
            if (damage.magnitude < hp) return false;
            spent.Add(p.playerID);
            // Shrink to hp - 1 so the carrier ends on 1 HP; below 1 HP the hit becomes zero.
            damage = damage.normalized * Mathf.Max(0f, hp - 1f);
            PopText.Spawn("PLOT ARMOR!", p.transform.position + Vector3.up * 2.4f, new Color(1f, 0.9f, 0.45f), 8f, 1.4f, Vector3.up * 0.6f);
            RingFx.Spawn(p.transform.position, new Color(1f, 0.9f, 0.45f, 0.9f), 0.5f, 3.5f, 0.5f, false);
            Sfx.Play("chime", 0.9f, 0.8f);
            return true;
        }
    }
}
