/*
 * Spawns and runs drawn projectiles: SpawnVolley fans or rings out copies of one kind, and Spawn
 * sets each copy's speed, damage, size and effects from its kind. Every frame Update ages the
 * shot, steers it if it homes, traces the step for a solid wall, moves it, and then tests every
 * enemy body in reach. The struck set is shared by contact tests and homing, so each body is met
 * at most once. Sprites, rings and blast visuals run on every client, while damage, pushes, status
 * effects and zones are sent only where the owner's view IsMine. A wall either ends the shot, with
 * a burst if it has one, or for a thrown weapon embeds it for a short time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AnimeCrossoverClash
{
    /// <summary>
    /// One drawn thing that hurts anyone it touches — a kunai, a star, an orb, a crescent,
    /// a beam head. A kind's knobs set how fast it goes and how big it is. The shapes are
    /// HeroSprites drawn in code, tinted per character.
    /// </summary>
    public class HeroProjectile : MonoBehaviour
    {
        /// Each body is checked once.
        readonly HashSet<Player> struck = new HashSet<Player>();

        /// <summary>
        /// Used for team filtering, as the damage source and for the IsMine check; once it is null,
        /// the next Update destroys the shot.
        /// </summary>
        Player owner;
        ProjectileKind kind;
        /// <summary>
        /// Velocity in world units per second, built from the angle and the kind's speed; Home
        /// turns it without changing its length.
        /// </summary>
        Vector2 vel;
        /// <summary>
        /// Kinds that set no push keep 6; OnHit adds upward lift only when push is above 10, so the
        /// default pushes straight along the shot.
        /// </summary>
        float push = 6f;
        Color tint;
        /// <summary>
        /// age grows by deltaTime each frame and the shot ends when it reaches life; Land moves
        /// life so an embedded weapon gets its own timer.
        /// </summary>
        float age, life;
        /// <summary>
        /// Contact reach, kept apart from the sprite scale, so a shot drawn larger does not hit
        /// from farther away; it also sizes the trail rings.
        /// </summary>
        float radius;
        float damage;
        /// <summary>
        /// homeTurn is radians per second, handed to RotateTowards as the most the velocity may
        /// turn each second.
        /// </summary>
        float homeRange, homeTurn;    // a seek toward the nearest enemy
        float burnDps;                // burn per second on hit
        float stun;                   // the hit stops them playing
        float slow;                   // a chill on hit
        float spin;                   // a thrown weapon's spin, degrees per second
        float blast, zone;            // an explosion on hit, or a zone that holds
        bool passWalls, pierce;       // a beam and a big crescent both take the line through
        bool upright;                 // a clone is a silhouette, not a spinning blade
        bool sticks;                  // a thrown weapon embeds in the wall it stops on
        /// <summary>
        /// Read once at spawn from the owner's gun and ground, and not refreshed during flight.
        /// </summary>
        int mask;                     // ground and wall — a kind's mask can go past Default
        SpriteRenderer sr;
        /// <summary>
        /// Time.time before which no new trail ring is drawn.
        /// </summary>
        float nextTrail;

        //a thrown weapon that stops on a wall embeds there
        const float StuckTime = 1.2f;
        /// <summary>
        /// While stuck, Update only follows the wall and fades; movement, homing and contact tests
        /// stop.
        /// </summary>
        bool stuck;
        Transform stuckTo;
        /// <summary>
        /// Embed point held in the wall's local space, so it can be turned back into world space
        /// each frame.
        /// </summary>
        Vector3 stuckAt;

        /// Count shots at spread degrees around angle.
        public static void SpawnVolley(Player owner, ProjectileKind kind, Vector2 pos, float angle
            , float spread, int count, Color tint)
        {
            // A count of zero or less spawns nothing.
            for (int i = 0; i < count; i++)
            {
                // One shot goes straight at angle, which also keeps the fan formula from dividing
                // by zero. Fan: angle 90, spread 30, count 3 gives 75, 90, 105. Ring: spread 360,
                // count 4 gives angle, +90, +180, +270; dividing by count rather than count-1
                // keeps the last shot from landing on the first.
                float a = count == 1 ? angle
                    : spread >= 360f ? angle + 360f * i / count              // a full ring
                    : angle - spread / 2f + spread * i / (count - 1);         // a fan
                Spawn(owner, kind, pos, a, tint);
            }
        }

        /// <summary>
        /// Builds a bare GameObject with the component and a sprite, then fills every per-kind
        /// field before the first Update runs.
        /// </summary>
        static void Spawn(Player owner, ProjectileKind kind, Vector2 pos, float angle, Color tint)
        {
            GameObject go = new GameObject("HeroProjectile_" + kind);
            go.transform.position = pos;
            HeroProjectile hp = go.AddComponent<HeroProjectile>();
            hp.owner = owner;
            hp.kind = kind;
            hp.tint = tint;
            SpriteRenderer r = go.AddComponent<SpriteRenderer>();
            r.sortingOrder = 41;          // above every body
            hp.sr = r;

            // Only used to build vel at the end; each kind fixes its own value.
            float speed;
            float scale = 1f;
            // Starts as the caller's tint; kinds with a fixed colour replace it, and tint is
            // rewritten after the switch so blasts and rings match what is drawn.
            Color c = tint;
            switch (kind)
            {
                case ProjectileKind.Kunai:
                    speed = 32f; hp.damage = 12f; hp.radius = 0.25f; hp.life = 1.6f;
                    r.sprite = HeroSprites.Knife(); c = Color.white;
                    // Sticking makes Land embed the shot instead of destroying it.
                    hp.sticks = true;
                    break;
                case ProjectileKind.Shuriken:
                    speed = 28f; hp.damage = 9f; hp.radius = 0.25f; hp.life = 1.6f;
                    r.sprite = HeroSprites.Star(); c = Color.white;
                    hp.spin = 1440f;
                    hp.sticks = true;
                    break;
                case ProjectileKind.Bolt:
                    speed = 26f; hp.damage = 11f; hp.radius = 0.28f; hp.life = 1.4f;
                    r.sprite = HeroSprites.Orb();
                    hp.homeRange = 6f; hp.homeTurn = 2f;
                    scale = 0.55f;
                    break;
                case ProjectileKind.KiBlast:
                    speed = 24f; hp.damage = 10f; hp.radius = 0.32f; hp.life = 1.6f;
                    r.sprite = HeroSprites.Orb();
                    hp.homeRange = 7f; hp.homeTurn = 2.5f;
                    scale = 0.7f;
                    break;
                case ProjectileKind.BigBang:
                    speed = 20f; hp.damage = 30f; hp.radius = 0.6f; hp.life = 2f;
                    r.sprite = HeroSprites.Orb();
                    hp.blast = 2.8f; hp.push = 20f;
                    scale = 1.4f;
                    break;
                case ProjectileKind.SpiritBomb:
                    speed = 9f; hp.damage = 60f; hp.radius = 1.5f; hp.life = 5f;
                    r.sprite = HeroSprites.Orb();
                    hp.blast = 6f; hp.push = 30f;
                    hp.homeRange = 30f; hp.homeTurn = 0.8f;
                    // Upright keeps the orb from rotating along its path; Face only flips it
                    // sideways.
                    scale = 3.5f; hp.upright = true;
                    break;
                case ProjectileKind.Fireball:
                    speed = 18f; hp.damage = 16f; hp.radius = 0.5f; hp.life = 2f;
                    r.sprite = HeroSprites.Orb(); c = new Color(1f, 0.5f, 0.1f);
                    hp.burnDps = 6f; hp.blast = 1.6f;
                    scale = 1.2f;
                    break;
                case ProjectileKind.Rasenshuriken:
                    speed = 18f; hp.damage = 25f; hp.radius = 0.6f; hp.life = 2.2f;
                    r.sprite = HeroSprites.Star(); c = new Color(0.75f, 0.95f, 1f);
                    // Zone with no blast: an ending or a hit sends a pull zone but deals no splash
                    // damage.
                    hp.spin = 1800f; hp.zone = 2.8f;    // the held sphere
                    scale = 2.2f;
                    break;
                case ProjectileKind.Crescent:
                    speed = 30f; hp.damage = 26f; hp.radius = 0.7f; hp.life = 1.2f;
                    r.sprite = HeroSprites.Crescent();
                    hp.pierce = true; hp.push = 12f;
                    scale = 1.6f;
                    break;
                case ProjectileKind.BigCrescent:
                    speed = 26f; hp.damage = 40f; hp.radius = 1.1f; hp.life = 1.5f;
                    r.sprite = HeroSprites.Crescent();
                    // Piercing plus passing walls: no wall trace at all, and it keeps going after
                    // each body it touches.
                    hp.pierce = true; hp.passWalls = true; hp.push = 18f;
                    scale = 2.8f;
                    break;
                case ProjectileKind.Clone:
                    speed = 13f; hp.damage = 14f; hp.radius = 0.45f; hp.life = 3.5f;
                    r.sprite = HeroSprites.Silhouette();
                    hp.homeRange = 25f; hp.homeTurn = 4f;
                    hp.upright = true; hp.push = 10f;
                    scale = 0.9f;
                    break;
                case ProjectileKind.Shadow:
                    speed = 11f; hp.damage = 16f; hp.radius = 0.45f; hp.life = 6f;
                    r.sprite = HeroSprites.Silhouette();
                    c = new Color(0.25f, 0.15f, 0.45f);
                    hp.homeRange = 40f; hp.homeTurn = 4f;
                    hp.upright = true;
                    scale = 1f;
                    break;
                case ProjectileKind.Purple:
                    speed = 16f; hp.damage = 55f; hp.radius = 1.4f; hp.life = 3f;
                    r.sprite = HeroSprites.Orb(); c = new Color(0.65f, 0.25f, 1f);
                    hp.pierce = true; hp.passWalls = true;
                    hp.push = 25f;
                    scale = 3.2f;
                    break;
                case ProjectileKind.Ice:
                    speed = 26f; hp.damage = 9f; hp.radius = 0.28f; hp.life = 1.5f;
                    r.sprite = HeroSprites.Shard(); c = new Color(0.75f, 0.95f, 1f);
                    hp.slow = 0.6f;
                    break;
                case ProjectileKind.APShot:
                    speed = 40f; hp.damage = 18f; hp.radius = 0.3f; hp.life = 1.2f;
                    r.sprite = HeroSprites.Orb(); c = new Color(1f, 0.7f, 0.25f);
                    hp.blast = 1.8f; hp.push = 14f;
                    scale = 0.6f;
                    break;
                case ProjectileKind.AirBlast:
                    speed = 34f; hp.damage = 14f; hp.radius = 0.9f; hp.life = 0.8f;
                    r.sprite = HeroSprites.Crescent(); c = new Color(0.85f, 1f, 0.85f);
                    hp.pierce = true; hp.push = 30f;
                    scale = 2f;
                    break;
                case ProjectileKind.ThunderSpear:
                    speed = 30f; hp.damage = 20f; hp.radius = 0.3f; hp.life = 1.6f;
                    r.sprite = HeroSprites.Knife(); c = new Color(1f, 0.85f, 0.5f);
                    hp.blast = 2.4f; hp.push = 18f;
                    scale = 1.4f;
                    break;
                case ProjectileKind.Nen:
                    speed = 22f; hp.damage = 22f; hp.radius = 0.5f; hp.life = 1.6f;
                    r.sprite = HeroSprites.Orb(); c = new Color(1f, 0.95f, 0.45f);
                    hp.blast = 1.8f; hp.push = 16f;
                    scale = 1.2f;
                    break;
                case ProjectileKind.YoYo:
                    speed = 30f; hp.damage = 18f; hp.radius = 0.35f; hp.life = 1.2f;
                    r.sprite = HeroSprites.Disc(); c = new Color(0.8f, 0.85f, 0.95f);
                    hp.spin = 1440f; hp.stun = 0.4f; hp.push = 12f;
                    break;
                case ProjectileKind.Fuga:
                    speed = 30f; hp.damage = 30f; hp.radius = 0.4f; hp.life = 1.6f;
                    r.sprite = HeroSprites.Knife(); c = new Color(1f, 0.45f, 0.1f);
                    hp.burnDps = 10f; hp.blast = 3.2f; hp.push = 18f;
                    scale = 1.8f;
                    break;
                case ProjectileKind.Dismantle:
                    speed = 38f; hp.damage = 12f; hp.radius = 0.4f; hp.life = 0.9f;
                    r.sprite = HeroSprites.Crescent(); c = new Color(1f, 0.3f, 0.3f);
                    hp.pierce = true;
                    scale = 1f;
                    break;
                case ProjectileKind.BeastBomb:
                    speed = 14f; hp.damage = 45f; hp.radius = 1.1f; hp.life = 3f;
                    r.sprite = HeroSprites.Orb(); c = new Color(0.3f, 0.1f, 0.35f);
                    hp.blast = 7f; hp.push = 34f;
                    scale = 3.2f;
                    break;
                case ProjectileKind.Water:
                    speed = 22f; hp.damage = 16f; hp.radius = 0.8f; hp.life = 1.2f;
                    r.sprite = HeroSprites.Crescent(); c = new Color(0.35f, 0.65f, 1f);
                    hp.pierce = true; hp.slow = 0.5f; hp.push = 10f;
                    scale = 1.8f;
                    break;
                case ProjectileKind.GreatFireball:
                    speed = 14f; hp.damage = 30f; hp.radius = 1.3f; hp.life = 2.5f;
                    r.sprite = HeroSprites.Orb(); c = new Color(1f, 0.45f, 0.1f);
                    hp.burnDps = 8f; hp.blast = 3.5f;
                    hp.pierce = true; hp.push = 20f;
                    scale = 3f;
                    break;
                // Any kind without its own case is a small plain orb.
                default:
                    speed = 24f; hp.damage = 10f; hp.radius = 0.3f; hp.life = 1.6f;
                    r.sprite = HeroSprites.Orb(); scale = 0.7f;
                    break;
            }
            r.color = c;
            hp.tint = c;
            // Visual only; the hit radius set above is not multiplied by scale.
            go.transform.localScale = Vector3.one * scale;
            // Angle 0 at speed 32 gives (32, 0); angle 90 gives (0, 32).
            hp.vel = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * speed;
            // Everything a fired shot can stop on — its own ground, and ground the owner's
            // gun names that nobody else's has.
            hp.mask = HeroPhysics.ProjectileMask(owner);
            // Sets rotation or flip before the first drawn frame, so the sprite does not show
            // unturned for a frame.
            hp.Face();

            // Fired from point-blank: the first trace starts AT the owner, so check the body,
            // not just where it will be next frame.
            if (!hp.passWalls && Vector2.Distance((Vector2)owner.transform.position, pos) < 2f
                && hp.HitsWall((Vector2)owner.transform.position, pos, out RaycastHit2D hit))
                hp.Land(hit);
        }

        /// <summary>
        /// Order matters: expiry, then embedded handling, then homing, wall trace, move and
        /// contact. A shot that lands on a wall returns before the contact test, so it cannot also
        /// hit someone in the same frame.
        /// </summary>
        void Update()
        {
            if (owner == null) { Destroy(gameObject); return; }
            age += Time.deltaTime;
            // Expiry in mid air still bursts for blast or zone kinds, with no direct target, so
            // every enemy in range is a splash target.
            if (age >= life) { if (blast > 0f || zone > 0f) Burst((Vector2)transform.position, null); Destroy(gameObject); return; }

            if (stuck)
            {
                // The wall it sits in has been destroyed, so the embedded shot goes with it.
                if (stuckTo == null) { Destroy(gameObject); return; }
                transform.position = stuckTo.TransformPoint(stuckAt);     // a wall that moves takes it along
                // Fades over the last 0.4 s: with 0.2 s left, alpha is 0.5.
                Color c = sr.color; c.a = Mathf.Clamp01((life - age) / 0.4f); sr.color = c;   // leaving soon
                return;
            }

            // Steering comes before the step, so this frame already moves in the new direction.
            if (homeRange > 0f) Home();

            Vector2 from = transform.position;
            // At 32 units per second and 0.016 s per frame the step is 0.512 units; the whole step
            // is traced below.
            Vector2 to = from + vel * Time.deltaTime;

            // A shot stops on a wall. The whole segment is checked, so a fast shot or a
            // fat one cannot step over one. A beam is straight through and keeps going.
            if (!passWalls && HitsWall(from, to, out RaycastHit2D wall)) { Land(wall); return; }

            transform.position = to;
            Face();
            Trail();

            foreach (Player p in PlayerManager.instance.players)
            {
                // The owner shares its own team, so it is skipped too; already struck bodies are
                // never hit again.
                if (p.teamID == owner.teamID || p.data.dead || struck.Contains(p)) continue;
                // Reach is the shot's radius plus 0.6 of the target's x scale: a 0.25 kunai on a
                // body of scale 1 hits within 0.85.
                if (Vector2.Distance(to, p.transform.position)
                    > radius + p.transform.localScale.x * 0.6f) continue;
                // Recorded on every client, so ring visuals repeat nowhere, while the damage
                // itself is sent only from the owner's side.
                struck.Add(p);
                if (owner.data.view.IsMine) OnHit(p);
                RingFx.Spawn(to, FxColor(0.8f), 0.10f, 0.6f, 0.25f);
                // A non-piercing shot stops at its first body, which is passed as direct so Burst
                // does not splash it a second time.
                if (!pierce)
                {
                    if (blast > 0f || zone > 0f) Burst(to, p);
                    Destroy(gameObject);
                    return;
                }
            }
        }

        /// <summary>
        /// Full damage, a push along the flight direction, then burn, stun and slow, each only when
        /// the kind sets it.
        /// </summary>
        void OnHit(Player p)
        {
            Vector2 fromDir = vel.normalized;
            HeroStats.Deal(owner, p, fromDir, damage);
            // Push 20 gives fromDir*20 plus an upward 8; push 6 gives only fromDir*6.
            HeroNet.SendPush(p, fromDir * push + (push > 10f ? Vector2.up * push * 0.4f : Vector2.zero), 0.1f);
            // Burn per second goes through HeroStats.Damage for this owner and target before it is
            // applied.
            if (burnDps > 0f) Burn.Apply(owner, p, HeroStats.Damage(owner, burnDps, p), 3f);
            if (stun > 0f) HeroNet.SendStun(p, stun);
            if (slow > 0f) HeroNet.SendSlow(p, slow);
        }

        /// <summary>
        /// Blast visuals and shake run on every client; splash damage and the zone come only from
        /// the owner's side.
        /// </summary>
        void Burst(Vector2 at, Player direct)
        {
            if (blast > 0f)
            {
                HeroNet.Boom(at, tint, blast);
                // Shake grows with the square of blast: 2.8 gives about 9.4, while 7 would be 58.8
                // and is capped at 45.
                ScreenFx.Shake(Mathf.Min(45f, blast * blast * 1.2f));
            }
            if (!owner.data.view.IsMine) return;
            if (blast > 0f)
                foreach (Player p in PlayerManager.instance.players)
                {
                    if (p == direct || p.teamID == owner.teamID || p.data.dead) continue;
                    Vector2 away = (Vector2)p.transform.position - at;
                    // From the shot's centre, not its radius — that let a target just outside
                    // it catch the blast while that same shot could never touch them.
                    if (away.magnitude > blast + p.transform.localScale.x * 0.4f) continue;
                    // A target within 0.1 of the centre has no useful direction, so it is pushed
                    // straight up.
                    Vector2 dir = away.sqrMagnitude > 0.01f ? away.normalized : Vector2.up;
                    // Splash is 70% of the hit damage: 30 becomes 21.
                    HeroStats.Deal(owner, p, dir, damage * 0.7f);
                    HeroNet.SendPush(p, dir * push + Vector2.up * push * 0.4f, 0.15f);
                    if (burnDps > 0f) Burn.Apply(owner, p, HeroStats.Damage(owner, burnDps, p), 3f);
                }
            if (zone > 0f)
                HeroNet.SendZone(owner, at, zone, 22f, 1.6f, ZoneEffect.Pull, false, tint);
        }

        /// <summary>
        /// Picks the nearest living enemy not yet struck and turns toward it. With homeTurn 4 and a
        /// 0.02 s frame, it turns at most 0.08 rad, about 4.6 degrees.
        /// </summary>
        void Home()
        {
            Player best = null;
            // Starting at homeRange means only enemies strictly closer than the range are chosen;
            // with none, the path is left as it is.
            float bestDist = homeRange;
            foreach (Player p in PlayerManager.instance.players)
            {
                if (p.teamID == owner.teamID || p.data.dead || struck.Contains(p)) continue;
                float d = Vector2.Distance(transform.position, p.transform.position);
                if (d < bestDist) { bestDist = d; best = p; }
            }
            if (best == null) return;
            // The wanted velocity keeps the current speed, so homing changes direction only.
            Vector2 want = ((Vector2)best.transform.position - (Vector2)transform.position).normalized * vel.magnitude;
            vel = Vector3.RotateTowards(vel, want, homeTurn * Time.deltaTime, 0f);
        }

        void Trail()
        {
            // Only shots drawn with the orb sprite, plus the two crescent kinds, leave a trail.
            if (sr.sprite != HeroSprites.Orb() && kind != ProjectileKind.Crescent
                && kind != ProjectileKind.BigCrescent) return;
            if (Time.time < nextTrail) return;
            // At most one ring every 0.03 s, about 33 a second, however high the frame rate.
            nextTrail = Time.time + 0.03f;
            RingFx.Spawn(transform.position, FxColor(0.35f), radius * 0.8f, radius * 0.2f, 0.25f);
        }

        void Face()
        {
            // Upright shots never rotate; they flip to face their horizontal travel.
            if (upright) { transform.rotation = Quaternion.identity; sr.flipX = vel.x < 0f; return; }
            // Spin sets the angle from age, negative so it turns clockwise: 1440 degrees per
            // second is four turns a second.
            if (spin != 0f) transform.rotation = Quaternion.Euler(0f, 0f, -age * spin);
            else transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(vel.y, vel.x) * Mathf.Rad2Deg);
        }

        bool HitsWall(Vector2 from, Vector2 to, out RaycastHit2D wall)
        {
            // Left as an empty hit when nothing solid is found; callers only read it when true is
            // returned.
            wall = new RaycastHit2D();
            bool found = false;
            // LinecastAll, not Linecast: the first collider a trace meets may not be solid,
            // so the nearest solid one is picked.
            RaycastHit2D[] hits = Physics2D.LinecastAll(from, to, mask);
            foreach (RaycastHit2D hit in hits)
            {
                if (!HeroPhysics.IsSolid(hit.collider)) continue;
                // Keeps the solid hit with the smallest fraction, the one nearest from, whatever
                // order LinecastAll gives.
                if (!found || hit.fraction < wall.fraction) { wall = hit; found = true; }
            }
            return found;
        }

        void Land(RaycastHit2D wall)
        {
            // An impact ring on every client, whether the shot breaks or sticks.
            RingFx.Spawn((Vector2)wall.point, FxColor(0.8f), 0.10f, 0.5f, 0.20f);
            // Non-sticking shots end here; blast or zone kinds burst at the wall point with no
            // direct target.
            if (!sticks) { if (blast > 0f || zone > 0f) Burst(wall.point, null); Destroy(gameObject); return; }

            // A thrown weapon embeds and waits, on the wall it met.
            transform.position = (Vector2)wall.point + vel.normalized * 0.15f;
            // The 0.15 nudge along the flight seats the shot slightly into the wall before it is
            // pinned.
            stuck = true;
            spin = 0f;         // no longer turning once embedded
            stuckTo = wall.collider.transform;
            stuckAt = stuckTo.InverseTransformPoint(transform.position);
            // It expires StuckTime after landing, through Update's age check, and fades for the
            // last 0.4 s.
            life = age + StuckTime;
        }

        /// <summary>
        /// The final tint with its alpha replaced, for the rings.
        /// </summary>
        Color FxColor(float a) => new Color(tint.r, tint.g, tint.b, a);
    }
}
