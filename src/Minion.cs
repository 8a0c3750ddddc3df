/*
 * Runs short-lived player effects: minions that chase the nearest living enemy, a charge gathering
 * above a player, sparks around a player, a temporary size increase and a temporary hover. Each
 * type is created through a static Spawn or Apply call that fills its private fields, then drives
 * itself every frame and destroys itself once its timer runs out or its player is missing; all but
 * Minion also stop when that player dies. Visuals and sounds play on every client, but damage and
 * pushes are sent only where the owner's view IsMine. Giant and Flight change the player's stats
 * or gravity, restore them in OnDestroy, and repeated Apply calls only extend the timer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimeCrossoverClash
{
    // One autonomous body that hunts the nearest enemy.
    // Floor and walls are read from the level by raycast.
    public class Minion : MonoBehaviour
    {
        /// <summary>
        /// Registry of live minions, filled in Spawn and emptied in both Poof and OnDestroy, so a
        /// minion destroyed by any path leaves it; the second Remove finds nothing and changes
        /// nothing.
        /// </summary>
        public static readonly List<Minion> All = new List<Minion>();

        private Player owner;
        private MinionKind kind;
        private SpriteRenderer sr;
        private Vector2 vel;
        /// <summary>
        /// All three are Time.time stamps; nextHit and nextJump start at 0, so the first hit and
        /// the first jump are allowed at once.
        /// </summary>
        private float until, nextHit, nextJump;
        private float speed, damage, scale, born;
        /// <summary>
        /// Layer mask from HeroPhysics.Mask(owner), shared by every raycast in Update.
        /// </summary>
        private int mask;
        /// <summary>
        /// Set only by the floor ray in Update, and read on the next frame to allow a jump; it
        /// starts false, so a minion must land before it can jump.
        /// </summary>
        private bool grounded;

        /// <summary>
        /// Downward acceleration in units per second squared, applied only to non-flying kinds.
        /// </summary>
        private const float Gravity = 45f;

        /// <summary>
        /// Lifetime is seconds plus half the jitter, e.g. seconds 6 and jitter 0.4 give 6.2 s; for
        /// Shadow and default kinds the same jitter also adds three times its value to speed (0.4
        /// gives +1.2).
        /// </summary>
        public static void Spawn(Player owner, MinionKind kind, HeroLook look, Vector2 at, float seconds, float jitter)
        {
            GameObject go = new GameObject("Minion " + kind);
            go.transform.position = at;
            Minion m = go.AddComponent<Minion>();
            m.owner = owner;
            m.kind = kind;
            m.born = Time.time;
            m.until = Time.time + seconds + jitter * 0.5f;
            m.mask = HeroPhysics.Mask(owner);
            m.sr = go.AddComponent<SpriteRenderer>();
            m.sr.sortingOrder = 28;
            // Knight and the default kind show the humanoid sprite when a look is given; the
            // default kind keeps the renderer's own color, so it is drawn untinted.
            switch (kind)
            {
                case MinionKind.Knight:
                    m.speed = 9f; m.damage = 16f; m.scale = 0.75f;
                    m.sr.sprite = look != null ? HeroSprites.Humanoid(look) : HeroSprites.Silhouette();
                    m.sr.color = new Color(0.25f, 0.18f, 0.45f);
                    break;
                case MinionKind.Shadow:
                    m.speed = 12f + jitter * 3f; m.damage = 9f; m.scale = 0.5f;
                    m.sr.sprite = HeroSprites.Silhouette();
                    m.sr.color = new Color(0.2f, 0.12f, 0.35f);
                    break;
                case MinionKind.Crow:
                    m.speed = 15f; m.damage = 6f; m.scale = 0.35f;
                    m.sr.sprite = HeroSprites.Silhouette();
                    m.sr.color = new Color(0.08f, 0.06f, 0.1f);
                    break;
                default:
                    m.speed = 11f + jitter * 3f; m.damage = 8f; m.scale = 0.45f;
                    m.sr.sprite = look != null ? HeroSprites.Humanoid(look) : HeroSprites.Silhouette();
                    break;
            }
            go.transform.localScale = Vector3.one * m.scale;
            // Starts with a random sideways drift of up to 4 and an upward speed of 10, so each
            // minion hops out from its spawn point.
            m.vel = new Vector2(UnityEngine.Random.Range(-4f, 4f), 10f);
            All.Add(m);
        }

        /// <summary>
        /// Picks the nearest living player on another team, but only within 40 units; if none is
        /// closer it returns null and the minion only falls or drifts. On ties, the earlier player
        /// in the list wins because the comparison is strict.
        /// </summary>
        private Player Target()
        {
            Player best = null;
            float bestDist = 40f;
            foreach (Player p in PlayerManager.instance.players)
            {
                if (p.teamID == owner.teamID || p.data.dead) continue;
                float d = Vector2.Distance(p.transform.position, transform.position);
                if (d < bestDist) { bestDist = d; best = p; }
            }
            return best;
        }

        private void Update()
        {
            // A null owner or an expired lifetime ends the minion before any movement is done.
            if (owner == null || Time.time >= until)
            {
                Poof();
                return;
            }
            float dt = Time.deltaTime;

            // Steer.
            Player t = Target();
            Vector2 pos = transform.position;
            bool flying = kind == MinionKind.Crow;
            if (t != null)
            {
                Vector2 to = (Vector2)t.transform.position - pos;
                if (flying)
                {
                    // Flying kinds blend their whole velocity toward the target at rate dt*4,
                    // about 0.07 per frame at 60 fps, so they curve rather than snap.
                    vel = Vector2.Lerp(vel, to.normalized * speed, dt * 4f);
                }
                else
                {
                    // Ground kinds steer only horizontally; vertical speed is left to gravity and
                    // jumps.
                    vel.x = Mathf.Lerp(vel.x, Mathf.Sign(to.x) * speed, dt * 6f);

                    // Wall probe toward the target, 0.8*scale+0.3 long (0.9 for a Knight); any
                    // collider in the mask counts here, while the movement rays below also require
                    // IsSolid.
                    bool wall = Physics2D.Raycast(pos, new Vector2(Mathf.Sign(to.x), 0f), 0.8f * scale + 0.3f, mask).collider != null;
                    // Jumps when the target is more than 1.5 above, a wall is ahead, or the target
                    // is within 3 horizontally and slightly above; grounded comes from the
                    // previous frame's floor check.
                    if (grounded && (to.y > 1.5f || wall || (Mathf.Abs(to.x) < 3f && to.y > 0.3f)))
                    {
                        if (Time.time >= nextJump)
                        {
                            nextJump = Time.time + 0.6f;
                            // Jump speed grows with height difference: to.y 2 gives 17, and
                            // anything above about 4.57 is capped at 26.
                            vel.y = Mathf.Clamp(to.y * 3.5f + 10f, 10f, 26f);
                        }
                    }
                }
                sr.flipX = to.x < 0f;

                // Reach is 1.3 plus scale (2.05 for a Knight), with a 0.45 s cooldown between
                // hits.
                if (to.magnitude < 1.3f + scale && Time.time >= nextHit)
                {
                    nextHit = Time.time + 0.45f;
                    RingFx.Spawn(t.transform.position, new Color(1f, 1f, 1f, 0.8f), 0.2f, 0.9f, 0.18f);
                    Sfx.Play("punch", 0.5f, UnityEngine.Random.Range(1f, 1.3f));
                    if (owner.data.view.IsMine)
                    {
                        HeroStats.Deal(owner, t, to.normalized, damage);
                        HeroNet.SendPush(t, to.normalized * 10f + Vector2.up * 4f, 0.1f);
                    }
                }
            }

            // Gravity and the level. The ground is wherever the map says it is.
            if (!flying)
                vel.y -= Gravity * dt;
            // Proposed movement for this frame; the floor and wall rays may zero either axis
            // before it is applied.
            Vector2 step = vel * dt;
            grounded = false;
            if (!flying && step.y < 0f)
            {
                // Probes only while falling, far enough to cover this frame's drop plus the half
                // height 0.6*scale and a 0.05 margin; on a solid hit the body is snapped so its
                // feet rest on the hit point.
                RaycastHit2D floor = Physics2D.Raycast(pos, Vector2.down, -step.y + 0.6f * scale + 0.05f, mask);
                if (floor.collider != null && HeroPhysics.IsSolid(floor.collider))
                {
                    pos.y = floor.point.y + 0.6f * scale;
                    vel.y = 0f;
                    step.y = 0f;
                    grounded = true;
                }
            }
            // Mathf.Sign returns 1 for zero, so with no horizontal step this probes right with
            // length 0.4*scale; a solid hit cancels only this frame's horizontal step, vel.x keeps
            // its value.
            RaycastHit2D wallHit = Physics2D.Raycast(pos, new Vector2(Mathf.Sign(step.x), 0f), Mathf.Abs(step.x) + 0.4f * scale, mask);
            if (wallHit.collider != null && HeroPhysics.IsSolid(wallHit.collider))
                step.x = 0f;

            transform.position = pos + step;

            // Fade in and out.
            float age = Mathf.Min(Time.time - born, until - Time.time);
            // Alpha is the smaller of time alive and time left over 0.2 s, so it fades in over the
            // first 0.2 s and out over the last; this overwrites any alpha from the kind's color.
            Color c = sr.color;
            c.a = Mathf.Clamp01(age / 0.2f);
            sr.color = c;

            // Removes minions that fall below -60, for example off the map.
            if (transform.position.y < -60f)
                Poof();
        }

        /// <summary>
        /// Removes the minion from All at once; Destroy only takes effect at the end of the frame,
        /// which is why Update returns right after calling it.
        /// </summary>
        private void Poof()
        {
            RingFx.Spawn(transform.position, new Color(0.9f, 0.9f, 0.95f, 0.8f), 0.3f, 1.2f, 0.3f);
            All.Remove(this);
            UnityEngine.Object.Destroy(gameObject);
        }

        private void OnDestroy()
        {
            All.Remove(this);
        }
    }

    // A charge gathering above the player.
    public class Gather : MonoBehaviour
    {
        private Player player;
        private Color color;
        private float born, until, height;
        private float nextStreak;

        /// <summary>
        /// The object is not parented to the player; Update reads the player's position on every
        /// tick instead.
        /// </summary>
        public static void Spawn(Player p, float height, Color c, float seconds)
        {
            Gather g = new GameObject("Gather").AddComponent<Gather>();
            g.player = p;
            g.color = c;
            g.height = height;
            g.born = Time.time;
            g.until = Time.time + seconds;
        }

        private void Update()
        {
            if (player == null || player.data.dead || Time.time >= until)
            {
                UnityEngine.Object.Destroy(gameObject);
                return;
            }
            // Emits on 0.05 s ticks rather than every frame.
            if (Time.time < nextStreak) return;
            nextStreak = Time.time + 0.05f;

            // Progress k runs 0 to 1 over the lifetime, e.g. 2 s total and 1 s in gives 0.5 and
            // rings from 2 to 2.2; the 0.1 floor prevents division by zero when seconds is zero or
            // negative.
            float k = (Time.time - born) / Mathf.Max(0.1f, until - born);
            Vector2 at = (Vector2)player.transform.position + Vector2.up * height;
            // Streaks run from a random point 25 units out on a circle into the charge point.
            LineFx.Spawn(at + UnityEngine.Random.insideUnitCircle.normalized * 25f, at, HeroSprites.Line(), color, 0.25f, 0.3f);
            RingFx.Spawn(at, new Color(color.r, color.g, color.b, 0.9f), 0.5f + k * 3f, 0.6f + k * 3.2f, 0.12f);
            // About 15% of ticks hum, with pitch rising from 0.6 to 1.6 as k grows.
            if (UnityEngine.Random.value < 0.15f)
                Sfx.Play("hum", 0.3f, 0.6f + k);
        }
    }

    // Crackling around the player for a while.
    public class Sparks : MonoBehaviour
    {
        private Player player;
        private Color color;
        private float until, nextSpark;

        public static void Spawn(Player p, Color c, float seconds)
        {
            Sparks s = new GameObject("Sparks").AddComponent<Sparks>();
            s.player = p;
            s.color = c;
            s.until = Time.time + seconds;
        }

        private void Update()
        {
            if (player == null || player.data.dead || Time.time >= until)
            {
                UnityEngine.Object.Destroy(gameObject);
                return;
            }
            if (Time.time < nextSpark) return;
            // One zigzag every 0.12 s between two random points within 1 and 1.5 units of the
            // player.
            nextSpark = Time.time + 0.12f;

            Vector2 at = player.transform.position;
            HeroNet.Zigzag(at + UnityEngine.Random.insideUnitCircle, at + UnityEngine.Random.insideUnitCircle * 1.5f, color, 0.3f);
        }
    }

    // Grows the player for a while.
    public class Giant : MonoBehaviour
    {
        /// <summary>
        /// Reflection handle to ConfigureMassAndSize; it can be null if the lookup finds nothing,
        /// which Refresh checks.
        /// </summary>
        private static readonly System.Reflection.MethodInfo Configure =
            HarmonyLib.AccessTools.Method(typeof(CharacterStatModifiers), "ConfigureMassAndSize");

        private Player player;
        private float until;
        /// <summary>
        /// Defaults to 1 so the division in OnDestroy is neutral if it was never set.
        /// </summary>
        private float multiplier = 1f;

        /// <summary>
        /// Only the first call scales sizeMultiplier and plays the effects; later calls keep the
        /// first multiplier and only push until to the later end, e.g. active until 10 and a call
        /// at 8 with 5 s gives 13.
        /// </summary>
        public static void Apply(Player p, float multiplier, float seconds)
        {
            Giant g = p.GetComponent<Giant>();
            if (g == null)
            {
                g = p.gameObject.AddComponent<Giant>();
                g.player = p;
                g.multiplier = multiplier;
                p.data.stats.sizeMultiplier *= multiplier;
                Refresh(p);
                RingFx.Spawn(p.transform.position, new Color(1f, 0.95f, 0.8f, 0.9f), 1f, 6f, 0.5f, false);
                ScreenFx.Shake(20f);
                Sfx.Play("boom", 1f, 0.6f);
            }
            g.until = Mathf.Max(g.until, Time.time + seconds);
        }

        private static void Refresh(Player p)
        {
            // Recomputes mass and size after the multiplier changes; a failure is logged rather
            // than thrown.
            try { if (Configure != null) Configure.Invoke(p.data.stats, null); }
            catch (Exception e) { Debug.Log("[Crossover] could not resize: " + e.Message); }
        }

        private void Update()
        {
            // Destroys only this component, not the player, which runs OnDestroy to undo the size
            // change.
            if (player == null || player.data.dead || Time.time >= until)
                UnityEngine.Object.Destroy(this);
        }

        private void OnDestroy()
        {
            // Skips the undo when the player or its data is already torn down.
            if (player == null || player.data == null || player.data.stats == null) return;
            player.data.stats.sizeMultiplier /= multiplier;
            Refresh(player);
        }
    }

    // While this is held the player hovers.
    public class Flight : MonoBehaviour
    {
        private Player player;
        private Gravity gravity;
        private float savedForce;
        private float until, nextTrail;

        /// <summary>
        /// The first call saves and zeroes gravityForce; later calls only extend until, so the
        /// saved value is never overwritten by the zero.
        /// </summary>
        public static void Apply(Player p, float seconds)
        {
            Flight f = p.GetComponent<Flight>();
            if (f == null)
            {
                f = p.gameObject.AddComponent<Flight>();
                f.player = p;
                f.gravity = p.GetComponent<Gravity>();
                if (f.gravity != null)
                {
                    f.savedForce = f.gravity.gravityForce;
                    f.gravity.gravityForce = 0f;
                }
            }
            f.until = Mathf.Max(f.until, Time.time + seconds);
        }

        // Hold him at whatever height he's at. Up and down follow the input.
        private void FixedUpdate()
        {
            // Destroying the component restores gravity through OnDestroy.
            if (player == null || player.data.dead || Time.time >= until)
            {
                UnityEngine.Object.Destroy(this);
                return;
            }
            // Only the owning client steers; other clients see the result through the game's own
            // syncing.
            if (!player.data.view.IsMine || player.data.input == null) return;

            float up = player.data.input.direction.y;
            Vector2 v = HeroPush.VelocityRef(player.data.playerVel);
            // Vertical speed moves 20% per physics step toward input times 14; with no input it
            // decays to 0, holding the current height.
            v.y = Mathf.Lerp(v.y, up * 14f, 0.2f);
            // The changed copy is written back through the same accessor, since v is a local copy.
            HeroPush.VelocityRef(player.data.playerVel) = v;
        }

        private void Update()
        {
            if (player == null || Time.time < nextTrail) return;
            nextTrail = Time.time + 0.05f;
            // Every 0.05 s a faint ring is left half a unit below the player, given a downward
            // velocity of 2.
            RingFx.Spawn(player.transform.position + Vector3.down * 0.5f, new Color(1f, 1f, 1f, 0.35f), 0.4f, 0.1f, 0.3f, true, null, Vector3.down * 2f);
        }

        private void OnDestroy()
        {
            // Without a Gravity component nothing was zeroed, so there is nothing to restore.
            if (gravity != null)
                gravity.gravityForce = savedForce;
        }
    }
}
