// Stand-in for ModdingUtils' card utilities: validation functions decide what a player is offered,
// hidden cards are never offered, and cards are given and taken away with their stats and callbacks.
using System;
using System.Collections.Generic;
using UnboundLib.Cards;

namespace ModdingUtils.Utils
{
    public class Cards
    {
        public enum SelectionType { All }

        public static readonly Cards instance = new Cards();
        readonly List<Func<Player, CardInfo, bool>> validation = new List<Func<Player, CardInfo, bool>>();
        readonly List<CardInfo> hidden = new List<CardInfo>();

        public void AddCardValidationFunction(Func<Player, CardInfo, bool> function) { validation.Add(function); }

        public void AddHiddenCard(CardInfo card) { if (!hidden.Contains(card)) hidden.Add(card); }

        /// <summary>Whether the card may be offered to the player: not hidden, not a second copy of a
        /// single card, and every validation function agrees.</summary>
        public bool PlayerIsAllowedCard(Player player, CardInfo card)
        {
            if (card == null || hidden.Contains(card)) return false;
            if (!card.allowMultiple && player.data.currentCards.Contains(card)) return false;
            foreach (var f in validation) if (!f(player, card)) return false;
            return true;
        }

        public void AddCardToPlayer(Player player, CardInfo card, bool reassign = false, string twoLetterCode = "", float forceDisplay = 0f, float forceDisplayDelay = 0f, bool addToCardBar = true)
        {
            CharacterData d = player.data;
            d.currentCards.Add(card);
            Scale(player, card, 1);
            card.GetComponent<CustomCard>().OnAddCard(player, d.weaponHandler.gun, player.GetComponent<GunAmmo>(), d, d.healthHandler,
                player.GetComponent<Gravity>(), d.block, d.stats);
        }

        public void RemoveCardFromPlayer(Player player, CardInfo card, SelectionType selectType = SelectionType.All, bool editCardBar = true)
        {
            CharacterData d = player.data;
            int copies = d.currentCards.RemoveAll(c => c == card);
            for (int i = 0; i < copies; i++)
            {
                Scale(player, card, -1);
                card.GetComponent<CustomCard>().OnRemoveCard(player, d.weaponHandler.gun, player.GetComponent<GunAmmo>(), d, d.healthHandler,
                    player.GetComponent<Gravity>(), d.block, d.stats);
            }
        }

        /// <summary>Multiplies (sign 1) or divides out (sign -1) the card's stat multipliers.</summary>
        static void Scale(Player player, CardInfo card, int sign)
        {
            CharacterStatModifiers s = card.GetComponent<CharacterStatModifiers>();
            Gun g = card.GetComponent<Gun>();
            Block b = card.GetComponent<Block>();
            CharacterData d = player.data;
            d.maxHealth *= (float)Math.Pow(s.health, sign);
            d.health *= (float)Math.Pow(s.health, sign);
            d.stats.movementSpeed *= (float)Math.Pow(s.movementSpeed, sign);
            d.weaponHandler.gun.damage *= (float)Math.Pow(g.damage, sign);
            d.block.cdMultiplier *= (float)Math.Pow(b.cdMultiplier, sign);
        }
    }
}
