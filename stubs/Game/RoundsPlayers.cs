// Stand-in for the ROUNDS game's player classes (Assembly-CSharp): players, their data, health,
// stats, movement and the player list. Plain bodies on one machine; there is no map.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Photon.Pun;
using UnityEngine;

public class Player : MonoBehaviour
{
    public int playerID;
    public CharacterData data;
}

public class CharacterData : MonoBehaviour
{
    public Player player;
    public PhotonView view;
    public WeaponHandler weaponHandler;
    public Block block;
    public HealthHandler healthHandler;
    public CharacterStatModifiers stats;
    public PlayerVelocity playerVel;
    public Collider2D mainCol;
    public List<CardInfo> currentCards = new List<CardInfo>();
    public float maxHealth = 100f;
    public float health = 100f;
    public bool dead;
    public bool isPlaying = true;
    public float sinceGrounded;
}

public class CanSeeInfo
{
    public bool canSee;
}

public class PlayerManager
{
    public static PlayerManager instance = new PlayerManager();

    public List<Player> players = new List<Player>();

    /// <summary>There are no walls, so every player is in sight.</summary>
    public CanSeeInfo CanSeePlayer(Vector2 from, Player player)
    {
        return new CanSeeInfo { canSee = player != null };
    }
}

public static class TimeHandler
{
    public static float deltaTime;
    public static float timeScale = 1f;
}

public abstract class Damagable : MonoBehaviour
{
    public abstract void CallTakeDamage(Vector2 damage, Vector2 damagePosition, GameObject damagingWeapon = null,
        Player damagingPlayer = null, bool lethal = true);
}

public class HealthHandler : Damagable
{
    public bool isRespawning;

    public override void CallTakeDamage(Vector2 damage, Vector2 damagePosition, GameObject damagingWeapon = null,
        Player damagingPlayer = null, bool lethal = true)
    {
        DoDamage(damage, damagePosition, Color.white, damagingWeapon, damagingPlayer, false, lethal);
    }

    /// <summary>Lowers health by the damage's length; lethal damage kills at zero.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DoDamage(Vector2 damage, Vector2 position, Color blinkColor, GameObject damagingWeapon = null,
        Player damagingPlayer = null, bool healthRemoval = false, bool lethal = true, bool ignoreBlock = false)
    {
        CharacterData data = GetComponent<CharacterData>();
        if (data.dead)
        {
            return;
        }
        data.health -= damage.magnitude;
        if (data.health <= 0f)
        {
            data.health = lethal ? 0f : 1f;
            data.dead = lethal;
        }
    }

    public void CallTakeForce(Vector2 force, ForceMode2D forceMode = ForceMode2D.Impulse, bool forceIgnoreMass = false,
        bool ignoreBlock = false, float setFlying = 0f)
    {
        GetComponent<PlayerVelocity>().AddForce(force, forceIgnoreMass);
    }
}

public class DamageOverTime : MonoBehaviour
{
}

public class Gravity : MonoBehaviour
{
}

public class PlayerVelocity : MonoBehaviour
{
    public float mass = 100f;
    private Vector2 velocity;

    internal void AddForce(Vector2 force, bool ignoreMass)
    {
        velocity += force / (ignoreMass ? 1f : mass);
    }

    /// <summary>Moves by the velocity, which air drag halves about every third of a second.</summary>
    private void Update()
    {
        transform.position += (Vector3)(velocity * TimeHandler.deltaTime);
        velocity *= 1f - Mathf.Clamp01(2f * TimeHandler.deltaTime);
    }
}

public class PlayerCollision : MonoBehaviour
{
    private int ignoreWallFrames;

    /// <summary>There are no walls here; the count only runs down.</summary>
    private void IgnoreWallForFrames(int frames)
    {
        ignoreWallFrames = frames;
    }

    private void Update()
    {
        if (ignoreWallFrames > 0)
        {
            ignoreWallFrames--;
        }
    }
}

/// <summary>
/// On a card these are the card's own values (multipliers 1, counts 0); on a player, the player's.
/// </summary>
public class CharacterStatModifiers : MonoBehaviour
{
    public int numberOfJumps;
    public float jump = 1f;
    public float gravity = 1f;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetStats()
    {
        numberOfJumps = 0;
        jump = 1f;
        gravity = 1f;
        CharacterData data = GetComponent<CharacterData>();
        data.maxHealth = 100f;
        data.health = System.Math.Min(data.health, data.maxHealth);
        ConfigureMassAndSize();
    }

    /// <summary>Mass follows max health: 100 health weighs 100.</summary>
    private void ConfigureMassAndSize()
    {
        CharacterData data = GetComponent<CharacterData>();
        data.playerVel.mass = data.maxHealth;
    }
}
