using System.Collections.Generic;
using HarmonyLib;
using UnityEngine;

namespace AnimeCrossoverClash
{
    // Puts the pistol away while a character fights in its own style. While it is holstered, the
    // left mouse button makes the fighter do its basic attack instead of shooting, and the C key
    // (or a controller's back or select button) brings the pistol out for ranged fire again.
    public class GunHolster : MonoBehaviour
    {
        /// <summary>
        /// Seconds between re-reading the fighter and re-applying hide or show.
        /// </summary>
        const float CheckInterval = 0.2f;

        Player player;
        Hero attacker;
        bool gunOut;
        float nextCheck;
        readonly List<SpriteRenderer> hidden = new List<SpriteRenderer>();

        /// <summary>
        /// True only while the player has a fighter and the pistol is not out.
        /// </summary>
        public bool Holstered { get { return !gunOut && attacker != null; } }

        public static void Holster(Player p)
        {
            GunHolster holster = Of(p);
            holster.gunOut = false;
            // Zero forces LateUpdate to re-check on its next run instead of waiting for the
            // interval.
            holster.nextCheck = 0; // on the next frame, once the weapon is attached
        }

        /// <summary>
        /// Adds the component on first use. It re-binds the player on every call.
        /// </summary>
        public static GunHolster Of(Player p)
        {
            GunHolster holster = p.GetComponent<GunHolster>();
            if (holster == null)
            {
                holster = p.gameObject.AddComponent<GunHolster>();
            }
            holster.player = p;
            return holster;
        }

        public void SetGunOut(bool value)
        {
            gunOut = value;
            // Applies the new state on the next LateUpdate rather than up to 0.2 s later.
            nextCheck = 0;
            if (player != null)
            {
                PopText.Spawn(value ? "GUN OUT" : "COMBO MODE", player.transform.position + Vector3.up * 2.2f,
                              new Color(0.9f, 0.9f, 1f), 5f, 0.8f, Vector3.up * 0.5f);
            }
        }

        public void Attack()
        {
            if (attacker != null)
            {
                attacker.Basic();
            }
        }

        void Update()
        {
            // Only the owning, living player with a fighter polls input. The toggle goes out
            // through HeroNet rather than being set here.
            if (player == null || attacker == null || !player.data.view.IsMine || player.data.dead) return;
            if (TogglePressed())
            {
                HeroNet.SendGunOut(player, !gunOut);
            }
        }

        bool TogglePressed()
        {
            PlayerActions actions = player.data.playerActions;
            if (actions != null && actions.Device != null)
            {
                // The controller's back button and its select button both toggle.
                return actions.Device.GetControl(InControl.InputControlType.Back).WasPressed ||
                       actions.Device.GetControl(InControl.InputControlType.Select).WasPressed;
            }
            // If the key config is missing, C is used.
            return Input.GetKeyDown(HeroConfig.GunKey != null ? HeroConfig.GunKey.Value : KeyCode.C);
        }

        // after the weapon handler has positioned the gun each frame, so hiding sticks
        void LateUpdate()
        {
            // Without a player the component removes itself, and OnDestroy restores any hidden
            // sprites.
            if (player == null) { Destroy(this); return; }
            if (Time.time < nextCheck) return;
            nextCheck = Time.time + CheckInterval;
            // The fighter is re-read every interval, so Holstered can lag by up to 0.2 s.
            attacker = Hero.Main(player);
            if (Holstered) { Hide(); } else { Show(); }
        }

        void Hide()
        {
            Gun gun = player.data.weaponHandler != null ? player.data.weaponHandler.gun : null;
            if (gun == null) return;
            var sprites = gun.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var sprite in sprites)
            {
                // Only sprites that were enabled are recorded, so Show never turns on one that was
                // already off. Repeat calls skip sprites already hidden.
                if (sprite != null && sprite.enabled)
                {
                    sprite.enabled = false;
                    hidden.Add(sprite);
                }
            }
        }

        void Show()
        {
            foreach (var sprite in hidden)
            {
                if (sprite != null) sprite.enabled = true;
            }
            hidden.Clear();
        }

        void OnDestroy() { Show(); }
    }

    // The left mouse button becomes the fighter's basic attack. Prefix on the weapon handler's
    // Attack: with the pistol away, the shot becomes the character's own basic attack and the
    // pistol never sees the shot, so no bullet and no reload.
    [HarmonyPatch(typeof(WeaponHandler), nameof(WeaponHandler.Attack))]
    static class HolsteredAttackPatch
    {
        /// <summary>
        /// ___data is the weapon handler's private data field, injected by Harmony. Returning true
        /// runs the original Attack.
        /// </summary>
        static bool Prefix(CharacterData ___data)
        {
            if (___data == null || ___data.player == null) return true;
            GunHolster holster = ___data.player.GetComponent<GunHolster>();
            if (holster == null || !holster.Holstered) return true;
            // Only the owner triggers the attack. Every client still skips the original Attack
            // while the fighter is holstered.
            if (___data.view.IsMine && ___data.input != null && ___data.input.shootIsPressed)
            {
                holster.Attack();
            }
            return false; // no bullet, no reload
        }
    }
}
