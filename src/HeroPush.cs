/*
 * Holds a timed push on one player. Apply creates or refreshes a single component per player, and
 * on the owning client each physics step pulls the player's private velocity field halfway towards
 * the push until the time runs out or the player dies.
 */
using System;
using HarmonyLib;
using IEnumerator = System.Collections.IEnumerator;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using UnboundLib;
using ModdingUtils.Utils;
using UnboundLib.Networking;
using Random = UnityEngine.Random;

namespace AnimeCrossoverClash
{
	// A push that, for a while, pulls the player's velocity towards a given
	// value, on the client that owns the player.
	public class HeroPush : MonoBehaviour
	{
		/// <summary>
		/// Harmony's field reference reads and writes PlayerVelocity's private velocity field
		/// directly.
		/// </summary>
		internal static readonly AccessTools.FieldRef<PlayerVelocity, Vector2> VelocityRef = AccessTools.FieldRefAccess<PlayerVelocity, Vector2>("velocity");

		private Player player;
		private Vector2 push;
		private float until;

		public static void Apply(Player target, Vector2 velocity, float duration)
		{
			var push = target.GetComponent<HeroPush>();
			// Because the component is reused, a new push replaces the old one's velocity and end
			// time instead of adding to them.
			if (push == null) { push = target.gameObject.AddComponent<HeroPush>(); }
			push.player = target;
			push.push = velocity;
			push.until = Time.time + duration;
		}

		private void FixedUpdate()
		{
			if (player == null || Time.time >= until || player.data.dead)
			{
				Destroy(this);
				return;
			}

			if (!player.data.view.IsMine) { return; }

			var pv = player.data.playerVel;
			// Going halfway each step, a velocity of (10, 0) pushed towards (0, 5) becomes (5,
			// 2.5), then (2.5, 3.75).
			VelocityRef(pv) = Vector2.Lerp(VelocityRef(pv), push, 0.5f);
		}
	}
}
