using HarmonyLib;
using UnityEngine;

namespace AnimeCrossoverClash
{
    // Answers: "can it wall, and does it go through stuff?"
    //
    // This is the layer for effects and fired shots. It checks the Default layer, which is
    // where the map's platforms live.
    //
    // The walls a fired shot cares about are the mask on each projectile prefab's RayCastTrail.
    // Each kind's mask is checked rather than assumed.
    public static class HeroPhysics
    {
        private static readonly AccessTools.FieldRef<CharacterData, LayerMask> GroundMaskRef =
            AccessTools.FieldRefAccess<CharacterData, LayerMask>("groundMask");

        /// Ground at your feet, plus that person's own mask — a different player's can carry
        /// an extra bit. Default is always in it: the map lives there.
        public static int Mask(Player p)
        {
            // Default is set before the try, so a throw while reading the player's field still
            // leaves the map in the mask.
            int mask = LayerMask.GetMask("Default");
            try
            {
                // If p.data is null or the field can't be read, the catch keeps the Default-only
                // mask.
                if (p != null) mask |= GroundMaskRef(p.data).value;
            }
            catch { }
            return mask;
        }

        /// Everything Mask returns, plus every wall a shot they fire would stop on — because
        /// those are rarely Default.
        public static int ProjectileMask(Player p)
        {
            int mask = Mask(p);
            try
            {
                // A player with no weapon handler or gun gets Mask(p) alone.
                Gun gun = p != null && p.data.weaponHandler != null ? p.data.weaponHandler.gun : null;
                if (gun != null && gun.projectiles != null)
                    foreach (ProjectilesToSpawn prefab in gun.projectiles)
                    {
                        // Passing true to GetComponentInChildren includes inactive children of the
                        // prefab.
                        RayCastTrail ray = prefab != null && prefab.objectToSpawn != null
                            ? prefab.objectToSpawn.GetComponentInChildren<RayCastTrail>(true)
                            : null;
                        if (ray != null) mask |= ray.mask.value;
                    }
            }
            catch { }
            return mask;
        }

        /// A collider a body or a shot can run into and be stopped by.
        public static bool IsSolid(Collider2D col)
        {
            if (col == null || col.isTrigger) return false;
            // Bodies are never walls, the caller's own included, so overlapping a player never
            // blocks.
            if (col.GetComponentInParent<Player>() != null) return false;
            // Projectiles carry their own collider; a trace across a stream of them would
            // stop every one into the others.
            if (col.GetComponentInParent<ProjectileHit>() != null) return false;
            return true;
        }

        public static bool IsClear(Vector2 pos, float radius, int mask)
        {
            Collider2D[] hits = Physics2D.OverlapCircleAll(pos, radius, mask);
            foreach (Collider2D col in hits)
                if (IsSolid(col)) return false;
            return true;
        }

        /// <summary>
        /// Scale is clamped to 0.7..2.5, so the radius runs 0.245..0.875; at scale 1 it is 0.35.
        /// </summary>
        public static float BodyRadius(Player p)
            => 0.35f * Mathf.Clamp(p.transform.localScale.y, 0.7f, 2.5f);

        /// pos if there is room, otherwise just above — a wall taken through is headroom.
        public static Vector2? OpenSpot(Vector2 pos, float radius, int mask)
        {
            // Tries pos, then 1.2 and 2.4 radii up; with radius 0.35 that is 0, 0.42 and 0.84 up.
            // Null if all three are blocked.
            for (int i = 0; i <= 2; i++)
            {
                Vector2 spot = pos + Vector2.up * i * radius * 1.2f;
                if (IsClear(spot, radius, mask)) return spot;
            }
            return null;
        }

        /// How far an effect can carry its own body along a direction. throughWalls takes the
        /// furthest open spot past a wall; otherwise it stops a body short of one.
        public static Vector2? FurthestClear(Player p, Vector2 dir, float distance, bool throughWalls)
        {
            Vector2 from = p.transform.position;
            int mask = Mask(p);
            float radius = BodyRadius(p);

            if (throughWalls)
            {
                // Scans back from the far end in 0.5 steps and stops at 1. A distance under 1 runs
                // no steps and returns null.
                for (float d = distance; d >= 1f; d -= 0.5f)
                {
                    Vector2? spot = OpenSpot(from + dir * d, radius, mask);
                    if (spot != null) return spot;
                }
                return null;
            }
            Vector2? last = null;
            Vector2 cursor = from;
            // Steps outward from 0.5. The first spot that is blocked, or cut off from the previous
            // one, ends the walk. A distance under 0.5 returns null.
            for (float d = 0.5f; d <= distance; d += 0.5f)
            {
                Vector2? spot = OpenSpot(from + dir * d, radius, mask);
                // The trace starts at the last accepted spot, not at from, so a spot lifted by
                // OpenSpot is traced from where the body actually was.
                if (spot == null || Blocked(cursor, spot.Value, mask)) break;
                last = spot;
                cursor = spot.Value;
            }
            return last;
        }

        private static bool Blocked(Vector2 a, Vector2 b, int mask)
        {
            RaycastHit2D[] hits = Physics2D.LinecastAll(a, b, mask);
            foreach (RaycastHit2D hit in hits)
                if (IsSolid(hit.collider)) return true;
            return false;
        }
    }
}
