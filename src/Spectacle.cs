/*
 * Turns hero specials into events every client shows. Each Send method flattens its arguments into
 * an UnboundLib RPC: players become playerID, colours become separate floats, enums become ints
 * and vectors become x and y. The matching RPCA_ handler rebuilds those values and calls a local
 * spawner. ScreenFx, Overlay and CameraPunch give the full-screen feedback, and Overlay and
 * CameraPunch run on unscaled time. Domain and ChannelBeam drive themselves from Update. They deal
 * damage only on the caster's client and move, stun or push a victim only on that victim's own
 * client, so each hit is counted once across the network.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using UnboundLib;
using UnboundLib.Networking;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace AnimeCrossoverClash
{
    /// <summary>Network wrappers and local render primitives for the per-hero
    /// specials. The non-caster side of every effect ends up in these.
    /// </summary>
    public static class SpectacleNet
    {
        public static void SendImpact(float shake, Color flash, float flashAlpha, float zoom)
        {
            // The colour is split into r, g and b because the RPC arguments are plain values.
            // Alpha travels separately as flashAlpha, so the colour's own alpha is dropped.
            NetworkingManager.RPC(typeof(SpectacleNet), nameof(RPCA_Impact), shake, flash.r, flash.g, flash.b,
                flashAlpha, zoom);
        }

        /// <summary>
        /// Each effect has its own gate. Shake is ignored at zero or below, a flash runs only for a
        /// positive alpha, and zoom runs only for a factor strictly between 0 and 1, so 0 or 1
        /// turns it off. Example: SendImpact(10, red, 0, 0.8) shakes and zooms to 80% camera size
        /// with no flash.
        /// </summary>
        [UnboundRPC]
        public static void RPCA_Impact(float shake, float r, float g, float b, float flashAlpha, float zoom)
        {
            ScreenFx.Shake(shake);
            if (flashAlpha > 0f) ScreenFx.Flash(new Color(r, g, b), flashAlpha, 0.35f);
            if (zoom > 0f && zoom < 1f) ScreenFx.Zoom(zoom, 0.7f);
        }

        public static void SendOverlay(Color c, float hold)
        {
            // Unlike SendImpact, all four channels are sent, so the colour's own alpha sets the
            // overlay's peak opacity.
            NetworkingManager.RPC(typeof(SpectacleNet), nameof(RPCA_Overlay), c.r, c.g, c.b, c.a, hold);
        }

        [UnboundRPC]
        public static void RPCA_Overlay(float r, float g, float b, float a, float hold)
        {
            // Fixed 0.15 s fade-in and 0.4 s fade-out around the caller's hold time.
            Overlay.Show(new Color(r, g, b, a), 0.15f, hold, 0.4f);
        }

        public static void SendGather(Player p, float height, Color c, float seconds)
        {
            // A player crosses the network as its playerID and is looked up again on arrival.
            NetworkingManager.RPC(typeof(SpectacleNet), nameof(RPCA_Gather), p.playerID, height, c.r, c.g, c.b, seconds);
        }

        [UnboundRPC]
        public static void RPCA_Gather(int playerId, float height, float r, float g, float b, float seconds)
        {
            // If the player cannot be found on this client, the handler does nothing instead of
            // spawning with a null player.
            var p = HeroNet.FindPlayer(playerId);
            if (p != null) Gather.Spawn(p, height, new Color(r, g, b), seconds);
        }

        public static void SendSparks(Player p, Color c, float seconds)
        {
            NetworkingManager.RPC(typeof(SpectacleNet), nameof(RPCA_Sparks), p.playerID, c.r, c.g, c.b, seconds);
        }

        [UnboundRPC]
        public static void RPCA_Sparks(int playerId, float r, float g, float b, float seconds)
        {
            var p = HeroNet.FindPlayer(playerId);
            if (p != null) Sparks.Spawn(p, new Color(r, g, b), seconds);
        }

        public static void SendDomain(Player owner, DomainStyle style, Vector2 at, float radius, float seconds)
        {
            // The enum is sent as its int value and cast back on receipt, so both ends must share
            // the same DomainStyle numbering.
            NetworkingManager.RPC(typeof(SpectacleNet), nameof(RPCA_Domain), owner.playerID, (int) style, at.x, at.y,
                radius, seconds);
        }

        [UnboundRPC]
        public static void RPCA_Domain(int ownerId, int style, float x, float y, float radius, float seconds)
        {
            var p = HeroNet.FindPlayer(ownerId);
            if (p != null) Domain.Spawn(p, (DomainStyle) style, new Vector2(x, y), radius, seconds);
        }

        public static void SendChannel(Player owner, float seconds, float length, float width, Color c,
            float tickDamage, float knockback)
        {
            NetworkingManager.RPC(typeof(SpectacleNet), nameof(RPCA_Channel), owner.playerID, seconds, length, width,
                c.r, c.g, c.b, tickDamage, knockback);
        }

        [UnboundRPC]
        public static void RPCA_Channel(int ownerId, float seconds, float length, float width, float r, float g,
            float b, float tickDamage, float knockback)
        {
            var p = HeroNet.FindPlayer(ownerId);
            // A dead or unknown caster gets no beam. ChannelBeam also removes itself if the owner
            // dies later.
            if (p == null || p.data.dead) return;
            ChannelBeam.Spawn(p, seconds, length, width, new Color(r, g, b), tickDamage, knockback);
        }

        public static void SendMinions(Player owner, MinionKind kind, string lookKey, Vector2 at, int count,
            float seconds)
        {
            // One seed is drawn on the sender and shipped with the call, so every client rolls the
            // same minion offsets and per-minion values from System.Random(seed).
            NetworkingManager.RPC(typeof(SpectacleNet), nameof(RPCA_Minions), owner.playerID, (int) kind, lookKey, at.x,
                at.y, count, seconds, Random.Range(0, 100000));
        }

        [UnboundRPC]
        public static void RPCA_Minions(int ownerId, int kind, string lookKey, float x, float y, int count,
            float seconds, int seed)
        {
            var p = HeroNet.FindPlayer(ownerId);
            if (p == null) return;
            // The look is found by key. An unknown key leaves look null, and the minions still
            // spawn with a null look.
            var look = HeroRegistry.All.Find(h => h.Look.Key == lookKey);
            var rng = new System.Random(seed);
            // Each minion takes a horizontal offset in [-1.5, 1.5) and a second value in [0, 1)
            // from the seeded stream, and spawns 0.5 above y. The order of the draws must stay the
            // same on every client. A count of zero or less spawns nothing, but the Boom still
            // plays.
            for (var i = 0; i < count; i++)
            {
                Minion.Spawn(p, (MinionKind) kind, look?.Look,
                    new Vector2(x + (float) (rng.NextDouble() * 3.0 - 1.5), y + 0.5f), seconds, (float) rng.NextDouble());
            }
            HeroNet.Boom(new Vector2(x, y), new Color(0.9f, 0.9f, 0.95f), 2.5f);
        }

        public static void SendGiant(Player p, float multiplier, float seconds)
        {
            NetworkingManager.RPC(typeof(SpectacleNet), nameof(RPCA_Giant), p.playerID, multiplier, seconds);
        }

        [UnboundRPC]
        public static void RPCA_Giant(int playerId, float multiplier, float seconds)
        {
            var p = HeroNet.FindPlayer(playerId);
            // Giant and Flight are skipped for players who are already dead.
            if (p != null && !p.data.dead) Giant.Apply(p, multiplier, seconds);
        }

        public static void SendFlight(Player p, float seconds)
        {
            NetworkingManager.RPC(typeof(SpectacleNet), nameof(RPCA_Flight), p.playerID, seconds);
        }

        [UnboundRPC]
        public static void RPCA_Flight(int playerId, float seconds)
        {
            var p = HeroNet.FindPlayer(playerId);
            if (p != null && !p.data.dead) Flight.Apply(p, seconds);
        }

        public static void SendAvatar(Player p, string lookKey, float scale, Color tint, float seconds)
        {
            NetworkingManager.RPC(typeof(SpectacleNet), nameof(RPCA_Avatar), p.playerID, lookKey, scale, tint.r,
                tint.g, tint.b, tint.a, seconds);
        }

        [UnboundRPC]
        public static void RPCA_Avatar(int playerId, string lookKey, float scale, float r, float g, float b, float a,
            float seconds)
        {
            var p = HeroNet.FindPlayer(playerId);
            var look = HeroRegistry.All.Find(h => h.Look.Key == lookKey);
            // Both the player and the look must be found. An unknown lookKey drops the avatar
            // entirely, unlike RPCA_Minions.
            if (p != null && look != null) Avatar.Spawn(p, look.Look, scale, new Color(r, g, b, a), seconds);
        }

        public static void SendMark(Player owner, Vector2 at, float angle, float delay, float radius, float damage,
            Color c)
        {
            NetworkingManager.RPC(typeof(SpectacleNet), nameof(RPCA_Mark), owner.playerID, at.x, at.y, angle, delay,
                radius, damage, c.r, c.g, c.b);
        }

        [UnboundRPC]
        public static void RPCA_Mark(int ownerId, float x, float y, float angle, float delay, float radius,
            float damage, float r, float g, float b)
        {
            var p = HeroNet.FindPlayer(ownerId);
            if (p != null) CutMark.Spawn(p, new Vector2(x, y), angle, delay, radius, damage, new Color(r, g, b));
        }

        public static void SendIce(Player owner, Vector2 bottom, float width, float height, float seconds)
        {
            // bottom is the base point of the block; it is passed to IceBlock.Spawn with width,
            // height and duration unchanged.
            NetworkingManager.RPC(typeof(SpectacleNet), nameof(RPCA_Ice), owner.playerID, bottom.x, bottom.y, width,
                height, seconds);
        }

        [UnboundRPC]
        public static void RPCA_Ice(int ownerId, float x, float y, float width, float height, float seconds)
        {
            var p = HeroNet.FindPlayer(ownerId);
            if (p != null) IceBlock.Spawn(p, new Vector2(x, y), width, height, seconds);
        }
    }

    /// <summary>Local-only: shake, flash and zoom. Called on every client.</summary>
    public static class ScreenFx
    {
        public static void Shake(float strength)
        {
            // Zero or negative strength does nothing.
            if (strength <= 0f) return;
            try
            {
                // insideUnitCircle.normalized gives a random unit direction, so strength sets the
                // length of the kick.
                GamefeelManager.GameFeel(Random.insideUnitCircle.normalized * strength);
            }
            catch (Exception e)
            {
                // Any failure is logged and swallowed, so a caller further up the effect chain is
                // never broken by a missing shake.
                Debug.Log("[Crossover] no shake: " + e.Message);
            }
        }

        public static void Flash(Color c, float alpha, float seconds)
        {
            // A flash is an Overlay with a near-instant 0.02 s rise, no hold and a fade over
            // seconds. The alpha argument replaces the colour's own alpha.
            Overlay.Show(new Color(c.r, c.g, c.b, alpha), 0.02f, 0f, seconds);
        }

        public static void Zoom(float factor, float seconds)
        {
            CameraPunch.Punch(factor, seconds);
        }
    }

    /// <summary>A full-screen UI layer drawn above the HUD.</summary>
    public class Overlay : MonoBehaviour
    {
        /// <summary>
        /// One screen-space canvas is shared by every overlay. It is created on first use and kept
        /// across scene loads, and each overlay is a child layer of it.
        /// </summary>
        private static Canvas canvas;
        private Image img;
        private Color color;
        /// <summary>
        /// born and the phase lengths are in unscaled time, so overlays keep playing when the time
        /// scale changes.
        /// </summary>
        private float born;
        private float fadeIn;
        private float hold;
        private float fadeOut;

        public static Overlay Show(Color c, float fadeIn, float hold, float fadeOut)
        {
            try
            {
                if (canvas == null)
                {
                    var root = new GameObject("CrossoverOverlay");
                    DontDestroyOnLoad(root);
                    canvas = root.AddComponent<Canvas>();
                    canvas.renderMode = RenderMode.ScreenSpaceOverlay;
                    // Sorting order 55 draws this canvas above canvases with a lower order.
                    canvas.sortingOrder = 55;
                }

                var go = new GameObject("Layer", typeof(RectTransform));
                var rt = (RectTransform) go.transform;
                rt.SetParent(canvas.transform, false);
                // Anchors from 0 to 1 with zero offsets stretch the layer over the whole canvas.
                rt.anchorMin = Vector2.zero;
                rt.anchorMax = Vector2.one;
                rt.offsetMin = rt.offsetMax = Vector2.zero;
                var o = go.AddComponent<Overlay>();
                o.img = go.AddComponent<Image>();
                // The layer is not a raycast target, so it never blocks clicks on UI beneath it.
                o.img.raycastTarget = false;
                o.color = c;
                o.born = Time.unscaledTime;
                o.fadeIn = fadeIn;
                o.hold = hold;
                o.fadeOut = fadeOut;
                // Calling Update once sets the starting colour right away. At t = 0 the alpha is
                // 0, so the Image never shows its default opaque colour for a frame.
                o.Update();
                return o;
            }
            catch (Exception e)
            {
                Debug.Log("[Crossover] no overlay: " + e.Message);
                // Returns null on failure, so callers that keep the result must null-check it, as
                // Domain does before calling End.
                return null;
            }
        }

        /// <summary>Cuts the hold short and lets it fade.</summary>
        public void End()
        {
            hold = 0f;
            born = Mathf.Min(born, Time.unscaledTime - fadeIn);
        }

        private void Update()
        {
            // Alpha ramps from 0 to 1 over fadeIn, stays at 1 for hold, then falls to 0 over
            // fadeOut. Max(0.001, …) keeps zero-length phases from dividing by zero. Example:
            // fadeIn 0.02, hold 0, fadeOut 0.35 at t = 0.2 gives a = 1 − 0.18/0.35 ≈ 0.49.
            float t = Time.unscaledTime - born, a;
            if (t < fadeIn) a = t / Mathf.Max(0.001f, fadeIn);
            else if (t < fadeIn + hold) a = 1f;
            else a = 1f - (t - fadeIn - hold) / Mathf.Max(0.001f, fadeOut);
            // The t > fadeIn check stops a new layer from being destroyed on its first frame, when
            // a is still 0 during fade-in.
            if (a <= 0f && t > fadeIn)
            {
                Destroy(gameObject);
                return;
            }
            var c = color;
            // The envelope scales the colour's own alpha, so a tint with alpha 0.35 peaks at 0.35.
            c.a *= Mathf.Clamp01(a);
            img.color = c;
        }
    }

    /// <summary>Brief camera zoom. A second one only zooms further on top.</summary>
    public class CameraPunch : MonoBehaviour
    {
        /// <summary>
        /// Only one punch exists at a time. A new Punch reuses it and restarts its timer.
        /// </summary>
        private static CameraPunch active;
        private Camera cam;
        /// <summary>
        /// baseSize is the camera size captured when the punch object is created. It is what every
        /// frame scales from and what OnDestroy restores.
        /// </summary>
        private float baseSize;
        private float factor;
        private float born;
        private float life;

        public static void Punch(float factor, float seconds)
        {
            try
            {
                var cam = MainCam.instance != null ? MainCam.instance.cam : Camera.main;
                // Only orthographic cameras are zoomed, since orthographicSize is the value being
                // scaled.
                if (cam == null || !cam.orthographic) return;
                if (active == null)
                {
                    var go = new GameObject("CameraPunch");
                    active = go.AddComponent<CameraPunch>();
                    active.cam = cam;
                    active.baseSize = cam.orthographicSize;
                }

                // While a punch is still alive (life > 0) the smaller factor wins; a fresh
                // instance starts from 1. Example: with 0.8 active, a call with 0.9 keeps 0.8 and
                // a call with 0.7 gives 0.7. Resetting born replays the full snap and ease at that
                // depth.
                active.factor = Mathf.Min(active.life > 0f ? active.factor : 1f, factor);
                active.born = Time.unscaledTime;
                active.life = seconds;
            }
            catch (Exception e)
            {
                Debug.Log("[Crossover] no zoom: " + e.Message);
            }
        }

        private void LateUpdate()
        {
            float t = (Time.unscaledTime - born) / life;
            if (cam == null || t >= 1f)
            {
                Destroy(gameObject);
                return;
            }
            // Snap in, ease back out.
            float k = t < 0.2f ? t / 0.2f : 1f - (t - 0.2f) / 0.8f;
            // k rises from 0 to 1 over the first 20% of life and falls back to 0 over the rest.
            // SmoothStep eases it, and the size is lerped from baseSize toward baseSize × factor.
            // Example: factor 0.8 at t = 0.1 gives k = 0.5 and size 0.9 × baseSize.
            cam.orthographicSize = baseSize * Mathf.Lerp(1f, factor, Mathf.SmoothStep(0f, 1f, k));
        }

        private void OnDestroy()
        {
            // The captured size is restored however the punch ends. The static slot is cleared
            // only if it still points at this instance.
            if (cam != null) cam.orthographicSize = baseSize;
            if (active == this) active = null;
        }
    }

    // ---- Domains ------------------------------------------------------------------

    /// <summary>A dome that swallows the area for its duration.</summary>
    public class Domain : MonoBehaviour
    {
        /// <summary>
        /// Holds every live domain. Spawn adds to it, and both Collapse and OnDestroy remove from
        /// it, because either path can be the one that runs.
        /// </summary>
        public static readonly List<Domain> Active
            = new List<Domain>();

        private Player owner;
        private DomainStyle style;
        private float radius;
        private float born;
        /// <summary>
        /// Domain timing uses scaled Time.time, unlike the overlays.
        /// </summary>
        private float until;
        private float nextTick;
        private float nextFx;
        private SpriteRenderer back;
        private SpriteRenderer rim;
        private SpriteRenderer shrine;
        private Overlay tint;

        /// <summary>
        /// Only Unlimited Void is closed. It holds players at its rim and stuns them, while the
        /// shrine deals heavier damage instead.
        /// </summary>
        public bool Closed { get { return style == DomainStyle.UnlimitedVoid; } }
        public Player Owner { get { return owner; } }

        public static void Spawn(Player owner, DomainStyle style, Vector2 at, float radius, float seconds)
        {
            var go = new GameObject("Domain " + style);
            go.transform.position = at;
            var d = go.AddComponent<Domain>();
            d.owner = owner;
            d.style = style;
            d.radius = radius;
            d.born = Time.time;
            d.until = Time.time + seconds;
            // The first damage tick comes 0.3 s after spawn. nextFx starts at 0, so ambience
            // begins on the first Update.
            d.nextTick = Time.time + 0.3f;

            d.back = new GameObject("Back").AddComponent<SpriteRenderer>();
            d.back.transform.SetParent(go.transform, false);
            d.back.sprite = style == DomainStyle.UnlimitedVoid ? SpectacleSprites.Galaxy() : SpectacleSprites.Hellscape();
            // Sorting orders 50, 51 and 54 stack the background, the shrine and the rim.
            d.back.sortingOrder = 50;
            d.rim = new GameObject("Rim").AddComponent<SpriteRenderer>();
            d.rim.transform.SetParent(go.transform, false);
            d.rim.sprite = HeroSprites.Ring();
            d.rim.sortingOrder = 54;
            if (style == DomainStyle.MalevolentShrine)
            {
                d.shrine = new GameObject("Shrine").AddComponent<SpriteRenderer>();
                d.shrine.transform.SetParent(go.transform, false);
                d.shrine.sprite = SpectacleSprites.Shrine();
                d.shrine.sortingOrder = 51;
                // The shrine sits a quarter of the radius above the centre.
                d.shrine.transform.localPosition = new Vector3(0f, radius * 0.25f, 0f);
            }
            // The tint holds for the domain's full duration. Collapse calls End on it when the
            // domain ends, including early ends when the owner is gone.
            d.tint = Overlay.Show(style == DomainStyle.UnlimitedVoid
                    ? new Color(0.1f, 0.15f, 0.45f, 0.35f)
                    : new Color(0.45f, 0.02f, 0.05f, 0.35f),
                0.4f, seconds, 0.6f);
            ScreenFx.Shake(25f);
            ScreenFx.Flash(style == DomainStyle.UnlimitedVoid
                    ? new Color(0.7f, 0.85f, 1f)
                    : new Color(1f, 0.2f, 0.2f),
                0.6f, 0.5f);
            PopText.Spawn(style == DomainStyle.UnlimitedVoid ? "UNLIMITED VOID" : "MALEVOLENT SHRINE",
                (Vector3) at + Vector3.up * (radius * 0.6f),
                style == DomainStyle.UnlimitedVoid ? new Color(0.7f, 0.85f, 1f) : new Color(1f, 0.3f, 0.3f),
                14f, 2.0f, Vector3.up * 0.3f);
            Sfx.Play("powerup", 1f, 0.5f);
            Sfx.Play("boom", 1f, 0.6f);
            Active.Add(d);
            // Running Update once right away sets the initial scale, which is zero because age is
            // 0, before the first rendered frame.
            d.Update();
        }

        private void Update()
        {
            // A destroyed owner or the end time collapses the domain. The null check also guards
            // the owner reads in Trap and Tick.
            if (owner == null || Time.time >= until)
            {
                Collapse();
                return;
            }
            float age = Time.time - born, left = until - Time.time;
            // grow rises over the first 0.35 s and falls over the last 0.35 s, and the smaller of
            // the two is used. A domain shorter than 0.7 s never reaches full size. Example: at
            // age 0.1 s with 5 s left, grow ≈ 0.29.
            float grow = Mathf.Min(Mathf.Clamp01(age / 0.35f), Mathf.Clamp01(left / 0.35f));
            float size = radius * 2f * Mathf.SmoothStep(0f, 1f, grow);
            back.transform.localScale = Vector3.one * size;
            // Void spins at +25° per second; the shrine turns slowly at −6° per second.
            back.transform.localRotation = Quaternion.Euler(0f, 0f, age * (style == DomainStyle.UnlimitedVoid ? 25f : -6f));
            back.color = new Color(1f, 1f, 1f, 0.6f * grow);
            // The rim is 2% larger, so it frames the edge of the background.
            rim.transform.localScale = Vector3.one * size * 1.02f;
            rim.color = style == DomainStyle.UnlimitedVoid
                ? new Color(0.75f, 0.9f, 1f, grow)
                : new Color(1f, 0.2f, 0.25f, grow);
            if (shrine != null)
            {
                shrine.transform.localScale = Vector3.one * radius * 0.9f * grow;
                shrine.color = new Color(1f, 1f, 1f, 0.8f * grow);
            }

            // Order each frame: ambience, then Trap for a closed domain, then the damage tick.
            // Trap runs every frame so no one slips past the rim between ticks.
            if (Time.time >= nextFx) Ambience();
            if (Closed) Trap();
            if (Time.time >= nextTick) Tick();
        }

        private void Ambience()
        {
            var o = (Vector2) transform.position;
            if (style == DomainStyle.UnlimitedVoid)
            {
                // Void ambience spawns a ring every 0.05 s at a random point, drifting outward
                // from the centre.
                nextFx = Time.time + 0.05f;
                var p = o + Random.insideUnitCircle * radius;
                RingFx.Spawn(p, new Color(0.85f, 0.92f, 1f, 0.8f), 0.12f, 0.02f, 0.6f, true,
                    null, (Vector3) (p - o).normalized * 3f);
            }
            else
            {
                // Shrine ambience spawns a slash every 0.02 s, far denser than the void's rings.
                nextFx = Time.time + 0.02f;
                var p = o + Random.insideUnitCircle * radius;
                // Slash-like lines in white and blood-red.
                float a = Random.Range(0f, 180f) * Mathf.Deg2Rad;
                // An angle in [0, 180) is enough because the line runs both ways from p. Its
                // half-length is 0.8 to 2.4 units.
                var dir = new Vector2(Mathf.Cos(a), Mathf.Sin(a)) * Random.Range(0.8f, 2.4f);
                LineFx.Spawn(p - dir, p + dir, HeroSprites.Line(),
                    Random.value < 0.5f ? Color.white : new Color(1f, 0.25f, 0.3f), Random.Range(0.08f, 0.2f), 0.15f);
                // About one slash in four plays a sound.
                if (Random.value < 0.25f) Sfx.Play("slash", 0.25f, Random.Range(0.9f, 1.4f));
            }
        }

        /// <summary>Unlimited Void: locally controlled players on the wrong team
        /// near the rim are held inside it.</summary>
        private void Trap()
        {
            foreach (var p in PlayerManager.instance.players)
            {
                // Skips the owner and its team. Only players this client controls are moved, so
                // each victim is held by its own client.
                if (p == owner || p.teamID == owner.teamID || p.data.dead || !p.data.view.IsMine) continue;
                var d = (Vector2) p.transform.position - (Vector2) transform.position;
                // Anyone between radius − 0.6 and radius + 1.5 from the centre is placed back at
                // radius − 0.6. Players further out are left alone. Example: with radius 8, a
                // player at 8.5 is moved to 7.4, while one at 10 is ignored.
                float field = radius - 0.6f;
                if (d.magnitude <= field || d.magnitude > radius + 1.5f) continue;
                p.transform.position = (Vector3) ((Vector2) transform.position + d.normalized * field);
                // Kill outward velocity so they do not slide back out.
                var v = HeroPush.VelocityRef(p.data.playerVel);
                // Only the radial part of the velocity is removed. Movement along the rim is kept.
                if (Vector2.Dot(v, d) > 0f)
                    HeroPush.VelocityRef(p.data.playerVel) = v - d.normalized * Vector2.Dot(v, d.normalized);
            }
        }

        private void Tick()
        {
            // Damage ticks every 0.25 s.
            nextTick = Time.time + 0.25f;
            // mine is true only on the caster's client. Damage is dealt there alone, so each tick
            // lands once network-wide.
            bool mine = owner.data.view.IsMine;
            foreach (var p in PlayerManager.instance.players)
            {
                // Contains tests the enemy's centre against the radius with no margin.
                if (p.teamID == owner.teamID || p.data.dead || !Contains(p.transform.position)) continue;
                if (Closed)
                {
                    // Void deals 3 damage per tick, about 12 per second. The 0.4 s stun and hold
                    // are set again every 0.25 s, so they do not lapse while the victim stays
                    // inside. Each victim's own client applies them.
                    if (mine) HeroStats.Deal(owner, p, Vector2.up, 3f);
                    if (p.data.view.IsMine)
                    {
                        HeroLocal.Stun(p, 0.4f);
                        HeroSeal.Hold(p, 0.4f);
                    }
                }
                else
                {
                    // Shrine: damage over time.
                    if (mine) HeroStats.Deal(owner, p, Random.insideUnitCircle, 9f);
                }
            }
            // Bullets within the full radius are erased on every tick, for both styles.
            HeroLocal.EraseBullets(owner, transform.position, radius);
        }

        public bool Contains(Vector2 p, float margin = 0f)
        {
            // A positive margin widens the test radius, and a negative one narrows it.
            return Vector2.Distance(p, (Vector2) transform.position) <= radius + margin;
        }

        private void Collapse()
        {
            Active.Remove(this);
            if (tint != null) tint.End();
            // A closing ring in the style's colour spawns at the full radius.
            RingFx.Spawn(transform.position, Closed ? new Color(0.8f, 0.9f, 1f, 0.9f) : new Color(1f, 0.25f, 0.3f, 0.9f),
                radius, 0.5f, 0.4f, false, null, default(Vector3));
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            // Also removes the domain from Active when it is destroyed without going through
            // Collapse.
            Active.Remove(this);
        }
    }

    // ---- Sustained beam -----------------------------------------------------------

    /// <summary>A held beam that follows the aim, damages once per tick on the
    /// caster's client and erases bullets along its length.</summary>
    public class ChannelBeam : MonoBehaviour
    {
        private Player owner;
        private float until;
        private float born;
        private float length;
        private float width;
        private float tickDamage;
        private float knockback;
        private float nextTick;
        private Color color;
        private SpriteRenderer outer;
        private SpriteRenderer mid;
        private SpriteRenderer core;
        private SpriteRenderer head;
        private bool slowed;

        /// <summary>
        /// Seconds between hit checks, and also the length of the fade at the beam's end.
        /// </summary>
        private const float Tick = 0.2f;

        public static void Spawn(Player owner, float seconds, float length, float width, Color color,
            float tickDamage, float knockback)
        {
            var go = new GameObject("ChannelBeam");
            var b = go.AddComponent<ChannelBeam>();
            b.owner = owner;
            b.born = Time.time;
            b.until = Time.time + seconds;
            b.length = length;
            b.width = width;
            b.color = color;
            b.tickDamage = tickDamage;
            b.knockback = knockback;
            // Three stacked line layers: an outer glow at 45% alpha, a coloured middle and a white
            // core. Sorting orders 43 to 46 draw them, and then the glow head, back to front.
            b.outer = b.Layer(new Color(color.r, color.g, color.b, 0.45f), 43);
            b.mid = b.Layer(color, 44);
            b.core = b.Layer(Color.white, 45);
            b.head = new GameObject("Head").AddComponent<SpriteRenderer>();
            b.head.transform.SetParent(go.transform, false);
            b.head.sprite = HeroSprites.Glow();
            b.head.sortingOrder = 46;
            b.head.color = color;
            // The slow is applied, and later undone, only when stats exist. slowed records whether
            // it was applied.
            if (owner.data.stats != null)
            {
                // The caster is nearly rooted while it casts.
                owner.data.stats.movementSpeed *= Slow;
                b.slowed = true;
            }
            Sfx.Play("beam", 1f, 0.8f);
            ScreenFx.Shake(15f);
        }

        private SpriteRenderer Layer(Color c, int order)
        {
            var r = new GameObject("Layer").AddComponent<SpriteRenderer>();
            r.transform.SetParent(transform, false);
            r.sprite = HeroSprites.Line();
            r.sortingOrder = order;
            r.color = c;
            return r;
        }

        /// <summary>
        /// Movement multiplier for the caster. Speed is multiplied by 0.35 on spawn and divided by
        /// 0.35 on destroy, so overlapping beams apply and unwind in any order.
        /// </summary>
        private const float Slow = 0.35f;

        private void Update()
        {
            // The beam ends when its owner is lost, dies or runs out of time. OnDestroy then
            // restores the owner's speed.
            if (owner == null || owner.data.dead || Time.time >= until)
            {
                Destroy(gameObject);
                return;
            }

            // The local owner aims with live input; everyone else uses the synced aim.
            var aim = (Vector2) owner.data.aimDirection;
            if (owner.data.view.IsMine && owner.data.input != null &&
                ((Vector2) owner.data.input.aimDirection).sqrMagnitude > 0.01f)
                aim = owner.data.input.aimDirection;
            // With no usable aim the beam points right. Normalising makes length a distance in
            // world units.
            if (aim.sqrMagnitude < 0.01f) aim = Vector2.right;
            aim.Normalize();

            // The beam starts 0.8 units ahead of the caster along the aim.
            var origin = (Vector2) owner.transform.position + aim * 0.8f;
            // fade rises over 0.15 s and falls over the last Tick (0.2 s). Example: 0.05 s after
            // spawn with 2 s left, fade ≈ 0.33.
            float fade = Mathf.Clamp01((Time.time - born) / 0.15f) * Mathf.Clamp01((until - Time.time) / Tick);
            // Adds an 8% width shimmer, cycling 60 radians per second.
            float shimmer = 1f + 0.08f * Mathf.Sin(Time.time * 60f);
            float w = width * fade * shimmer;
            float ang = Mathf.Atan2(aim.y, aim.x) * Mathf.Rad2Deg;
            transform.position = origin;
            transform.rotation = Quaternion.Euler(0f, 0f, ang);
            // Each layer is stretched to length along the aim. The outer glow is 3.2 × w wide, the
            // middle 2 × w and the core 0.8 × w.
            outer.transform.localScale = new Vector3(length, w * 3.2f, 1f);
            mid.transform.localScale = new Vector3(length, w * 2f, 1f);
            core.transform.localScale = new Vector3(length, w * 0.8f, 1f);
            head.transform.localScale = Vector3.one * w * 3.5f;
            head.transform.localPosition = Vector3.zero;
            // About 30% of frames add a small extra shake while the beam lives.
            if (Random.value < 0.3f) ScreenFx.Shake(4f);

            // Visuals update every frame, but hits are checked only once every Tick seconds.
            if (Time.time < nextTick) return;
            nextTick = Time.time + Tick;
            var end = origin + aim * length;

            bool mine = owner.data.view.IsMine;
            foreach (var p in PlayerManager.instance.players)
            {
                if (p.teamID == owner.teamID || p.data.dead) continue;
                var c = (Vector2) p.transform.position;
                var seg = end - origin;
                // t is the clamped projection onto the segment from origin to end, giving the
                // nearest beam point. A player is hit within width plus 40% of its x scale. This
                // uses the unfaded width.
                float t = Mathf.Clamp01(Vector2.Dot(c - origin, seg) / seg.sqrMagnitude);
                if (Vector2.Distance(c, origin + seg * t) > width + p.transform.localScale.x * 0.4f) continue;
                // Per tick the beam deals tickDamage × Tick / 0.1, so tickDamage is the amount per
                // 0.1 s. Example: 5 gives 10 per tick, 50 per second. Damage is dealt on the
                // caster's client; the 0.25 s knockback is applied on the victim's own client.
                if (mine) HeroStats.Deal(owner, p, aim, tickDamage * Tick / 0.1f);
                if (p.data.view.IsMine) HeroPush.Apply(p, aim * knockback, 0.25f);
            }
            // The beam cuts bullets along its length.
            HeroLocal.EraseBullets(owner, origin + aim * length * 0.5f, length * 0.5f);
        }

        private void OnDestroy()
        {
            // Divides out the same Slow factor, only if it was applied at spawn.
            if (slowed && owner != null && owner.data.stats != null)
                owner.data.stats.movementSpeed /= Slow;
        }
    }
}
