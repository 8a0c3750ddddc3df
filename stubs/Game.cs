// Stand-in for ROUNDS' own classes (global namespace), written from the plug-in's calls: players with
// health, death, stun, slow, blocking, movement from PlayerVelocity's private velocity, aim, a gun that
// fires shots that fly, teams, the player list, and the card data the mod cards fill in. Members the
// plug-in reaches by name (HealthHandler.DoDamage, WeaponHandler.Attack and its private data,
// CharacterData.groundMask, PlayerVelocity.velocity, PlayerCollision.mask,
// CharacterStatModifiers.ConfigureMassAndSize) carry those names.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using InControl;
using Photon.Pun;
using UnityEngine;

public class Player : MonoBehaviour
{
    public int playerID;
    public int teamID;
    public CharacterData data;
}

public class PlayerManager : MonoBehaviour
{
    public static PlayerManager instance;
    public List<Player> players = new List<Player>();

    void Awake() { instance = this; }
}

public class PlayerActions
{
    public InputDevice Device;
}

/// <summary>What the player is pressing: a host sets these.</summary>
public class GeneralInput : MonoBehaviour
{
    public bool shootIsPressed;
    public Vector3 aimDirection = Vector3.right;
    public Vector3 direction;
}

public class CharacterData : MonoBehaviour
{
    public Player player;
    public PhotonView view;
    public bool dead;
    public bool isStunned;
    public bool isSilenced;
    public float health = 100f;
    public float maxHealth = 100f;
    public Vector3 aimDirection = Vector3.right;
    public WeaponHandler weaponHandler;
    public CharacterStatModifiers stats;
    public Block block;
    public HealthHandler healthHandler;
    public StunHandler stunHandler;
    public PlayerVelocity playerVel;
    public PlayerActions playerActions;
    public GeneralInput input;
    public Collider2D mainCol;
    public List<CardInfo> currentCards = new List<CardInfo>();
    public Player lastSourceOfDamage;
    private LayerMask groundMask = LayerMask.GetMask("Default");

    void Update()
    {
        if (input != null && input.aimDirection.sqrMagnitude > 0.01f) aimDirection = input.aimDirection;
    }
}

/// <summary>Anything that takes damage.</summary>
public abstract class Damagable : MonoBehaviour
{
    public abstract void CallTakeDamage(Vector2 damage, Vector2 position, GameObject damagingWeapon = null, Player damagingPlayer = null, bool lethal = true);
}

public class HealthHandler : Damagable
{
    CharacterData data;

    void Awake() { data = GetComponent<CharacterData>(); }

    public override void CallTakeDamage(Vector2 damage, Vector2 position, GameObject damagingWeapon = null, Player damagingPlayer = null, bool lethal = true)
    {
        if (data.block != null && data.block.IsBlocking) return;
        DoDamage(damage, position, damagingWeapon, damagingPlayer, lethal);
    }

    /// <summary>The hit lands: health falls by the damage's length; at zero the player dies.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DoDamage(Vector2 damage, Vector2 position, GameObject damagingWeapon = null, Player damagingPlayer = null, bool lethal = true)
    {
        if (data.dead) return;
        if (damagingPlayer != null) data.lastSourceOfDamage = damagingPlayer;
        data.health -= damage.magnitude;
        if (data.health > 0f) return;
        if (!lethal) { data.health = 1f; return; }
        data.health = 0f;
        data.dead = true;
        Debug.Log("player " + data.player.playerID + " died");
    }

    public void Heal(float healAmount)
    {
        if (!data.dead) data.health = Mathf.Min(data.maxHealth, data.health + healAmount);
    }
}

public class StunHandler : MonoBehaviour
{
    CharacterData data;
    float until;

    void Awake() { data = GetComponent<CharacterData>(); }

    public void AddStun(float seconds)
    {
        until = Mathf.Max(until, Time.time + seconds);
        data.isStunned = true;
    }

    void Update() { if (data.isStunned && Time.time >= until) data.isStunned = false; }
}

public class BlockTrigger : MonoBehaviour
{
    public enum BlockTriggerType { Default }
}

/// <summary>A block guards for a short window, then waits out its cooldown (times cdMultiplier).</summary>
public class Block : MonoBehaviour
{
    public const float Window = 0.3f, Cooldown = 4f;
    public float cdMultiplier = 1f;
    public Action<BlockTrigger.BlockTriggerType> BlockAction;
    float lastBlock = -100f;

    public bool IsBlocking => Time.time - lastBlock < Window;

    /// <summary>Blocks if the cooldown allows; true when it did.</summary>
    public bool TryBlock()
    {
        if (Time.time - lastBlock < Cooldown * cdMultiplier) return false;
        lastBlock = Time.time;
        BlockAction?.Invoke(BlockTrigger.BlockTriggerType.Default);
        return true;
    }
}

public class CharacterStatModifiers : MonoBehaviour
{
    public float health = 1f;
    public float movementSpeed = 1f;
    public float sizeMultiplier = 1f;
    /// <summary>0 = no slow, 1 = stopped; wears off at one unit a second.</summary>
    public float slow;

    public void RPCA_AddSlow(float slowValue, bool isFastSlow = false)
    {
        slow = Mathf.Clamp01(Mathf.Max(slow, slowValue));
    }

    void Update() { slow = Mathf.Max(0f, slow - Time.deltaTime); }

    private void ConfigureMassAndSize()
    {
        transform.localScale = Vector3.one * Mathf.Pow(sizeMultiplier, 0.2f);
    }
}

public class Gravity : MonoBehaviour
{
    public float gravityForce = 30f;
}

/// <summary>Moves the player by its velocity: input, knockback, gravity, and the ground under it.</summary>
public class PlayerVelocity : MonoBehaviour
{
    public const float RunSpeed = 9f;
    private Vector2 velocity;
    CharacterData data;

    void Awake() { data = GetComponent<CharacterData>(); }

    void FixedUpdate()
    {
        if (data.dead) return;
        float dt = Time.fixedDeltaTime;
        Gravity g = GetComponent<Gravity>();
        float run = data.isStunned || data.input == null ? 0f : data.input.direction.x * RunSpeed * data.stats.movementSpeed * (1f - data.stats.slow);
        velocity.x = Mathf.Lerp(velocity.x, run, 6f * dt);
        velocity.y -= (g != null ? g.gravityForce : 0f) * dt;
        Vector3 from = transform.position;
        Vector3 to = from + (Vector3)(velocity * dt);
        PlayerCollision pc = GetComponent<PlayerCollision>();
        int mask = pc != null ? pc.Mask : Physics2D.AllLayers;
        // A solid thing met from the side stops the sideways move.
        foreach (RaycastHit2D hit in Physics2D.LinecastAll(from, new Vector2(to.x, from.y), mask))
        {
            if (hit.collider.isTrigger || hit.collider.GetComponentInParent<Player>() != null || hit.normal.x == 0f) continue;
            to.x = from.x;
            velocity.x = 0f;
            break;
        }
        // Land on the first solid thing whose top is under the feet.
        if (velocity.y <= 0f)
        {
            float half = transform.lossyScale.y * 0.5f;
            foreach (RaycastHit2D hit in Physics2D.LinecastAll(from, (Vector2)to + Vector2.down * half, mask))
            {
                if (hit.collider.isTrigger || hit.collider.GetComponentInParent<Player>() != null || hit.normal != Vector2.up) continue;
                to.y = hit.collider.bounds.max.y + half;
                velocity.y = 0f;
                break;
            }
        }
        transform.position = to;
    }
}

public class PlayerCollision : MonoBehaviour
{
    private LayerMask mask = LayerMask.GetMask("Default");
    internal int Mask => mask;
}

public class ProjectilesToSpawn
{
    public GameObject objectToSpawn;
}

public class RayCastTrail : MonoBehaviour
{
    public LayerMask mask;
}

/// <summary>A shot in flight: who fired it and what it deals.</summary>
public class ProjectileHit : MonoBehaviour
{
    public Player ownPlayer;
    internal float damage;
}

/// <summary>Carries a shot along its velocity each frame. The first body or wall it crosses takes
/// the hit and the shot is gone; so is a shot past the gun's range. Disabled, the shot stops.</summary>
public class MoveTransform : MonoBehaviour
{
    public Vector3 velocity;
    float travelled;

    void Update()
    {
        ProjectileHit shot = GetComponent<ProjectileHit>();
        Vector2 from = transform.position, to = from + (Vector2)(velocity * Time.deltaTime);
        foreach (RaycastHit2D hit in Physics2D.LinecastAll(from, to))
        {
            if (hit.collider.isTrigger || hit.collider.GetComponentInParent<Player>() == shot.ownPlayer) continue;
            Damagable d = hit.collider.GetComponentInParent<Damagable>();
            if (d != null) d.CallTakeDamage(((Vector2)velocity).normalized * shot.damage, hit.point, gameObject, shot.ownPlayer);
            Destroy(gameObject);
            return;
        }
        transform.position = to;
        travelled += Vector2.Distance(from, to);
        if (travelled > Gun.Range) Destroy(gameObject);
    }
}

/// <summary>A gun's stats. damage, attackSpeed and the rest are multipliers cards scale.</summary>
public class Gun : MonoBehaviour
{
    public const float BulletDamage = 55f, BulletSpeed = 60f, Range = 40f;
    public float damage = 1f;
    public float attackSpeed = 0.3f;
    public float attackSpeedMultiplier = 1f;
    public int numberOfProjectiles = 1;
    public int bursts;
    public float projectileSpeed = 1f;
    public float knockback = 1f;
    public float slow;
    public ProjectilesToSpawn[] projectiles = new ProjectilesToSpawn[0];
}

public class GunAmmo : MonoBehaviour { }

/// <summary>Fires the gun: a shot that flies straight along the aim.</summary>
public class WeaponHandler : MonoBehaviour
{
    public Gun gun;
    private CharacterData data;
    float lastShot = -100f;

    void Awake() { data = GetComponent<CharacterData>(); }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Attack()
    {
        if (data.dead || Time.time - lastShot < gun.attackSpeed * gun.attackSpeedMultiplier) return;
        lastShot = Time.time;
        Vector2 dir = ((Vector2)data.aimDirection).normalized;
        GameObject bullet = new GameObject("Bullet");
        bullet.transform.position = (Vector2)transform.position + dir * 0.8f;
        ProjectileHit shot = bullet.AddComponent<ProjectileHit>();
        shot.ownPlayer = data.player;
        shot.damage = Gun.BulletDamage * gun.damage;
        bullet.AddComponent<MoveTransform>().velocity = dir * Gun.BulletSpeed * gun.projectileSpeed;
    }
}

public class CardInfo : MonoBehaviour
{
    public enum Rarity { Common, Uncommon, Rare }
    public string cardName;
    public string cardDestription;
    public Rarity rarity;
    public CardInfoStat[] cardStats = new CardInfoStat[0];
    public bool allowMultiple = true;
}

[Serializable]
public class CardInfoStat
{
    public enum SimpleAmount { notAssigned }
    public bool positive;
    public string stat;
    public string amount;
    public SimpleAmount simepleAmount;
}

public class CardThemeColor
{
    public enum CardThemeColorType { DestructiveRed, FirepowerYellow, TechWhite, EvilPurple, NatureBrown, ColdBlue, MagicPink, Evil, DarkRogue, ColdAsIce }
}

/// <summary>On a card: the card's stat multipliers live on its Gun, CharacterStatModifiers and Block.</summary>
public class ApplyCardStats : MonoBehaviour { }

/// <summary>A physics prop; nothing here moves it.</summary>
public class NetworkPhysicsObject : MonoBehaviour
{
    public void BulletPush(Vector2 force, Vector2 localPoint, CharacterData asker) { }
}

/// <summary>Screen shake; nothing is drawn.</summary>
public static class GamefeelManager
{
    public static void GameFeel(Vector2 force) { }
}

public class MainCam : MonoBehaviour
{
    public static MainCam instance;
    public Camera cam;

    void Awake() { instance = this; }
}
