using System;
using System.Collections.Generic;
using BepInEx.Configuration;
using UnityEngine;
using UnboundLib;
using UnboundLib.Cards;

namespace AnimeCrossoverClash
{
    /// <summary>
    /// The hero pool — every CustomCard hero any series mod registers. Adding a
    /// series hero is one call:
    /// <code>HeroRegistry.Add&lt;MyCard, MyHero&gt;(new HeroInfo("Name", "Series"));</code>
    /// </summary>
    public static class HeroRegistry
    {
        public class Entry
        {
            public HeroInfo Info;
            public Type HeroType;
            public bool IsForm;         // a stage you climb to, not a picked crossover
            public CardInfo Card;

            public string Title => Info.Title;
            public string Anime => Info.Anime;
            public HeroClass Class => Info.Class;
            public HeroLook Look => Info.Look;
        }

        public static readonly List<Entry> All = new List<Entry>();

        public static void Add<TCard, THero>(HeroInfo info) where TCard : HeroCard<THero> where THero : Hero
        {
            // Card stays null until BuildCard's callback fills it; Pool skips entries without a
            // card.
            Entry e = new Entry { Info = info, HeroType = typeof(THero) };
            All.Add(e);
            // One setting a player can switch off before a game.
            try { HeroConfig.BindHero(info.Title, false); }
            catch (Exception ex) { Debug.LogWarning("[Crossover] no on/off setting for " + info.Title + ": " + ex.Message); }

            CustomCard.BuildCard<TCard>(c => e.Card = c);
        }

        /// Offered only while hero cards are in the picks, the hero is switched on and the
        /// player has no hero yet.
        public static bool CanPickHero(Player p, string title)
        {
            // The config gates are checked first; holding any hero then blocks another.
            if (!HeroConfig.HeroCardsInPicks || !HeroConfig.Enabled(title)) return false;
            return !HasAnyHero(p);
        }

        /// A stage reached by levelling (a Limit Break card) rather than offered.
        public static void AddForm<THero>(HeroInfo info, string from) where THero : Hero
        {
            // A form gets no card, so it never appears in Pool, IsHeroCard or HeroOf.
            All.Add(new Entry { Info = info, HeroType = typeof(THero), IsForm = true });
            // Each title links to one next form; a second form registered from the same title
            // replaces the link, though both stay in All.
            forms[from] = info.Title;
            try { HeroConfig.BindHero(info.Title, true); }
            catch (Exception ex) { Debug.LogWarning("[Crossover] no on/off setting for " + info.Title + ": " + ex.Message); }
        }

        /// <summary>
        /// First match by title; a later entry with the same title is never found.
        /// </summary>
        public static Entry Find(string title) => All.Find(e => e.Title == title);

        /// <summary>
        /// Matches cardName to Title, so a hero's title must equal its card's name.
        /// </summary>
        public static bool IsHeroCard(CardInfo card)
            => card != null && All.Exists(e => !e.IsForm && e.Title == card.cardName);

        /// The picked hero — forms are excluded, they are not cards you chose.
        public static Entry HeroOf(Player p) => All.Find(e => !e.IsForm && Hero.HasCard(p, e.Title));

        public static bool HasAnyHero(Player p) => HeroOf(p) != null;

        public static bool HasClass(Player p, HeroClass cls)
        {
            Entry e = HeroOf(p);
            return e != null && e.Class == cls;
        }

        // ----- forms ---------------------------------------------------------

        static readonly Dictionary<string, string> forms = new Dictionary<string, string>();

        public static Entry FormOf(string title)
            => title != null && forms.TryGetValue(title, out string f) ? Find(f) : null;

        /// How many form changes below base a title sits.
        static int Depth(string title)
        {
            int d = 0;
            // bounded, in case a registration ever forms a loop
            for (int guard = 0; guard < 8; guard++)
            {
                string up = null;
                // Walks the links backwards, scanning every form at each step; if two titles lead
                // to the same form, the last one enumerated wins.
                foreach (var kv in forms) if (kv.Value == title) up = kv.Key;
                if (up == null) return d;
                d++;
                title = up;
            }
            return d;
        }

        /// How many forms follow this one.
        static int ChainLength(string title)
        {
            int n = 0;
            // Counts the forms after title, capped at 8; base → A → B gives 2.
            for (Entry e = FormOf(title); e != null && n < 8; e = FormOf(e.Title)) n++;
            return n;
        }

        public static int LimitBreaks(Player p)
        {
            int n = 0;
            var cards = p != null ? p.data.currentCards : null;
            // Limit Breaks are counted by card name, and each copy counts.
            if (cards != null) foreach (CardInfo c in cards) if (c != null && c.cardName == "Limit Break") n++;
            return n;
        }

        /// The form this one goes to, if you have earned enough jumps.
        public static Entry NextForm(Player p, string current)
        {
            Entry e = FormOf(current);
            if (e == null || !HeroConfig.Enabled(e.Title)) return null;
            // Each step down the chain needs one more Limit Break.
            if (Depth(e.Title) > LimitBreaks(p)) return null;
            return e;
        }

        public static bool CanLimitBreak(Player p)
        {
            Entry e = HeroOf(p);
            // True while the chain has more steps than breaks owned; a chain of 2 with 2 breaks
            // gives false. Disabled forms still count toward the chain.
            return e != null && ChainLength(e.Title) > LimitBreaks(p);
        }

        public static bool CanAwaken(Player p)
        {
            return !HasAnyHero(p) && Pool(p, null, false).Count > 0;
        }

        static List<Entry> Pool(Player p, Entry avoid, bool otherSeries)
        {
            // A series is excluded only when otherSeries is set and there is a hero to avoid.
            return All.FindAll(e => !e.IsForm && e.Card != null && HeroConfig.Enabled(e.Title)
                && e != avoid && (!otherSeries || avoid == null || e.Anime != avoid.Anime));
        }

        public static Entry Random(Player p, Entry avoid, bool otherSeries)
        {
            List<Entry> pool = Pool(p, avoid, otherSeries);
            float total = 0f;
            foreach (Entry e in pool) total += Weight(e);
            // Weighted pick: Rare weighs 1, anything else 2. With one rare and one other hero the
            // total is 3, so the rare comes up about a third of the time.
            float r = UnityEngine.Random.Range(0f, total);
            foreach (Entry e in pool)
            {
                r -= Weight(e);
                if (r <= 0f) return e;
            }
            // Covers a float remainder left just above zero after the loop. An empty pool returns
            // null.
            return pool.Count > 0 ? pool[pool.Count - 1] : null;
        }

        /// A crossover is taken once, and needs a hero from another series to pull.
        public static bool CanCrossover(Player p)
        {
            Entry hero = HeroOf(p);
            // Owning a "Crossover Episode" card blocks another crossover.
            return hero != null && !Hero.HasCard(p, "Crossover Episode")
                && Pool(p, hero, true).Count > 0;
        }

        /// <summary>
        /// e.Card is never null here, because Pool only keeps entries that have a card.
        /// </summary>
        static float Weight(Entry e) => e.Card.rarity == CardInfo.Rarity.Rare ? 1f : 2f;
    }
}
