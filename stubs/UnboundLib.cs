// Stand-in for UnboundLib, the game's modding library: custom cards built from their overrides, RPCs
// delivered on this machine (offline play), the settings handshake (never run offline) and game-mode hooks
// a host runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace UnboundLib
{
    public static class Unbound
    {
        /// <summary>A handshake runs when a player joins a room; offline nobody joins, so none runs.</summary>
        public static void RegisterHandshake(string modId, Action callback) { }
    }
}

namespace UnboundLib.Cards
{
    public abstract class CustomCard : MonoBehaviour
    {
        /// <summary>Every card built so far, in build order.</summary>
        public static readonly List<CardInfo> BuiltCards = new List<CardInfo>();

        public abstract void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats, CharacterStatModifiers statModifiers, Block block);
        public abstract void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats);
        public virtual void OnRemoveCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data, HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats) { }
        protected abstract string GetTitle();
        protected abstract string GetDescription();
        protected abstract GameObject GetCardArt();
        protected abstract CardInfo.Rarity GetRarity();
        protected abstract CardInfoStat[] GetStats();
        protected abstract CardThemeColor.CardThemeColorType GetTheme();
        public virtual string GetModName() { return ""; }

        /// <summary>Builds the card object (card data, stat holders, the card script), lets the card
        /// set itself up, fills in its face from the overrides, keeps it and calls back.</summary>
        public static void BuildCard<T>(Action<CardInfo> callback = null) where T : CustomCard
        {
            GameObject go = new GameObject(typeof(T).Name);
            UnityEngine.Object.DontDestroyOnLoad(go);
            CardInfo info = go.AddComponent<CardInfo>();
            Gun gun = go.AddComponent<Gun>();
            ApplyCardStats apply = go.AddComponent<ApplyCardStats>();
            CharacterStatModifiers stats = go.AddComponent<CharacterStatModifiers>();
            Block block = go.AddComponent<Block>();
            T card = go.AddComponent<T>();
            card.SetupCard(info, gun, apply, stats, block);
            info.cardName = card.GetTitle();
            info.cardDestription = card.GetDescription();
            info.cardStats = card.GetStats();
            info.rarity = card.GetRarity();
            // The face's theme and art are made as in the game; nothing here draws them.
            card.GetTheme();
            card.GetCardArt();
            BuiltCards.Add(info);
            callback?.Invoke(info);
        }
    }
}

namespace UnboundLib.Networking
{
    [AttributeUsage(AttributeTargets.Method)]
    public class UnboundRPC : Attribute { }

    public static class NetworkingManager
    {
        /// <summary>Calls the [UnboundRPC] method on every machine: offline, this one.</summary>
        public static void RPC(Type targetType, string methodName, params object[] data)
        {
            MethodInfo m = targetType.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                .First(x => x.Name == methodName && x.GetCustomAttribute<UnboundRPC>() != null);
            m.Invoke(null, data);
        }

        /// <summary>Calls it on every other machine: offline there are none.</summary>
        public static void RPC_Others(Type targetType, string methodName, params object[] data) { }
    }
}

namespace UnboundLib.GameModes
{
    public interface IGameModeHandler { }

    public static class GameModeHooks
    {
        public const string HookGameStart = "GameStart";
        public const string HookGameEnd = "GameEnd";
        public const string HookPointStart = "PointStart";
        public const string HookPointEnd = "PointEnd";
    }

    public static class GameModeManager
    {
        static readonly Dictionary<string, List<Func<IGameModeHandler, IEnumerator>>> hooks = new Dictionary<string, List<Func<IGameModeHandler, IEnumerator>>>();

        public static void AddHook(string key, Func<IGameModeHandler, IEnumerator> action)
        {
            if (!hooks.TryGetValue(key, out var list)) hooks[key] = list = new List<Func<IGameModeHandler, IEnumerator>>();
            list.Add(action);
        }

        /// <summary>Host: runs every hook kept under the key to its end, as the game mode does.</summary>
        public static void TriggerHook(string key, IGameModeHandler handler = null)
        {
            if (!hooks.TryGetValue(key, out var list)) return;
            foreach (var action in list.ToArray())
            {
                try { Drain(action(handler)); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Drain(IEnumerator e)
        {
            while (e.MoveNext())
                if (e.Current is IEnumerator inner) Drain(inner);
        }
    }
}
