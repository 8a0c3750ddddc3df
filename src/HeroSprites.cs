/*
 * Builds every sprite the game draws for heroes and effects by filling textures pixel by pixel,
 * and keeps each one in a static dictionary so it is built only once per key. Hero bodies come
 * from a baked PNG when one loads; otherwise PartAt labels each pixel with a part index by testing
 * ellipse, capsule and triangle shapes. Humanoid then turns those labels into shaded colours, a
 * dark outline and a glow halo. The effect sprites (fist, slashes, ring, orbs, knife, star and
 * others) are single closed-form pixel functions passed to Make. Most are white or grey so callers
 * can tint them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimeCrossoverClash
{
    // Procedural hero visuals:
    //   - humanoid body from stacked ellipse/capsule/triangle masses
    //   - a small eye, hidden under a blindfold
    //   - hero-specific hair and headwear overlays
    //   - the hero's signature weapon, sheathed on the back
    //   - dark outline on part edges and a soft glow halo around the silhouette
    public static class HeroSprites
    {
        /// <summary>
        /// Texture size of the procedural hero. Body shapes are laid out in their own coordinates
        /// and shifted right into this frame.
        /// </summary>
        private const int SoulW = 140;
        private const int SoulH = 168;
        /// <summary>
        /// PartAt receives the texture column minus Shift, so a body-space point at x 60 lands in
        /// texture column 74.
        /// </summary>
        private const int Shift = 14; // procedural pass body x + Shift
        /// <summary>
        /// Shared by every sprite factory for the life of the process. Keys are fixed names, or a
        /// prefix plus the look's Key, so two looks with the same Key share one sprite.
        /// </summary>
        private static readonly Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();
        private static readonly Color Clear = new Color(0, 0, 0, 0);

        private static Sprite Cached(string key, Func<Sprite> make)
        {
            // Unity's overloaded null check also treats a destroyed sprite as null, so a destroyed
            // entry is rebuilt instead of returned.
            if (cache.TryGetValue(key, out Sprite existing) && existing != null) return existing;
            return cache[key] = make();
        }

        /// <summary>
        /// Calls pixel once for each (x, y), with y counted from the bottom row. The pixels per
        /// unit of h / unitsTall makes the finished sprite exactly unitsTall world units high.
        /// </summary>
        private static Sprite Make(int w, int h, float unitsTall, Vector2 pivot, Func<int, int, Color> pixel)
        {
            Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++) tex.SetPixel(x, y, pixel(x, y));
            }
            // Apply uploads the SetPixel writes. Without it the sprite would show the texture's
            // initial contents.
            tex.Apply();
            return Sprite.Create(tex, new Rect(0, 0, w, h), pivot, h / unitsTall);
        }

        // Costume-layer sprite: the look's texture alone, drawn ON TOP of the
        // base body (the base keeps the ragdoll geometry's silhouette, this
        // only replaces how that silhouette reads).
        public static Sprite Costume(HeroLook look)
        {
            string key = "costume_" + look.Key;
            // This bypasses Cached, and a failed load is stored as null, so later calls return
            // null at once without trying to load the file again.
            if (cache.TryGetValue(key, out Sprite cached)) return cached;
            Texture2D tex = CardArt.LoadTexture(look.Key + "_costume.png", false);
            Sprite sprite = tex != null ? Sprite.Create(tex,
                new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.375f), tex.width * 80f / 400f) : null;
            cache[key] = sprite;
            return sprite;
        }

        // Full humanoid sprite: flat base coat, shaded body drawn from primitives,
        // eye and hero attributes on top, dark outline on part edges.
        public static Sprite Humanoid(HeroLook look)
        {
            // Primary path: a baked PNG texture for the hero. The procedural
            // pass below is only the fallback when the texture is missing.
            return Cached("hero_" + look.Key, () =>
            {
                Texture2D baked = CardArt.LoadTexture(look.Key + ".png", false);
                if (baked != null)
                    return Sprite.Create(baked, new Rect(0, 0, baked.width, baked.height),
                        new Vector2(0.5f, 0.5f), baked.height / 2.5f);
                // Labels are worked out once here, because Edge and Near in the colour pass need
                // to read neighbouring labels and not just the current pixel.
                int[,] part = new int[SoulW, SoulH]; // 0 clear, 1 outfit, 2 skin, 3 hair, 4 accent, 5 eye, 6 weapon
                for (int y = 0; y < SoulH; y++)
                {
                    for (int x = 0; x < SoulW; x++) part[x, y] = PartAt(look, x - Shift, y);
                }
                // unitsTall works out to 2.625 for 168 rows, which is 64 pixels per unit. The
                // pivot fraction puts the pivot on pixel row 80.
                return Make(SoulW, SoulH, 2.5f * SoulH / 160f, new Vector2(0.5f, 0.47619048f), (x, y) =>
                {
                    Color c;
                    int p = part[x, y];
                    if (p != 0)
                    {
                        // A diagonal brightness ramp from 0.8 at the bottom-left corner to just
                        // under 1.15 at the top-right. A pixel at (70, 84) gets 0.975.
                        float shade = Mathf.Lerp(0.8f, 1.15f, x / 140f * 0.5f + y / 168f * 0.5f);
                        switch (p)
                        {
                            case 2: c = look.Skin   * shade; break;
                            case 3: c = look.Hair   * shade; break;
                            case 4: c = look.Accent * shade; break;
                            case 5: c = look.Eye; break;
                            // The weapon is a pale steel tinted a quarter of the way toward the
                            // look's glow colour.
                            case 6: c = Color.Lerp(new Color(0.85f, 0.9f, 1f), look.Glow, 0.25f) * shade; break;
                            default: c = look.Outfit * shade; break;
                        }
                        // Outline pixels are pulled 65% of the way toward a near-black violet.
                        if (Edge(part, x, y)) c = Color.Lerp(c, new Color(0.08f, 0.06f, 0.12f), 0.65f);
                        c.a = 1f;
                    }
                    else if (Near(part, x, y, 2))
                    {
                        c = look.Glow;
                        c.a = 0.55f;
                    }
                    else
                    {
                        c = Clear;
                    }
                    // Alpha is zero at or below row 8 and reaches full at row 58, so row 33 keeps
                    // half its alpha. This dims the feet and any halo near them.
                    c.a *= Mathf.Clamp01((y - 8f) / 50f); // fade out toward the feet
                    return c;
                });
            });
        }

        // Part index at a pixel: eye, hair and weapon first, then head, hands and body.
        private static int PartAt(HeroLook look, int x, int y)
        {
            // The first matching shape wins. Because the eye is tested before hair and head, and
            // hair and weapon before the body, overlays paint over the base masses.
            Vector2 p = new Vector2(x, y);

            // Eye, hidden under a blindfold.
            if (look.Style != HairStyle.Blindfold && Ellipse(p, new Vector2(67, 133), 3f, 1.8f)) return 5;

            // Hair returns 3 for hair or 4 for headwear, which the colour pass treats as accent.
            int hair = Hair(look.Style, p);
            if (hair != 0) return hair;
            if (Blade(look.Weapon, p)) return 6;

            // Head.
            if (Ellipse(p, new Vector2(60, 132), 13, 15)) return 2;

            // Neck.
            if (Capsule(p, new Vector2(56, 112), new Vector2(56, 118), 7)) return 2;

            // Hands.
            if (Ellipse(p, new Vector2(30, 70), 8, 8) || Ellipse(p, new Vector2(102, 98), 8, 8)) return 2;

            // Accent bands.
            if (Capsule(p, new Vector2(46, 112), new Vector2(66, 112), 3)) return 4; // collar
            // The belt reuses the torso's widening formula for rows 60 to 66, so it always spans
            // the torso exactly, with a half-width of about 14.6 at row 60.
            if (y >= 60 && y <= 66 && Mathf.Abs(x - 56) <= Mathf.Lerp(13f, 24f, (y - 52f) / 54f)) return 4; // belt

            // Shoulders, torso and legs.
            if (Capsule(p, new Vector2(38, 104), new Vector2(76, 104), 11)) return 1;
            // The torso half-width grows linearly from 13 at row 52 to 24 at row 106, so the body
            // widens toward the shoulders.
            if (y >= 52 && y <= 106 && Mathf.Abs(x - 56) <= Mathf.Lerp(13f, 24f, (y - 52f) / 54f)) return 1;
            if (y >= 8 && y < 52)
            {
                // The lower body is one tapered mass. Its centre slides from x 40 at row 8 to x 56
                // at row 52, while its half-width grows from 3 to 13.
                float t = (y - 8f) / 44f;
                if (Mathf.Abs(x - Mathf.Lerp(40f, 56f, t)) <= Mathf.Lerp(3f, 13f, t)) return 1;
            }

            // Arms.
            if (Capsule(p, new Vector2(36, 102), new Vector2(30, 76), 7)) return 1;
            if (Capsule(p, new Vector2(76, 102), new Vector2(88, 84), 7)) return 1;
            if (Capsule(p, new Vector2(88, 84), new Vector2(98, 94), 6)) return 1;
            return 0;
        }

        // Hero hair masses: a rounded crown with triangle spikes, or headwear.
        private static int Hair(HairStyle style, Vector2 p)
        {
            // The band-style overlays (Headband, Blindfold) clip a horizontal strip of this
            // head-sized ellipse so the band follows the skull.
            Vector2 crown = new Vector2(60, 132); // head center
            switch (style)
            {
                case HairStyle.Spiky:
                    // The hair cap is the upper part of an ellipse, cut off below row 136 so the
                    // face stays visible. Triangle spikes are then added around it.
                    if (Ellipse(p, new Vector2(57, 141), 15, 9) && p.y >= 136) return 3;
                    if (Tri(p, new Vector2(44, 142), new Vector2(56, 146), new Vector2(38, 162))) return 3;
                    if (Tri(p, new Vector2(52, 146), new Vector2(64, 146), new Vector2(54, 166))) return 3;
                    if (Tri(p, new Vector2(60, 146), new Vector2(72, 142), new Vector2(72, 162))) return 3;
                    if (Tri(p, new Vector2(46, 132), new Vector2(48, 144), new Vector2(28, 150))) return 3;
                    if (Tri(p, new Vector2(66, 144), new Vector2(76, 138), new Vector2(82, 152))) return 3;
                    return 0;

                case HairStyle.SuperSpiky:
                    if (Ellipse(p, new Vector2(57, 141), 15, 9) && p.y >= 136) return 3;
                    if (Tri(p, new Vector2(42, 140), new Vector2(54, 146), new Vector2(34, 166))) return 3;
                    if (Tri(p, new Vector2(50, 146), new Vector2(62, 146), new Vector2(50, 167))) return 3;
                    if (Tri(p, new Vector2(58, 146), new Vector2(70, 144), new Vector2(64, 167))) return 3;
                    if (Tri(p, new Vector2(64, 144), new Vector2(76, 138), new Vector2(80, 160))) return 3;
                    if (Tri(p, new Vector2(46, 130), new Vector2(48, 144), new Vector2(26, 156))) return 3;
                    return 0;

                case HairStyle.StrawHat:
                    // The brim is tested before the crown, and hair is tested last, so the hat
                    // hides any hair it overlaps.
                    if (Ellipse(p, new Vector2(60, 143), 23, 3.5f)) return 4; // brim
                    if (p.y >= 143 && Ellipse(p, new Vector2(60, 145), 13, 9)) return 4; // crown
                    if (Ellipse(p, new Vector2(56, 138), 15, 6)) return 3; // hair under the hat
                    return 0;

                case HairStyle.Headband:
                    if (p.y >= 137 && p.y <= 142 && Ellipse(p, crown, 14, 16)) return 4;
                    // For pixels outside the band, the result falls through to the Spiky shapes,
                    // so Headband is Spiky hair with an accent band on top.
                    return Hair(HairStyle.Spiky, p); // spiky hair around the band

                case HairStyle.Messy:
                    if (Ellipse(p, new Vector2(58, 140), 15, 9) && p.y >= 134) return 3;
                    if (Tri(p, new Vector2(48, 144), new Vector2(58, 146), new Vector2(46, 154))) return 3;
                    if (Tri(p, new Vector2(58, 146), new Vector2(68, 144), new Vector2(66, 154))) return 3;
                    if (Tri(p, new Vector2(66, 140), new Vector2(74, 136), new Vector2(78, 144))) return 3;
                    if (Tri(p, new Vector2(46, 136), new Vector2(46, 144), new Vector2(36, 140))) return 3;
                    return 0;

                case HairStyle.Bald:
                    return 0;

                case HairStyle.Blindfold:
                    if (p.y >= 129 && p.y <= 137 && Ellipse(p, crown, 14, 16)) return 4;
                    if (Ellipse(p, new Vector2(56, 144), 15, 8) && p.y >= 138) return 3;
                    if (Tri(p, new Vector2(44, 144), new Vector2(56, 148), new Vector2(40, 164))) return 3;
                    if (Tri(p, new Vector2(52, 148), new Vector2(66, 148), new Vector2(58, 167))) return 3;
                    if (Tri(p, new Vector2(62, 146), new Vector2(72, 140), new Vector2(76, 160))) return 3;
                    return 0;

                case HairStyle.Undercut:
                    if (Ellipse(p, new Vector2(58, 141), 15, 8) && p.y >= 135) return 3;
                    if (Capsule(p, new Vector2(62, 140), new Vector2(72, 132), 3)) return 3;
                    return 0;

                case HairStyle.Flame:
                    if (Ellipse(p, new Vector2(57, 141), 15, 9) && p.y >= 135) return 3;
                    // Each flame spike turns to accent colour past a cutoff (above a row, or left
                    // of a column), which gives the tips a second colour.
                    if (Tri(p, new Vector2(48, 144), new Vector2(62, 146), new Vector2(26, 162))) return p.y > 153 ? 4 : 3;
                    if (Tri(p, new Vector2(44, 136), new Vector2(50, 146), new Vector2(22, 146))) return p.x < 32 ? 4 : 3;
                    if (Tri(p, new Vector2(56, 146), new Vector2(70, 144), new Vector2(44, 166))) return p.y > 156 ? 4 : 3;
                    if (Tri(p, new Vector2(46, 128), new Vector2(46, 138), new Vector2(24, 128))) return p.x < 32 ? 4 : 3;
                    return 0;

                case HairStyle.Chainsaw:
                    // Cutter teeth-and-bar cap.
                    if (p.x >= 66 && p.x <= 94 && p.y >= 138 && p.y <= 146)
                    {
                        // A block from columns 66 to 94 and rows 138 to 146. On the top and bottom
                        // rows, columns whose x/3 is even are cut out, which notches the edges.
                        // Column 66 (66/3=22) is cleared on rows 138 and 146, while column 69
                        // stays filled.
                        return ((int)p.x / 3) % 2 == 0 && (p.y < 139 || p.y > 145) ? 0 : 4;
                    }
                    if (Ellipse(p, new Vector2(57, 140), 15, 8) && p.y >= 136) return 3;
                    return 0;

                case HairStyle.Long:
                    if (Ellipse(p, new Vector2(57, 141), 15, 8) && p.y >= 135) return 3;
                    if (Capsule(p, new Vector2(48, 140), new Vector2(42, 118), 6)) return 3;
                    if (Capsule(p, new Vector2(42, 118), new Vector2(40, 98), 4)) return 3;
                    if (Capsule(p, new Vector2(70, 140), new Vector2(74, 124), 2.5f)) return 3;
                    return 0;

                case HairStyle.Wild:
                    if (Ellipse(p, new Vector2(58, 141), 15, 8) && p.y >= 136) return 3;
                    if (Tri(p, new Vector2(46, 144), new Vector2(56, 146), new Vector2(44, 167))) return 3;
                    if (Tri(p, new Vector2(54, 146), new Vector2(64, 146), new Vector2(58, 167))) return 3;
                    if (Tri(p, new Vector2(62, 146), new Vector2(72, 142), new Vector2(72, 165))) return 3;
                    if (Tri(p, new Vector2(42, 138), new Vector2(50, 146), new Vector2(34, 160))) return 3;
                    return 0;

                default:
                    // Any other style gets only the basic rounded cap.
                    return Ellipse(p, new Vector2(58, 140), 15, 8) && p.y >= 136 ? 3 : 0;
            }
        }

        // Signature weapons: a blade with a hilt on the back for swords,
        // a pair of thin blades for daggers; none otherwise.
        private static bool Blade(Weapon w, Vector2 p)
        {
            // Coordinates are body-space, so the long blades run up and right from x 104 past the
            // head. The Daggers case also puts a second small blade near the left hand.
            switch (w)
            {
                case Weapon.Katana:
                    return Capsule(p, new Vector2(104, 102), new Vector2(124, 146), 1.8f) ||
                           Capsule(p, new Vector2(100, 94), new Vector2(104, 102), 2.5f);
                case Weapon.BigBlade:
                    return Capsule(p, new Vector2(104, 102), new Vector2(122, 150), 5) ||
                           Capsule(p, new Vector2(100, 94), new Vector2(104, 102), 2.5f);
                case Weapon.Daggers:
                    return Capsule(p, new Vector2(104, 100), new Vector2(116, 118), 1.8f) ||
                           Capsule(p, new Vector2(28, 66), new Vector2(22, 50), 1.8f);
                default:
                    return false;
            }
        }

        // A filled pixel is outlined when a differing 4-way neighbour is empty or
        // hair, or either side is hair, accent or weapon; out-of-frame counts as an edge.
        private static bool Edge(int[,] part, int x, int y)
        {
            // Only the four direct neighbours are checked. A pixel on the texture border always
            // counts as an edge.
            int c = part[x, y];
            for (int n = 0; n < 4; n++)
            {
                int nx = x + (n == 0 ? -1 : (n == 1 ? 1 : 0));
                int ny = y + (n == 2 ? -1 : (n == 3 ? 1 : 0));
                if (nx < 0 || ny < 0 || nx >= SoulW || ny >= SoulH) return true;
                int o = part[nx, ny];
                // Skin next to outfit (2 beside 1) gets no line, so the body reads as one shape.
                // Any part next to empty space or hair is outlined, as is any boundary involving
                // accent or weapon.
                if (o != c && ((o == 0 || o == 3) || (c == 3 || o == 4 || c == 4 || c == 6 || o == 6))) return true;
            }
            return false;
        }

        /// <summary>
        /// Scans a square window of side 2r+1 around (x, y), clipped to the texture, and returns
        /// true on the first non-empty label.
        /// </summary>
        private static bool Near(int[,] part, int x, int y, int r)
        {
            for (int dy = -r; dy <= r; dy++)
            {
                for (int dx = -r; dx <= r; dx++)
                {
                    int nx = x + dx, ny = y + dy;
                    if (nx >= 0 && ny >= 0 && nx < SoulW && ny < SoulH && part[nx, ny] != 0) return true;
                }
            }
            return false;
        }

        // Small bright pixel fist for melee contact effects.
        public static Sprite Fist()
        {
            return Cached("fist", () => Make(32, 32, 0.7f, new Vector2(0.5f, 0.5f), (x, y) =>
            {
                // Distance from a rounded rectangle: dx and dy are how far the pixel lies outside
                // the ±8 by ±6 core around (16, 16).
                float dx = Mathf.Max(0, Mathf.Abs(x - 16) - 8), dy = Mathf.Max(0, Mathf.Abs(y - 16) - 6);
                float d = Mathf.Sqrt(dx * dx + dy * dy);
                // Within 5 pixels of the core the fist is solid grey-white, brightening from 0.75
                // on the left to 1 on the right.
                if (d <= 5)
                {
                    float s = Mathf.Lerp(0.75f, 1f, x / 32f);
                    // On the right side, three single-pixel rows are darkened to 60% to show
                    // finger seams.
                    if (x > 20 && (y == 12 || y == 16 || y == 20)) s *= 0.6f; // knuckle seams
                    return new Color(s, s, s, 1);
                }
                // The next 2 pixels form a half-transparent white rim.
                return d <= 7 ? new Color(1, 1, 1, 0.5f) : Clear;
            }));
        }

        // Diagonal slash sprite: soft white crescent.
        public static Sprite Slash()
        {
            return Cached("slash", () => Make(32, 48, 1.2f, new Vector2(0.4f, 0.5f), (x, y) =>
            {
                // A crescent: pixels inside ellipse d1 but outside the smaller, left-shifted
                // ellipse d2.
                float d1 = new Vector2((x - 2f) / 26f, (y - 23.5f) / 23f).magnitude;
                float d2 = new Vector2((x + 6f) / 26f, (y - 23.5f) / 20f).magnitude;
                if (d1 > 1f || d2 < 1f) return Clear;
                // e is 0 on the outer rim and reaches 1 once d1 falls to 0.875. Alpha therefore
                // goes from 1 at the rim down to 0.5 further in.
                float e = Mathf.Clamp01((1 - d1) * 8);
                return new Color(1, 1, 1, Mathf.Lerp(1, 0.5f, e));
            }));
        }

        // Tall crescent slash.
        public static Sprite Crescent()
        {
            return Cached("crescent", () => Make(32, 64, 1f, new Vector2(0.5f, 0.5f), (x, y) =>
            {
                float d1 = new Vector2((x - 4f) / 26f, (y - 31.5f) / 31f).magnitude;
                float d2 = new Vector2((x + 6f) / 26f, (y - 31.5f) / 26f).magnitude;
                if (d1 > 1f || d2 < 1f) return Clear;
                // Here the weighting is reversed from Slash. The outer rim is fainter (alpha 0.6,
                // white), and the interior is opaque and slightly greyer.
                float e = Mathf.Clamp01((1 - d1) * 6);
                float s = Mathf.Lerp(1f, 0.85f, e);
                return new Color(s, s, s, Mathf.Lerp(0.6f, 1f, e));
            }));
        }


        // Soft aura ring: faint bright ring around a clear middle, faint feathered edge.
        public static Sprite Ring()
        {
            return Cached("ring", () => Make(256, 256, 1f, new Vector2(0.5f, 0.5f), (x, y) =>
            {
                float d = new Vector2(x - 128f, y - 128f).magnitude / 128f;
                // Alpha peaks at 1 at 0.93 of the radius, about pixel 119, and falls to zero 1/22
                // of the radius either side. The band runs from about 113 to 125 pixels out, and
                // the centre is fully clear.
                return new Color(1, 1, 1, Mathf.Clamp01(1 - Mathf.Abs(d - 0.93f) * 22f));
            }));
        }

        // Smooth radial glow fading to the edge, no hard silhouette.
        public static Sprite Glow()
        {
            return Cached("glow", () => Make(64, 64, 1f, new Vector2(0.5f, 0.5f), (x, y) =>
            {
                float d = new Vector2(x - 32f, y - 32f).magnitude / 32f;
                float a = Mathf.Clamp01(1 - d);
                // Squaring the linear falloff softens it: halfway out, alpha is 0.25.
                return new Color(1, 1, 1, a * a);
            }));
        }

        // Soft rounded orb for impact bursts.
        public static Sprite Orb()
        {
            return Cached("orb", () => Make(48, 48, 0.8f, new Vector2(0.5f, 0.5f), (x, y) =>
            {
                // The solid core runs to 0.35 of the radius, with near-opaque alpha to 0.6. Beyond
                // that, ((1-d)/0.4)² eases alpha from 1 to 0, reaching 0.25 at d 0.8.
                float d = new Vector2(x - 23.5f, y - 23.5f).magnitude / 24f;
                if (d > 1f) return Clear;
                if (d < 0.35f) return new Color(1, 1, 1, 1);
                if (d < 0.6f) return new Color(1, 1, 1, 0.95f);
                float a = Mathf.Clamp01((1 - d) / 0.4f);
                return new Color(1, 1, 1, a * a);
            }));
        }

        // Thin knife with a grip, tinted by the attacker at runtime.
        public static Sprite Knife()
        {
            // Laid out along x: a ring pommel in columns 0 to 5, a dark grip in columns 6 to 15,
            // then the blade. The blade half-width tapers from 4 to 0.3 across its 32 columns.
            return Cached("knife", () => Make(48, 12, 0.22499998f, new Vector2(0.5f, 0.5f), (x, y) =>
            {
                float t = x / 48f;
                if (x < 6)
                {
                    float dr = new Vector2(x - 3, y - 5.5f).magnitude;
                    // The pommel is a ring: pixels between radius 1.6 and 3 of (3, 5.5).
                    return dr <= 3 && dr >= 1.6f ? new Color(0.35f, 0.35f, 0.4f, 1) : Clear;
                }
                if (x < 16)
                {
                    return Mathf.Abs(y - 5.5f) <= 1.6f ? new Color(0.25f, 0.2f, 0.25f, 1) : Clear;
                }
                float half = Mathf.Lerp(4f, 0.3f, (x - 16f) / 32f);
                if (Mathf.Abs(y - 5.5f) > half) return Clear;
                // Rows above the centre line are full brightness and those below are at 80%, which
                // gives the blade a lit upper edge.
                float shade = y > 5.5f ? 1f : 0.8f;
                return new Color(0.82f * shade, 0.85f * shade, 0.92f * shade, 1);
            }));
        }

        // Four-point star twinkle, tinted by the caster's status color at runtime.
        public static Sprite Star()
        {
            return Cached("star", () => Make(32, 32, 0.5f, new Vector2(0.5f, 0.5f), (x, y) =>
            {
                Vector2 p = new Vector2(x - 15.5f, y - 15.5f);
                float d = p.magnitude / 16f;
                // A small hole in the centre keeps the middle of the star empty.
                if (d < 0.12f) return Clear;
                float a = Mathf.Atan2(p.y, p.x);
                // The allowed radius is 1 along the four axes (where |cos 2a| is 1) and drops to
                // 0.35 on the diagonals. The sixth power keeps the points narrow.
                float limit = 0.35f + 0.65f * Mathf.Pow(Mathf.Abs(Mathf.Cos(a * 2)), 6);
                if (d > limit) return Clear;
                // Brightness varies with angle, from 0.4 to 1.0, and blue is boosted 5%. This
                // makes the points unevenly lit.
                float b = 0.7f + 0.3f * Mathf.Cos(a * 2 + 0.6f);
                return new Color(b, b, b * 1.05f, 1);
            }));
        }

        // Bright elongated shard, tinted per use by the burst that owns it.
        public static Sprite Shard()
        {
            // unitsTall comes to 0.1875, which is 64 pixels per unit, matching the procedural
            // hero.
            return Cached("shard", () => Make(32, 12, 12f / 32f * 0.5f, new Vector2(0.5f, 0.5f), (x, y) =>
            {
                // Sum of the normalised horizontal and vertical distances, so the shape is a
                // diamond stretched along x.
                float dx = Mathf.Abs(x - 15.5f) / 16f + Mathf.Abs(y - 5.5f) / 6f; // diamond falloff
                if (dx > 1f) return Clear;
                float shade = y > 5 ? 1f : 0.8f;
                // The outer 20% of the diamond is pure white. The inside is pale blue, darker in
                // the lower rows.
                return dx > 0.8f ? new Color(1, 1, 1, 1) : new Color(0.85f * shade, 0.95f * shade, 1f * shade, 0.95f);
            }));
        }

        // Steel-rimmed disc gunmetal in the middle, so it reads as a disc with axis.
        public static Sprite Disc()
        {
            return Cached("disc", () => Make(32, 32, 0.5f, new Vector2(0.5f, 0.5f), (x, y) =>
            {
                Vector2 p = new Vector2(x - 15.5f, y - 15.5f);
                float d = p.magnitude / 16f;
                // Concentric zones from the outside in: a dark steel rim beyond 0.85 of the
                // radius, a grey hub within 0.25, and a shaded band between them.
                if (d > 1f) return Clear;
                if (d > 0.85f) return new Color(0.3f, 0.3f, 0.35f, 1);
                if (d < 0.25f) return new Color(0.5f, 0.5f, 0.55f, 1);
                float a = Mathf.Atan2(p.y, p.x);
                // sin(4a) completes four cycles around the disc, which gives the band four light
                // and four dark lobes.
                float shade = 0.75f + 0.25f * Mathf.Sin(a * 4);
                return new Color(shade, shade, shade, 1);
            }));
        }

        // Pose silhouette with a faint halo for intro overlays.
        public static Sprite Silhouette()
        {
            return Cached("silhouette", () => Make(32, 48, 1.4f, new Vector2(0.5f, 0.4f), (x, y) =>
            {
                Vector2 p = new Vector2(x, y);
                // Stick-figure pose in texture pixels: head, torso, two legs from the hip at (14,
                // 18), one arm forward and one drawn back.
                bool body = Ellipse(p, new Vector2(18, 40), 6, 6.5f) ||    // head
                            Capsule(p, new Vector2(16, 32), new Vector2(14, 18), 5) || // torso
                            Capsule(p, new Vector2(14, 18), new Vector2(22, 4), 2.6f) || // leg
                            Capsule(p, new Vector2(14, 18), new Vector2(6, 6), 2.6f) || // leg
                            Capsule(p, new Vector2(17, 30), new Vector2(27, 26), 2.3f) || // arm
                            Capsule(p, new Vector2(15, 30), new Vector2(6, 23), 2.3f); // arm (windup)
                if (body) return new Color(1, 1, 1, 1); // white = the caster's status tint
                // Halo pixels come only from head and torso proximity (see the vector Near), so
                // limbs get no faint rim of their own.
                return Near(p, 2f) ? new Color(1, 1, 1, 0.35f) : Clear;
            }));
        }

        private static bool Near(Vector2 p, float r)
        {
            // Samples the 3×3 grid of offsets -r, 0 and r, not a full disc, and tests only the
            // head ellipse and torso capsule used in Silhouette.
            for (float oy = -r; oy <= r; oy += r)
            {
                for (float ox = -r; ox <= r; ox += r)
                {
                    Vector2 q = p + new Vector2(ox, oy);
                    if (Ellipse(q, new Vector2(18, 40), 6, 6.5f) ||
                        Capsule(q, new Vector2(16, 32), new Vector2(14, 18), 5)) return true;
                }
            }
            return false;
        }

        // Thin glowing beam, stretched along its length at runtime.
        public static Sprite Line()
        {
            // The pivot is on the left edge, so stretching the sprite along x extends the beam
            // from one end.
            return Cached("line", () => Make(32, 8, 0.25f, new Vector2(0f, 0.5f), (x, y) =>
            {
                // Alpha falls linearly from the centre row to 0.125 at the top and bottom rows.
                float d = Mathf.Abs(y - 3.5f) / 4f;
                return new Color(1, 1, 1, Mathf.Clamp01(1 - d));
            }));
        }

        // Plain white square for full screen flashes (tinted at runtime).
        public static Sprite White()
        {
            // All 16 pixels are opaque white, so a tint colour shows through unchanged.
            return Cached("white", () => Make(4, 4, 1f, new Vector2(0.5f, 0.5f), (x, y) => Color.white));
        }

        private static bool Ellipse(Vector2 p, Vector2 c, float rx, float ry)
        {
            // Normalised distance test: a point is inside when the axis-scaled offsets satisfy dx²
            // + dy² ≤ 1.
            float dx = (p.x - c.x) / rx, dy = (p.y - c.y) / ry;
            return dx * dx + dy * dy <= 1f;
        }

        private static bool Capsule(Vector2 p, Vector2 a, Vector2 b, float r)
        {
            Vector2 ab = b - a;
            // Projects p onto segment a–b and clamps to the ends. The Max guard keeps a
            // zero-length segment from dividing by zero, so it reduces to a circle of radius r
            // around a.
            float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / Mathf.Max(0.0001f, ab.sqrMagnitude));
            return (p - (a + ab * t)).sqrMagnitude <= r * r;
        }

        private static bool Tri(Vector2 p, Vector2 a, Vector2 b, Vector2 c)
        {
            float d1 = Cross(p, a, b), d2 = Cross(p, b, c), d3 = Cross(p, c, a);
            bool neg = d1 < 0 || d2 < 0 || d3 < 0, pos = d1 > 0 || d2 > 0 || d3 > 0;
            // Inside when the three edge tests share a sign. Zero counts as either sign, so points
            // exactly on an edge are inside whatever the winding order.
            return !(neg && pos);
        }

        private static float Cross(Vector2 p, Vector2 a, Vector2 b)
        {
            // 2D cross product of (p − b) and (a − b). Its sign tells which side of line a–b the
            // point p lies on.
            return (p.x - b.x) * (a.y - b.y) - (a.x - b.x) * (p.y - b.y);
        }
    }
}
