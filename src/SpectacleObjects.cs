/*
 * Shows spectacle effects for abilities and draws the sprites they use. Avatar follows a player as
 * a large breathing figure that fades in and out; CutMark shows a faint guide line and, after a
 * delay, strikes enemies within a radius once and removes itself; IceBlock grows a box from a base
 * point, stuns and hurts enemies inside it at spawn, turns solid once nobody overlaps it and
 * shatters when its time ends. SpectacleSprites builds each texture pixel by pixel on first
 * request and returns the cached Sprite after that. Damage, stuns and pushes are sent only from
 * the client whose owner view IsMine.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimeCrossoverClash
{
    // A large figure looming behind the player, breathing and fading in and out.
    public class Avatar : MonoBehaviour
    {
        private Player player;
        private SpriteRenderer sr;
        private Color tint;
        private float born, until, scale;

        public static void Spawn(Player p, HeroLook look, float scale, Color tint, float seconds)
        {
            GameObject go = new GameObject("Avatar");
            Avatar a = go.AddComponent<Avatar>();
            a.player = p;
            a.sr = go.AddComponent<SpriteRenderer>();
            a.sr.sprite = HeroSprites.Humanoid(look);
            a.sr.sortingOrder = 26;
            a.tint = tint;
            a.scale = scale;
            a.born = Time.time;
            a.until = Time.time + seconds;
            // Runs one update at once so the figure is placed, scaled and faded before its first
            // rendered frame.
            a.LateUpdate();
        }

        private void LateUpdate()
        {
            // Lives 0.4 s past until so the fade-out can finish.
            if (player == null || player.data.dead || Time.time >= until + 0.4f)
            {
                UnityEngine.Object.Destroy(gameObject);
                return;
            }
            float age = Time.time - born;
            // Fades in over the first 0.4 s and out over the 0.4 s after until, e.g. seconds 3
            // gives full fade from 0.4 to 3.0 and zero at 3.4.
            float fade = Mathf.Min(Mathf.Clamp01(age / 0.4f), Mathf.Clamp01((until + 0.4f - Time.time) / 0.4f));
            transform.position = player.transform.position + Vector3.up * scale * 0.45f + Vector3.forward * 0.5f;
            // Breathes by ±3% and grows from 0.6 to full size along with the fade.
            transform.localScale = Vector3.one * scale * (1f + 0.03f * Mathf.Sin(age * 3f)) * Mathf.Lerp(0.6f, 1f, fade);
            sr.flipX = player.data.aimDirection.x < 0f;
            Color c = tint;
            // Alpha is tint alpha times fade times a flicker between 0.85 and 1.
            c.a *= fade * (0.85f + 0.15f * Mathf.Sin(age * 8f));
            sr.color = c;
        }
    }

    // A faint line that becomes a real cut after a delay.
    public class CutMark : MonoBehaviour
    {
        private Player owner;
        private float until, radius, damage;
        private Color color;

        /// <summary>
        /// The angle is in degrees; the guide line is 2*radius long and lasts delay+0.1 so it stays
        /// visible until the cut lands.
        /// </summary>
        public static void Spawn(Player owner, Vector2 at, float angle, float delay, float radius, float damage, Color c)
        {
            GameObject go = new GameObject("CutMark");
            go.transform.position = at;
            CutMark m = go.AddComponent<CutMark>();
            m.owner = owner;
            m.until = Time.time + delay;
            m.radius = radius;
            m.damage = damage;
            m.color = c;
            Vector2 half = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) * radius;
            LineFx.Spawn(at - half, at + half, HeroSprites.Line(), new Color(c.r, c.g, c.b, 0.5f), 0.06f, delay + 0.1f);
        }

        private void Update()
        {
            if (Time.time < until) return;

            Vector2 at = transform.position;
            // The real cut uses a fresh random angle from 0 to 180 degrees, unrelated to the
            // guide's angle, and is 2.8*radius long.
            float angle = UnityEngine.Random.Range(0f, 180f) * Mathf.Deg2Rad;
            Vector2 cut = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * radius * 1.4f;
            // A white line and a wider colored line are drawn over the same span.
            LineFx.Spawn(at - cut, at + cut, HeroSprites.Line(), Color.white, 0.5f, 0.3f);
            LineFx.Spawn(at - cut, at + cut, HeroSprites.Line(), color, 0.9f, 0.3f);
            RingFx.Spawn(at, new Color(color.r, color.g, color.b, 0.9f), 0.2f, radius * 1.3f, 0.3f);
            Sfx.Play("slash", 0.8f, UnityEngine.Random.Range(0.8f, 1.1f));
            ScreenFx.Shake(6f);

            if (owner != null && owner.data.view.IsMine)
            {
                foreach (Player p in PlayerManager.instance.players)
                {
                    if (p.teamID == owner.teamID || p.data.dead) continue;
                    // Reach is the radius plus 0.4 of the player's x scale, so larger players are
                    // caught from further out.
                    if (Vector2.Distance(p.transform.position, at) > radius + p.transform.localScale.x * 0.4f) continue;
                    HeroStats.Deal(owner, p, cut.normalized, damage);
                    // The push follows the cut direction at 14, plus 8 upward.
                    HeroNet.SendPush(p, cut.normalized * 14f + Vector2.up * 8f, 0.15f);
                }
            }
            // The mark strikes once and is removed.
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    // A wall of ice that rises from the ground, freezes who it catches and turns solid once clear.
    public class IceBlock : MonoBehaviour
    {
        /// <summary>
        /// Field accessor for PlayerCollision's private "mask" field, read by SolidLayer.
        /// </summary>
        private static readonly HarmonyLib.AccessTools.FieldRef<PlayerCollision, LayerMask> CollisionMaskRef =
            HarmonyLib.AccessTools.FieldRefAccess<PlayerCollision, LayerMask>("mask");

        private Player owner;
        private BoxCollider2D col;
        private SpriteRenderer sr;
        private float born, until, height, width;
        private Vector2 bottom;

        public static void Spawn(Player owner, Vector2 bottom, float width, float height, float seconds)
        {
            GameObject go = new GameObject("Ice");
            // The layer is picked from the player's collision mask so players bump into the block
            // once its collider is on.
            go.layer = SolidLayer(owner);
            IceBlock b = go.AddComponent<IceBlock>();
            b.owner = owner;
            b.bottom = bottom;
            b.width = width;
            b.height = height;
            b.born = Time.time;
            b.until = Time.time + seconds;
            b.sr = go.AddComponent<SpriteRenderer>();
            b.sr.sprite = SpectacleSprites.Ice();
            b.sr.sortingOrder = 20;
            b.col = go.AddComponent<BoxCollider2D>();
            // Unit collider scaled by the transform to width by height; it starts disabled so
            // players caught inside are not shoved out.
            b.col.size = Vector2.one;
            b.col.enabled = false;
            b.Grow(0.05f);
            Sfx.Play("zap", 0.5f, 0.6f);

            if (owner.data.view.IsMine)
            {
                foreach (Player p in PlayerManager.instance.players)
                {
                    if (p.teamID == owner.teamID || p.data.dead) continue;
                    // The spawn hit tests the full final box with a 0.6 margin, even though the
                    // block has only grown to 5% at this point.
                    if (!b.Covers(p.transform.position, 0.6f)) continue;
                    HeroNet.SendStun(p, 1.6f);
                    HeroNet.SendBurnFx(p, 1.6f, 2);
                    HeroStats.Deal(owner, p, Vector2.up, 10f);
                }
            }
        }

        // The lowest layer the player collides with, so the wall stops him like the floor does.
        private static int SolidLayer(Player p)
        {
            try
            {
                PlayerCollision pc = p.GetComponent<PlayerCollision>();
                int bits = pc != null ? CollisionMaskRef(pc).value : 0;
                // Returns the index of the lowest set bit, e.g. a mask of 0x300 gives layer 8; no
                // component, an empty mask or an exception all fall back to 0.
                for (int i = 0; i < 32; i++)
                {
                    if ((bits & (1 << i)) != 0)
                        return i;
                }
            }
            catch { }
            return 0;
        }

        private bool Covers(Vector2 p, float margin)
        {
            // Axis-aligned test against the full-height box centered on bottom.x, widened by the
            // margin on every side.
            return Mathf.Abs(p.x - bottom.x) <= width / 2f + margin
                && p.y >= bottom.y - margin
                && p.y <= bottom.y + height + margin;
        }

        private void Grow(float k)
        {
            // The base stays at bottom while the height grows, so the center sits at half the
            // current height; the 0.05 floor keeps the scale from reaching zero.
            float h = height * k;
            transform.position = bottom + Vector2.up * h / 2f;
            transform.localScale = new Vector3(width, Mathf.Max(0.05f, h), 1f);
        }

        private void Update()
        {
            if (Time.time >= until)
            {
                Shatter();
                return;
            }
            // Reaches full height 0.18 s after spawn.
            float k = (Time.time - born) / 0.18f;
            Grow(Mathf.Clamp01(k));

            // Once grown, the collider turns on only when no living player of any team, the owner
            // included, is within 0.5 of the box; this is retried every frame and never turned off
            // again.
            if (!col.enabled && k >= 1f)
            {
                bool clear = true;
                foreach (Player p in PlayerManager.instance.players)
                {
                    if (!p.data.dead && Covers(p.transform.position, 0.5f))
                        clear = false;
                }
                if (clear)
                    col.enabled = true;
            }

            Color c = sr.color;
            // Semi-transparent while passable and nearly opaque once solid, overriding the
            // sprite's own alpha.
            c.a = col.enabled ? 0.95f : 0.6f;
            sr.color = c;
        }

        private void Shatter()
        {
            for (int i = 0; i < 6; i++)
            {
                // Six shards are spread over random points inside the box and drift with random
                // velocities up to 4.
                Vector2 at = bottom + new Vector2(UnityEngine.Random.Range(-width, width) * 0.5f, UnityEngine.Random.Range(0f, height));
                RingFx.Spawn(at, new Color(0.8f, 0.95f, 1f, 0.8f), 0.3f, 0.05f, 0.5f, true, null, UnityEngine.Random.insideUnitCircle * 4f);
            }
            Sfx.Play("zap", 0.4f, 1.6f);
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    // Sprites drawn pixel by pixel once and cached.
    public static class SpectacleSprites
    {
        private static Sprite galaxy;
        private static Sprite hellscape;
        private static Sprite shrine;
        private static Sprite ice;

        /// <summary>
        /// Fills every pixel through the callback, starting from the bottom row, and uploads once
        /// with Apply; no mipmaps. Each sprite here uses its width as pixels per unit, so it is one
        /// world unit wide and IceBlock's scale sets its size directly.
        /// </summary>
        private static Sprite Make(int w, int h, Func<int, int, Color> pixel, float ppu, Vector2 pivot)
        {
            Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    tex.SetPixel(x, y, pixel(x, y));
            tex.Apply();
            return Sprite.Create(tex, new Rect(0f, 0f, w, h), pivot, ppu);
        }

        public static Sprite Galaxy()
        {
            if (galaxy != null) return galaxy;

            // A fixed seed gives the same stars on every run; 900 draws over 65536 pixel indices,
            // with duplicates merged by the set.
            System.Random rng = new System.Random(3);
            HashSet<int> stars = new HashSet<int>();
            for (int i = 0; i < 900; i++)
                stars.Add(rng.Next(65536));

            galaxy = Make(256, 256, (x, y) =>
            {
                // Offset from the exact center, so r is 0 at the middle and 1 at the disc edge;
                // pixels outside the disc are transparent.
                Vector2 off = new Vector2(x - 127.5f, y - 127.5f);
                float r = off.magnitude / 128f;
                if (r > 1f) return new Color(0f, 0f, 0f, 0f);
                // Angle minus a log of the radius traces spiral arms, the sixth power sharpens
                // them and (1-r) dims them outward; the +0.02 keeps the log finite at the center.
                float arm = Mathf.Pow(Mathf.Abs(Mathf.Cos(Mathf.Atan2(off.y, off.x) - Mathf.Log(r + 0.02f) * 3.2f)), 6f) * (1f - r);
                float core = Mathf.Clamp01(1f - r * 4f);
                Color c = Color.Lerp(new Color(0.02f, 0.02f, 0.08f), new Color(0.15f, 0.25f, 0.7f), arm * 1.4f);
                c = Color.Lerp(c, new Color(0.9f, 0.95f, 1f), core * core + arm * arm * 0.6f);
                // y*256+x matches the star indices drawn above, one per pixel.
                if (stars.Contains(y * 256 + x))
                    c = Color.Lerp(c, Color.white, 0.9f);
                // Opaque for r up to about 0.917, with only the outer rim fading to transparent.
                c.a = Mathf.Clamp01((1f - r) * 12f);
                return c;
            }, 256f, new Vector2(0.5f, 0.5f));
            return galaxy;
        }

        public static Sprite Hellscape()
        {
            if (hellscape != null) return hellscape;

            // A fixed seed gives 70 cut segments, each a center point and a unit direction at an
            // angle between 0 and π.
            System.Random rng = new System.Random(9);
            List<Vector4> cuts = new List<Vector4>();
            for (int i = 0; i < 70; i++)
            {
                float angle = (float)rng.NextDouble() * Mathf.PI;
                cuts.Add(new Vector4(rng.Next(256), rng.Next(256), Mathf.Cos(angle), Mathf.Sin(angle)));
            }

            hellscape = Make(256, 256, (x, y) =>
            {
                Vector2 off = new Vector2(x - 127.5f, y - 127.5f);
                float r = off.magnitude / 128f;
                if (r > 1f) return new Color(0f, 0f, 0f, 0f);
                // Bright red at the center darkening toward the edge.
                Color c = Color.Lerp(new Color(0.55f, 0.03f, 0.06f), new Color(0.12f, 0f, 0.02f), r);
                foreach (Vector4 cut in cuts)
                {
                    Vector2 rel = new Vector2(x - cut.x, y - cut.y);
                    Vector2 dir = new Vector2(cut.z, cut.w);
                    float along = Vector2.Dot(rel, dir);
                    float across = Mathf.Abs(rel.x * dir.y - rel.y * dir.x);
                    // along is the distance along the cut and across the distance from its line;
                    // the width tapers from 1 at the middle to 0.2 at the ends, 24 pixels out. The
                    // first matching cut wins.
                    if (Mathf.Abs(along) < 24f && across < 1f - Mathf.Abs(along) / 30f)
                    {
                        c = Color.Lerp(c, new Color(1f, 0.8f, 0.8f), 0.8f);
                        break;
                    }
                }
                c.a = Mathf.Clamp01((1f - r) * 12f);
                return c;
            }, 256f, new Vector2(0.5f, 0.5f));
            return hellscape;
        }

        public static Sprite Shrine()
        {
            if (shrine != null) return shrine;

            shrine = Make(128, 128, (x, y) =>
            {
                // u and v run 0 to 1 across the texture.
                float u = x / 127f;
                float v = y / 127f;
                // The roof bands narrow as they rise: the lower roof's half width goes from 0.48
                // at v 0.62 to 0.33 at 0.72.
                bool roof = v > 0.62f && v < 0.72f && Mathf.Abs(u - 0.5f) < 0.48f - (v - 0.62f) * 1.5f;
                bool upperRoof = v > 0.8f && v < 0.88f && Mathf.Abs(u - 0.5f) < 0.36f - (v - 0.8f) * 1.5f;
                bool walls = v > 0.1f && v <= 0.62f && Mathf.Abs(u - 0.5f) < 0.36f;
                bool upperWalls = v >= 0.72f && v <= 0.8f && Mathf.Abs(u - 0.5f) < 0.26f;
                bool door = v > 0.12f && v < 0.42f && Mathf.Abs(u - 0.5f) < 0.17f;
                // The door has light stripes in a top band and a bottom band, 24 per texture
                // width, with the bottom band shifted half a stripe.
                if (door && ((v > 0.36f && Mathf.Repeat(u * 24f, 1f) < 0.5f) || (v < 0.18f && Mathf.Repeat(u * 24f + 0.5f, 1f) < 0.5f)))
                    return new Color(0.95f, 0.92f, 0.85f, 1f);
                if (door)
                    return new Color(0.5f, 0f, 0.05f, 1f);
                if (roof || upperRoof || walls || upperWalls)
                    return new Color(0.06f, 0.02f, 0.03f, 1f);
                return new Color(0f, 0f, 0f, 0f);
            }, 128f, new Vector2(0.5f, 0.1f));
            return shrine;
        }

        public static Sprite Ice()
        {
            if (ice != null) return ice;

            ice = Make(32, 32, (x, y) =>
            {
                // Vertical gradient from deeper blue at the bottom to pale at the top.
                Color c = Color.Lerp(new Color(0.55f, 0.8f, 0.95f), new Color(0.85f, 0.97f, 1f), y / 31f);
                // The top three rows and both side columns are white, forming a rim.
                if (y > 28 || x == 0 || x == 31)
                    c = Color.white;
                // Two modular patterns add faint diagonal streaks.
                if ((x + y * 2) % 23 == 0 || (x * 3 - y) % 29 == 0)
                    c = Color.Lerp(c, Color.white, 0.6f);
                c.a = 0.95f;
                return c;
            }, 32f, new Vector2(0.5f, 0.5f));
            return ice;
        }
    }
}
