/*
 * Holds two bullet reactions. Panic Shot: when a player holding the effect takes bullet damage,
 * the hit is broadcast and that player's own client fires the gun once without changing its attack
 * timer. Rocket Jump: a hit effect that, on the projectile's controlling client, broadcasts a
 * blast visual and applies impulse and damage to each visible, non-blocking player within reach,
 * the shooter included. Force and damage come from RocketJumpRules using the distance and whether
 * the target is the shooter.
 */
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using UnboundLib;
using UnboundLib.Networking;
using UnityEngine;

namespace FirstRoundsMod.Effects
{
    internal static class PanicShotBulletEvents
    {
        /// <summary>
        /// Called from FatalPoisonProjectile.ApplyHit on the client handling the hit; it filters
        /// out respawning, dead, idle and blocking victims before broadcasting.
        /// </summary>
        public static void Notify(HealthHandler health, Vector2 damage)
        {
            if (health == null || health.isRespawning || damage.sqrMagnitude <= 0f)
            {
                return;
            }
            Player victim = health.GetComponent<Player>();
            if (victim == null || victim.data.dead || !victim.data.isPlaying || victim.data.block.IsBlocking())
            {
                return;
            }
            PanicShotEffect panic = victim.GetComponent<PanicShotEffect>();
            if (panic == null || !panic.Acquired)
            {
                return;
            }
            NetworkingManager.RPC(typeof(PanicShotBulletEvents), nameof(RPCA_BulletHit), victim.playerID, damage);
        }

        [UnboundRPC]
        public static void RPCA_BulletHit(int victimId, Vector2 damage)
        {
            Player victim = PlayerManager.instance.players.Find(player => player.playerID == victimId);
            if (victim != null)
            {
                // Players without the component are skipped by the null-conditional call.
                victim.GetComponent<PanicShotEffect>()?.OnBulletHit(damage);
            }
        }
    }

    public sealed class PanicShotEffect : MonoBehaviour
    {
        private static readonly List<PanicShotEffect> instances = new List<PanicShotEffect>();
        private Player player;
        /// <summary>
        /// Set during Attack so a hit reported while that shot is being fired cannot trigger
        /// another one.
        /// </summary>
        private bool firing;

        internal bool Acquired { get; private set; }

        private void Awake()
        {
            instances.Add(this);
        }

        public void Acquire(Player owner)
        {
            player = owner;
            Acquired = true;
        }

        public void Detach()
        {
            Acquired = false;
        }

        internal void OnBulletHit(Vector2 damage)
        {
            if (!Acquired || firing || damage.sqrMagnitude <= 0f || player == null || player.data == null)
            {
                return;
            }
            CharacterData data = player.data;
            // Every client receives the hit, but only the victim's own client fires, so the extra
            // shot is fired once.
            if (data.dead || data.view == null || !data.view.IsMine || data.weaponHandler == null)
            {
                return;
            }
            Gun gun = data.weaponHandler.gun;
            if (gun == null || !gun.gameObject.activeInHierarchy)
            {
                return;
            }

            firing = true;
            // sinceAttack is saved and restored in finally, so the panic shot leaves the normal
            // firing timer as it was even if Attack throws.
            float sinceAttack = gun.sinceAttack;
            try
            {
                gun.Attack(0f, true, 1f, 1f, false);
            }
            finally
            {
                gun.sinceAttack = sinceAttack;
                firing = false;
            }
        }

        /// <summary>
        /// Only detaches; instances stay registered until destroyed.
        /// </summary>
        public static void ClearAll()
        {
            foreach (PanicShotEffect effect in instances.ToArray())
            {
                effect.Detach();
            }
        }

        private void OnDestroy()
        {
            Detach();
            instances.Remove(this);
        }
    }

    public sealed class RocketJumpBlastVisual : MonoBehaviour
    {
        private LineRenderer ring;
        private Material material;
        private float elapsed;

        public static void Show(Vector2 position)
        {
            GameObject blast = new GameObject("Rocket Jump Blast")
            {
                transform = { position = new Vector3(position.x, position.y, -0.1f) },
            };
            blast.AddComponent<RocketJumpBlastVisual>().Initialize();
        }

        private void Initialize()
        {
            material = new Material(Shader.Find("Sprites/Default"));
            ring = gameObject.AddComponent<LineRenderer>();
            ring.sharedMaterial = material;
            ring.useWorldSpace = false;
            ring.loop = true;
            ring.positionCount = 32;
            ring.startWidth = ring.endWidth = 0.12f;
            ring.sortingOrder = 105;

            ParticleSystem spark = gameObject.AddComponent<ParticleSystem>();
            spark.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
            var main = spark.main;
            main.loop = false;
            main.playOnAwake = false;
            main.startLifetime = new ParticleSystem.MinMaxCurve(0.15f, 0.3f);
            main.startSize = new ParticleSystem.MinMaxCurve(0.08f, 0.18f);
            main.startSpeed = new ParticleSystem.MinMaxCurve(6f, 10f);
            main.startColor = new Color(1f, 0.65f, 0.1f);
            main.maxParticles = 24;
            var emission = spark.emission;
            emission.enabled = false;
            var shape = spark.shape;
            shape.shapeType = ParticleSystemShapeType.Circle;
            shape.radius = 0.1f;
            ParticleSystemRenderer renderer = spark.GetComponent<ParticleSystemRenderer>();
            renderer.sharedMaterial = material;
            renderer.sortingOrder = 106;
            spark.Play();
            // Emission is off, so the single Emit burst of 24, equal to maxParticles, is the only
            // spray.
            spark.Emit(24);

            UpdateRing(0f);
            // The object lives 0.4 s, so the ring finishes growing at 0.3 s and stays at full size
            // for the rest.
            Destroy(gameObject, 0.4f);
        }

        private void Update()
        {
            elapsed += Time.deltaTime;
            // Example: at 0.15 s progress is 0.5, so the radius sits halfway between 0.15 and
            // Reach and alpha is 0.5.
            UpdateRing(Mathf.Clamp01(elapsed / 0.3f));
        }

        private void UpdateRing(float progress)
        {
            float radius = Mathf.Lerp(0.15f, RocketJumpRules.Reach, progress);
            Color color = new Color(1f, 0.65f, 0.1f, 1f - progress);
            ring.startColor = ring.endColor = color;
            for (int i = 0; i < 32; i++)
            {
                float angle = i * Mathf.PI * 2f / 32f;
                ring.SetPosition(i, new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, 0f));
            }
        }

        /// <summary>
        /// The material is created per blast and shared with the particle renderer, so it is
        /// destroyed with the object.
        /// </summary>
        private void OnDestroy()
        {
            if (material != null)
            {
                Destroy(material);
            }
        }
    }

    public sealed class RocketJumpImpact : RayHitEffect
    {
        /// <summary>
        /// Reflected once and read on every hit to tell whether this client controls the
        /// projectile.
        /// </summary>
        private static readonly FieldInfo hasControl =
            AccessTools.Field(typeof(ProjectileHit), "hasControl");
        [SerializeField] private bool explosive;
        [SerializeField] private float knockbackMultiplier;
        [SerializeField] private ProjectileHit projectile;

        /// <summary>
        /// priority of int.MaxValue with Register puts this effect at the front of the projectile's
        /// list.
        /// </summary>
        internal void Configure(ProjectileHit hit, bool ownsCard, float knockback)
        {
            projectile = hit;
            explosive = ownsCard;
            knockbackMultiplier = knockback;
            priority = int.MaxValue;
            Register();
        }

        internal void Register()
        {
            if (projectile == null || projectile.effects == null)
            {
                return;
            }
            // Removing existing copies first keeps re-registration from adding duplicates; the
            // sort orders by priority from highest to lowest.
            projectile.effects.RemoveAll(effect => effect == this);
            projectile.effects.Add(this);
            projectile.effects.Sort((left, right) => right.priority.CompareTo(left.priority));
        }

        public override HasToReturn DoHitEffect(HitInfo hit)
        {
            // Skips unless the shooter owns the card and this client controls the projectile, so
            // the blast is worked out once.
            if (!explosive || projectile == null || !(bool)hasControl.GetValue(projectile))
            {
                return HasToReturn.canContinue;
            }
            Player owner = projectile.ownPlayer;
            if (owner == null)
            {
                return HasToReturn.canContinue;
            }

            // Moves the blast point 0.05 off the hit surface along its normal before distance and
            // sight checks.
            Vector2 point = hit.point + hit.normal * 0.05f;
            float damage = projectile.damage;
            GameObject weapon = projectile.ownWeapon;
            NetworkingManager.RPC(typeof(RocketJumpImpact), nameof(RPCA_ShowBlast), point);

            // Iterates a copy so the player list can change during the damage calls.
            foreach (Player target in PlayerManager.instance.players.ToArray())
            {
                if (target == null || target.data.dead || !target.data.isPlaying ||
                    target.data.mainCol == null || target.data.block.IsBlocking())
                {
                    continue;
                }
                // Distance goes to the nearest point of the collider bounds, so a player touching
                // the point counts as 0.
                float distance = Vector2.Distance(point,
                    target.data.mainCol.bounds.ClosestPoint(point));
                if (distance > RocketJumpRules.Reach || !PlayerManager.instance.CanSeePlayer(point, target).canSee)
                {
                    continue;
                }

                bool self = target == owner;
                Vector2 direction = (Vector2)target.transform.position - point;
                if (direction.sqrMagnitude < 0.0001f)
                {
                    // When the target's centre sits on the point, the push uses the surface
                    // normal, or up if that is zero.
                    direction = hit.normal.sqrMagnitude > 0f ? hit.normal : Vector2.up;
                }
                direction.Normalize();
                float force = RocketJumpRules.Force(knockbackMultiplier, self, distance);
                float blastDamage = RocketJumpRules.Damage(damage, self, distance);
                target.data.healthHandler.CallTakeForce(direction * force, ForceMode2D.Impulse, false, false, 0f);
                target.data.healthHandler.CallTakeDamage(direction * blastDamage, point, weapon, owner, true);
            }
            // Always lets the projectile's other hit effects run.
            return HasToReturn.canContinue;
        }

        [UnboundRPC]
        public static void RPCA_ShowBlast(Vector2 position)
        {
            RocketJumpBlastVisual.Show(position);
        }
    }
}
