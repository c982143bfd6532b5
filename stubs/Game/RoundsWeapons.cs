// Stand-in for the ROUNDS game's weapons and blocking (Assembly-CSharp): the gun and its ammo,
// bullets that fly and hit, hit effects, and the block. Plain bodies on one machine.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class WeaponHandler : MonoBehaviour
{
    public Gun gun;
}

/// <summary>
/// On a card these are the card's own values (multipliers 1, counts 0); on a player, the player's.
/// A bullet deals 55 times damage; attackSpeed times 0.3 s must pass between normal shots.
/// </summary>
public class Gun : MonoBehaviour
{
    public Player player;
    public float damage = 1f;
    public float knockback = 1f;
    public float attackSpeed = 1f;
    public float spread;
    public int ammo;
    public int reflects;
    public float speedMOnBounce = 1f;
    public float sinceAttack = 10f;

    public bool Attack(float charge, bool forceAttack = false, float damageM = 1f, float recoilMultiplier = 1f,
        bool useAmmo = true)
    {
        GunAmmo gunAmmo = GetComponent<GunAmmo>();
        if ((!forceAttack && sinceAttack < attackSpeed * 0.3f) || (useAmmo && gunAmmo.currentAmmo <= 0))
        {
            return false;
        }
        if (useAmmo)
        {
            gunAmmo.currentAmmo--;
        }
        sinceAttack = 0f;
        // Each shot fires one bullet straight along the aim, and charge, spread and
        // recoilMultiplier are ignored, unlike the game's gun, which scatters its bullets by the
        // spread stat.
        Vector3 aim = transform.forward.normalized;
        GameObject bullet = new GameObject("Bullet");
        bullet.transform.position = player.transform.position + aim * 0.8f;
        ProjectileHit hit = bullet.AddComponent<ProjectileHit>();
        hit.ownPlayer = player;
        hit.ownWeapon = gameObject;
        bullet.AddComponent<SpriteRenderer>();
        bullet.AddComponent<MoveTransform>().velocity = aim * 40f;
        BulletInit(bullet, damageM);
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BulletInit(GameObject bullet, float damageM)
    {
        ProjectileHit hit = bullet.GetComponent<ProjectileHit>();
        hit.damage = 55f * damage * damageM;
        hit.force = knockback;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ResetStats()
    {
        damage = 1f;
        knockback = 1f;
        attackSpeed = 1f;
        spread = 0f;
        reflects = 0;
        speedMOnBounce = 1f;
        GunAmmo gunAmmo = GetComponent<GunAmmo>();
        gunAmmo.maxAmmo = 3;
        gunAmmo.currentAmmo = System.Math.Min(gunAmmo.currentAmmo, gunAmmo.maxAmmo);
    }

    private void Update()
    {
        sinceAttack += TimeHandler.deltaTime;
    }
}

/// <summary>An empty magazine refills 2 s after the last shot.</summary>
public class GunAmmo : MonoBehaviour
{
    public int maxAmmo = 3;
    public int currentAmmo = 3;

    private void Update()
    {
        if (currentAmmo <= 0 && GetComponent<Gun>().sinceAttack >= 2f)
        {
            currentAmmo = maxAmmo;
        }
    }
}

public enum HasToReturn
{
    canContinue,
    hasToReturn,
}

public class HitInfo
{
    public Vector2 point;
    public Vector2 normal;
}

public abstract class RayHitEffect : MonoBehaviour
{
    public int priority;

    public abstract HasToReturn DoHitEffect(HitInfo hit);
}

/// <summary>The game's poison on hit. Nothing here adds it to a bullet.</summary>
public class RayHitPoison : RayHitEffect
{
    public override HasToReturn DoHitEffect(HitInfo hit)
    {
        return HasToReturn.canContinue;
    }
}

/// <summary>Moves its bullet each frame and hits the first other living player it reaches.</summary>
public class MoveTransform : MonoBehaviour
{
    public Vector3 velocity;
    private float age;

    private void Update()
    {
        ProjectileHit hit = GetComponent<ProjectileHit>();
        // The bullet keeps a fixed velocity with no gravity, unlike the game's bullets, which drop
        // as they fly.
        Vector3 step = velocity * TimeHandler.deltaTime;
        int parts = 1 + (int)(step.magnitude / 0.05f);
        for (int i = 1; i <= parts; i++)
        {
            Vector3 point = transform.position + step * (1f / parts);
            transform.position = point;
            foreach (Player target in PlayerManager.instance.players.ToArray())
            {
                if (target == hit.ownPlayer || target.data.dead
                    || Vector2.Distance(point, target.data.mainCol.bounds.ClosestPoint(point)) > 0f)
                {
                    continue;
                }
                if (target.data.block.IsBlocking())
                {
                    target.data.block.blocked(gameObject, velocity.normalized, point);
                }
                else
                {
                    hit.RPCA_DoHit(point, -(Vector2)velocity.normalized, velocity, target.playerID);
                }
                Destroy(gameObject);
                return;
            }
        }
        age += TimeHandler.deltaTime;
        if (age > 2f)
        {
            Destroy(gameObject);
        }
    }
}

public class ProjectileHit : MonoBehaviour
{
    public Player ownPlayer;
    public GameObject ownWeapon;
    public float damage;
    public float force;
    public List<RayHitEffect> effects = new List<RayHitEffect>();
    private bool hasControl;
    private bool bulletCanDealDeamage = true;

    private void Start()
    {
        hasControl = ownPlayer != null && ownPlayer.data.view.IsMine;
    }

    /// <summary>Damages and pushes the player hit, then runs the effects until one says stop.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPCA_DoHit(Vector2 hitPoint, Vector2 hitNormal, Vector2 vel, int playerID)
    {
        Player target = PlayerManager.instance.players.Find(player => player.playerID == playerID);
        if (target != null)
        {
            Damagable damagable = target.data.healthHandler;
            if (bulletCanDealDeamage)
            {
                damagable.CallTakeDamage(vel.normalized * damage, hitPoint, ownWeapon, ownPlayer, true);
            }
            target.data.healthHandler.CallTakeForce(vel.normalized * 100f * force, ForceMode2D.Impulse, false,
                false, 0f);
        }
        HitInfo hit = new HitInfo { point = hitPoint, normal = hitNormal };
        foreach (RayHitEffect effect in effects.ToArray())
        {
            if (effect != null && effect.DoHitEffect(hit) == HasToReturn.hasToReturn)
            {
                break;
            }
        }
    }
}

public class BlockTrigger : MonoBehaviour
{
    public enum BlockTriggerType
    {
        Default,
        Echo,
    }
}

/// <summary>A block lasts 0.3 s. There is no cooldown here.</summary>
public class Block : MonoBehaviour
{
    private float sinceBlock = 10f;

    public bool IsBlocking()
    {
        return sinceBlock < 0.3f;
    }

    public void TryBlock()
    {
        StartCoroutine(IDoBlock(true, false, BlockTrigger.BlockTriggerType.Default, Vector3.zero, false));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerator IDoBlock(bool firstBlock, bool dontSetCD, BlockTrigger.BlockTriggerType triggerType,
        Vector3 useBlockPos, bool onlyBlockEffects)
    {
        sinceBlock = 0f;
        yield break;
    }

    /// <summary>The game plays its block effects here; the stand-in has none to play.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void blocked(GameObject projectile, Vector3 forward, Vector3 hitPos)
    {
    }

    private void Update()
    {
        sinceBlock += TimeHandler.deltaTime;
    }
}
