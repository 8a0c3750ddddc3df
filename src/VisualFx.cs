/*
 * Short-lived visuals and timed effects on players. RingFx and LineFx are self-destroying sprite
 * objects that the other classes spawn for feedback. Burn runs damage ticks in a coroutine hosted
 * on the plugin instance. HeroZone, SpeedBoost, DamageResist, Empowered, HeroSeal and BurnVisual
 * keep an end time and remove themselves in Update once it passes or their player is gone.
 * DamageResist.Multiplier, Empowered.Multiplier and HeroSeal.IsSealed are static queries that
 * other code reads. ComboLabel and AssistFx draw text and sprite callouts that follow a player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

namespace AnimeCrossoverClash
{
    // ---- Juice kit -----------------------------------------------------------
    // Everything visual below is local to the machine running it and free of stats.

    /// <summary>A ring or filled disc that scales between two radii while it fades, easing out. It can follow a transform or drift in world units per second.</summary>
    public class RingFx : MonoBehaviour
    {
        private SpriteRenderer sr;
        private float born, life, from, to;
        private Color color;
        private Transform follow;
        private Vector3 drift;

        public static void Spawn(Vector3 pos, Color color, float fromRadius, float toRadius,
            float life, bool filled = false, Transform follow = null, Vector3 drift = default(Vector3))
        {
            GameObject go = new GameObject("RingFx");
            go.transform.position = pos;
            RingFx fx = go.AddComponent<RingFx>();
            fx.sr = go.AddComponent<SpriteRenderer>();
            fx.sr.sprite = filled ? HeroSprites.Glow() : HeroSprites.Ring();
            fx.sr.sortingOrder = 55;
            fx.born = Time.time;
            fx.life = life;
            // Radii are doubled into diameters and applied directly as the object's uniform scale.
            fx.from = fromRadius * 2f;
            fx.to = toRadius * 2f;
            fx.color = color;
            fx.follow = follow;
            fx.drift = drift;
            // Running Update once here sets scale, colour and position before the first render, so
            // the ring never shows a frame at scale 1 and full alpha.
            fx.Update();
        }

        private void Update()
        {
            // p is the fraction of life elapsed; the object is destroyed once it reaches 1.
            float p = (Time.time - born) / life;
            if (p >= 1f) { Destroy(gameObject); return; }
            // Following a transform takes precedence; otherwise drift is applied in units per
            // second.
            if (follow != null) { transform.position = follow.position; }
            else { transform.position += drift * Time.deltaTime; }
            // Ease-out: at p = 0.5 the eased value is 1 - 0.25 = 0.75, so the ring is three
            // quarters of the way from the start to the end size.
            transform.localScale = Vector3.one * Mathf.Lerp(from, to, 1f - (1f - p) * (1f - p));
            Color c = color;
            // Alpha fades linearly to zero over the life.
            c.a *= 1f - p;
            sr.color = c;
        }
    }

    /// <summary>A world-space quad between two points that fades. The sprite is caller-built (bolts, beams).</summary>
    public class LineFx : MonoBehaviour
    {
        private SpriteRenderer sr;
        private Color color;
        private float born, life;

        public static void Spawn(Vector2 from, Vector2 to, Sprite sprite, Color color, float thickness, float life)
        {
            Vector2 d = to - from;
            GameObject go = new GameObject("LineFx");
            go.transform.position = from;
            // The object sits at from and its x axis is turned toward to. Example: from (0,0) to
            // (3,4) gives an angle of about 53.13 degrees and a length of 5.
            go.transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
            // Length is floored at 0.3 so a very short or zero segment stays visible. The quad
            // spans the two points only if the sprite's pivot is on its left edge.
            go.transform.localScale = new Vector3(Mathf.Max(0.3f, d.magnitude), thickness, 1f);
            LineFx fx = go.AddComponent<LineFx>();
            fx.sr = go.AddComponent<SpriteRenderer>();
            fx.sr.sprite = sprite;
            fx.sr.sortingOrder = 44;
            fx.color = color;
            fx.born = Time.time;
            fx.life = life;
            // Applies the starting colour before the first render.
            fx.Update();
        }

        private void Update()
        {
            float p = (Time.time - born) / life;
            if (p >= 1f) { Destroy(gameObject); return; }
            Color c = color;
            // Quadratic fade keeps the line bright longer: at p = 0.5 alpha is 1 - 0.25 = 0.75 of
            // the original.
            c.a *= 1f - p * p;
            sr.color = c;
        }
    }

    // Damage over time in half-second ticks. Kind only picks the visual's tint.
    public static class Burn
    {
        public static void Apply(Player attacker, Player target, float damagePerSecond, float seconds, int kind = 0)
        {
            if (Plugin.Instance == null || target == null) { return; }
            // The burn visual is sent over the network; the damage ticks run only on this machine.
            HeroNet.SendBurnFx(target, seconds, kind);
            // A static class has no MonoBehaviour, so the plugin instance hosts the coroutine.
            Plugin.Instance.StartCoroutine(Routine(attacker, target, damagePerSecond, seconds));
        }

        private static IEnumerator Routine(Player attacker, Player target, float dps, float seconds)
        {
            float elapsed = 0f;
            while (elapsed < seconds)
            {
                // The wait comes first, so the first tick lands after half a second. Example:
                // seconds = 2 and dps = 10 give four ticks of 5 damage, 20 in total; seconds = 1.2
                // gives three ticks, since elapsed 1.0 is still below 1.2.
                yield return new WaitForSeconds(0.5f);
                // The burn stops early if the target is removed or dies.
                if (target == null || target.data.dead) { yield break; }
                // Each tick deals half a second's worth of damage, pointing up and credited to the
                // attacker.
                target.data.healthHandler.CallTakeDamage(Vector2.up * dps * 0.5f, target.transform.position, null, attacker, true);
                elapsed += 0.5f;
            }
        }
    }

    // ---- Visible damage over time and buffs -----------------------------------

    // A tiny flame off the afflicted player for the duration of Burn.
    public class BurnVisual : MonoBehaviour
    {
        private Player player;
        private float until;
        private float nextFlame;
        private int kind;

        public static void Apply(Player target, float seconds, int kind)
        {
            BurnVisual visual = target.GetComponent<BurnVisual>();
            // One visual per player; reapplying reuses the component.
            if (visual == null) { visual = target.gameObject.AddComponent<BurnVisual>(); }
            visual.player = target;
            // The latest kind wins, even while an older burn is still running.
            visual.kind = kind;
            // Taking the max means a shorter reapplication never cuts an existing burn short.
            visual.until = Mathf.Max(visual.until, Time.time + seconds);
        }

        private void Update()
        {
            // Only this component is destroyed; the player object stays.
            if (player == null || player.data.dead || Time.time >= until) { Destroy(this); return; }
            if (Time.time < nextFlame) { return; }
            // A flame spawns every 0.07 seconds at a random offset around the body, drifting
            // upward.
            nextFlame = Time.time + 0.07f;
            Vector3 pos = player.transform.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.4f, 0.4f), 0f);
            Color tint;
            // Kind 1 gives a dark tint, kind 2 pale blue, and any other value orange.
            if (kind == 1) { tint = new Color(0.08f, 0.02f, 0.12f, 0.85f); }
            else if (kind == 2) { tint = new Color(0.7f, 0.9f, 1f, 0.7f); }
            else { tint = new Color(1f, Random.Range(0.3f, 0.6f), 0.05f, 0.85f); }
            RingFx.Spawn(pos, tint, 0.25f, 0.05f, 0.35f, true, null, Vector3.up * 1.5f);
        }
    }

    // Effects applied on the machine that owns the affected player.
    public static class HeroLocal
    {
        public static void Effect(Player p, ZoneEffect effect, Vector2 toCenter, float seconds)
        {
            // Zones call this each tick with seconds equal to their tick length. The small extra
            // time keeps a push or stun running until the next tick, so a target standing in the
            // zone has no gap.
            switch (effect)
            {
                case ZoneEffect.Slow:
                    // Slow ignores seconds and applies a fixed 0.4.
                    if (p.data.stats != null) { p.data.stats.RPCA_AddSlow(0.4f, false); }
                    break;
                case ZoneEffect.Pull:
                    // If the target is exactly at the centre, normalizing gives zero, so Pull adds
                    // nothing and Lift only pushes up.
                    HeroPush.Apply(p, toCenter.normalized * 9f, seconds + 0.02f);
                    break;
                case ZoneEffect.Lift:
                    HeroPush.Apply(p, Vector2.up * 14f + toCenter.normalized * 4f, seconds + 0.02f);
                    break;
                case ZoneEffect.Stun:
                    Stun(p, seconds + 0.1f);
                    break;
            }
        }

        public static void Stun(Player p, float seconds)
        {
            // Does nothing without a stun handler or when the player is already dead.
            if (p.data.stunHandler != null && !p.data.dead) { p.data.stunHandler.AddStun(seconds); }
        }

        // Removes enemy (or ownerless) bullets within reach by stopping them and moving them far away.
        public static void EraseBullets(Player owner, Vector2 origin, float reach)
        {
            // Scans every bullet in the scene on each call.
            foreach (ProjectileHit bullet in UnityEngine.Object.FindObjectsOfType<ProjectileHit>())
            {
                if (bullet == null) { continue; }
                // Bullets of the owner's team are spared; ownerless bullets are always candidates.
                if (bullet.ownPlayer != null && bullet.ownPlayer.teamID == owner.teamID) { continue; }
                if (Vector2.Distance(bullet.transform.position, origin) > reach) { continue; }
                MoveTransform move = bullet.GetComponent<MoveTransform>();
                // Movement is switched off before the bullet is moved away, so it does not keep
                // travelling from the far position; z is kept.
                if (move != null) { move.enabled = false; }
                bullet.transform.position = new Vector3(9999f, 9999f, bullet.transform.position.z);
            }
        }
    }

    // A timed area that damages enemies and applies its effect to them, optionally riding on its owner.
    public class HeroZone : MonoBehaviour
    {
        /// <summary>
        /// Damage and effects are applied every quarter second.
        /// </summary>
        private const float Tick = 0.25f;
        private Player owner;
        private float radius;
        private float dps;
        private float until;
        private float nextPuff;
        private float nextTick;
        private float nextRing;
        private ZoneEffect effect;
        private bool follow;
        private Color color;

        public static void Spawn(Player owner, Vector2 pos, float radius, float dps, float seconds, ZoneEffect effect, bool follow, Color color)
        {
            GameObject go = new GameObject("HeroZone");
            go.transform.position = pos;
            HeroZone zone = go.AddComponent<HeroZone>();
            zone.owner = owner;
            zone.radius = radius;
            zone.dps = dps;
            zone.effect = effect;
            zone.follow = follow;
            zone.color = color;
            zone.until = Time.time + seconds;
            // The first tick comes one Tick after spawning, not immediately.
            zone.nextTick = Time.time + Tick;
            // An opening burst expands from 0.3 to the full radius.
            RingFx.Spawn(pos, new Color(color.r, color.g, color.b, 0.9f), 0.3f, radius, 0.35f);
            Sfx.Play("hum", 0.7f, 0.8f);
        }

        private void Update()
        {
            // An expired zone, or one whose owner is gone, destroys its whole object.
            if (owner == null || Time.time >= until) { Destroy(gameObject); return; }
            // A riding zone stops moving with a dead owner and stays where it was.
            if (follow && !owner.data.dead) { transform.position = owner.transform.position; }

            if (Time.time >= nextRing)
            {
                nextRing = Time.time + 0.3f;
                // A thin ring just inside the radius every 0.3 seconds outlines the edge.
                RingFx.Spawn(transform.position, new Color(color.r, color.g, color.b, 0.55f), radius * 0.97f, radius, 0.35f);
            }

            if (Time.time >= nextPuff)
            {
                nextPuff = Time.time + 0.05f;
                Vector2 offset = Random.insideUnitCircle * radius * 0.9f;
                Color puff = new Color(color.r, color.g, color.b, 0.35f);
                // Lift puffs rise. Pull puffs move inward at a speed that grows with distance, so
                // a puff 2 units out moves 3 units per second.
                Vector3 drift = effect == ZoneEffect.Lift ? Vector3.up * 4f
                    : effect == ZoneEffect.Pull ? (Vector3)(-offset * 1.5f)
                    : Vector3.zero;
                RingFx.Spawn((Vector2)transform.position + offset, puff, 0.4f, 0.8f, 0.5f, true, null, drift);
            }

            if (Time.time < nextTick) { return; }
            // Adding to nextTick keeps a fixed cadence; after a long frame the missed ticks are
            // made up, one per frame.
            nextTick += Tick;
            foreach (Player target in PlayerManager.instance.players)
            {
                // The owner's own team, including the owner, is never hit.
                if (target.teamID == owner.teamID || target.data.dead) { continue; }
                Vector2 toCenter = (Vector2)transform.position - (Vector2)target.transform.position;
                // The reach grows with the target's size. Example: radius 3 and a target x scale
                // of 1.2 give 3 + 0.48 = 3.48.
                if (toCenter.magnitude > radius + target.transform.localScale.x * 0.4f) { continue; }
                // Damage is dealt only on the owner's machine and the effect only on the target's,
                // so each happens on one machine. With dps 8, each tick deals 2.
                if (dps > 0f && owner.data.view.IsMine) { HeroStats.Deal(owner, target, Vector2.up, dps * Tick); }
                if (target.data.view.IsMine) { HeroLocal.Effect(target, effect, toCenter, Tick); }
            }
        }
    }

    // A timed movement speed multiplier with afterimages; refreshing extends the duration only.
    public class SpeedBoost : MonoBehaviour
    {
        private Player player;
        private float until;
        private float nextImage;
        /// <summary>
        /// Defaults to 1 so that destroying a component that was never applied divides by 1.
        /// </summary>
        private float multiplier = 1f;

        public static void Apply(Player target, float multiplier, float seconds)
        {
            SpeedBoost boost = target.GetComponent<SpeedBoost>();
            if (boost == null)
            {
                boost = target.gameObject.AddComponent<SpeedBoost>();
                boost.player = target;
                boost.multiplier = multiplier;
                // Example: speed 1 with a multiplier of 1.5 becomes 1.5, and OnDestroy divides by
                // the stored 1.5 to return it to 1.
                target.data.stats.movementSpeed *= multiplier;
            }

            boost.until = Mathf.Max(boost.until, Time.time + seconds);
        }

        private void Update()
        {
            if (player == null || player.data.dead || Time.time >= until) { Destroy(this); return; }
            if (Time.time >= nextImage)
            {
                nextImage = Time.time + 0.06f;
                // Afterimages spawn every 0.06 seconds.
                RingFx.Spawn(player.transform.position, new Color(0.85f, 0.9f, 1f, 0.35f), 0.7f, 0.6f, 0.25f, true);
            }
        }

        private void OnDestroy()
        {
            if (player != null && player.data != null && player.data.stats != null)
            {
                // Undoes the change made in Apply using the same stored multiplier.
                player.data.stats.movementSpeed /= multiplier;
            }
        }
    }

    // Timed incoming-damage multipliers; the strongest active one applies.
    public class DamageResist : MonoBehaviour
    {
        private Player player;
        private float nextPulse;
        private Color color;
        /// <summary>
        /// Each entry holds a multiplier in x and an expiry time in y.
        /// </summary>
        private readonly List<Vector2> buffs = new List<Vector2>();

        public static float Multiplier(Player p)
        {
            DamageResist resist = p != null ? p.GetComponent<DamageResist>() : null;
            if (resist == null) { return 1f; }
            // Starting at 1 and taking the minimum means values above 1 never raise damage.
            // Example: active 0.5 and 0.7 give 0.5.
            float mult = 1f;
            foreach (Vector2 buff in resist.buffs)
            {
                // Expired entries are skipped here too, because Update may not have pruned them
                // yet this frame.
                if (Time.time < buff.y) { mult = Mathf.Min(mult, buff.x); }
            }

            return mult;
        }

        public static void Apply(Player target, float multiplier, float seconds, Color color)
        {
            DamageResist resist = target.GetComponent<DamageResist>();
            if (resist == null) { resist = target.gameObject.AddComponent<DamageResist>(); }
            resist.player = target;
            // Every call adds a separate entry and nothing is merged; the colour is overwritten by
            // the latest call.
            resist.buffs.Add(new Vector2(multiplier, Time.time + seconds));
            resist.color = color;
            RingFx.Spawn(target.transform.position, color, 0.5f, 2f, 0.35f);
            Sfx.Play("hum", 0.7f, 1f);
        }

        private void Update()
        {
            buffs.RemoveAll(buff => Time.time >= buff.y);
            // The component removes itself once every buff has expired or the player dies.
            if (player == null || player.data.dead || buffs.Count == 0) { Destroy(this); return; }
            if (Time.time >= nextPulse)
            {
                nextPulse = Time.time + 0.2f;
                Color pulse = color;
                pulse.a *= 0.4f;
                // A ring pulse that follows the player shows the buff every 0.2 seconds.
                RingFx.Spawn(player.transform.position, pulse, 1.1f, 1.3f, 0.3f, false, player.transform);
            }
        }
    }

    // Timed outgoing-damage multipliers; the strongest active one applies.
    public class Empowered : MonoBehaviour
    {
        private Player player;
        private float nextFlame;
        private Color color;
        private readonly List<Vector2> buffs = new List<Vector2>();

        public static float Multiplier(Player p)
        {
            Empowered empowered = p != null ? p.GetComponent<Empowered>() : null;
            if (empowered == null) { return 1f; }
            // Starting at 1 and taking the maximum means values below 1 never weaken. Example:
            // active 1.3 and 1.5 give 1.5.
            float mult = 1f;
            foreach (Vector2 buff in empowered.buffs)
            {
                if (Time.time < buff.y) { mult = Mathf.Max(mult, buff.x); }
            }

            return mult;
        }

        public static void Apply(Player target, float multiplier, float seconds, Color color)
        {
            Empowered empowered = target.GetComponent<Empowered>();
            if (empowered == null) { empowered = target.gameObject.AddComponent<Empowered>(); }
            empowered.player = target;
            // Entries stack and are never merged, as in DamageResist.
            empowered.buffs.Add(new Vector2(multiplier, Time.time + seconds));
            empowered.color = color;
            RingFx.Spawn(target.transform.position, new Color(color.r, color.g, color.b, 0.9f), 0.5f, 3.5f, 0.45f);
            RingFx.Spawn(target.transform.position, new Color(color.r, color.g, color.b, 0.6f), 0.5f, 2f, 0.35f, true);
            Sfx.Play("powerup", 0.9f, 1f);
        }

        private void Update()
        {
            buffs.RemoveAll(buff => Time.time >= buff.y);
            // The component removes itself once every buff has expired or the player dies.
            if (player == null || player.data.dead || buffs.Count == 0) { Destroy(this); return; }
            if (Time.time < nextFlame) { return; }
            // Rising flame puffs spawn every 0.05 seconds in the buff colour.
            nextFlame = Time.time + 0.05f;
            RingFx.Spawn(player.transform.position + new Vector3(Random.Range(-0.6f, 0.6f), Random.Range(-0.7f, 0.3f), 0f),
                new Color(color.r, color.g, color.b, 0.5f), 0.3f, 0.1f, 0.45f, true, null, Vector3.up * 3f);
        }
    }

    // A timed seal on a player, shown with a red mark above the head.
    public class HeroSeal : MonoBehaviour
    {
        private Player player;
        private float until;
        private float nextPulse;

        public static bool IsSealed(Player p)
        {
            HeroSeal seal = p != null ? p.GetComponent<HeroSeal>() : null;
            // The time is checked too, because the component lingers until its next Update.
            return seal != null && Time.time < seal.until;
        }

        // Extends an existing seal silently; starts a new one with the full announcement.
        public static void Hold(Player target, float seconds)
        {
            HeroSeal seal = target.GetComponent<HeroSeal>();
            // Without a seal, the call falls through to Apply and shows the full announcement.
            if (seal == null) { Apply(target, seconds); return; }
            // Taking the max means a shorter hold never shortens the seal.
            seal.until = Mathf.Max(seal.until, Time.time + seconds);
        }

        public static void Apply(Player target, float seconds)
        {
            HeroSeal seal = target.GetComponent<HeroSeal>();
            if (seal == null) { seal = target.gameObject.AddComponent<HeroSeal>(); }
            seal.player = target;
            seal.until = Mathf.Max(seal.until, Time.time + seconds);
            // The ring shrinks from 2 to 0.3, collapsing onto the target.
            RingFx.Spawn(target.transform.position, new Color(0.9f, 0.1f, 0.15f, 0.9f), 2f, 0.3f, 0.4f);
            PopText.Spawn("SEALED", target.transform.position + Vector3.up * 2.4f, new Color(1f, 0.35f, 0.4f), 6f, 1.2f, Vector3.up * 0.5f);
        }

        private void Update()
        {
            if (player == null || player.data.dead || Time.time >= until) { Destroy(this); return; }
            if (Time.time < nextPulse) { return; }
            nextPulse = Time.time + 0.5f;
            // A small red disc pulses above the head every half second.
            RingFx.Spawn(player.transform.position + Vector3.up * 1.6f, new Color(0.9f, 0.15f, 0.2f, 0.5f), 0.2f, 0.45f, 0.4f, true);
        }
    }

    // A floating "N HIT COMBO!" label beside the player, hotter in colour and larger as hits grow.
    public class ComboLabel : MonoBehaviour
    {
        private const float Life = 1.6f;
        private Player player;
        private TextMeshPro text;
        private float shownAt;

        public static void Show(Player p, int hits)
        {
            // A missing config entry counts as enabled.
            if (HeroConfig.ComboCounter != null && !HeroConfig.ComboCounter.Value) { return; }
            ComboLabel label = p.GetComponent<ComboLabel>();
            if (label == null) { label = p.gameObject.AddComponent<ComboLabel>(); }
            label.player = p;
            label.Set(hits);
        }

        private void Set(int hits)
        {
            try
            {
                // The text lives on its own object, not parented to the player, so LateUpdate
                // positions it and OnDestroy removes it.
                if (text == null)
                {
                    GameObject go = new GameObject("ComboLabel");
                    text = go.AddComponent<TextMeshPro>();
                    text.fontSize = 5f;
                    text.fontStyle = FontStyles.Bold | FontStyles.Italic;
                    text.alignment = TextAlignmentOptions.Center;
                    text.enableWordWrapping = false;
                    text.outlineWidth = 0.25f;
                    text.outlineColor = new Color32(15, 10, 30, 255);
                    MeshRenderer renderer = go.GetComponent<MeshRenderer>();
                    if (renderer != null) { renderer.sortingOrder = 61; }
                }

                // Heat runs from 0 at 3 hits to 1 at 20 hits and is clamped outside that range.
                // Example: 10 hits give 7/17, about 0.41, for a scale of about 1.46.
                float heat = Mathf.Clamp01((hits - 3) / 17f);
                text.text = "<size=150%>" + hits + "</size> HIT COMBO!";
                // Each call resets alpha to 1 and restarts the fade.
                text.color = Color.Lerp(new Color(1f, 0.95f, 0.5f), new Color(1f, 0.25f, 0.3f), heat);
                text.transform.localScale = Vector3.one * (1.3f + heat * 0.4f);
                shownAt = Time.time;
            }
            catch (Exception e)
            {
                // On failure, the error is logged and the label stays absent; the game goes on.
                Debug.Log("[Crossover] no combo label: " + e.Message);
            }
        }

        private void LateUpdate()
        {
            if (text == null) { return; }
            // Example: life is 1.6 seconds, so alpha stays full for 1.12 seconds and then falls
            // linearly; at p = 0.85 it is 0.5.
            float p = (Time.time - shownAt) / Life;
            if (player == null || player.data.dead || p >= 1f)
            {
                // Only the text object is destroyed; the component stays on the player for the
                // next combo.
                Destroy(text.gameObject);
                text = null;
                return;
            }

            text.transform.position = player.transform.position + new Vector3(-1.6f, 2.6f, 0f);
            Color c = text.color;
            c.a = p < 0.7f ? 1f : 1f - (p - 0.7f) / 0.3f;
            text.color = c;
        }

        private void OnDestroy()
        {
            // The text object is not a child of the player, so it must be removed here.
            if (text != null) { Destroy(text.gameObject); }
        }
    }

    // A brief silhouette of an assisting hero popping in beside the player, with a callout.
    public class AssistFx : MonoBehaviour
    {
        private const float Life = 1.1f;
        private Player player;
        private SpriteRenderer sr;
        private float born;
        private float side;

        public static void Spawn(Player p, HeroLook look, string title)
        {
            GameObject go = new GameObject("Assist " + title);
            AssistFx fx = go.AddComponent<AssistFx>();
            fx.player = p;
            fx.born = Time.time;
            // The side is chosen at random; the sprite is mirrored when it appears on the right.
            fx.side = Random.value < 0.5f ? -1f : 1f;
            fx.sr = go.AddComponent<SpriteRenderer>();
            fx.sr.sprite = HeroSprites.Humanoid(look);
            fx.sr.sortingOrder = 29;
            fx.sr.flipX = fx.side > 0f;
            RingFx.Spawn(p.transform.position + new Vector3(1.3f * fx.side, 0.6f, 0f),
                new Color(look.Glow.r, look.Glow.g, look.Glow.b, 0.9f), 0.4f, 2.4f, 0.4f, true);
            PopText.Spawn("ASSIST: " + title.ToUpper() + "!", p.transform.position + Vector3.up * 3f, look.Glow, 7f, Life, Vector3.up * 0.6f);
            Sfx.Play("whoosh", 0.9f, 0.8f);
            // Sets position, scale and alpha before the first render.
            fx.LateUpdate();
        }

        private void LateUpdate()
        {
            float p = (Time.time - born) / Life;
            // The callout is removed when its life ends or the player object is gone; a player's
            // death alone does not end it.
            if (player == null || p >= 1f) { Destroy(gameObject); return; }
            // The silhouette rises 0.4 units over its life.
            transform.position = player.transform.position + new Vector3(1.3f * side, 0.6f + p * 0.4f, 0f);
            // It pops from 0.6 to full size in the first sixth of its life, about 0.18 seconds.
            transform.localScale = Vector3.one * Mathf.Lerp(0.6f, 1f, Mathf.Min(1f, p * 6f));
            // Alpha fades in over the first 15% and out over the last 30%. Example: at p = 0.85
            // alpha is 0.5.
            float alpha = p < 0.15f ? p / 0.15f : p > 0.7f ? (1f - p) / 0.3f : 1f;
            sr.color = new Color(1f, 1f, 1f, alpha);
        }
    }
}
