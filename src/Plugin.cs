/*
 * Entry point of the mod as a BepInEx plugin. Awake binds settings and applies Harmony patches.
 * Start builds the cards, registers hero forms and heroes, installs a pick filter that limits
 * story, trope, class and hero cards to players who qualify, registers the settings handshake and
 * hooks game mode events. At point end and game end, heroes are returned to base form and effect
 * objects are removed. At game start, spent story state is reset and the host's settings are
 * pushed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using UnboundLib;
using UnboundLib.Cards;
using UnboundLib.GameModes;

namespace AnimeCrossoverClash
{
    /// <summary>
    /// BepInEx loads this plugin only after the listed plugins, so their APIs exist by the time
    /// Awake and Start run.
    /// </summary>
    [BepInDependency("com.willis.rounds.unbound", "3.2.13")]
    [BepInDependency("pykess.rounds.plugins.moddingutils", "0.4.8")]
    [BepInPlugin(ModId, ModName, Version)]
    [BepInDependency("root.rarity.lib", "1.3.0")]
    public class Plugin : BaseUnityPlugin
    {
        public const string ModId = "com.ralreno.rounds.animecrossoverclash";
        public const string ModName = "Anime Crossover Clash";
        public const string Version = "1.1.0";
        /// <summary>
        /// Set in Awake, and HideFromPicks logs through it.
        /// </summary>
        internal static Plugin Instance;

        /// <summary>
        /// Card infos handed back by the BuildCard callbacks in Start.
        /// </summary>
        private static readonly List<CardInfo> tropes = new List<CardInfo>();
        private static CardInfo truck;
        private static CardInfo limitBreak;
        private static CardInfo reincarnation;
        private static CardInfo crossover;
        private static CardInfo finalEpisode;

        private void Awake()
        {
            Instance = this;
            // Settings are bound in Awake, so they already exist when Start registers cards and
            // heroes.
            HeroConfig.Bind(Config);
            // PatchAll applies every Harmony patch in the assembly. A failure is logged, and
            // loading continues without the patches.
            try { new Harmony(ModId).PatchAll(); }
            catch (Exception e) { Logger.LogError("Harmony patches failed (combos with the gun away / damage resistance / Plot Armor won't work): " + e); }
        }

        private void Start()
        {
            // story cards
            CustomCard.BuildCard<IsekaiTruckCard>(c => truck = c);
            CustomCard.BuildCard<LimitBreakCard>(c => limitBreak = c);
            CustomCard.BuildCard<CrossoverEpisodeCard>(c => crossover = c);
            CustomCard.BuildCard<ReincarnationCard>(c => reincarnation = c);
            CustomCard.BuildCard<FinalEpisodeCard>(c => finalEpisode = c);

            // Each form names the title it grows from. Ultra Instinct follows Super Saiyan, not
            // base Goku. Forms come first, so each hero card is built knowing its Limit Break row.
            HeroRegistry.AddForm<SuperSaiyanGokuHero>(SuperSaiyanGokuHero.Data, GokuHero.Data.Title);
            HeroRegistry.AddForm<UltraInstinctGokuHero>(UltraInstinctGokuHero.Data, SuperSaiyanGokuHero.Data.Title);
            HeroRegistry.AddForm<KuramaNarutoHero>(KuramaNarutoHero.Data, NarutoHero.Data.Title);
            HeroRegistry.AddForm<Gear5LuffyHero>(Gear5LuffyHero.Data, LuffyHero.Data.Title);
            HeroRegistry.AddForm<BankaiIchigoHero>(BankaiIchigoHero.Data, IchigoHero.Data.Title);
            HeroRegistry.AddForm<AdultGonHero>(AdultGonHero.Data, GonHero.Data.Title);

            // hero cards, one per base hero
            HeroRegistry.Add<GokuCard, GokuHero>(GokuHero.Data);
            HeroRegistry.Add<VegetaCard, VegetaHero>(VegetaHero.Data);
            HeroRegistry.Add<NarutoCard, NarutoHero>(NarutoHero.Data);
            HeroRegistry.Add<SasukeCard, SasukeHero>(SasukeHero.Data);
            HeroRegistry.Add<ItachiCard, ItachiHero>(ItachiHero.Data);
            HeroRegistry.Add<LuffyCard, LuffyHero>(LuffyHero.Data);
            HeroRegistry.Add<ZoroCard, ZoroHero>(ZoroHero.Data);
            HeroRegistry.Add<IchigoCard, IchigoHero>(IchigoHero.Data);
            HeroRegistry.Add<GojoCard, GojoHero>(GojoHero.Data);
            HeroRegistry.Add<SukunaCard, SukunaHero>(SukunaHero.Data);
            HeroRegistry.Add<YujiCard, YujiHero>(YujiHero.Data);

            HeroRegistry.Add<TanjiroCard, TanjiroHero>(TanjiroHero.Data);
            HeroRegistry.Add<ZenitsuCard, ZenitsuHero>(ZenitsuHero.Data);
            HeroRegistry.Add<RengokuCard, RengokuHero>(RengokuHero.Data);
            HeroRegistry.Add<DekuCard, DekuHero>(DekuHero.Data);
            HeroRegistry.Add<BakugoCard, BakugoHero>(BakugoHero.Data);
            HeroRegistry.Add<TodorokiCard, TodorokiHero>(TodorokiHero.Data);
            HeroRegistry.Add<LeviCard, LeviHero>(LeviHero.Data);
            HeroRegistry.Add<ErenCard, ErenHero>(ErenHero.Data);
            HeroRegistry.Add<SaitamaCard, SaitamaHero>(SaitamaHero.Data);

            HeroRegistry.Add<GonCard, GonHero>(GonHero.Data);
            HeroRegistry.Add<KilluaCard, KilluaHero>(KilluaHero.Data);
            HeroRegistry.Add<DenjiCard, DenjiHero>(DenjiHero.Data);
            HeroRegistry.Add<MustangCard, MustangHero>(MustangHero.Data);
            HeroRegistry.Add<JinwooCard, JinwooHero>(JinwooHero.Data);

            // Placed after all form and hero registration, so the disabled set is rebuilt from
            // whatever hero entries exist by then.
            HeroConfig.ApplyLocal();

            // trope cards
            CustomCard.BuildCard<PlotArmorCard>(c => tropes.Add(c));
            CustomCard.BuildCard<PowerOfFriendshipCard>(c => tropes.Add(c));
            CustomCard.BuildCard<MainCharacterEnergyCard>(c => tropes.Add(c));
            CustomCard.BuildCard<RivalCard>(c => tropes.Add(c));
            CustomCard.BuildCard<TrainingArcCard>(c => tropes.Add(c));

            // class cards (appear in normal card picks for matching heroes)
            CustomCard.BuildCard<IronFistCard>();
            CustomCard.BuildCard<WayOfTheBladeCard>();
            CustomCard.BuildCard<ShinobiArtsCard>();
            CustomCard.BuildCard<ArcaneOverflowCard>();

            Logger.LogInfo("Anime Crossover Clash cards registered (" + HeroRegistry.All.Count + " heroes and forms)");

            // story & trope -> heroes only; class cards -> matching class only
            try { AddCardGating(); }
            catch (Exception e) { Logger.LogWarning("Card gating unavailable (ModdingUtils too old?), story and trope cards show up for everyone: " + e.GetType().Name); }
            // server authority: the host pushes its multipliers and availability settings
            try { Unbound.RegisterHandshake(ModId, HeroConfig.Sync); }
            catch (Exception e) { Logger.LogWarning("No settings sync with other players: " + e.Message); }

            // Point end and game end share one cleanup routine, and game start resets story
            // spending and syncs settings.
            GameModeManager.AddHook(GameModeHooks.HookPointStart, PointStart);
            GameModeManager.AddHook(GameModeHooks.HookPointEnd, EndEffects);
            GameModeManager.AddHook(GameModeHooks.HookGameEnd, EndEffects);
            GameModeManager.AddHook(GameModeHooks.HookGameStart, NewGame);

            HeroHud.Ensure();
        }

        // ModdingUtils: story cards need a hero; trope cards need any hero;
        // class cards need a hero OF that class. This method is isolated:
        // if the API is ever missing, plain cards still show up for everyone.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void AddCardGating()
        {
            // The filter receives a player and a candidate card and decides by exact card title,
            // so these strings must match the titles the cards report. A null card is let through.
            ModdingUtils.Utils.Cards.instance.AddCardValidationFunction((player, card) =>
            {
                if (card == null) return true;
                switch (card.cardName)
                {
                    case "Isekai Truck": return HeroRegistry.CanAwaken(player);
                    case "Limit Break": return HeroRegistry.CanLimitBreak(player);
                    case "Crossover Episode": return HeroRegistry.CanCrossover(player);
                    case "Reincarnation":
                    case "Final Episode":
                    case "Plot Armor":
                    case "Main Character Energy":
                    case "Rival":
                        return HeroRegistry.HasAnyHero(player);
                    // Training Arc is also capped per player: once HeroStats.Count reaches
                    // MaxCopies, it no longer appears.
                    case "Training Arc": return HeroRegistry.HasAnyHero(player) && HeroStats.Count(player, "Training Arc") < TrainingArcCard.MaxCopies;
                    case "Power of Friendship": return HeroRegistry.HasAnyHero(player) && HasTeammate(player);
                    default:
                        // Class cards need a hero of the same class. Any other card is allowed
                        // unless it is a hero card, in which case CanPickHero decides.
                        HeroClass? cls = ClassCards.ClassOf(card);
                        if (cls.HasValue) return HeroRegistry.HasClass(player, cls.Value);
                        return !HeroRegistry.IsHeroCard(card) || HeroRegistry.CanPickHero(player, card.cardName);
                }
            });
        }

        // Power of Friendship needs a friend: another player on your team.
        private static bool HasTeammate(Player p)
        {
            // With no player manager there is no team to check, so the card is refused.
            if (PlayerManager.instance == null) return false;
            foreach (Player other in PlayerManager.instance.players)
                if (other != p && other.teamID == p.teamID) return true;
            return false;
        }

        // Hides a card from the normal card pool.
        internal static void HideFromPicks(CardInfo card)
        {
            // Any exception from the ModdingUtils call, including a member that can't be found, is
            // logged with the card name instead of reaching the caller.
            try { HideCard(card); }
            catch (Exception e) { Instance.Logger.LogWarning("Could not hide " + card.cardName + " from picks: " + e.GetType().Name); }
        }

        /// <summary>
        /// NoInlining keeps the ModdingUtils reference inside its own method. If that member can't
        /// be resolved, the failure surfaces when this method is compiled, inside the caller's try
        /// block, rather than in the caller itself.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void HideCard(CardInfo card)
        {
            ModdingUtils.Utils.Cards.instance.AddHiddenCard(card);
        }

        private IEnumerator PointStart(IGameModeHandler gm)
        {
            // Hooked to point start, so this reset happens before every point rather than once per
            // game.
            PlotArmor.ResetRound();
            yield break;
        }

        private IEnumerator EndEffects(IGameModeHandler gm)
        {
            // revert any transformation in place so the next round starts in base form
            foreach (Hero h in FindObjectsOfType<Hero>())
            {
                // Assist copies are skipped, so only owned heroes are stopped from charging and
                // swapped back.
                if (h == null || h.IsAssist) continue;
                h.SetCharging(false);
                // Only a hero with both a BaseTitle and an Owner is swapped back to its base
                // title.
                if (h.BaseTitle != null && h.Owner != null) Hero.SwapForm(h.Owner, h.Title, h.BaseTitle, 0f);
            }
            // SpeedBoost, Empowered, DamageResist, Giant and Flight are removed as components from
            // the objects they sit on. HeroZone, ChannelBeam, Domain, Minion, Avatar, IceBlock and
            // CutMark take their whole GameObject with them. DestroyImmediate removes at once,
            // while Destroy waits until the end of the frame.
            foreach (SpeedBoost s in FindObjectsOfType<SpeedBoost>()) UnityEngine.Object.DestroyImmediate(s);
            foreach (Empowered e in FindObjectsOfType<Empowered>()) UnityEngine.Object.Destroy(e);
            foreach (DamageResist r in FindObjectsOfType<DamageResist>()) UnityEngine.Object.Destroy(r);
            foreach (HeroZone z in FindObjectsOfType<HeroZone>()) UnityEngine.Object.Destroy(z.gameObject);
            foreach (Giant g in FindObjectsOfType<Giant>()) UnityEngine.Object.DestroyImmediate(g);
            foreach (Flight f in FindObjectsOfType<Flight>()) UnityEngine.Object.DestroyImmediate(f);
            foreach (ChannelBeam b in FindObjectsOfType<ChannelBeam>()) UnityEngine.Object.DestroyImmediate(b.gameObject);
            foreach (Domain d in FindObjectsOfType<Domain>()) UnityEngine.Object.Destroy(d.gameObject);
            foreach (Minion m in FindObjectsOfType<Minion>()) UnityEngine.Object.Destroy(m.gameObject);
            foreach (Avatar a in FindObjectsOfType<Avatar>()) UnityEngine.Object.Destroy(a.gameObject);
            foreach (IceBlock i in FindObjectsOfType<IceBlock>()) UnityEngine.Object.Destroy(i.gameObject);
            foreach (CutMark c in FindObjectsOfType<CutMark>()) UnityEngine.Object.Destroy(c.gameObject);
            yield break;
        }

        private IEnumerator NewGame(IGameModeHandler gm)
        {
            // Runs at each game start: spent story state is reset, then the host or an offline
            // player reloads and, when online, pushes its settings.
            Story.ResetSpent();
            HeroConfig.Sync();
            yield break;
        }
    }
}
