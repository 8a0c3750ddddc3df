/*
 * Gives a player a fighting hero. Ki regenerates over time, an ultimate gauge fills from fighting
 * and over time, and three ki-costed move slots plus an ultimate come from the subclass's
 * DefineKit, which runs during Awake. On the owning machine, Update reads pad or keyboard input,
 * spends ki, starts cooldowns, and sends charge, transform, revert, cut-in and assist messages
 * through HeroNet. The attack helpers (Punch, Beam, Dash, Blast, Barrage, the basic string) pick
 * enemies by geometry and route damage through Hit and HeroStats. SwapForm changes form by adding
 * a new Hero component and destroying the old one, carrying state across. LateUpdate draws the
 * costume, aura and strike sprites on the local screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using InControl;
using Photon.Pun;
using UnboundLib;
using UnityEngine;

namespace AnimeCrossoverClash
{
    /// <summary>
    /// The shared engine behind every hero card. Ki fills over time and faster while charging,
    /// the ultimate gauge fills by fighting, and a full gauge plus a held charge transforms
    /// the hero into its next form for a while.
    ///
    /// Input is read on the owner's machine; the effects go out over the network.
    /// </summary>
    public abstract class Hero : MonoBehaviour
    {
        /// <summary>
        /// Built-in fx numbers handled by PlayFx. Any number from FxCast (2) upward gets the cast
        /// lunge and is then passed to OnFx. Numbers below FxJab skip the built-in visuals and go
        /// straight to OnFx.
        /// </summary>
        public const int FxJab = -1;
        public const int FxBarrage = 0;
        public const int FxPunch = 1;
        public const int FxCast = 2;
        /// <summary>
        /// Size of the moves array. Ability names slot 0 from Info.Q, slot 1 from Info.E and slot 2
        /// from Info.R.
        /// </summary>
        public const int Slots = 3;
        /// <summary>
        /// Ult is capped here by AddUlt, and both the ultimate and a transformation require Ult to
        /// reach this value.
        /// </summary>
        public const float UltMax = 100f;

        /// <summary>
        /// Update checks for the required card every 0.5 s, and not at all during the first 2 s
        /// after Awake.
        /// </summary>
        private const float CheckInterval = 0.5f;
        private const float GracePeriod = 2f;
        /// <summary>
        /// Ki per second while not charging, before HeroStats.KiRegenMult. Charging stops this
        /// regen and adds ChargeRate instead, so one second of charging at multiplier 1 gives 40 ki
        /// rather than 6.
        /// </summary>
        private const float KiRegen = 6f;
        private const float KiOnHit = 3f;
        private const float KiOnBlock = 15f;
        private const float ChargeRate = 40f;
        /// <summary>
        /// At UltGainMult 1, dealing 20 damage adds 7 ult and taking 20 adds 10. The passive 1.2
        /// per second alone needs about 83 s to fill 100.
        /// </summary>
        private const float UltPerDealt = 0.35f;
        private const float UltPerTaken = 0.5f;
        private const float UltPassive = 1.2f;
        /// <summary>
        /// Seconds the charge input must be held continuously, with a full ult, before Update sends
        /// a transform.
        /// </summary>
        private const float HoldToTransform = 1.2f;
        /// <summary>
        /// Base assist cooldown, scaled by HeroStats.CooldownMult each time the assist fires.
        /// </summary>
        private const float AssistCooldown = 15f;
        /// <summary>
        /// Hits landing within 1.5 s of each other extend the combo count in OnDealt.
        /// </summary>
        private const float ComboWindow = 1.5f;
        /// <summary>
        /// A basic attack pressed within 0.7 s of the previous one advances the three-step string.
        /// Otherwise the string restarts at step 0.
        /// </summary>
        private const float ChainWindow = 0.7f;
        /// <summary>
        /// Gun attackSpeed (divided by its multiplier) is divided by this, so a gun at 0.3 and
        /// multiplier 1 gives a pace factor of 1.
        /// </summary>
        private const float BaseFireInterval = 0.3f;
        /// <summary>
        /// Caps the extra hits or projectiles the gun's projectiles and bursts can add to a basic
        /// attack.
        /// </summary>
        private const int MaxExtra = 5;

        /// <summary>
        /// Runs from Awake before Ki is set. Subclasses call Ability and Ultimate here, and Ability
        /// reads Info, so Info must already work during Awake.
        /// </summary>
        protected abstract void DefineKit();

        /// <summary>The hero's name, look, class and moves.</summary>
        public abstract HeroInfo Info { get; }

        /// <summary>
        /// Title also serves as the hero's identity: SwapForm matches on it and the charge,
        /// transform and revert messages carry it.
        /// </summary>
        public string Title => Info.Title;
        public HeroLook Look => Info.Look;
        public HeroClass Class => Info.Class;

        /// <summary>
        /// Set from the same GameObject in Awake. If it is null, Update destroys this component.
        /// </summary>
        protected Player player;

        /// <summary>
        /// Indexed by slot. A null entry is skipped by input handling and reads as an empty name
        /// and zero cooldown or cost on the HUD.
        /// </summary>
        private readonly Move[] moves = new Move[Slots];
        /// <summary>
        /// Null until Ultimate is called. A full gauge with no ultimate defined does nothing when
        /// the ultimate input is pressed.
        /// </summary>
        private Action<Vector2> ultimate;

        /// <summary>
        /// Public gauges. Update clamps Ki to 0..MaxKi after each frame's gains, and AddUlt keeps
        /// Ult at or below UltMax.
        /// </summary>
        public float Ki;
        public float Ult;

        /// <summary>
        /// Changed only through SetCharging, which also applies or removes the movement slow.
        /// </summary>
        public bool Charging { get; private set; }

        /// <summary>
        /// Seconds the charge input has been held without a break. It resets on release and after a
        /// transform is sent.
        /// </summary>
        private float chargeHeld;
        private float nextChargeShout;
        private float nextAssist;
        /// <summary>
        /// The last scaled assist cooldown, kept so AssistFraction can show progress. It starts at
        /// 1 before any assist has fired.
        /// </summary>
        private float assistDuration = 1f;
        /// <summary>
        /// Combo state used by OnDealt: the running count, the last count announced, the time of
        /// the last hit, and the earliest time another announcement may go out.
        /// </summary>
        private int comboHits;
        private int sentCombo;
        private float lastComboHit;
        private float nextComboSend;
        /// <summary>
        /// Basic-attack state. lastBasic starts at -10 so the first press falls outside ChainWindow
        /// and begins at step 0.
        /// </summary>
        private float nextBasic;
        private int basicStep;
        private float lastBasic = -10f;

        /// <summary>Defines a slot. Cooldown is scaled by the player's cooldown stat when used.</summary>
        protected void Ability(int slot, float ki, float cooldown, Action<Vector2> use, Func<bool> canUse = null)
        {
            // The slot must be 0..Slots-1, or the array index throws. Calling it again for the
            // same slot replaces the Move, which also resets its ReadyAt to 0.
            moves[slot] = new Move
            {
                Name = slot == 2 ? Info.R : slot == 1 ? Info.E : Info.Q,
                Cost = ki,
                Cooldown = cooldown,
                Use = use,
                CanUse = canUse,
            };
        }

        /// <summary>
        /// Each call replaces the stored ultimate. The action receives the aim direction read when
        /// it finally runs.
        /// </summary>
        protected void Ultimate(Action<Vector2> use) => ultimate = use;

        /// <summary>Fires after you blocked a hit, on your own machine.</summary>
        protected virtual void OnBlocked() { }

        /// <summary>Fx numbers a hero defines for itself, on everyone's screen.</summary>
        protected virtual void OnFx(int fx, Vector2 dir, Vector2 at) { }

        /// <summary>The move this hero uses when called in as an assist.</summary>
        protected virtual int AssistSlot => 0;

        /// <summary>
        /// Default multiplier that subclasses may override.
        /// </summary>
        public virtual float PassiveDamage => 1f;

        /// <summary>What the hero shouts while striking.</summary>
        public virtual string Cry => "HAA";

        /// <summary>Hits the barrage deals.</summary>
        public virtual int BarrageHits => 10;

        /// <summary>The spacing between those hits.</summary>
        public virtual float HitInterval => 0.06f;

        /// <summary>Your basic attack, shaped by the gun's stats: fire rate sets its pace,
        /// extra projectiles and bursts add hits, and every third link of a chain is a finisher.</summary>
        public void Basic()
        {
            // Dead, stunned or silenced players and an unset player get no basic attack, and no
            // chain or timing state changes.
            if (player == null || player.data.dead || player.data.isStunned || player.data.isSilenced) return;
            if (Charging || Time.time < nextBasic) return;
            // A sealed player gets the notice and keeps their timing, because nextBasic is not
            // advanced.
            if (HeroSeal.IsSealed(player)) { Tell("Chakra sealed!"); return; }

            // Without a gun the defaults apply: pace 1, reach 1, push 14, no slow and no extra
            // hits.
            Gun gun = player.data.weaponHandler != null ? player.data.weaponHandler.gun : null;
            float rate = 1f;
            float reachScale = 1f;
            float push = 14f;
            float slow = 0f;
            int extra = 0;
            if (gun != null)
            {
                // The result multiplies the delay before the next basic, so a slower gun gives a
                // larger factor. For example, attackSpeed 0.3 with multiplier 2 gives 0.5, halving
                // the delay; the factor stays within 0.4..3.
                rate = Mathf.Clamp(gun.attackSpeed / Mathf.Max(0.01f, gun.attackSpeedMultiplier) / BaseFireInterval, 0.4f, 3f);
                // The total projectiles per shot minus one. For example, 2 projectiles times 3
                // bursts gives 6 - 1 = 5 extra, the cap. One projectile and one burst give 0.
                extra = Mathf.Clamp(Mathf.Max(1, gun.numberOfProjectiles) * Mathf.Max(1, gun.bursts) - 1, 0, MaxExtra);
                // Projectile speed 1 gives reach 1. Speed 4 gives sqrt 2, which is clamped down to
                // 1.6.
                reachScale = Mathf.Clamp(Mathf.Sqrt(Mathf.Max(0.01f, gun.projectileSpeed)), 0.8f, 1.6f);
                // Knockback 2 doubles the push to 28. The factor is held within 0.3..3.
                push *= Mathf.Clamp(gun.knockback, 0.3f, 3f);
                slow = gun.slow;
            }

            // The step cycles 0, 1, 2, 0 while presses keep landing within ChainWindow. For
            // example, presses 0.5 s apart run 0, 1, 2, and step 2 is the finisher.
            basicStep = Time.time - lastBasic <= ChainWindow ? (basicStep + 1) % 3 : 0;
            lastBasic = Time.time;
            bool finisher = basicStep == 2;
            // At pace 1 and CooldownMult 1, a normal basic waits 0.28 s and a finisher waits 0.28
            // × 1.8 = 0.504 s.
            nextBasic = Time.time + 0.28f * rate * (finisher ? 1.8f : 1f) * HeroStats.CooldownMult(player);
            // Holding the class card for this hero's class adds one kunai, gives a swordsman 30%
            // more reach, and gives the default class 1.4× damage.
            bool classCard = HasCard(player, ClassCards.Title(Class));

            Vector2 dir = AimDir();
            switch (Class)
            {
                case HeroClass.Shinobi:
                    // Kunai count is 1, plus extras, plus 1 for the class card, plus 3 on a
                    // finisher. For example, a finisher with the card and no extras throws 5 kunai
                    // in a fixed 40° spread. Otherwise the spread is 8° per kunai after the first.
                    int count = 1 + extra + (classCard ? 1 : 0) + (finisher ? 3 : 0);
                    // Projectiles start at the edge of the body collider along the aim.
                    HeroNet.SendVolley(player, ProjectileKind.Kunai, BodyCenter + dir * BodyRadius, Deg(dir),
                        finisher ? 40f : 8f * (count - 1), count, Color.white);
                    break;
                case HeroClass.Caster:
                    // The caster's finisher swaps bolts for ki blasts and widens the spread from
                    // 10° to 15° per extra shot. Shot count is 1 + extra either way.
                    if (finisher)
                        HeroNet.SendVolley(player, ProjectileKind.KiBlast, BodyCenter + dir * BodyRadius, Deg(dir),
                            15f * extra, 1 + extra, Look.Glow);
                    else
                        HeroNet.SendVolley(player, ProjectileKind.Bolt, BodyCenter + dir * BodyRadius, Deg(dir),
                            10f * extra, 1 + extra, Look.Glow);
                    break;
                case HeroClass.Swordsman:
                    // For example, 3.6 × reach 1.6 × 1.3 with the card gives about 7.5 before
                    // SizeScale, which InArc applies.
                    float reach = 3.6f * reachScale * (classCard ? 1.3f : 1f);
                    // Each extra hit repeats the strike 0.06 s later. A finisher deals 24, has no
                    // sideways push and launches upward by 26. Other strikes deal 15 and push.
                    Repeat(1 + extra, 0.06f, () => StringHit(dir, finisher ? 24f : 15f, reach, 70f,
                        finisher ? 0f : push, slow, finisher ? 26f : 0f));
                    break;
                default:
                    // The default branch covers every class not listed above. The finisher hit is
                    // 26 instead of 13 and pushes twice as hard.
                    float damage = classCard ? 1.4f : 1f;
                    Repeat(1 + extra, 0.06f, () => StringHit(dir, (finisher ? 26f : 13f) * damage, 3f * reachScale, 55f,
                        finisher ? push * 2f : push, slow, 0f));
                    break;
            }
        }

        /// <summary>Heroes adjust the shared strike before it lands on anyone.</summary>
        protected virtual void OnStringHit(List<Player> hit, ref float damage) { }

        /// <summary>The one strike every basic string feeds.</summary>
        private void StringHit(Vector2 dir, float damage, float reach, float arc,
            float push, float slow, float launch)
        {
            // The jab fx goes out once per strike, so a basic repeated by extra hits shows a jab
            // for each repeat.
            SendFx(FxJab, dir, Vector2.zero);
            List<Player> hit = new List<Player>();
            // Targets are chosen by InArc: within range, or within 0.8 units regardless of angle.
            foreach (Player target in Enemies())
                if (InArc(dir, target, reach, arc)) hit.Add(target);
            // The override sees every target at once and can change the single damage value used
            // for all of them. It is not called when nothing was hit.
            if (hit.Count > 0) OnStringHit(hit, ref damage);
            foreach (Player target in hit)
            {
                Hit(target, dir, damage);
                // A launch sends the target mostly straight up with a small forward part.
                // Otherwise the push is forward with 0.3 of it upward, giving (14, 4.2) for a
                // rightward aim and push 14.
                if (launch > 0f) HeroNet.SendPush(target, Vector2.up * launch + dir * 4f, 0.2f);
                else HeroNet.SendPush(target, dir * push + Vector2.up * push * 0.3f, 0.12f);
                if (slow > 0f) HeroNet.SendSlow(target, slow);
            }
            // Objects are struck even when no player was, using the possibly adjusted damage.
            HitObjects(dir, damage, reach, arc);
        }

        // ── Helpers ───────────────────────────────────────────────────────────────

        protected Vector2 Pos => player.transform.position;

        /// <summary>
        /// The angle of a vector in degrees, measured from the x axis. For example, (0, 1) gives 90
        /// and (-1, 0) gives 180.
        /// </summary>
        protected static float Deg(Vector2 d) => Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
        /// <summary>
        /// Color is a struct, so the caller's colour is left unchanged and a modified copy is
        /// returned.
        /// </summary>
        protected static Color WithAlpha(Color c, float a) { c.a = a; return c; }

        /// <summary>An fx, shown on everyone's screen.</summary>
        protected void SendFx(int fx, Vector2 dir, Vector2 at) => HeroNet.SendFx(player, Title, fx, dir, at);

        /// <summary>
        /// Volleys start 0.8 units ahead of the player's position, scaled by SizeScale, and use the
        /// hero's glow unless a tint is given.
        /// </summary>
        protected void Volley(ProjectileKind kind, Vector2 dir, float spread = 0f, int count = 1)
            => Volley(kind, dir, spread, count, Look.Glow);

        /// <summary>A volley in the given colour.</summary>
        protected void Volley(ProjectileKind kind, Vector2 dir, float spread, int count, Color tint)
            => HeroNet.SendVolley(player, kind, Pos + dir * 0.8f * SizeScale, Deg(dir), spread, count, tint);

        /// <summary>Runs an action <paramref name="times"/> times, spaced by an interval.</summary>
        protected void Repeat(int times, float interval, Action action) => StartCoroutine(RepeatRoutine(times, interval, action));

        /// <summary>
        /// The first action runs at once and later ones follow at each interval. For example, 3
        /// times at 0.06 run at 0, 0.06 and 0.12 s. A count of 0 runs nothing. The routine stops
        /// early if the player dies, and Unity stops it with the component.
        /// </summary>
        private IEnumerator RepeatRoutine(int times, float interval, Action action)
        {
            for (int i = 0; i < times; i++)
            {
                if (i > 0) yield return new WaitForSeconds(interval);
                if (player == null || player.data.dead) yield break;
                action();
            }
        }

        /// <summary>Runs an action after a delay, unless the player died meanwhile.</summary>
        protected void After(float seconds, Action action) => StartCoroutine(AfterRoutine(seconds, action));

        /// <summary>
        /// The death check comes after the wait, so an action scheduled before dying is dropped.
        /// </summary>
        private IEnumerator AfterRoutine(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            if (player == null || player.data.dead) yield break;
            action();
        }

        /// <summary>A quick forward step, shown as a cast.</summary>
        protected void Lunge(Vector2 dir) => SendFx(FxCast, dir, Pos);

        /// <summary>A move's call, seen by everyone.</summary>
        protected void Shout(string text) => Shout(text, Pos + Vector2.up * 2.5f);

        /// <summary>A shout somewhere specific.</summary>
        protected void Shout(string text, Vector2 at) =>
            HeroNet.SendShout(at, text, Color.Lerp(Look.Glow, Color.white, 0.25f), 7f);

        /// <summary>A ring released at a point, growing and fading — everyone sees it.</summary>
        protected void Ring(Vector2 at, float from, float to, float life, bool filled = false)
            => HeroNet.SendRing(at, WithAlpha(Look.Glow, 0.85f), from, to, life, filled);

        /// <summary>A line flashed between two points, seen by everyone.</summary>
        protected void Line(Vector2 from, Vector2 to, float thickness = 0.35f)
            => HeroNet.SendLine(from, to, Look.Glow, thickness, 0.5f);

        // ── Support effects ──────────────────────────────────────────────────────

        /// <summary>Takes less damage for a while.</summary>
        protected void Resist(float multiplier, float seconds) => HeroNet.SendResist(player, multiplier, seconds, Look.Glow);

        /// <summary>Runs faster for a while.</summary>
        protected void SpeedUp(float multiplier, float seconds) => HeroNet.SendSpeed(player, multiplier, seconds);

        /// <summary>Hits harder for a while.</summary>
        protected void Empower(float multiplier, float seconds) => HeroNet.SendEmpower(player, multiplier, seconds, Look.Glow);

        /// <summary>Living enemies within a radius of this one.</summary>
        protected List<Player> EnemiesWithin(float range) => EnemiesWithin(Pos, range);
        /// <summary>
        /// An enemy counts if its distance from the point is within the scaled range plus 0.4 of
        /// its x scale. For example, range 5 at SizeScale 1 against a target of scale 1 reaches
        /// 5.4.
        /// </summary>
        protected List<Player> EnemiesWithin(Vector2 at, float range)
        {
            List<Player> list = new List<Player>();
            foreach (Player p in Enemies())
                if (Vector2.Distance(p.transform.position, at) <= Reach(range) + p.transform.localScale.x * 0.4f) list.Add(p);
            return list;
        }

        /// <summary>Condition for a move: only usable when an enemy is within range.</summary>
        protected Func<bool> EnemyWithin(float range) => () => NearestEnemy(range) != null;

        /// <summary>Heals every ally within reach, yourself included, by a flat amount.</summary>
        protected void HealAround(float range, float amount)
        {
            // Allies are copied before iterating. The range here is compared unscaled, unlike
            // EnemiesWithin, which passes it through Reach.
            foreach (Player p in new List<Player>(Allies(true)))
                if (Vector2.Distance(p.transform.position, Pos) <= range) HeroNet.SendHeal(p, amount);
        }

        protected void Teleport(Vector2 to)
        {
            // The line is drawn from the current position before the move is sent, so it joins the
            // start and end points.
            HeroNet.SendLine(Pos, to, Look.Glow, 1.2f, 0.6f);
            HeroNet.SendMove(player, to);
        }

        /// <summary>An open spot on the far side of a target from you, else the near side,
        /// else above them.</summary>
        protected Vector2 SpotBehind(Player target, float distance = 1.4f)
        {
            Vector2 there = target.transform.position;
            // When standing on the target, the right is used as the direction, since there is no
            // away direction to take.
            Vector2 from = (there - Pos).sqrMagnitude > 0.01f ? (there - Pos).normalized : Vector2.right;
            int mask = HeroPhysics.Mask(player);
            float r = HeroPhysics.BodyRadius(player);
            // First tries the far side, then the near side. If neither is open, it falls back to
            // 1.5 units above the target without checking that spot.
            return HeroPhysics.OpenSpot(there + from * distance, r, mask)
                ?? HeroPhysics.OpenSpot(there - from * distance, r, mask)
                ?? there + Vector2.up * 1.5f;
        }

        /// <summary>The direction toward a player, or your aim when standing on them.</summary>
        protected Vector2 Toward(Player p)
        {
            // Within 0.1 units the direction would be unreliable, so the aim is used instead.
            Vector2 to = (Vector2)p.transform.position - Pos;
            return to.sqrMagnitude > 0.01f ? to.normalized : AimDir();
        }

        /// <summary>A single heavy strike in an arc.</summary>
        protected List<Player> Punch(Vector2 dir, float damage, float reach, float arc = 80f, float knock = 0f, float? lift = null)
        {
            // The punch fx is sent once, regardless of how many enemies are hit.
            SendFx(FxPunch, dir, Vector2.zero);
            List<Player> hit = new List<Player>();
            // Enemies are copied to a list first, then filtered with the same InArc rule as the
            // basic string.
            foreach (Player p in new List<Player>(Enemies()))
            {
                if (!InArc(dir, p, reach, arc)) continue;
                Hit(p, dir, damage);
                // Without a lift the push rises at 0.3 of the knock.
                if (knock > 0f) HeroNet.SendPush(p, dir * knock + Vector2.up * (lift ?? knock * 0.3f), 0.18f);
                hit.Add(p);
            }
            // Objects in the arc take the same damage, and physics objects are nudged.
            HitObjects(dir, damage, reach, arc);
            return hit;
        }

        /// <summary>A thick beam along the aim line.</summary>
        protected List<Player> Beam(Vector2 dir, float length, float width, float damage, float knockback)
            => Beam(dir, length, width, damage, knockback, Look.Glow);

        /// <summary>
        /// The beam starts 0.6 units ahead, scaled by size. Length goes through Reach and width is
        /// multiplied by SizeScale, so a bigger hero gets a longer and wider beam.
        /// </summary>
        protected List<Player> Beam(Vector2 dir, float length, float width, float damage, float knockback, Color color)
        {
            Vector2 from = Pos + dir * 0.6f * SizeScale;
            Vector2 to = from + dir * Reach(length);
            float scaledWidth = width * SizeScale;
            HeroNet.SendBeam(from, to, color, scaledWidth);

            List<Player> hit = new List<Player>();
            foreach (Player p in new List<Player>(Enemies()))
            {
                // A target is hit if its distance to the beam segment is within the scaled width
                // plus 0.4 of its x scale.
                if (SegmentDistance(p.transform.position, from, to) > scaledWidth + p.transform.localScale.x * 0.4f) continue;
                Hit(p, dir, damage);
                if (knockback > 0f) HeroNet.SendPush(p, dir * knockback + Vector2.up * knockback * 0.25f, 0.2f);
                hit.Add(p);
            }
            // Objects are tested in a narrow 10° cone around the player, out to the scaled length.
            // The unscaled length is passed because HitObjects applies Reach itself.
            HitObjects(dir, damage, length, 10f);
            return hit;
        }

        /// <summary>A teleport strike: moves as far along open ground as allowed, striking
        /// whoever is on the line on the way past.</summary>
        protected List<Player> Dash(Vector2 dir, float distance, float damage, float width, float knockback)
        {
            Vector2 from = Pos;
            // If no clear point is found, the end equals the start. Enemies near the starting
            // point are still hit, but no move happens.
            Vector2? found = HeroPhysics.FurthestClear(player, dir, Reach(distance), false);
            Vector2 to = found ?? from;
            List<Player> hit = new List<Player>();
            foreach (Player p in new List<Player>(Enemies()))
            {
                if (SegmentDistance(p.transform.position, from, to) > width * SizeScale + p.transform.localScale.x * 0.4f) continue;
                // Zero damage turns the dash into a pure shove along the path.
                if (damage > 0f) Hit(p, dir, damage);
                if (knockback > 0f) HeroNet.SendPush(p, dir * knockback + Vector2.up * knockback * 0.3f, 0.18f);
                hit.Add(p);
            }
            // The player is moved only if the end is more than 0.5 units away.
            if ((to - from).sqrMagnitude > 0.25f) Teleport(to);
            return hit;
        }

        /// <summary>Damage and a shove out from a point.</summary>
        protected List<Player> Blast(Vector2 at, float radius, float damage, float knockback)
            => Blast(at, radius, damage, knockback, Look.Glow);

        protected List<Player> Blast(Vector2 at, float radius, float damage, float knockback, Color color)
        {
            // The radius is scaled once and used both for the visual boom and for the hit test.
            float reach = Reach(radius);
            HeroNet.SendBoom(at, color, reach);
            List<Player> hit = new List<Player>();
            foreach (Player p in new List<Player>(Enemies()))
            {
                Vector2 offset = (Vector2)p.transform.position - at;
                if (offset.magnitude > reach + p.transform.localScale.x * 0.4f) continue;
                // Each target is pushed out from the centre, or straight up if it stands on the
                // centre. 0.4 of the force is added upward. Blast does not strike objects.
                Vector2 dir = offset.sqrMagnitude > 0.01f ? offset.normalized : Vector2.up;
                Hit(p, dir, damage);
                if (knockback > 0f) HeroNet.SendPush(p, dir * knockback + Vector2.up * knockback * 0.4f, 0.2f);
                hit.Add(p);
            }
            return hit;
        }

        /// <summary>Pulls enemies toward a point.</summary>
        protected List<Player> Pull(Vector2 at, float radius, float strength)
        {
            List<Player> hit = new List<Player>();
            foreach (Player p in EnemiesWithin(at, radius))
            {
                // Points from the target to the centre. If the target is exactly on the centre,
                // the normalized vector is zero and only the 3-unit upward nudge remains.
                Vector2 offset = at - (Vector2)p.transform.position;
                HeroNet.SendPush(p, offset.normalized * strength + Vector2.up * 3f, 0.30f);
                hit.Add(p);
            }
            return hit;
        }

        /// <summary>Lightning on one target, visible to everyone.</summary>
        protected void Smite(Player target, float damage, float stun, Color color)
        {
            // The strike direction is straight down. The stun is sent only for positive durations.
            HeroNet.SendLightning(target.transform.position, color);
            Hit(target, Vector2.down, damage);
            if (stun > 0f) HeroNet.SendStun(target, stun);
        }

        // ── Field effects ────────────────────────────────────────────────────────

        /// <summary>Damages on every tick around a point for a while.</summary>
        protected void Zone(Vector2 at, float radius, float dps, float seconds, ZoneEffect effect, bool follow, Color color)
            => HeroNet.SendZone(player, at, Reach(radius), dps, seconds, effect, follow, color);

        /// <summary>Screen shake and a flash, on everyone's screen.</summary>
        protected void Impact(float shake, float flashAlpha = 0f, float zoom = 0f)
            => SpectacleNet.SendImpact(shake, Look.Glow, flashAlpha, zoom);

        /// <summary>A null flash colour means the hero's glow.</summary>
        protected void Impact(float shake, Color? flash, float flashAlpha, float zoom = 0f)
            => SpectacleNet.SendImpact(shake, flash ?? Look.Glow, flashAlpha, zoom);

        /// <summary>A domain around the hero.</summary>
        protected void Domain(DomainStyle style, float radius, float seconds)
            => SpectacleNet.SendDomain(player, style, Pos, Reach(radius), seconds);

        /// <summary>Holds a beam on for a while, damaging each tick.</summary>
        protected void Channel(float seconds, float length, float width, float tickDamage, float knockback)
            => Channel(seconds, length, width, tickDamage, knockback, Look.Glow);

        /// <summary>
        /// Length is scaled through Reach and width by SizeScale before sending, matching the
        /// one-shot Beam.
        /// </summary>
        protected void Channel(float seconds, float length, float width, float tickDamage, float knockback, Color c)
            => SpectacleNet.SendChannel(player, seconds, Reach(length), width * SizeScale, c, tickDamage, knockback);

        /// <summary>Summons minions on the caster's side.</summary>
        protected void Minions(MinionKind kind, int count, float seconds) => Minions(kind, count, seconds, Look.Key);

        /// <summary>
        /// lookKey chooses which hero's appearance the minions take. The shorter overload uses this
        /// hero's own.
        /// </summary>
        protected void Minions(MinionKind kind, int count, float seconds, string lookKey)
            => SpectacleNet.SendMinions(player, kind, lookKey, Pos, count, seconds);

        /// <summary>Grows this hero's body.</summary>
        protected void GrowGiant(float multiplier, float seconds) => SpectacleNet.SendGiant(player, multiplier, seconds);

        /// <summary>Air control for a while.</summary>
        protected void Fly(float seconds) => SpectacleNet.SendFlight(player, seconds);

        /// <summary>A bigger, tinted copy of this hero shown around them.</summary>
        protected void Avatar(float scale, Color tint, float seconds)
            => SpectacleNet.SendAvatar(player, Look.Key, scale, tint, seconds);

        /// <summary>A telegraphed hit: the mark shows first, the damage lands after the delay.</summary>
        protected void Mark(Vector2 at, float delay, float radius, float damage)
            => Mark(at, delay, radius, damage, Look.Glow);

        /// <summary>
        /// Each mark gets a random rotation of 0 to 180 degrees. The radius is scaled before
        /// sending.
        /// </summary>
        protected void Mark(Vector2 at, float delay, float radius, float damage, Color c)
            => SpectacleNet.SendMark(player, at, UnityEngine.Random.Range(0f, 180f), delay, Reach(radius), damage, c);

        /// <summary>A wall of ice up from the ground.</summary>
        protected void IceWall(Vector2 bottom, float width, float height, float seconds)
            => SpectacleNet.SendIce(player, bottom, width, height, seconds);

        /// <summary>Where a point lands on the ground below it.</summary>
        protected Vector2 Ground(Vector2 at)
        {
            // Casts down from 0.5 units above the point for up to 30 units. It returns the first
            // hit in the returned list whose collider HeroPhysics.IsSolid accepts.
            foreach (RaycastHit2D hit in Physics2D.RaycastAll(at + Vector2.up * 0.5f, Vector2.down, 30f, HeroPhysics.Mask(player)))
                if (HeroPhysics.IsSolid(hit.collider)) return hit.point;
            // With no solid ground within reach, the point comes back unchanged.
            return at;
        }

        /// <summary>A line of damaging zones between two points.</summary>
        protected void Trail(Vector2 from, Vector2 to, float dps, float seconds, Color c)
        {
            // One zone is placed every 1.6 units, starting at the first point. For example, a
            // length of 4 gets zones at 0, 1.6 and 3.2, but not at the far end. A length of 0 gets
            // a single zone.
            float len = Vector2.Distance(from, to);
            for (float d = 0f; d <= len; d += 1.6f)
                Zone(Vector2.Lerp(from, to, len > 0f ? d / len : 0f), 1f, dps, seconds, ZoneEffect.None, false, c);
        }

        /// <summary>Erases enemy bullets in reach and fires a volley back for them.
        /// Returns how many it grabbed.</summary>
        protected int ReflectBullets(float radius, ProjectileKind kind)
        {
            // Counts bullets within reach that are not owned by a teammate. Bullets with no owner
            // also count.
            int got = 0;
            foreach (ProjectileHit ph in UnityEngine.Object.FindObjectsOfType<ProjectileHit>())
            {
                if (ph == null) continue;
                if (ph.ownPlayer != null && ph.ownPlayer.teamID == player.teamID) continue;
                if (Vector2.Distance(ph.transform.position, Pos) <= Reach(radius)) got++;
            }
            // The erase request covers the whole radius and is sent even when nothing was counted.
            HeroNet.SendEraseBullets(player, Pos, Reach(radius));
            if (got == 0) return 0;
            Player target = NearestEnemy(40f);
            // Aims at the nearest enemy within 40 units, else along the player's aim. For example,
            // 4 bullets give 4 shots over 24°. 15 bullets give 12 shots over 60°, the caps.
            Volley(kind, target != null ? Toward(target) : AimDir(),
                Mathf.Min(60f, 6f * got), Mathf.Clamp(got, 1, 12));
            return got;
        }

        /// <summary>Living enemies within range, nearest first.</summary>
        protected List<Player> EnemiesByDistance(float range)
        {
            // Uses the same scaled-range test as EnemiesWithin, then sorts ascending by plain
            // distance from the player.
            List<Player> list = EnemiesWithin(range);
            list.Sort((a, b) => Vector2.Distance(a.transform.position, Pos)
                .CompareTo(Vector2.Distance(b.transform.position, Pos)));
            return list;
        }

        /// <summary>
        /// Projects the point onto the segment and clamps to its ends. For example, p (1,1) on a
        /// (0,0)–(2,0) gives t 0.5, closest (1,0) and distance 1. The Max keeps a zero-length
        /// segment from dividing by zero, so t becomes 0 and the distance is measured to a.
        /// </summary>
        protected static float SegmentDistance(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a;
            float t = Mathf.Clamp01(Vector2.Dot(p - a, ab) / Mathf.Max(0.0001f, ab.sqrMagnitude));
            return Vector2.Distance(p, a + ab * t);
        }

        // ── Object interaction ───────────────────────────────────────────────────

        /// <summary>Push strength on physics objects per point of damage.</summary>
        private const float ObjectPushPerDamage = 150f;

        /// <summary>Damages objects in the strike's arc and pushes physics objects.</summary>
        protected void HitObjects(Vector2 dir, float damage, float reach, float arc)
        {
            // Objects are found in a full circle around the player, then filtered by angle below.
            float r = Reach(reach);
            bool nudged = false;
            // One hit per Damagable, however many of its colliders are in reach.
            HashSet<Damagable> struck = new HashSet<Damagable>();
            foreach (Collider2D col in Physics2D.OverlapCircleAll(Pos, r, HeroPhysics.ProjectileMask(player)))
            {
                if (col == null) continue;
                // Players and projectiles are handled elsewhere, so only other objects are struck
                // here.
                if (col.GetComponentInParent<Player>() != null) continue;
                if (col.GetComponentInParent<ProjectileHit>() != null) continue;
                Vector2 closest = col.bounds.ClosestPoint(Pos);
                Vector2 off = closest - Pos;
                // Like InArc, anything within 0.8 units is hit regardless of angle. Beyond that,
                // the collider's nearest point must lie within the arc.
                if (off.magnitude > 0.8f && Vector2.Angle(dir, off) > arc) continue;
                Damagable d = col.GetComponentInParent<Damagable>();
                // A Damagable with several colliders in reach takes damage once, because
                // HashSet.Add returns false for repeats. HealthHandler components are left out.
                if (d != null && !(d is HealthHandler) && struck.Add(d))
                    d.CallTakeDamage(HeroStats.Damage(player, damage) * dir, closest, null, player);
                // Only records that a physics object was touched. A single push covering the whole
                // arc is sent afterwards.
                if (col.GetComponentInParent<NetworkPhysicsObject>() != null) nudged = true;
            }
            // The push force is damage × 150, so a 15-damage hit pushes with 2250.
            if (nudged) HeroNet.SendObjectPush(player, Pos, dir, r, arc, damage * ObjectPushPerDamage);
        }

        /// <summary>
        /// Multiplies movement speed by 0.4 while charging, and divides by 0.4 afterwards. For
        /// example, speed 1 becomes 0.4 and then 1 again.
        /// </summary>
        private const float ChargeSlow = 0.4f;
        private bool slowed;

        /// <summary>
        /// The slowed flag stops the slow from stacking or being undone twice. Charging is set even
        /// when stats are missing, in which case no slow is applied.
        /// </summary>
        public void SetCharging(bool on)
        {
            Charging = on;
            if (player == null || player.data == null || player.data.stats == null) return;
            if (on && !slowed) { player.data.stats.movementSpeed *= ChargeSlow; slowed = true; }
            else if (!on && slowed) { player.data.stats.movementSpeed /= ChargeSlow; slowed = false; }
            // The power-up sound plays only when charging turns on.
            if (on) Sfx.Play("powerup", 0.7f, 0.8f);
        }

        // ══ FORMS ════════════════════════════════════════════════════════════════

        /// <summary>What a form comes back to: the base card's title.</summary>
        public string BaseTitle;

        /// <summary>Unity time the form lapses at; 0 for a permanent one.</summary>
        public float FormUntil;

        /// <summary>Keeps the component even when the player holds no matching card.</summary>
        public bool keepWithoutCard;

        /// <summary>
        /// Marks a second hero component used as an assist. An assist skips input, the block hook,
        /// the costume and aura, and needs the "Crossover Episode" card to stay.
        /// </summary>
        public bool IsAssist;

        /// <summary>
        /// A permanent hero reads 0, the same as an expired form.
        /// </summary>
        public float FormLeft
            => FormUntil > 0f ? Mathf.Max(0f, FormUntil - Time.time) : 0f;

        /// <summary>
        /// Null when the registry has no further form for this title, which blocks transforming.
        /// </summary>
        public HeroRegistry.Entry NextForm => HeroRegistry.NextForm(player, Title);

        /// <summary>Replaces the hero titled <paramref name="from"/> with the one titled
        /// <paramref name="to"/>, carrying over state. A positive duration transforms with
        /// the form's boosts; otherwise it reverts.</summary>
        public static void SwapForm(Player p, string from, string to, float seconds)
        {
            // The loop keeps the last non-assist component with the matching title.
            Hero old = null;
            foreach (Hero h in p.GetComponents<Hero>())
                if (!h.IsAssist && h.Title == from) old = h;
            HeroRegistry.Entry entry = HeroRegistry.Find(to);
            // If either the old hero or the target entry is missing, nothing changes and no
            // message is shown.
            if (old == null || entry == null) return;

            // AddComponent runs the new hero's Awake right away, so its kit is defined and Ki set
            // to half. The lines below then overwrite that state.
            Hero hero = (Hero)p.gameObject.AddComponent(entry.HeroType);
            hero.keepWithoutCard = old.keepWithoutCard;
            // A form keeps the earliest base title. For example, base "X" becomes a form with
            // BaseTitle "X", and a further form still keeps "X". Returning to a non-form entry
            // clears it to null.
            hero.BaseTitle = entry.IsForm ? old.BaseTitle ?? old.Title : null;
            hero.FormUntil = seconds > 0f ? Time.time + seconds : 0f;
            // Transforming starts at full ki. Reverting keeps the ki the form had left.
            hero.Ki = seconds > 0f ? hero.MaxKi : old.Ki;
            hero.Ult = 0f;
            hero.nextAssist = old.nextAssist;
            // Unity destroys the old component at the end of the frame. Its OnDestroy then unhooks
            // its own block handler and removes its charge slow.
            Destroy(old);

            // Boosts apply only for factors that help (a size other than 1 also applies) and last
            // as long as the form. Health 2 becomes damage resistance 0.5.
            if (seconds > 0f)
            {
                HeroInfo info = hero.Info;
                if (info.Damage > 1f) Empowered.Apply(p, info.Damage, seconds, info.Look.Glow);
                if (info.Speed > 1f) SpeedBoost.Apply(p, info.Speed, seconds);
                if (info.Health > 1f) DamageResist.Apply(p, 1f / info.Health, seconds, info.Look.Glow);
                if (info.Size != 1f) Giant.Apply(p, info.Size, seconds);
                if (info.Flies) Flight.Apply(p, seconds);
                ScreenFx.Shake(30f);
                ScreenFx.Flash(info.Look.Glow, 0.5f, 0.6f);
                CutIn.Show(info.Look.Key, info.Title.ToUpper() + "!", "LIMIT BREAK", info.Look.Glow);
                HeroNet.Boom(p.transform.position, info.Look.Glow, 5f);
                Sfx.Play("powerup", 1f, 0.7f);
                return;
            }
            // The revert only shows this text. No boosts are applied.
            PopText.Spawn("POWER FADES...", p.transform.position + Vector3.up * 2.4f,
                new Color(0.85f, 0.85f, 0.9f), 5f, 1f, Vector3.up * 0.5f);
        }

        /// <summary>The name of the move in a slot, for the HUD.</summary>
        public string MoveName(int i) => moves[i] == null ? "" : moves[i].Name;
        /// <summary>
        /// Zero when the slot is empty or ready.
        /// </summary>
        public float CooldownLeft(int i)
            => moves[i] == null ? 0f : Mathf.Max(0f, moves[i].ReadyAt - Time.time);

        /// <summary>
        /// Divides by the scaled cooldown chosen at use. For example, cooldown 8 at multiplier 0.5
        /// sets Duration to 4, and 1 s later the fraction is 3/4 = 0.75.
        /// </summary>
        public float CooldownFraction(int i)
            => moves[i] == null ? 0f : Mathf.Clamp01(CooldownLeft(i) / Mathf.Max(0.01f, moves[i].Duration));

        /// <summary>What the move currently costs.</summary>
        public float MoveCost(int i)
            => moves[i] == null ? 0f : moves[i].Cost * HeroStats.KiCostMult(player);

        /// <summary>Seconds until the assist is ready again.</summary>
        public float AssistLeft => Mathf.Max(0f, nextAssist - Time.time);

        /// <summary>
        /// The Max guard means an unset duration cannot divide by zero.
        /// </summary>
        public float AssistFraction => Mathf.Clamp01(AssistLeft / Mathf.Max(0.01f, assistDuration));

        /// <summary>
        /// Read live from HeroStats every time, so it follows the player's current stats.
        /// </summary>
        public float MaxKi => HeroStats.MaxKi(player);

        public Player Owner => player;

        /// <summary>The hero that answers the player's input (not the assist).</summary>
        public static Hero Main(Player p)
        {
            // Returns the first non-assist hero component, or null.
            if (p == null) return null;
            foreach (Hero h in p.GetComponents<Hero>())
                if (!h.IsAssist) return h;
            return null;
        }

        /// <summary>
        /// Returns the first component flagged IsAssist, or null.
        /// </summary>
        public static Hero AssistOf(Player p)
        {
            if (p == null) return null;
            foreach (Hero h in p.GetComponents<Hero>())
                if (h.IsAssist) return h;
            return null;
        }

        /// <summary>
        /// Needs an exact cardName match. A null player or card list counts as not holding the
        /// card.
        /// </summary>
        public static bool HasCard(Player p, string title)
        {
            List<CardInfo> cards = p != null ? p.data.currentCards : null;
            if (cards == null) return false;
            foreach (CardInfo card in cards)
                if (card != null && card.cardName == title) return true;
            return false;
        }

        /// <summary>
        /// True only on the client whose PhotonView owns this player.
        /// </summary>
        protected bool IsLocal => player != null && player.data.view.IsMine;

        /// <summary>The card this component rides — the form's own base, or the Crossover card.</summary>
        private string RequiredCard => !IsAssist ? (BaseTitle ?? Title) : "Crossover Episode";

        /// <summary>
        /// Order matters: player must be set before DefineKit and MaxKi use it. A hero without a
        /// player starts at 50 ki.
        /// </summary>
        protected virtual void Awake()
        {
            player = GetComponent<Player>();
            graceUntil = Time.time + GracePeriod;
            DefineKit();
            Ki = player != null ? MaxKi * 0.5f : 50f;
        }

        /// <summary>
        /// Assists and heroes without a player skip the block hook, the gun holstering and the
        /// arrival ring.
        /// </summary>
        protected virtual void Start()
        {
            if (IsAssist || player == null) return;
            if (player.data.block != null) player.data.block.BlockAction += OnBlock;
            GunHolster.Holster(player);
            RingFx.Spawn(BodyCenter, WithAlpha(Look.Glow, 0.9f), 0.5f, 4f, 0.5f);
            // The HUD arrival runs only on the owner and only for base heroes, including the
            // component added by a revert, but not for forms.
            if (IsLocal && BaseTitle == null) HeroHud.Arrive(this);
        }

        /// <summary>
        /// Undoes what Start and the visuals set up. SetCharging(false) restores movement speed if
        /// the slow is still applied.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (player != null && player.data != null && player.data.block != null)
                player.data.block.BlockAction -= OnBlock;
            SetCharging(false);
            foreach (FistFx f in fists) if (f.sr != null) Destroy(f.sr.gameObject);
            fists.Clear();
            if (costume != null) Destroy(costume.gameObject);
        }

        /// <summary>
        /// Only the default block trigger counts. Ki goes up by 15 (capped at MaxKi) only for the
        /// owner's living main hero.
        /// </summary>
        private void OnBlock(BlockTrigger.BlockTriggerType trigger)
        {
            if (trigger != BlockTrigger.BlockTriggerType.Default) return;
            if (player == null || player.data.dead || !IsLocal || IsAssist) return;
            Ki = Mathf.Min(MaxKi, Ki + KiOnBlock);
            OnBlocked();
        }

        /// <summary>
        /// nextCheck paces the card check. graceUntil is set in Awake to give 2 s before any
        /// removal.
        /// </summary>
        private float nextCheck;
        private float graceUntil;

        protected virtual void Update()
        {
            if (player == null) { Destroy(this); return; }

            // This runs on every machine, before the owner-only return, so each client removes the
            // component once the card is gone.
            if (Time.time >= nextCheck)
            {
                nextCheck = Time.time + CheckInterval;
                // The main hero needs its base card (BaseTitle, or its own Title for a base hero),
                // so a form lasts as long as that base card is held. An assist needs "Crossover
                // Episode".
                if (!keepWithoutCard && Time.time >= graceUntil && !HasCard(player, RequiredCard))
                {
                    Debug.Log("[Crossover] " + RequiredCard + " card gone, removing " + Title);
                    Destroy(this);
                    return;
                }
            }

            // Everything below is input and gauge handling, done only by the owner's main hero.
            if (!IsLocal || IsAssist) return;

            // A dead player stops the charge and gains no ki or ult.
            if (player.data.dead)
            {
                if (Charging) HeroNet.SendCharge(player, Title, false);
                return;
            }

            float dt = Time.deltaTime;
            // Regen depends on the Charging state at the start of the frame.
            if (!Charging)
                Ki += KiRegen * HeroStats.KiRegenMult(player) * dt;
            AddUlt(UltPassive * dt);

            // Transformations end on a clock; the revert is sent to everyone.
            if (FormUntil > 0f && Time.time >= FormUntil)
            {
                // FormUntil is cleared first, so the revert is sent only once. The early return
                // skips charging and input for the rest of this frame.
                FormUntil = 0f;
                HeroNet.SendRevert(player, Title);
                return;
            }

            // Hold the charge button to fill ki; with a full ultimate, holding long enough
            // transforms into the next form.
            if (ChargeHeld() && !player.data.isStunned)
            {
                // Charging is not set here. The start message is sent while Charging is still
                // false.
                if (!Charging) HeroNet.SendCharge(player, Title, true);
                Ki += ChargeRate * HeroStats.KiRegenMult(player) * dt;
                chargeHeld += dt;

                HeroRegistry.Entry form = NextForm;
                // All three must hold: a next form exists, the gauge is full, and the input has
                // been held for 1.2 s without a break.
                if (form != null && Ult >= UltMax && chargeHeld >= HoldToTransform)
                {
                    chargeHeld = 0f;
                    Ult = 0f;
                    // Ult and the hold time are cleared locally before the transform is sent, so
                    // it cannot be triggered twice.
                    HeroNet.SendTransform(player, Title, form.Title, HeroConfig.FormSeconds);
                    return;
                }
            }
            else
            {
                // Releasing the input, or being stunned, ends the charge and resets the hold time.
                if (Charging) HeroNet.SendCharge(player, Title, false);
                chargeHeld = 0f;
            }

            // A single clamp after all gains keeps Ki within 0..MaxKi.
            Ki = Mathf.Clamp(Ki, 0f, MaxKi);

            // No moves, ultimate or assist while stunned or charging.
            if (player.data.isStunned || Charging) return;

            // Each slot is checked on its own, so several moves can fire in the same frame.
            for (int i = 0; i < Slots; i++)
            {
                Move move = moves[i];
                if (move == null || !SlotPressed(i)) continue;
                if (HeroSeal.IsSealed(player)) { Tell("Chakra sealed!"); continue; }
                if (Time.time < move.ReadyAt)
                {
                    // Rounds up, so 2.1 s left shows "3s".
                    Tell(move.Name + ": " + Mathf.CeilToInt(move.ReadyAt - Time.time) + "s");
                    continue;
                }
                // For example, cost 30 at KiCostMult 0.8 needs 24 ki.
                float cost = move.Cost * HeroStats.KiCostMult(player);
                if (Ki < cost) { Tell("Not enough ki! (" + HeroConfig.ChargeLabel + " to charge)"); continue; }
                // The target condition is checked after ki and before spending, so a refused move
                // costs nothing and starts no cooldown.
                if (move.CanUse != null && !move.CanUse()) { Tell(move.Name + ": no target"); continue; }
                Ki -= cost;
                // Duration is stored so CooldownFraction measures against the scaled cooldown in
                // force when the move was used.
                move.Duration = move.Cooldown * HeroStats.CooldownMult(player);
                move.ReadyAt = Time.time + move.Duration;
                // Ki is spent and the cooldown started before the move runs.
                move.Use(AimDir());
            }

            if (UltPressed())
            {
                // Below full, the gauge shows as a floored percentage, so 99.7 reads "99%".
                if (HeroSeal.IsSealed(player)) Tell("Chakra sealed!");
                else if (Ult < UltMax) Tell("Ultimate: " + Mathf.FloorToInt(Ult) + "%");
                else if (ultimate != null)
                {
                    // The gauge empties as soon as the cut-in is sent. The ultimate runs 0.45 s
                    // later with the aim at that moment, and After drops it if the player died
                    // meanwhile.
                    Ult = 0f;
                    HeroNet.SendCutIn(Look.Key, Info.Ult.ToUpper() + "!", Title, Look.Glow);
                    After(0.45f, () => ultimate(AimDir()));
                }
            }

            // Assist: fires the assist hero's move, if there is one.
            if (AssistPressed())
            {
                Hero assist = AssistOf(player);
                // Without an assist component the press does nothing, and no cooldown starts.
                if (assist == null) return;
                if (Time.time < nextAssist) { Tell("Assist: " + Mathf.CeilToInt(nextAssist - Time.time) + "s"); return; }
                // For example, CooldownMult 0.8 gives a 12 s assist cooldown.
                assistDuration = AssistCooldown * HeroStats.CooldownMult(player);
                nextAssist = Time.time + assistDuration;
                HeroNet.SendAssistFx(player, assist.Title);
                // The assist uses the main hero's aim. It pays no ki and sets no cooldown on its
                // own move.
                assist.RunAssist(AimDir());
            }
        }

        /// <summary>Fires the assist's own move in the given direction.</summary>
        public void RunAssist(Vector2 dir)
        {
            // The assist slot is clamped to 0..2, and an empty slot does nothing.
            Move assist = moves[Mathf.Clamp(AssistSlot, 0, Slots - 1)];
            if (assist != null) assist.Use(dir);
        }

        /// <summary>
        /// Notices closer than 0.4 s after the last are dropped, not queued.
        /// </summary>
        private float nextTell;

        /// <summary>A short notice over your own hero, shown only on this machine.</summary>
        protected void Tell(string text)
        {
            // The throttle applies to every Tell message, so the first of several messages in one
            // frame is the one shown.
            if (Time.time < nextTell) return;
            nextTell = Time.time + 0.4f;
            PopText.Spawn(text, BodyCenter + Vector2.up * 2f,
                new Color(0.8f, 0.8f, 0.85f), 4f, 0.9f, Vector3.up * 0.5f);
        }

        /// <summary>
        /// Null when the player has no action set or device, which falls through to the keyboard.
        /// </summary>
        private InputDevice Device => player.data.playerActions?.Device;

        /// <summary>
        /// On a pad, slot 0 is D-pad down, slot 1 is left and slot 2 is right. Keys come from
        /// HeroConfig.Key(slot).
        /// </summary>
        private bool SlotPressed(int slot)
        {
            InputDevice d = Device;
            if (d != null)
                return slot == 1 ? d.DPadLeft.WasPressed : slot == 0 ? d.DPadDown.WasPressed : d.DPadRight.WasPressed;
            return Input.GetKeyDown(HeroConfig.Key(slot));
        }

        /// <summary>
        /// WasPressed and GetKeyDown are true only on the frame of the press. The key defaults to T
        /// when none is configured.
        /// </summary>
        private bool UltPressed()
        {
            InputDevice d = Device;
            return d != null ? d.DPadUp.WasPressed : Input.GetKeyDown(HeroConfig.UltimateKey?.Value ?? KeyCode.T);
        }

        /// <summary>
        /// Uses IsPressed and GetKey, so the input stays true every frame it is held, which the
        /// hold timer relies on. The key defaults to F.
        /// </summary>
        private bool ChargeHeld()
        {
            InputDevice d = Device;
            return d != null ? d.Action4.IsPressed : Input.GetKey(HeroConfig.ChargeKey?.Value ?? KeyCode.F);
        }

        /// <summary>
        /// The right stick click on a pad, else the configured key, defaulting to G.
        /// </summary>
        private bool AssistPressed()
        {
            InputDevice d = Device;
            return d != null ? d.RightStickButton.WasPressed : Input.GetKeyDown(HeroConfig.AssistKey?.Value ?? KeyCode.G);
        }

        /// <summary>
        /// Always returns a unit vector, falling back to the right when the aim is close to zero.
        /// </summary>
        protected Vector2 AimDir()
        {
            Vector2 aim = player.data.aimDirection;
            // On the owner's machine, prefer the live input's aim when there is one.
            if (IsLocal && player.data.input != null && player.data.input.aimDirection.sqrMagnitude > 0.01f)
                aim = player.data.input.aimDirection;
            return (aim.sqrMagnitude < 0.01f ? Vector2.right : aim).normalized;
        }

        /// <summary>
        /// Gains are scaled by HeroStats.UltGainMult before the UltMax cap.
        /// </summary>
        public void AddUlt(float amount) =>
            Ult = Mathf.Min(UltMax, Ult + amount * HeroStats.UltGainMult(player));

        /// <summary>Callbacks for landing a hit and taking one.</summary>
        public void OnDealt(float damage)
        {
            // Every hit adds 3 ki, capped, and ult in proportion to the damage.
            Ki = Mathf.Min(MaxKi, Ki + KiOnHit);
            AddUlt(damage * UltPerDealt);

            // A hit within ComboWindow of the previous one extends the count; otherwise it
            // restarts at 1. A count is announced from 3 up, once per value within a combo, and no
            // more than every 0.25 s; a new combo announces its counts again.
            comboHits = Time.time - lastComboHit <= ComboWindow ? comboHits + 1 : 1;
            // For example, hits at 0, 0.5 and 1.0 s announce 3. A hit at 1.1 s is throttled until
            // 1.25 s, so its 4 is not shown. A hit at 1.3 s announces 5.
            if (comboHits == 1) sentCombo = 0;
            lastComboHit = Time.time;
            if (comboHits >= 3 && comboHits != sentCombo && Time.time >= nextComboSend)
            {
                nextComboSend = Time.time + 0.25f;
                sentCombo = comboHits;
                HeroNet.SendCombo(player, comboHits);
            }
        }

        /// <summary>
        /// Taking damage fills the gauge faster than dealing it: 0.5 per point against 0.35.
        /// </summary>
        public void OnTook(float damage) => AddUlt(damage * UltPerTaken);

        /// <summary>
        /// Gun damage, floored at 0.2, times HeroStats.DamageMult. Without a gun the base is 1.
        /// </summary>
        protected float DamageStat
        {
            get
            {
                Gun gun = player.data.weaponHandler != null ? player.data.weaponHandler.gun : null;
                return (gun != null ? Mathf.Max(0.2f, gun.damage) : 1f) * HeroStats.DamageMult(player);
            }
        }

        /// <summary>A bigger fighter reaches a little further — bounded.</summary>
        protected float SizeScale => Mathf.Lerp(1f, Mathf.Clamp(player.transform.localScale.y, 0.7f, 2.5f), 0.6f);

        /// <summary>
        /// SizeScale moves 60% of the way from 1 toward the clamped y scale. For example, scale 2
        /// gives 1.6, so Reach(5) is 8. Scale 0.5 clamps to 0.7 and gives 0.82.
        /// </summary>
        protected float Reach(float r) => r * SizeScale;

        // ── Targeting ────────────────────────────────────────────────────────────

        protected IEnumerable<Player> Enemies()
        {
            // Built lazily from the live player list. It yields living players on other teams,
            // which excludes this player.
            foreach (Player p in PlayerManager.instance.players)
                if (p != player && p.teamID != player.teamID && !p.data.dead) yield return p;
        }

        /// <summary>
        /// Same team and alive. The player itself is included only when asked for.
        /// </summary>
        protected IEnumerable<Player> Allies(bool includeSelf)
        {
            foreach (Player p in PlayerManager.instance.players)
                if (p.teamID == player.teamID && !p.data.dead && (includeSelf || p != player)) yield return p;
        }

        /// <summary>
        /// Vector2.Angle is unsigned, so arcDegrees is a half-angle: an arc of 70 covers a 140°
        /// cone.
        /// </summary>
        protected bool InArc(Vector2 dir, Player p, float reach, float arcDegrees)
        {
            Vector2 to = (Vector2)p.transform.position - Pos;
            float limit = Reach(reach) + p.transform.localScale.x * 0.4f;
            if (to.magnitude > limit) return false;
            // Very close targets count from any angle, so an enemy overlapping the player is not
            // missed.
            if (to.magnitude < 0.8f) return true;
            return Vector2.Angle(dir, to) <= arcDegrees;
        }

        /// <summary>
        /// Only an enemy strictly nearer than the range qualifies. Null means none.
        /// </summary>
        protected Player NearestEnemy(float range)
        {
            Player best = null;
            float bestDist = range;
            foreach (Player p in Enemies())
            {
                float d = Vector2.Distance(p.transform.position, Pos);
                if (d < bestDist) { bestDist = d; best = p; }
            }
            return best;
        }

        protected void Hit(Player target, Vector2 dir, float damage)
        {
            // All hero damage passes through HeroStats.Deal.
            HeroStats.Deal(player, target, dir, damage);
        }

        /// <summary>A rapid series of hits in an arc; the last one is a bigger finisher
        /// that knocks back.</summary>
        protected void Barrage(Vector2 dir, float hitDamage, float finisherDamage,
            float reach, float arc, Action<Player, bool> onHit = null)
        {
            // The fx is sent once at the start. The hits then follow from a coroutine on this
            // component.
            SendFx(FxBarrage, dir, Vector2.zero);
            StartCoroutine(BarrageRoutine(dir, hitDamage, finisherDamage, reach, arc, onHit));
        }

        private IEnumerator BarrageRoutine(Vector2 dir, float hitDamage, float finisherDamage,
            float reach, float arc, Action<Player, bool> onHit)
        {
            // The first hit comes one interval after the start. With the defaults, 10 hits at 0.06
            // s land the finisher at 0.6 s.
            int left = BarrageHits;
            while (left > 0)
            {
                yield return new WaitForSeconds(HitInterval);
                if (player == null || player.data.dead) yield break;
                bool finisher = --left == 0;
                // The point 0.6 of the way along the scaled reach, toward which ongoing hits pull
                // targets.
                Vector2 impact = Pos + dir * Reach(reach) * 0.6f;
                foreach (Player p in new List<Player>(Enemies()))
                {
                    if (!InArc(dir, p, reach, arc)) continue;
                    Hit(p, dir, finisher ? finisherDamage : hitDamage);
                    // The finisher throws targets forward by 28 and up by 8. On every second
                    // ordinary hit, a short pull toward the impact point keeps them inside the arc
                    // until the next pull.
                    if (finisher) HeroNet.SendPush(p, dir * 28f + Vector2.up * 8f, 0.18f);
                    else if (left % 2 == 0)
                        HeroNet.SendPush(p, dir * 3f + (impact - (Vector2)p.transform.position) * 4f,
                            HitInterval * 2f + 0.03f);
                    // Called for each target hit, with true only on the last hit.
                    onHit?.Invoke(p, finisher);
                }
                HitObjects(dir, finisher ? finisherDamage : hitDamage, reach, arc);
            }
        }

        // ── Visuals ──────────────────────────────────────────────────────────────

        private float nextFist;
        /// <summary>
        /// Times for the next barrage cry, sound and idle spark. PlayFx resets the first two when a
        /// strike begins.
        /// </summary>
        private float nextCry;
        private float nextPunchSound;
        private float nextSpark;
        /// <summary>
        /// Which fx started the current lunge and when. lungeStart at -10 keeps Lunging false until
        /// the first fx.
        /// </summary>
        private int lungeFx = -1;
        private float lungeStart = -10f;
        /// <summary>
        /// Protected so subclasses can read the direction of the latest strike.
        /// </summary>
        protected Vector2 lungeDir = Vector2.right;
        private readonly List<FistFx> fists = new List<FistFx>();

        /// <summary>
        /// Uses the main collider's centre, falling back to the transform position, and to the
        /// origin with no player.
        /// </summary>
        protected Vector2 BodyCenter
        {
            get
            {
                Collider2D col = player != null ? player.data.mainCol : null;
                if (col != null) return col.bounds.center;
                return player != null ? (Vector2)player.transform.position : Vector2.zero;
            }
        }

        /// <summary>
        /// Half the collider's width, or half the absolute x scale when the collider is missing or
        /// thinner than 0.05.
        /// </summary>
        protected float BodyRadius
        {
            get
            {
                Collider2D col = player != null ? player.data.mainCol : null;
                if (col != null && col.bounds.extents.x > 0.05f) return col.bounds.extents.x;
                return player != null ? 0.5f * Mathf.Abs(player.transform.localScale.x) : 0.5f;
            }
        }

        /// <summary>
        /// Swordsmen strike with slashes and every other class with fists.
        /// </summary>
        protected virtual Sprite StrikeSprite
            => Class == HeroClass.Swordsman ? HeroSprites.Slash() : HeroSprites.Fist();

        /// <summary>
        /// Halfway between the glow and a warm yellow.
        /// </summary>
        protected virtual Color CryColor =>
            Color.Lerp(Look.Glow, new Color(1f, 0.9f, 0.4f), 0.5f);

        public void PlayFx(int fx, Vector2 dir, Vector2 at)
        {
            // The right is used when no usable direction was sent.
            Vector2 d = dir.sqrMagnitude > 0.01f ? dir.normalized : Vector2.right;
            // Hero-defined numbers from FxCast up also set the cast lunge, play the sound and
            // ring, then reach OnFx.
            if (fx >= FxCast)
            {
                lungeFx = FxCast;
                lungeDir = d;
                lungeStart = Time.time;
                Sfx.Play("cast", 0.5f, 1f);
                RingFx.Spawn(BodyCenter + d * BodyRadius, WithAlpha(Look.Glow, 0.8f), 0.2f, 0.9f, 0.25f, true);
                OnFx(fx, d, at);
            }
            else if (fx == FxBarrage || fx == FxPunch)
            {
                lungeFx = fx;
                lungeDir = d;
                lungeStart = Time.time;
                // Moving these timers to now makes SpawnBarrageFx start emitting on the next
                // LateUpdate.
                nextFist = nextCry = nextPunchSound = Time.time;

                if (fx == FxPunch)
                {
                    Sfx.Play(Class == HeroClass.Swordsman ? "slash" : "heavy", 0.9f, 1f);
                    // A punch is one large strike sprite with a cry, unlike the barrage's stream.
                    SpawnStrike(d, 2.4f, 0.2f, 2f);
                    PopText.Spawn(Cry + "!", BodyCenter + d * 1.6f + Vector2.up, CryColor, 9f, 0.6f, Vector3.up);
                }
            }
            else if (fx == FxJab)
            {
                // Pitch is randomised on each jab so repeated hits sound different.
                if (Class == HeroClass.Swordsman)
                    Sfx.Play("slash", 0.6f, UnityEngine.Random.Range(0.95f, 1.15f));
                else
                    Sfx.Play("punch", 0.8f, UnityEngine.Random.Range(0.85f, 1.05f));
                SpawnStrike(d, 1.8f, 0.14f, Class == HeroClass.Swordsman ? 1.8f : 1.3f);
            }
            else
            {
                // Reached only by numbers below FxJab.
                OnFx(fx, d, at);
            }
        }

        /// <summary>
        /// The barrage lunge covers all its hits plus 0.1 s, which is 0.7 s by default. Every other
        /// lunge lasts 0.3 s.
        /// </summary>
        private float LungeLength => lungeFx != FxBarrage ? 0.3f : BarrageHits * HitInterval + 0.1f;

        /// <summary>
        /// True while the latest lunge's length has not run out.
        /// </summary>
        protected bool Lunging => Time.time - lungeStart < LungeLength;

        /// <summary>
        /// Strike sprites are advanced even for assists and hidden players, so they fade out and
        /// are cleaned up.
        /// </summary>
        protected virtual void LateUpdate()
        {
            UpdateFists();
            if (IsAssist || player == null) return;
            bool visible = !player.data.dead && player.gameObject.activeInHierarchy;
            // Built lazily. If no costume sprite exists, BuildCostume leaves costume null and it
            // is tried again next frame.
            if (visible && costume == null) BuildCostume();
            if (costume != null)
            {
                if (costume.gameObject.activeSelf != visible) costume.gameObject.SetActive(visible);
                if (visible)
                {
                    float r = BodyRadius;
                    // A missing config entry means scale 1 and height offset 0.
                    float scale = HeroConfig.CostumeScale?.Value ?? 1f;
                    float height = HeroConfig.CostumeHeight?.Value ?? 0f;
                    // Raised by the body radius times the height setting, and moved 0.1 along -z
                    // toward the camera.
                    costume.position = (Vector3)(BodyCenter + Vector2.up * r * height) + Vector3.back * 0.1f;
                    costume.localScale = Vector3.one * r * scale;
                    // The costume faces the side the player aims toward.
                    costumeSr.flipX = AimDir().x < 0f;
                }
            }
            if (!visible) return;
            // The fist stream is drawn only during a barrage lunge.
            if (Lunging && lungeFx == FxBarrage) SpawnBarrageFx();
            Aura();
        }

        /// <summary>
        /// Spawns rising rings around the body while charging (every 0.03 s) or in a timed form
        /// (every 0.07 s). Charging also shouts every 0.9 s. Otherwise, if HeroConfig.Aura is on,
        /// it spawns faint sparks at random 0.25–0.6 s gaps.
        /// </summary>
        private void Aura()
        {
            Vector2 center = BodyCenter;
            float r = BodyRadius;
            bool overDrive = FormUntil > 0f;
            if (Charging || overDrive)
            {
                if (Time.time >= nextAura)
                {
                    nextAura = Time.time + (Charging ? 0.03f : 0.07f);
                    Vector3 o = new Vector3(
                        UnityEngine.Random.Range(-1f, 1f) * r * 1.1f,
                        UnityEngine.Random.Range(-1f, 0.4f) * r, 0f);
                    RingFx.Spawn((Vector3)center + o, WithAlpha(Look.Glow, Charging ? 0.6f : 0.4f),
                        r * 0.45f, r * 0.12f, 0.45f, true, null, Vector3.up * (Charging ? 6f : 3.5f));
                }
                if (Charging && Time.time >= nextChargeShout)
                {
                    nextChargeShout = Time.time + 0.9f;
                    RingFx.Spawn(center, WithAlpha(Look.Glow, 0.7f), r * 2.4f, r * 1.1f, 0.4f);
                    PopText.Spawn("HAAAA", center + Vector2.up * r * 3f + new Vector2(UnityEngine.Random.Range(-0.6f, 0.6f), 0f), CryColor, 6f, 0.7f, Vector3.up);
                    Sfx.Play("powerup", 0.35f, 0.6f);
                }
            }
            else if (Time.time >= nextSpark && HeroConfig.Aura.Value)
            {
                nextSpark = Time.time + UnityEngine.Random.Range(0.25f, 0.6f);
                Vector3 o = new Vector3(UnityEngine.Random.Range(-1f, 1f) * r, UnityEngine.Random.Range(-1f, 0.6f) * r, 0f);
                RingFx.Spawn((Vector3)center + o, WithAlpha(Look.Glow, 0.35f), r * 0.3f, r * 0.08f, 0.5f, true, null, Vector3.up * 1.2f);
            }
        }

        // ── Costume and strike art ───────────────────────────────────────────────

        private Transform costume;
        private SpriteRenderer costumeSr;
        private float nextAura;

        /// <summary>
        /// Parent-free object named after the hero. LateUpdate moves it each frame and OnDestroy
        /// removes it.
        /// </summary>
        private void BuildCostume()
        {
            Sprite sprite = HeroSprites.Costume(Look);
            if (sprite == null) return;
            GameObject costumeObj = new GameObject(Title + " Costume");
            costume = costumeObj.transform;
            costumeSr = costumeObj.AddComponent<SpriteRenderer>();
            costumeSr.sprite = sprite;
            // Sorted at 30, below the strike sprites at 42.
            costumeSr.sortingOrder = 30;
        }

        private void SpawnBarrageFx()
        {
            // The perpendicular to the aim, used to scatter fists and cries sideways.
            Vector2 side = new Vector2(-lungeDir.y, lungeDir.x);
            // The loop catches up on elapsed time: one fist per 0.02 s, so a 0.1 s frame spawns
            // five.
            while (Time.time >= nextFist)
            {
                nextFist += 0.02f;
                SpawnStrike(lungeDir + side * UnityEngine.Random.Range(-0.35f, 0.35f),
                    UnityEngine.Random.Range(1.4f, 2.4f), 0.12f, 1f);
            }
            if (Time.time >= nextPunchSound)
            {
                nextPunchSound = Time.time + 0.055f;
                Sfx.Play(Class == HeroClass.Swordsman ? "slash" : "punch", 0.4f, UnityEngine.Random.Range(0.85f, 1.25f));
            }
            if (Time.time >= nextCry)
            {
                nextCry = Time.time + 0.14f;
                // Cries in the final 0.16 s of the lunge are larger, end in "!!" and add a heavy
                // sound.
                bool last = Time.time - lungeStart > LungeLength - 0.16f;
                Vector2 at = BodyCenter + lungeDir * 2f + side * UnityEngine.Random.Range(-1.2f, 1.2f)
                    + Vector2.up * UnityEngine.Random.Range(0.4f, 1.4f);
                PopText.Spawn(last ? Cry + "!!" : Cry, at, CryColor, last ? 9f : 6f, 0.55f, Vector3.up * 1.2f);
                if (last) Sfx.Play("heavy", 0.8f, 1f);
            }
        }

        /// <summary>
        /// Each strike starts 0.8 body radii ahead with small sideways jitter, is rotated to the
        /// direction, and travels distance × SizeScale over its lifetime. UpdateFists moves and
        /// fades it.
        /// </summary>
        private void SpawnStrike(Vector2 dir, float distance, float life, float size)
        {
            dir.Normalize();
            float scale = SizeScale;
            Vector2 side = new Vector2(-dir.y, dir.x);
            GameObject strikeObj = new GameObject(Title + " Strike");
            SpriteRenderer sr = strikeObj.AddComponent<SpriteRenderer>();
            sr.sprite = StrikeSprite;
            sr.sortingOrder = 42;
            strikeObj.transform.rotation = Quaternion.Euler(0f, 0f, Deg(dir));
            strikeObj.transform.localScale = Vector3.one * scale * size;
            Vector3 start = BodyCenter + dir * BodyRadius * 0.8f + side * UnityEngine.Random.Range(-0.3f, 0.3f) * scale;
            strikeObj.transform.position = start;
            sr.color = StrikeTint;
            fists.Add(new FistFx
            {
                sr = sr,
                from = start,
                to = start + (Vector3)(dir * distance * scale),
                born = Time.time,
                life = life,
            });
        }

        /// <summary>
        /// Glow lightened 45% toward white.
        /// </summary>
        private Color StrikeTint => Color.Lerp(Look.Glow, Color.white, 0.45f);

        /// <summary>
        /// Iterates backwards so RemoveAt does not skip entries. The struct copy is fine because
        /// position and colour are written through the SpriteRenderer reference.
        /// </summary>
        private void UpdateFists()
        {
            Color tint = StrikeTint;
            for (int i = fists.Count - 1; i >= 0; i--)
            {
                FistFx f = fists[i];
                float t = (Time.time - f.born) / f.life;
                if (f.sr == null || t >= 1f)
                {
                    if (f.sr != null) Destroy(f.sr.gameObject);
                    fists.RemoveAt(i);
                    continue;
                }
                // The square root eases movement out and the square fades alpha late. For example,
                // at t 0.5 the strike is 0.707 along its path with alpha 0.75.
                f.sr.transform.position = Vector3.Lerp(f.from, f.to, Mathf.Sqrt(t));
                Color c = tint;
                c.a = 1f - t * t;
                f.sr.color = c;
            }
        }

        /// <summary>
        /// A slot's state. ReadyAt is the time the move becomes usable. Duration holds the last
        /// scaled cooldown and starts at 1 so the HUD fraction never divides by zero.
        /// </summary>
        protected class Move
        {
            public string Name;
            public float Cost;
            public float Cooldown;
            public float ReadyAt;
            public Action<Vector2> Use;
            public Func<bool> CanUse;
            public float Duration = 1f;
        }

        /// <summary>
        /// A live strike sprite with its start and end points, spawn time and lifetime in seconds.
        /// </summary>
        private struct FistFx
        {
            public SpriteRenderer sr;
            public Vector3 from;
            public Vector3 to;
            public float born;
            public float life;
        }
    }

    /// <summary>
    /// Basic has cases for Shinobi, Caster and Swordsman. Brawler takes the default branch.
    /// </summary>
    public enum HeroClass { Brawler, Swordsman, Shinobi, Caster }

    public enum Weapon { None, Katana, BigBlade, Daggers }

    /// <summary>
    /// Passed through Minions to SpectacleNet.SendMinions.
    /// </summary>
    public enum MinionKind { Clone, Shadow, Knight, Crow }
}
