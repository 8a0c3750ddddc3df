using HarmonyLib;
using UnityEngine;

namespace AnimeCrossoverClash
{
    // Incoming damage passes through here: resistance is applied first, and plot armor then sees
    // the reduced amount. A near-total resistance cancels the hit.
    [HarmonyPatch(typeof(HealthHandler), "DoDamage")]
    internal static class HeroDamagePatch
    {
        private static bool Prefix(HealthHandler __instance, ref Vector2 damage)
        {
            Player player = __instance.GetComponentInParent<Player>();
            float mult = DamageResist.Multiplier(player);
            // Returning false skips DoDamage entirely: resistance of 99% or more cancels the hit.
            if (mult <= 0.01f) { return false; }
            damage = damage * mult;
            // Plot armor works on the already-reduced amount and may change it further.
            PlotArmor.Save(player, ref damage);

            // The held hero hears of the hit only on the victim's own machine.
            if (player != null && player.data.view.IsMine)
            {
                Hero mine = Hero.Main(player);
                // The hero receives the final amount, after both resistance and plot armor.
                if (mine != null) { mine.OnTook(damage.magnitude); }
            }

            return true;
        }
    }
}
