/*
 * Loads PNG images from the folder the mod's assembly sits in. Each image becomes a hidden UI
 * object that survives scene loads and holds one full-size Image, and these objects are cached by
 * file name, so a file is read only once while its object lives. Get builds on LoadTexture, while
 * Stat and Percent format the text lines shown on a card.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace AnimeCrossoverClash
{
    /// <summary>
    /// Card art: PNG files next to the DLL, shown as the card's art.
    /// </summary>
    public static class CardArt
    {
        /// <summary>
        /// Keyed by file name. A failed load adds nothing, so a missing file is retried, and warned
        /// about, on every call.
        /// </summary>
        private static readonly Dictionary<string, GameObject> templates = new Dictionary<string, GameObject>();
        private static GameObject holder;

        /// <summary>A sprite holder ready to pass to cardInfo.cardArt.</summary>
        public static GameObject Get(string fileName)
        {
            GameObject existing;
            // Unity's overloaded null check treats a destroyed object as null, so an entry whose
            // object was destroyed is rebuilt rather than returned.
            if (templates.TryGetValue(fileName, out existing) && existing != null) return existing;

            Texture2D tex = LoadTexture(fileName);
            if (tex == null) return null;

            // One inactive parent is shared by every art object. Being inactive keeps its children
            // inactive in the hierarchy, and DontDestroyOnLoad keeps them across scene loads.
            if (holder == null)
            {
                holder = new GameObject("CrossoverCardArtHolder");
                holder.SetActive(false);
                UnityEngine.Object.DontDestroyOnLoad(holder);
            }

            GameObject go = new GameObject("CardArt_" + fileName, typeof(RectTransform));
            go.transform.SetParent(holder.transform, false);
            RectTransform rt = (RectTransform)go.transform;
            // Anchors at 0 and 1 with zero offsets stretch the art to fill whatever parent it is
            // placed under.
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.one;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;

            Image im = go.AddComponent<Image>();
            im.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));
            im.preserveAspect = true;
            im.raycastTarget = false;

            templates[fileName] = go;
            return go;
        }

        /// <summary>Loads a PNG from the plugin folder.</summary>
        public static Texture2D LoadTexture(string fileName, bool warnIfMissing = true)
        {
            try
            {
                string dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string path = Path.Combine(dir, fileName);
                if (File.Exists(path))
                {
                    // The 2x2 size is only a starting size, because LoadImage resizes the texture
                    // to the PNG's own dimensions.
                    Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                    tex.filterMode = FilterMode.Bilinear;
                    if (tex.LoadImage(File.ReadAllBytes(path)))
                        return tex;
                }
                if (warnIfMissing)
                {
                    Debug.LogWarning("[Crossover] " + fileName + " not found or unreadable at: " + path);
                }
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("[Crossover] failed to load " + fileName + ": " + e.Message);
            }
            return null;
        }

        /// <summary>A plain stat line for a card.</summary>
        public static CardInfoStat Stat(bool positive, string name, string amount)
        {
            return new CardInfoStat { positive = positive, stat = name, amount = amount, simepleAmount = CardInfoStat.SimpleAmount.notAssigned };
        }

        public static string Percent(float multiplier)
        {
            // Turns a multiplier into a signed change: 1.25 gives 25 and "+25%", 0.85 gives -15
            // and "-15%" (the minus comes from the number itself), and 1 gives "+0%".
            int p = Mathf.RoundToInt((multiplier - 1f) * 100f);
            return (p >= 0 ? "+" : "") + p + "%";
        }
    }
}
