/*
 * Carries character effects, status effects and movement between clients over UnboundLib RPCs.
 * Each Send method flattens its vectors, colours and enums into plain ints, floats, strings and
 * bools and passes them to NetworkingManager.RPC, which runs the matching RPCA_ handler by name on
 * every client. The handler rebuilds the values and calls the local system that does the work.
 * Handlers find players by ID through FindPlayer and heroes by title through FindHero, and they
 * skip quietly when either is missing; most status handlers also skip dead players. Boom and
 * Zigzag are plain local helpers that their RPC handlers share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnboundLib;
using UnboundLib.Networking;

namespace AnimeCrossoverClash
{
	// Network messages.
	public static class HeroNet
	{
		/// <summary>
		/// Returns null before PlayerManager exists or when no player has this ID, so a message
		/// that arrives during setup, or after its player has gone, falls through the handlers'
		/// null checks.
		/// </summary>
		public static Player FindPlayer(int id)
		{
			if (PlayerManager.instance == null) { return null; }
			return PlayerManager.instance.players.Find(p => p.playerID == id);
		}

		// A character effect, all the same at once. The direction and the place travel as
		// plain floats so that they fit in the array the RPC sends.
		public static void SendFx(Player owner, string title, int fx, Vector2 dir, Vector2 at)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Fx), owner.playerID, title, fx, dir.x, dir.y, at.x, at.y);

		[UnboundRPC]
		public static void RPCA_Fx(int playerId, string title, int fx, float dx, float dy, float x, float y)
		{
			// A null player gives a null hero here, so both lookups must succeed before anything
			// plays; the fx number is passed on unchanged.
			var hero = FindHero(FindPlayer(playerId), title);
			if (hero != null) { hero.PlayFx(fx, new Vector2(dx, dy), new Vector2(x, y)); }
		}

		// The Hero component with this exact title.
		public static Hero FindHero(Player p, string title)
		{
			if (p == null) { return null; }
			// A player can carry several Hero components at once, for example an assist beside
			// others, so the match is on Title by exact string equality, and the first match wins.
			var heroes = p.GetComponents<Hero>();
			for (int i = 0; i < heroes.Length; i++)
			{
				if (heroes[i].Title == title) { return heroes[i]; }
			}
			return null;
		}

		/// <summary>
		/// The flag travels as it is; a client that cannot find the player or the titled hero
		/// ignores it.
		/// </summary>
		public static void SendCharge(Player owner, string title, bool on)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Charge), owner.playerID, title, on);

		[UnboundRPC]
		public static void RPCA_Charge(int playerId, string title, bool on)
		{
			var hero = FindHero(FindPlayer(playerId), title);
			if (hero != null) { hero.SetCharging(on); }
		}

		public static void SendCombo(Player owner, int hits)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Combo), owner.playerID, hits);

		[UnboundRPC]
		public static void RPCA_Combo(int playerId, int hits)
		{
			// Unlike the status handlers, this one has no dead check, so the label shows even for
			// a dead player.
			var p = FindPlayer(playerId);
			if (p != null) { ComboLabel.Show(p, hits); }
		}

		// A cut-in, from anything that transforms or opens an ultimate.
		public static void SendCutIn(string lookKey, string line, string sub, Color c)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_CutIn), lookKey, line, sub, c.r, c.g, c.b);

		[UnboundRPC]
		public static void RPCA_CutIn(string lookKey, string line, string sub, float r, float g, float b)
		{
			// Alpha is not sent, so the cut-in colour is always opaque; the powerup sound plays
			// alongside it.
			CutIn.Show(lookKey, line, sub, new Color(r, g, b));
			Sfx.Play("powerup", 0.9f, 1.2f);
		}

		// A transformation. Every client swaps this player's heroes together.
		public static void SendTransform(Player owner, string from, string to, float seconds)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Transform), owner.playerID, from, to, seconds);

		[UnboundRPC]
		public static void RPCA_Transform(int playerId, string from, string to, float seconds)
		{
			var p = FindPlayer(playerId);
			// Dropped on any client where the player is already dead, so that player's heroes stay
			// as they are.
			if (p != null && !p.data.dead) { Hero.SwapForm(p, from, to, seconds); }
		}

		// Giving it up early, so that every client lets go of the same one.
		public static void SendRevert(Player owner, string form)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Revert), owner.playerID, form);

		[UnboundRPC]
		public static void RPCA_Revert(int playerId, string form)
		{
			var p = FindPlayer(playerId);
			// FindHero already returns null for a missing player, so this one check covers both
			// lookups.
			var h = FindHero(p, form);
			// A hero with no BaseTitle stays as it is; otherwise it swaps back to BaseTitle at
			// once, with zero seconds.
			if (h != null && h.BaseTitle != null) { Hero.SwapForm(p, form, h.BaseTitle, 0f); }
		}

		public static void SendAssistSet(Player owner, string partner)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_AssistSet), owner.playerID, partner);

		[UnboundRPC]
		public static void RPCA_AssistSet(int playerId, string partner)
		{
			var p = FindPlayer(playerId);
			var entry = HeroRegistry.Find(partner);
			// An unknown partner name or a missing player leaves the current assist untouched.
			if (p == null || entry == null) { return; }

			foreach (var h in p.GetComponents<Hero>())
			{
				// Every earlier assist is destroyed before the new one is added, so only the new
				// component outlives the frame.
				if (h.IsAssist) { UnityEngine.Object.Destroy(h); }
			}
			// HeroType must derive from Hero, or this cast throws.
			var a = (Hero)p.gameObject.AddComponent(entry.HeroType);
			a.IsAssist = true;
			// Only the owning client sees the partner label, placed 2.6 units above the player
			// with the name in upper case.
			if (p.data.view.IsMine)
			{
				PopText.Spawn("PARTNER: " + partner.ToUpper(), p.transform.position + Vector3.up * 2.6f,
					entry.Look.Glow, 6f, 1.6f, Vector3.up * 0.4f);
			}
		}

		public static void SendAssistFx(Player owner, string partner)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_AssistFx), owner.playerID, partner);

		[UnboundRPC]
		public static void RPCA_AssistFx(int playerId, string partner)
		{
			var p = FindPlayer(playerId);
			var entry = HeroRegistry.Find(partner);
			// The partner's Look from the registry supplies the colours, so an unregistered name
			// shows nothing.
			if (p != null && entry != null) { AssistFx.Spawn(p, entry.Look, partner); }
		}

		// Large floating writing at a point: `size` is the font size.
		public static void SendShout(Vector2 at, string text, Color c, float size)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Shout), at.x, at.y, text, c.r, c.g, c.b, size);

		[UnboundRPC]
		public static void RPCA_Shout(float x, float y, string text, float r, float g, float b, float size)
		{
			// Shouts live 1.1 seconds and drift upward at 0.6 units per second; alpha is not sent,
			// so the text starts opaque.
			PopText.Spawn(text, new Vector3(x, y, 0f), new Color(r, g, b), size, 1.1f, Vector3.up * 0.6f);
		}

		// Any ring or disc, decided on the spot rather than looked up by a number
		// that every client has to keep the same.
		public static void SendRing(Vector2 at, Color c, float from, float to, float life, bool filled = false)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Ring), at.x, at.y, c.r, c.g, c.b, c.a, from, to, life, filled);

		[UnboundRPC]
		public static void RPCA_Ring(float x, float y, float r, float g, float b, float a, float from, float to, float life, bool filled)
		{
			// This is the only sender that keeps alpha; the two sizes and the lifetime reach
			// RingFx in the same order they were sent.
			RingFx.Spawn(new Vector2(x, y), new Color(r, g, b, a), from, to, life, filled);
		}

		// A straight line between two points.
		public static void SendLine(Vector2 from, Vector2 to, Color c, float thickness, float life)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Line), from.x, from.y, to.x, to.y, c.r, c.g, c.b, thickness, life);

		[UnboundRPC]
		public static void RPCA_Line(float x1, float y1, float x2, float y2, float r, float g, float b, float thickness, float life)
		{
			// The line's alpha is not sent, and the line sprite comes from HeroSprites on each
			// client.
			LineFx.Spawn(new Vector2(x1, y1), new Vector2(x2, y2), HeroSprites.Line(), new Color(r, g, b), thickness, life);
		}

		// A beam, along its whole length, with rings sat where it starts and
		// lands, and the sound of it going off.
		public static void SendBeam(Vector2 from, Vector2 to, Color c, float width)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Beam), from.x, from.y, to.x, to.y, c.r, c.g, c.b, width);

		[UnboundRPC]
		public static void RPCA_Beam(float x1, float y1, float x2, float y2, float r, float g, float b, float width)
		{
			var from = new Vector2(x1, y1);
			var to = new Vector2(x2, y2);
			var c = new Color(r, g, b);
			// Three lines are stacked, widest first. With width 0.5 they are 1.6, 1.0 and 0.4
			// wide: a translucent outer glow, the full colour, then a white core. The outer line
			// lives longest, 0.55 against 0.45 and 0.4, so it fades last.
			LineFx.Spawn(from, to, HeroSprites.Line(), new Color(c.r, c.g, c.b, 0.6f), width * 3.2f, 0.55f);
			LineFx.Spawn(from, to, HeroSprites.Line(), c, width * 2f, 0.45f);
			LineFx.Spawn(from, to, HeroSprites.Line(), Color.white, width * 0.8f, 0.4f);
			// Filled rings grow from 0.3 at both ends, to width times 2 at the start and width
			// times 3 where the beam lands, so the landing ring is the larger.
			RingFx.Spawn(from, new Color(c.r, c.g, c.b, 0.9f), 0.3f, width * 2f, 0.35f, true);
			RingFx.Spawn(to, new Color(c.r, c.g, c.b, 0.9f), 0.3f, width * 3f, 0.4f, true);
			Sfx.Play("beam", 0.9f, 1f);
		}

		// A burst, sent to everyone so that every client shows it.
		public static void SendBoom(Vector2 at, Color c, float radius)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Boom), at.x, at.y, c.r, c.g, c.b, radius);

		[UnboundRPC]
		public static void RPCA_Boom(float x, float y, float r, float g, float b, float radius)
		{
			// The network path and any direct caller of Boom draw exactly the same thing.
			Boom(new Vector2(x, y), new Color(r, g, b), radius);
		}

		// The boom itself, in one place. Two rings, one of them larger and the
		// other lighter, with the pop that goes with it.
		public static void Boom(Vector2 at, Color c, float radius)
		{
			// The outer ring reaches 1.3 times the radius at alpha 0.9, and the inner filled ring
			// stops at the radius itself.
			RingFx.Spawn(at, new Color(c.r, c.g, c.b, 0.9f), 0.3f, radius * 1.3f, 0.4f);
			// Each channel is moved halfway towards white, so red (1, 0, 0) becomes (1, 0.5, 0.5).
			RingFx.Spawn(at, new Color(Mathf.Lerp(c.r, 1f, 0.5f), Mathf.Lerp(c.g, 1f, 0.5f), Mathf.Lerp(c.b, 1f, 0.5f), 0.8f), 0.3f, radius, 0.3f, true);
			// The first number rises with the radius and the second falls, both clamped. Radius 2
			// gives 0.64 and 1.24; radius 5 gives 1.0 and 1.0; radius 10 gives 1.0 (from 1.6) and
			// 0.7 (from 0.6).
			Sfx.Play("boom", Mathf.Clamp(0.4f + radius * 0.12f, 0.4f, 1f), Mathf.Clamp(1.4f - radius * 0.08f, 0.7f, 1.4f));
		}

		// Lightning: a jagged bolt that comes down from above onto the point.
		public static void SendLightning(Vector2 at, Color c)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Lightning), at.x, at.y, c.r, c.g, c.b);

		[UnboundRPC]
		public static void RPCA_Lightning(float x, float y, float r, float g, float b)
		{
			var c = new Color(r, g, b);
			var at = new Vector2(x, y);
			// The bolt starts 16 units above the point and up to 2 units to either side. Each
			// client rolls its own random numbers, so the bolt's shape differs between clients
			// while its end point is shared.
			Zigzag(at + new Vector2(UnityEngine.Random.Range(-2f, 2f), 16f), at, c, 0.9f);
			RingFx.Spawn(at, new Color(c.r, c.g, c.b, 0.9f), 0.3f, 2.5f, 0.4f, true);
			Sfx.Play("zap", 0.9f, 1f);
		}

		// A jagged line between two points, drawn in short pieces.
		public static void Zigzag(Vector2 from, Vector2 to, Color color, float thickness)
		{
			// Eight points give seven segments.
			int n = 8;
			var pts = new Vector2[n];
			// This is the unit vector at right angles to the line; when from equals to it is zero,
			// and the bolt collapses to a point.
			var side = new Vector2(-(to - from).y, (to - from).x).normalized;
			for (int i = 0; i < n; i++)
			{
				pts[i] = Vector2.Lerp(from, to, i / (float)(n - 1));
				// Only the six inner points are pushed sideways, by up to 0.9 either way, so the
				// bolt always joins both ends exactly.
				if (i > 0 && i < n - 1) { pts[i] += side * UnityEngine.Random.Range(-0.9f, 0.9f); }
			}
			for (int i = 0; i < n - 1; i++)
			{
				// Each segment is drawn twice, in the colour and then as a white core at 0.4 of
				// the thickness, which makes 14 lines for one bolt.
				LineFx.Spawn(pts[i], pts[i + 1], HeroSprites.Line(), color, thickness, 0.35f);
				LineFx.Spawn(pts[i], pts[i + 1], HeroSprites.Line(), Color.white, thickness * 0.4f, 0.35f);
			}
		}

		public static void SendZigzag(Vector2 from, Vector2 to, Color c, float thickness)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Zigzag), from.x, from.y, to.x, to.y, c.r, c.g, c.b, thickness);

		[UnboundRPC]
		public static void RPCA_Zigzag(float x1, float y1, float x2, float y2, float r, float g, float b, float thickness)
		{
			Zigzag(new Vector2(x1, y1), new Vector2(x2, y2), new Color(r, g, b), thickness);
			// The networked zigzag also plays a softer zap, while a direct call to Zigzag makes no
			// sound.
			Sfx.Play("zap", 0.6f, 1.2f);
		}

		// Weapon shots. The kind, the position, the angle and the colour are all
		// plain numbers, so that the RPC can carry them.
		public static void SendVolley(Player owner, ProjectileKind kind, Vector2 pos, float angle, float spread, int count, Color tint)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Volley), owner.playerID, (int)kind, pos.x, pos.y, angle, spread, count, tint.r, tint.g, tint.b);

		[UnboundRPC]
		public static void RPCA_Volley(int playerId, int kind, float x, float y, float angle, float spread, int count, float r, float g, float b)
		{
			var owner = FindPlayer(playerId);
			if (owner == null) { return; }
			// The kind travels as an int and is cast back here, so every client must number
			// ProjectileKind the same way. Each client spawns its own volley locally from the
			// shared position, angle, spread and count.
			HeroProjectile.SpawnVolley(owner, (ProjectileKind)kind, new Vector2(x, y), angle, spread, count, new Color(r, g, b));
			Sfx.Play("whoosh", 0.45f, 1.5f);
		}

		// Sealing, applied to the same player on every client.
		public static void SendSeal(Player target, float seconds)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Seal), target.playerID, seconds);

		[UnboundRPC]
		public static void RPCA_Seal(int targetId, float seconds)
		{
			var p = FindPlayer(targetId);
			// Every client applies the seal to its own copy of the target, skipping a target that
			// is already dead.
			if (p != null && !p.data.dead) { HeroSeal.Apply(p, seconds); }
		}

		// Healing, with the number floating up over the target.
		public static void SendHeal(Player target, float amount)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Heal), target.playerID, amount);

		[UnboundRPC]
		public static void RPCA_Heal(int targetId, float amount)
		{
			var p = FindPlayer(targetId);
			if (p == null || p.data.dead) { return; }
			// Heal runs on every client's copy of the target, not only on the owner's.
			p.data.healthHandler.Heal(amount);
			Sfx.Play("chime", 0.6f, 1f);
			// The floating number is rounded with Mathf.RoundToInt, so 12.6 shows as "+13".
			PopText.Spawn("+" + Mathf.RoundToInt(amount), p.transform.position + Vector3.up * 1.5f,
				new Color(0.5f, 1f, 0.6f), 5f, 0.7f, Vector3.up * 1.5f);
		}

		// A plain stun.
		public static void SendStun(Player target, float seconds)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Stun), target.playerID, seconds);

		[UnboundRPC]
		public static void RPCA_Stun(int targetId, float seconds)
		{
			var p = FindPlayer(targetId);
			// A missing stun handler skips the stun rather than throwing.
			if (p == null || p.data.dead || p.data.stunHandler == null) { return; }
			p.data.stunHandler.AddStun(seconds);
		}

		// A slow, applied to the victim's own stats component.
		public static void SendSlow(Player target, float amount)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Slow), target.playerID, amount);

		[UnboundRPC]
		public static void RPCA_Slow(int targetId, float amount)
		{
			var p = FindPlayer(targetId);
			if (p == null || p.data.dead || p.data.stats == null) { return; }
			// The slow goes through the stats component's own RPCA_AddSlow, called directly on
			// this client.
			p.data.stats.RPCA_AddSlow(amount);
		}

		// A sear over whoever the burn has caught.
		public static void SendBurnFx(Player target, float seconds, int kind)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_BurnFx), target.playerID, seconds, kind);

		[UnboundRPC]
		public static void RPCA_BurnFx(int targetId, float seconds, int kind)
		{
			var p = FindPlayer(targetId);
			// The kind number is handed straight to BurnVisual.
			if (p != null && !p.data.dead) { BurnVisual.Apply(p, seconds, kind); }
		}

		// A window of damage resistance, tinted in the given colour.
		public static void SendResist(Player target, float multiplier, float seconds, Color color)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Resist), target.playerID, multiplier, seconds, color.r, color.g, color.b);

		[UnboundRPC]
		public static void RPCA_Resist(int targetId, float multiplier, float seconds, float r, float g, float b)
		{
			var p = FindPlayer(targetId);
			// The tint's alpha is fixed at 0.9 on arrival, whatever alpha the sender's colour had.
			if (p != null && !p.data.dead) { DamageResist.Apply(p, multiplier, seconds, new Color(r, g, b, 0.9f)); }
		}

		// A speed multiplier on the target for a while.
		public static void SendSpeed(Player target, float multiplier, float seconds)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Speed), target.playerID, multiplier, seconds);

		[UnboundRPC]
		public static void RPCA_Speed(int targetId, float multiplier, float seconds)
		{
			var p = FindPlayer(targetId);
			// The multiplier and duration reach SpeedBoost unchanged; dead targets are skipped.
			if (p != null && !p.data.dead) { SpeedBoost.Apply(p, multiplier, seconds); }
		}

		// An empowerment on the target for a while, shown in the given colour.
		public static void SendEmpower(Player target, float multiplier, float seconds, Color color)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Empower), target.playerID, multiplier, seconds, color.r, color.g, color.b);

		[UnboundRPC]
		public static void RPCA_Empower(int targetId, float multiplier, float seconds, float r, float g, float b)
		{
			var p = FindPlayer(targetId);
			// Unlike the resist tint, the empowerment colour arrives with full alpha.
			if (p != null && !p.data.dead) { Empowered.Apply(p, multiplier, seconds, new Color(r, g, b)); }
		}

		// A zone on the field, spawned on every client so that everyone sees
		// the same one.
		public static void SendZone(Player owner, Vector2 at, float radius, float dps, float seconds,
			ZoneEffect effect, bool follow, Color c)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Zone), owner.playerID, at.x, at.y,
				radius, dps, seconds, (int)effect, follow, c.r, c.g, c.b);

		[UnboundRPC]
		public static void RPCA_Zone(int playerId, float x, float y, float radius, float dps, float seconds,
			int effect, bool follow, float r, float g, float b)
		{
			var owner = FindPlayer(playerId);
			// The effect enum travels as an int and is cast back, so ZoneEffect must be numbered
			// the same on all clients. A missing owner means no zone on that client.
			if (owner != null) { HeroZone.Spawn(owner, new Vector2(x, y), radius, dps, seconds, (ZoneEffect)effect, follow, new Color(r, g, b)); }
		}

		// A push on the target that lasts for a while.
		public static void SendPush(Player target, Vector2 velocity, float duration)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Push), target.playerID, velocity.x, velocity.y, duration);

		[UnboundRPC]
		public static void RPCA_Push(int targetId, float vx, float vy, float duration)
		{
			var p = FindPlayer(targetId);
			if (p == null || p.data.dead) { return; }
			// Every client adds the push, but HeroPush only drives the velocity on the owning
			// client.
			HeroPush.Apply(p, new Vector2(vx, vy), duration);
		}

		// Put someone at a place: everyone hears it, and the owner's client moves
		// the body and stops it.
		public static void SendMove(Player target, Vector2 pos)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_Move), target.playerID, pos.x, pos.y);

		[UnboundRPC]
		public static void RPCA_Move(int targetId, float x, float y)
		{
			var p = FindPlayer(targetId);
			if (p == null || p.data.dead) { return; }
			Sfx.Play("whoosh", 0.7f, 1f);
			// Every client hears the whoosh, but only the owner moves the body, since the owner's
			// position is the one the network follows.
			if (!p.data.view.IsMine) { return; }
			p.transform.position = new Vector3(x, y, p.transform.position.z);
			// The velocity is zeroed through the HeroPush field reference, so momentum from before
			// the move does not carry past the new place.
			HeroPush.VelocityRef(p.data.playerVel) = Vector2.zero;
		}

		// The gun out or away.
		public static void SendGunOut(Player p, bool gunOut)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_GunOut), p.playerID, gunOut);

		[UnboundRPC]
		public static void RPCA_GunOut(int playerId, bool gunOut)
		{
			var p = FindPlayer(playerId);
			// There is no dead check here, so the holster state follows even a dead player.
			if (p != null) { GunHolster.Of(p).SetGunOut(gunOut); }
		}

		// Hitting physics objects: shoved the way the blow went, on every
		// client. The reach and the cone are sent too, so that every client
		// finds the same things that were swung at.
		public static void SendObjectPush(Player owner, Vector2 origin, Vector2 dir, float reach, float arc, float force)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_ObjectPush), owner.playerID,
				origin.x, origin.y, dir.x, dir.y, reach, arc, force);

		[UnboundRPC]
		public static void RPCA_ObjectPush(int playerId, float x, float y, float dx, float dy, float reach, float arc, float force)
		{
			var owner = FindPlayer(playerId);
			var origin = new Vector2(x, y);
			var dir = new Vector2(dx, dy);
			// An object with several colliders comes up once per collider, and this set makes sure
			// it is pushed only once.
			var done = new HashSet<NetworkPhysicsObject>();
			foreach (var hit in Physics2D.OverlapCircleAll(origin, reach))
			{
				if (hit == null) { continue; }
				var nop = hit.GetComponentInParent<NetworkPhysicsObject>();
				if (nop == null || done.Contains(nop)) { continue; }
				// Measuring from the nearest point of the collider's bounds means a large object
				// counts when any edge of it is in reach.
				Vector2 closest = hit.bounds.ClosestPoint(origin);
				var off = closest - origin;
				// Anything within 0.8 units is always hit; beyond that, the object must lie within
				// arc degrees of dir on either side. With arc 60, the cone is 120 degrees wide.
				if (off.magnitude > 0.8f && Vector2.Angle(dir, off) > arc) { continue; }
				done.Add(nop);
				// The push is dir times force, applied at the hit point in the object's local
				// space; with no owner, null is passed as the source.
				nop.BulletPush(dir * force, nop.transform.InverseTransformPoint(closest),
					owner != null ? owner.data : null);
			}
		}

		// Erase the shots around a point.
		public static void SendEraseBullets(Player owner, Vector2 origin, float reach)
			=> NetworkingManager.RPC(typeof(HeroNet), nameof(RPCA_EraseBullets), owner.playerID, origin.x, origin.y, reach);

		[UnboundRPC]
		public static void RPCA_EraseBullets(int playerId, float x, float y, float reach)
		{
			var owner = FindPlayer(playerId);
			// Erasing needs a known owner, and a client that cannot find one does nothing.
			if (owner != null) { HeroLocal.EraseBullets(owner, new Vector2(x, y), reach); }
		}
	}
}
