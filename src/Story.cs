/*
 * Runs card swaps for story cards on the host or offline. Grant starts a delayed coroutine that
 * compares the player's copies of the title with a per-player, per-title count and acts only on a
 * new copy, calling pick, then remove, then the callback. The old card is removed before the new
 * one is added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

namespace AnimeCrossoverClash
{
    // Host-side card swaps: each new copy of a story card picks (and optionally removes) a card once.
    internal static class Story
    {
        /// <summary>
        /// Key is "playerID|title"; the value is how many copies have been handled.
        /// </summary>
        private static readonly Dictionary<string, int> spent = new Dictionary<string, int>();

        /// <summary>
        /// Clears all counts, so every copy held afterwards counts as new on its next grant.
        /// </summary>
        public static void ResetSpent()
        {
            spent.Clear();
        }

        public static void Grant(Player player, string title, Func<CardInfo> pick, Func<CardInfo> remove, Action then = null)
        {
            // Clients that are neither offline nor master do nothing, so only one machine changes
            // cards.
            if (Plugin.Instance == null || (!PhotonNetwork.OfflineMode && !PhotonNetwork.IsMasterClient)) return;
            Plugin.Instance.StartCoroutine(GrantLater(player, title, pick, remove, then));
        }

        private static IEnumerator GrantLater(Player player, string title, Func<CardInfo> pick, Func<CardInfo> remove, Action then)
        {
            yield return new WaitForSeconds(0.2f);
            if (player == null) yield break;

            int copies = HeroStats.Count(player, title);
            string key = player.playerID + "|" + title;
            int used;
            spent.TryGetValue(key, out used);
            // If two copies arrive within one delay, the first coroutine sees 2 copies against 0
            // used and grants once; the second sees 2 against 2 and exits. A lower count after
            // card loss resets the stored value down.
            if (copies <= used)
            {
                spent[key] = copies;
                yield break;
            }
            spent[key] = copies;

            // Order matters: ReincarnationCard's remove reads state that its pick sets.
            var card = pick();
            var old = remove != null ? remove() : null;
            if (then != null) then();

            if (old != null)
            {
                ModdingUtils.Utils.Cards.instance.RemoveCardFromPlayer(player, old, ModdingUtils.Utils.Cards.SelectionType.All, true);
                Debug.Log("[Crossover] player " + player.playerID + " lost " + old.cardName);
                // Removal comes first, then a 0.3 s pause, and the player is checked again before
                // anything is added.
                yield return new WaitForSeconds(0.3f);
                if (player == null) yield break;
            }

            if (card == null) yield break;
            ModdingUtils.Utils.Cards.instance.AddCardToPlayer(player, card, false, "", 2f, 0f, true);
            Debug.Log("[Crossover] player " + player.playerID + " got " + card.cardName);
        }
    }
}
