/*
 * Draws two screen-space overlays for heroes. CutIn is a self-destroying banner: it builds its own
 * canvas, takes a free vertical band from a shared static list, and slides across the screen on
 * unscaled time for just over a second. It then destroys itself and leaves the list. HeroHud is a
 * lazily created singleton canvas. Arrive fires a cut-in and a key-help strip once per hero title,
 * and Update rescans the local living players four times a second to build or tear down their
 * readouts, while refreshing every readout's gauges and move chips each frame.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnboundLib;
using Photon.Pun;

namespace AnimeCrossoverClash
{
    // A Tekken-style banner: the fighter's portrait slams across the screen, with their name
    // and the anime they come from.
    public class CutIn : MonoBehaviour
    {
        /// <summary>
        /// Phase lengths in seconds: slide in, drift, slide out. Update destroys the card once
        /// their sum, 1.06 s, has passed since born.
        /// </summary>
        const float In = 0.16f, Hold = 0.7f, Out = 0.2f;
        /// <summary>
        /// Keyed by look key. A null entry records that no card art was found, so the file is not
        /// looked up again.
        /// </summary>
        static readonly Dictionary<string, Sprite> portraits = new Dictionary<string, Sprite>();
        /// <summary>
        /// Cards alive now, shared by every Show call so a new card can find a free band. OnDestroy
        /// removes each card, and Show prunes destroyed entries first.
        /// </summary>
        static readonly List<CutIn> showing = new List<CutIn>();
        RectTransform band;
        readonly List<RectTransform> streaks = new List<RectTransform>();
        Image flash;
        /// <summary>
        /// born is the unscaled time at creation; slot is the band index, 0 to 2, that sets the
        /// band's height.
        /// </summary>
        float born, slot;

        public static void Show(string lookKey, string line, string sub, Color color)
        {
            // A null setting counts as on; only an explicit false swaps the banner for a floating
            // PopText.
            if (HeroConfig.CutIns != null && !HeroConfig.CutIns.Value)
            {
                // Cut-ins switched off: a floating label instead.
                PopText.Spawn(line, Vector3.up * 6f, color, 9f, 1.2f, Vector3.up * 0.3f);
                return;
            }
            try
            {
                // Destroyed components compare equal to null in Unity, so this drops cards whose
                // objects are gone before slots are compared.
                showing.RemoveAll(x => x == null);

                var go = new GameObject("CutIn");
                // Kept across scene loads so a card started just before a load still finishes and
                // destroys itself.
                DontDestroyOnLoad(go);
                var c = go.AddComponent<CutIn>();
                c.born = Time.unscaledTime;
                // Up to three cards at once; each takes the first band no showing card holds, so
                // they do not land on top of one another.
                while (c.slot < 2 && showing.Exists(x => x.slot == c.slot)) c.slot++;
                // With bands 0, 1 and 2 all held, the loop above still stops at 2, so the newest
                // card shares band 2 with another.
                showing.Add(c);
                // Build runs after the slot is chosen, because the band's height is computed from
                // it.
                c.Build(lookKey, line, sub, color);
            }
            catch (Exception e) { Debug.Log("[Crossover] no cut-in: " + e.Message); }
        }

        void Build(string lookKey, string line, string sub, Color color)
        {
            // Each card owns its own overlay canvas; sorting order 80 draws it above the hero HUD
            // canvas at 60.
            var canvas = gameObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = 80;
            var scaler = gameObject.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            scaler.matchWidthOrHeight = 0.5f;

            // An oversized white tile covering the whole screen, transparent at first; Update
            // fades its alpha for the impact flash.
            flash = Box(transform, Vector2.zero, new Vector2(4000, 3000), new Color(1, 1, 1, 0)).GetComponent<Image>();

            // Slot 0 puts the band at y 120, slot 1 at -140, slot 2 at -400: 260 apart, so the
            // 230-high bands leave a gap.
            band = Box(transform, new Vector2(0, 120f - slot * 260f), new Vector2(2600, 230), new Color(0.06f, 0.04f, 0.1f, 0.94f));
            // The band tilts -7 degrees; the portrait below turns +7 so it stands upright inside
            // it.
            band.localRotation = Quaternion.Euler(0, 0, -7f);
            Box(band, new Vector2(0, 118), new Vector2(2600, 10), color);
            Box(band, new Vector2(0, -118), new Vector2(2600, 10), color);
            // Fourteen random streaks in the card's colour; their x range matches the band's 2600
            // width so Update can wrap them.
            for (int i = 0; i < 14; i++)
            {
                var s = Box(band, new Vector2(UnityEngine.Random.Range(-1300f, 1300f), UnityEngine.Random.Range(-100f, 100f)),
                    new Vector2(UnityEngine.Random.Range(120f, 420f), UnityEngine.Random.Range(2f, 5f)),
                    new Color(color.r, color.g, color.b, UnityEngine.Random.Range(0.25f, 0.6f)));
                streaks.Add(s);
            }

            // With no card art the portrait is left out and only the text shows.
            var sprite = Portrait(lookKey);
            if (sprite != null)
            {
                var p = Box(band, new Vector2(-560, 0), new Vector2(300, 300), Color.white);
                var img = p.GetComponent<Image>();
                img.sprite = sprite;
                img.preserveAspect = true;
                p.localRotation = Quaternion.Euler(0, 0, 7f);
            }

            // Title and subtitle are children of band, so they move and tilt with it.
            var title = Text(band, line, 86, Color.Lerp(color, Color.white, 0.35f), new Vector2(140, 22), new Vector2(1500, 120));
            title.fontStyle = FontStyles.Bold | FontStyles.Italic;
            var subtitle = Text(band, sub, 30, new Color(0.9f, 0.9f, 0.95f), new Vector2(140, -68), new Vector2(1500, 44));
            subtitle.fontStyle = FontStyles.Italic;
            // Auto-size down (never up) so long names still fit.
            title.enableAutoSizing = true;
            title.fontSizeMin = 40;
            title.fontSizeMax = 86;

            // Running one Update now moves the band to its start x of -2600 before the first frame
            // renders; otherwise it would flash centred for a frame.
            Update();
        }

        void Update()
        {
            float t = Time.unscaledTime - born;
            // Timing uses unscaled time, so the card keeps moving while Time.timeScale is 0. After
            // 1.06 s it is destroyed and OnDestroy frees its slot.
            if (t >= In + Hold + Out)
            {
                Destroy(gameObject);
                return;
            }
            float x;
            // Quadratic ease-out: at t = 0.08, half of In, the factor is 1 - 0.5 * 0.5 = 0.75, so
            // x = -650, already three quarters of the way in.
            if (t < In)
            {
                // Slam in, ease out onto the target.
                x = Mathf.Lerp(-2600f, 0f, 1f - (1f - t / In) * (1f - t / In));
            }
            else if (t < In + Hold)
            {
                // During Hold the band drifts 60 units right, so it never sits still.
                x = Mathf.Lerp(0f, 60f, (t - In) / Hold);
            }
            else
            {
                // The exit covers 2740 units in 0.2 s and ends past the right edge.
                x = Mathf.Lerp(60f, 2800f, (t - In - Hold) / Out);
            }
            band.anchoredPosition = new Vector2(x, band.anchoredPosition.y);
            foreach (var s in streaks)
            {
                // Streaks scroll across the band and wrap around.
                var p = s.anchoredPosition;
                // Streaks run left at 3200 units a second, against the band's own motion.
                p.x -= Time.unscaledDeltaTime * 3200f;
                // Past -1400 a streak jumps 2800 to the right, so the row of streaks looks
                // endless.
                if (p.x < -1400) p.x += 2800;
                s.anchoredPosition = p;
            }
            // The flash starts at 28% white and reaches zero at 0.12 s; at t = 0.06 it is 0.14.
            flash.color = new Color(1, 1, 1, t < 0.12f ? 0.28f * (1f - t / 0.12f) : 0f);
        }

        /// <summary>
        /// Frees this card's slot however the card came to be destroyed.
        /// </summary>
        void OnDestroy() { showing.Remove(this); }

        // The card art doubles as the portrait; cached per look, misses included.
        static Sprite Portrait(string lookKey)
        {
            // Cached nulls count as hits, so a missing file is tried once per look key.
            if (portraits.TryGetValue(lookKey, out var s)) return s;
            var tex = CardArt.LoadTexture(lookKey + "_cardart.png", false);
            s = tex != null ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : null;
            portraits[lookKey] = s;
            return s;
        }

        // Same primitives as the hero HUD, kept separate from it.
        static RectTransform Box(Transform parent, Vector2 pos, Vector2 size, Color color)
        {
            var g = new GameObject("Box", typeof(RectTransform));
            var r = (RectTransform)g.transform;
            r.SetParent(parent, false);
            // Centre anchor and pivot, so pos is an offset from the parent's centre.
            r.anchorMin = r.anchorMax = r.pivot = new Vector2(0.5f, 0.5f);
            r.anchoredPosition = pos;
            r.sizeDelta = size;
            var i = g.AddComponent<Image>();
            // Boxes share a plain white sprite and take their colour by tint; raycastTarget false
            // keeps them from catching clicks.
            i.sprite = HeroSprites.White();
            i.color = color;
            i.raycastTarget = false;
            return r;
        }

        static TextMeshProUGUI Text(Transform parent, string text, float size, Color color,
            Vector2 pos, Vector2 box)
        {
            var g = new GameObject("Text", typeof(RectTransform));
            var r = (RectTransform)g.transform;
            r.SetParent(parent, false);
            r.anchorMin = r.anchorMax = r.pivot = new Vector2(0.5f, 0.5f);
            r.anchoredPosition = pos;
            r.sizeDelta = box;
            var t = g.AddComponent<TextMeshProUGUI>();
            t.text = text;
            t.fontSize = size;
            t.color = color;
            t.alignment = TextAlignmentOptions.Left;
            // Wrapping is off, so each text stays on one line; the title auto-sizes to fit
            // instead.
            t.enableWordWrapping = false;
            t.raycastTarget = false;
            t.outlineWidth = 0.22f;
            t.outlineColor = new Color32(10, 5, 20, 255);
            return t;
        }
    }

    // The local player's per-hero readout: three move slots with their key and ki cost, the ki and
    // ultimate gauges, and the hero's name. Built once the local player's hero exists, and torn
    // down when the hero dies or is swapped, or its assist comes or goes. Cooldowns are read from
    // the hero itself.
    public class HeroHud : MonoBehaviour
    {
        /// <summary>
        /// UI for one slot: back tints red when ki is short, cooldown is a filled overlay, and cost
        /// stays blank for the assist slot.
        /// </summary>
        class Chip
        {
            public Image back, cooldown;
            public TextMeshProUGUI key, name, cost;
        }

        /// <summary>
        /// The readout of one player: its root object, the hero it was built for, and the images
        /// and texts Refresh rewrites each frame.
        /// </summary>
        class Panel
        {
            public GameObject go;
            public Hero hero;
            public Image portrait, ki, ult;
            public TextMeshProUGUI title, kiText, ultText;
            public Chip[] chips;   // 3 move slots + the assist slot
        }

        /// <summary>
        /// Horizontal distance between chips; chips are 106 wide, so each gap is 6.
        /// </summary>
        const float ChipStep = 112f;
        /// <summary>
        /// Left x of the gauges and chips inside a panel, just right of the 150-wide portrait.
        /// </summary>
        const float BarX = 158f;
        const float BarW = 330f;
        static readonly Color KiColor = new Color(0.35f, 0.85f, 1f);
        static readonly Color UltColor = new Color(1f, 0.8f, 0.25f);
        static readonly Color FormColor = new Color(1f, 0.45f, 0.9f);

        static HeroHud instance;
        /// <summary>
        /// One panel per local player, at most four. Rescan adds and removes entries; Update
        /// refreshes them.
        /// </summary>
        readonly Dictionary<Player, Panel> panels = new Dictionary<Player, Panel>();
        // One cut-in per character per match.
        static readonly HashSet<string> introduced = new HashSet<string>();
        RectTransform canvas;
        /// <summary>
        /// Next unscaled time a rescan is due; starting at 0, the first Update rescans at once.
        /// </summary>
        float nextScan;
        /// <summary>
        /// Portrait cache for panels, kept apart from CutIn's; null entries mark missing art.
        /// </summary>
        static readonly Dictionary<string, Sprite> portraits = new Dictionary<string, Sprite>();
        // The first-spawn walkthrough: one strip at the foot of the screen, up for a few
        // seconds per hero.
        GameObject strip;
        /// <summary>
        /// stripGroup fades the whole strip; stripUntil is the unscaled time it is removed.
        /// </summary>
        CanvasGroup stripGroup;
        float stripUntil;

        static HeroHud Get()
        {
            // A destroyed instance also compares equal to null, so a new HUD is built then too.
            if (instance != null) return instance;
            var go = new GameObject("CrossoverHud");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<HeroHud>();
            var canvas = go.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = 60;
            var scaler = go.AddComponent<CanvasScaler>();
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            scaler.referenceResolution = new Vector2(1920, 1080);
            scaler.matchWidthOrHeight = 0.5f;
            instance.canvas = (RectTransform)go.transform;
            return instance;
        }

        /// <summary>
        /// Creates the HUD early so its Update is already running before any hero arrives.
        /// </summary>
        public static void Ensure() { Get(); }

        // The cut-in and key strip every hero gets when it first spawns: its name, its anime,
        // its class. Once per character per match - see introduced.
        public static void Arrive(Hero h)
        {
            try
            {
                if (h == null || introduced.Contains(h.Title)) return;
                // Marked before the cut-in, so an exception below still counts the hero as
                // introduced. Titles are the key, so heroes sharing a title share one intro.
                introduced.Add(h.Title);
                // A hero titled Kai gets the line "KAI!" over a subtitle of its anime and class.
                CutIn.Show(h.Look.Key, h.Title.ToUpper() + "!", h.Info.Anime + "  -  " + h.Class, h.Look.Glow);
                Sfx.Play("awaken", 0.9f, 1f);
                Get().BuildStrip(h);
            }
            catch (Exception e) { Debug.Log("[Crossover] no intro: " + e.Message); }
        }

        void BuildStrip(Hero h)
        {
            // A newer arrival replaces the old strip rather than stacking under it.
            if (strip != null) Destroy(strip);
            // Bottom-centre anchor with a centre pivot puts the strip's middle 120 units above the
            // screen's bottom edge.
            var root = Box(canvas, new Vector2(0.5f, 0f), new Vector2(0.5f, 0.5f),
                new Vector2(0, 120), new Vector2(1300, 64), new Color(0.05f, 0.03f, 0.1f, 0.82f));
            strip = root.gameObject;
            stripGroup = strip.AddComponent<CanvasGroup>();
            // One line: the class's fire combo, then the keys every hero shares.
            string y = "<color=#ffe08a>";
            string line = y + "Fire</color> " + ClassCombo(h.Class) + "   "
                + y + HeroConfig.KeyLabel(0) + "/" + HeroConfig.KeyLabel(1) + "/" + HeroConfig.KeyLabel(2) + "</color> moves (ki)   "
                + y + "Hold " + HeroConfig.ChargeLabel + "</color> charge   "
                + y + HeroConfig.UltLabel + "</color> ultimate   "
                + y + "Block</color> +ki   "
                + y + HeroConfig.GunLabel + "</color> gun";
            var text = Text(root, line, 24, Color.white, new Vector2(0.5f, 0.5f), Vector2.zero, new Vector2(1260, 56), TextAlignmentOptions.Center);
            // TMP never shrinks on its own: auto-size so the whole line fits.
            text.enableAutoSizing = true;
            text.fontSizeMin = 14f;
            text.fontSizeMax = 24f;
            // Up for 8 seconds; Update fades it over the last 0.8.
            stripUntil = Time.unscaledTime + 8f;
        }

        static string ClassCombo(HeroClass c)
        {
            // Each listed class shows its three-hit fire combo; any other class shows jab, jab,
            // kick.
            switch (c)
            {
                case HeroClass.Swordsman: return "slash, slash, launcher";
                case HeroClass.Shinobi: return "kunai, kunai, kunai fan";
                case HeroClass.Caster: return "bolt, bolt, ki blast";
                default: return "jab, jab, kick";
            }
        }

        void Update()
        {
            if (strip != null)
            {
                // Fade: with 0.4 s left, alpha is 0.5; at or below zero the strip is destroyed.
                float left = stripUntil - Time.unscaledTime;
                stripGroup.alpha = Mathf.Clamp01(left / 0.8f);
                if (left <= 0f) { Destroy(strip); strip = null; }
            }
            // Here a null setting counts as off, unlike the cut-in check.
            bool on = HeroConfig.Hud != null && HeroConfig.Hud.Value;
            if (Time.unscaledTime >= nextScan)
            {
                nextScan = Time.unscaledTime + 0.25f;
                // With on false the wanted list is empty, so switching the HUD off tears down
                // every panel at the next scan.
                Rescan(on);
            }
            // The set of panels is rescanned four times a second; their contents every frame.
            foreach (var kv in panels) Refresh(kv.Value);
        }

        void Rescan(bool on)
        {
            var want = new List<Player>();
            // Only players whose view is owned locally, who are alive and who have a main hero get
            // a panel.
            if (on && PlayerManager.instance != null)
                foreach (var pl in PlayerManager.instance.players)
                    if (pl != null && pl.data.view.IsMine && !pl.data.dead && Hero.Main(pl) != null) want.Add(pl);

            // Tear down players that left, died, switched heroes, or gained or lost an assist.
            var gone = new List<Player>();
            // A panel is dropped if its player is no longer wanted, its hero is gone or replaced,
            // or having an assist no longer matches having four chips. Removals are gathered first
            // because the dictionary can't change while it is enumerated.
            foreach (var kv in panels)
                if (!want.Contains(kv.Key) || kv.Value.hero == null || kv.Value.hero != Hero.Main(kv.Key)
                    || (Hero.AssistOf(kv.Key) != null != (kv.Value.chips.Length == 4)))
                    gone.Add(kv.Key);
            // Refresh also skips panels whose object is already gone, so one destroyed between
            // scans does no harm.
            foreach (var pl in gone) { if (panels[pl].go != null) Destroy(panels[pl].go); panels.Remove(pl); }

            // New panels stop at four; a dropped panel frees room at a later scan.
            foreach (var pl in want)
                if (!panels.ContainsKey(pl) && panels.Count < 4)
                    panels[pl] = Build(Hero.Main(pl));

            // Stack the readouts up from the corner - one row each.
            int i = 0;
            // Panels are 158 high and stacked 170 apart from the bottom-left: y = 24, 194, 364,
            // 534.
            foreach (var kv in panels)
                if (kv.Value.go != null) ((RectTransform)kv.Value.go.transform).anchoredPosition = new Vector2(24f, 24 + i++ * 170);
        }

        Panel Build(Hero h)
        {
            // The hero is kept so Rescan can spot a swap by comparing it with the current main
            // hero.
            var pn = new Panel { hero = h };
            var go = new GameObject("HeroPanel", typeof(RectTransform));
            var root = (RectTransform)go.transform;
            root.SetParent(canvas, false);
            // Bottom-left anchor and pivot, so every part below is placed from the panel's
            // bottom-left corner.
            root.anchorMin = root.anchorMax = root.pivot = Vector2.zero;
            root.sizeDelta = new Vector2(620, 158);
            pn.go = go;

            // Accent colour: the look's glow moved 20% toward white, used for the top edge and the
            // name.
            var glow = Color.Lerp(h.Look.Glow, Color.white, 0.2f);
            // Plate
            Box(root, Vector2.zero, Vector2.zero, new Vector2(60, 0), new Vector2(560, 158), new Color(0.05f, 0.03f, 0.1f, 0.7f)).localRotation = Quaternion.Euler(0, 0, 0);
            Box(root, Vector2.zero, Vector2.zero, new Vector2(60, 154), new Vector2(560, 4), glow);

            // Portrait - the fighter's card art, or a tinted tile without it.
            var pt = Box(root, Vector2.zero, Vector2.zero, new Vector2(0, 6), new Vector2(150, 150), Color.white);
            pn.portrait = pt.GetComponent<Image>();
            // Missing art gives a tile tinted with the glow at half alpha instead.
            var tex = Portrait(h.Look.Key);
            if (tex != null) { pn.portrait.sprite = tex; pn.portrait.preserveAspect = true; }
            else pn.portrait.color = new Color(h.Look.Glow.r, h.Look.Glow.g, h.Look.Glow.b, 0.5f);
            pn.title = Text(root, h.Title.ToUpper(), 26, glow, Vector2.zero, new Vector2(BarX, 120), new Vector2(380, 34), TextAlignmentOptions.Left);
            pn.title.fontStyle = FontStyles.Bold | FontStyles.Italic;

            // Ki bar
            pn.ki = Bar(root, new Vector2(BarX, 100), 14, KiColor);
            pn.kiText = Text(root, "", 15, KiColor, Vector2.zero, new Vector2(496, 98), new Vector2(110, 22), TextAlignmentOptions.Left);
            // Ultimate bar with quarter ticks
            pn.ult = Bar(root, new Vector2(BarX, 76), 18, UltColor);
            // Ticks for i = 1 to 3 fall at BarX + 82.5, 165 and 247.5, shifted 1 left so each
            // 2-wide line centres on its quarter.
            for (int i = 1; i < 4; i++)
                Box(root, Vector2.zero, Vector2.zero, new Vector2(BarX + BarW * i / 4f - 1, 76), new Vector2(2, 18), new Color(0.05f, 0.03f, 0.1f, 0.9f));
            pn.ultText = Text(root, "", 15, UltColor, Vector2.zero, new Vector2(496, 75), new Vector2(150, 22), TextAlignmentOptions.Left);

            // Move chips: three moves and, with an assist, a fourth - each with its cooldown.
            bool hasAssist = Hero.AssistOf(h.Owner) != null;
            // Rescan compares this length with 4 to detect an assist coming or going.
            pn.chips = new Chip[hasAssist ? Hero.Slots + 1 : Hero.Slots];
            for (int i = 0; i < pn.chips.Length; i++)
            {
                var c = new Chip();
                // Chips step 112 from BarX: x = 158, 270, 382 and, for the assist, 494, ending at
                // 600 inside the 620-wide panel.
                var cRt = Box(root, Vector2.zero, Vector2.zero, new Vector2(BarX + i * ChipStep, 8), new Vector2(106, 58), new Color(0.12f, 0.1f, 0.2f, 0.95f));
                c.back = cRt.GetComponent<Image>();
                var fill = Box(cRt, Vector2.zero, Vector2.zero, Vector2.zero, new Vector2(106, 58), new Color(0, 0, 0, 0.6f));
                c.cooldown = fill.GetComponent<Image>();
                c.cooldown.type = Image.Type.Filled;
                c.cooldown.fillMethod = Image.FillMethod.Horizontal;
                // Filled from the right, so the dark overlay shrinks toward the right edge as
                // fillAmount falls.
                c.cooldown.fillOrigin = (int)Image.OriginHorizontal.Right;
                // Slots past the moves show the assist key and the assist's title.
                string keyLabel = i < Hero.Slots ? HeroConfig.KeyLabel(i) : HeroConfig.AssistLabel;
                c.key = Text(cRt, keyLabel, 22, Color.white, Vector2.zero, new Vector2(4, 30), new Vector2(30, 26), TextAlignmentOptions.Left);
                c.key.fontStyle = FontStyles.Bold;
                string moveName = i < Hero.Slots ? h.MoveName(i) : Hero.AssistOf(h.Owner).Title;
                c.name = Text(cRt, moveName, 13, new Color(0.92f, 0.92f, 0.96f), Vector2.zero, new Vector2(4, 4), new Vector2(98, 26), TextAlignmentOptions.BottomLeft);
                c.name.enableWordWrapping = true;
                c.name.overflowMode = TextOverflowModes.Ellipsis;
                c.cost = Text(cRt, "", 13, KiColor, Vector2.zero, new Vector2(34, 34), new Vector2(68, 20), TextAlignmentOptions.Right);
                pn.chips[i] = c;
            }
            return pn;
        }

        void Refresh(Panel pn)
        {
            var h = pn.hero;
            // Destroyed objects read as null, so a panel lost between scans is skipped until
            // Rescan removes it.
            if (h == null || pn.go == null || h.Owner == null) return;

            // A floor of 1 avoids dividing by zero when the hero has no ki pool.
            float max = Mathf.Max(1f, h.MaxKi);
            pn.ki.fillAmount = Mathf.Clamp01(h.Ki / max);
            pn.kiText.text = "KI " + Mathf.FloorToInt(h.Ki);

            // With FormSeconds 10 and 4 s left, the bar is 40% full and reads "4s"; CeilToInt
            // shows 0.3 s as "1s".
            if (h.FormLeft > 0f)
            {
                // While a transformation lasts the bar shows its time running out, in the
                // transformation's colour - then the meter underneath is what is read again.
                pn.ult.color = FormColor;
                pn.ult.fillAmount = h.FormLeft / Mathf.Max(1f, HeroConfig.FormSeconds);
                pn.ultText.color = FormColor;
                pn.ultText.text = Mathf.CeilToInt(h.FormLeft) + "s";
            }
            else
            {
                // Ready once the meter reaches UltMax; below that the fill is the ratio, clamped
                // to 1.
                bool ready = h.Ult >= Hero.UltMax;
                // Repeat over 0.5 s with a 0.25 s on-phase blinks the ready bar white twice a
                // second.
                bool flash = ready && (Mathf.Repeat(Time.unscaledTime, 0.5f) < 0.25f);
                pn.ult.color = flash ? Color.white : UltColor;
                pn.ult.fillAmount = Mathf.Clamp01(h.Ult / Hero.UltMax);
                pn.ultText.color = UltColor;
                // When a next form exists, the ready text also prompts the charge key.
                if (!ready) pn.ultText.text = "ULT " + Mathf.FloorToInt(h.Ult) + "%";
                else pn.ultText.text = h.NextForm != null
                    ? HeroConfig.UltLabel + " / hold " + HeroConfig.ChargeLabel
                    : "READY " + HeroConfig.UltLabel;
            }

            for (int i = 0; i < pn.chips.Length; i++)
            {
                var c = pn.chips[i];
                // Move slots show cost and cooldown; the assist slot past them shows only its
                // recharge.
                if (i < 3)
                {
                    float cost = h.MoveCost(i);
                    // With 30 ki and a cost of 40, the cost turns red and the chip backing dark
                    // red.
                    bool afford = h.Ki >= cost;
                    c.cost.text = Mathf.RoundToInt(cost).ToString();
                    c.cost.color = afford ? KiColor : new Color(1f, 0.4f, 0.4f);
                    c.cooldown.fillAmount = h.CooldownFraction(i);
                    c.back.color = afford ? new Color(0.12f, 0.1f, 0.2f, 0.95f) : new Color(0.25f, 0.08f, 0.1f, 0.95f);
                }
                else
                {
                    c.cost.text = "";
                    c.cooldown.fillAmount = h.AssistFraction;
                }
            }
        }

        // ----- UI building helpers -----

        static Sprite Portrait(string key)
        {
            // Null entries are cached too, so missing art is tried once per key.
            if (portraits.TryGetValue(key, out var s)) return s;
            var tex = CardArt.LoadTexture(key + "_cardart.png", false);
            s = tex != null ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : null;
            portraits[key] = s;
            return s;
        }

        /// <summary>
        /// A dark track with a same-sized filled bar over it; the returned fill grows left to right
        /// with fillAmount.
        /// </summary>
        static Image Bar(RectTransform parent, Vector2 pos, float height, Color color)
        {
            Box(parent, Vector2.zero, Vector2.zero, pos, new Vector2(BarW, height), new Color(0.02f, 0.02f, 0.05f, 0.9f));
            var fill = Box(parent, Vector2.zero, Vector2.zero, pos, new Vector2(BarW, height), color);
            var img = fill.GetComponent<Image>();
            img.type = Image.Type.Filled;
            img.fillMethod = Image.FillMethod.Horizontal;
            img.fillOrigin = (int)Image.OriginHorizontal.Left;
            return img;
        }

        /// <summary>
        /// Anchor and pivot are parameters here: panel parts use bottom-left, the strip
        /// bottom-centre.
        /// </summary>
        static RectTransform Box(Transform parent, Vector2 anchor, Vector2 pivot, Vector2 pos, Vector2 size, Color color)
        {
            var go = new GameObject("Box", typeof(RectTransform));
            var rt = (RectTransform)go.transform;
            rt.SetParent(parent, false);
            rt.anchorMin = rt.anchorMax = anchor;
            rt.pivot = pivot;
            rt.anchoredPosition = pos;
            rt.sizeDelta = size;
            var img = go.AddComponent<Image>();
            img.sprite = HeroSprites.White();
            img.color = color;
            img.raycastTarget = false;
            return rt;
        }

        static TextMeshProUGUI Text(Transform parent, string text, float size, Color color, Vector2 anchor, Vector2 pos, Vector2 box, TextAlignmentOptions align)
        {
            var go = new GameObject("Text", typeof(RectTransform));
            var rt = (RectTransform)go.transform;
            rt.SetParent(parent, false);
            rt.anchorMin = rt.anchorMax = anchor;
            // A zero anchor gets a zero pivot so pos measures from the bottom-left like the boxes;
            // any other anchor gets a centred pivot.
            rt.pivot = anchor == Vector2.zero ? Vector2.zero : new Vector2(0.5f, 0.5f);
            rt.anchoredPosition = pos;
            rt.sizeDelta = box;
            var t = go.AddComponent<TextMeshProUGUI>();
            t.text = text;
            t.fontSize = size;
            t.color = color;
            t.alignment = align;
            t.enableWordWrapping = false;
            t.raycastTarget = false;
            t.outlineWidth = 0.2f;
            t.outlineColor = new Color32(10, 5, 20, 255);
            return t;
        }
    }
}
