/*
 * Turns a marked bullet's hit into poison: nothing is dealt at impact; instead 40 ticks over 20
 * seconds deal five times the hit in total. ApplyHit is the hit entry point: plain bullets deal
 * their damage directly, while converting bullets broadcast RPCA_ApplyPoison, and each client runs
 * DealPoison on the victim's DamageOverTime component, using FatalPoisonSchedule for amounts. Both
 * the direct path and a sent poison message notify PanicShotBulletEvents. FatalPoisonVisual
 * recolours bullet sprites and adds a glow and trail, sharing one generated texture, sprite and
 * material across all bullets.
 */
using System.Collections;
using System.Collections.Generic;
using UnboundLib;
using UnboundLib.Networking;
using UnityEngine;

namespace FirstRoundsMod.Effects
{
    public sealed class FatalPoisonProjectile : MonoBehaviour
    {
        public bool ConvertsDamage;

        public static void ApplyHit(Damagable target, Vector2 damage, Vector2 position, GameObject weapon,
            Player attacker, bool lethal, ProjectileHit projectile)
        {
            FatalPoisonProjectile poison = projectile.GetComponent<FatalPoisonProjectile>();
            HealthHandler health = target as HealthHandler;
            // A missing component, a disabled flag or a target that is not a HealthHandler falls
            // back to normal damage; Notify ignores a null health.
            if (poison == null || !poison.ConvertsDamage || health == null)
            {
                target.CallTakeDamage(damage, position, weapon, attacker, lethal);
                PanicShotBulletEvents.Notify(health, damage);
                return;
            }
            Player victim = health.GetComponent<Player>();
            // A blocking, dead or undamaged victim gets no poison and no notification.
            if (victim == null || victim.data.dead || victim.data.block.IsBlocking() || damage.sqrMagnitude <= 0f)
            {
                return;
            }

            NetworkingManager.RPC(typeof(FatalPoisonProjectile), nameof(RPCA_ApplyPoison),
                victim.playerID, attacker != null ? attacker.playerID : -1, damage, position, lethal);
            PanicShotBulletEvents.Notify(health, damage);
        }

        [UnboundRPC]
        public static void RPCA_ApplyPoison(int victimId, int attackerId, Vector2 damage, Vector2 position, bool lethal)
        {
            List<Player> players = PlayerManager.instance.players;
            Player victim = players.Find(player => player.playerID == victimId);
            Player attacker = players.Find(player => player.playerID == attackerId);
            if (victim == null || victim.data.dead || !victim.data.isPlaying)
            {
                return;
            }

            DamageOverTime dot = victim.GetComponent<DamageOverTime>();
            if (dot == null)
            {
                return;
            }
            // The coroutine lives on the victim's DamageOverTime component, so it stops if that
            // component's object is destroyed or deactivated.
            dot.StartCoroutine(DealPoison(victim, attacker, damage, position, lethal));
        }

        private static IEnumerator DealPoison(Player victim, Player attacker, Vector2 damage, Vector2 position,
            bool lethal)
        {
            Vector2 direction = damage.normalized;
            GameObject weapon = attacker != null ? attacker.data.weaponHandler.gun.gameObject : null;
            foreach (FatalPoisonSchedule.Tick tick in FatalPoisonSchedule.GetTicks(damage.magnitude))
            {
                // Each 0.5 s wait is divided by TimeHandler.timeScale; at a scale of 0.5 the wait
                // is 1 s.
                yield return new WaitForSeconds(tick.Delay / TimeHandler.timeScale);
                // Checked after every wait, so death or leaving play ends the remaining ticks.
                if (victim == null || victim.data.dead || !victim.data.isPlaying)
                {
                    yield break;
                }
                // Each tick pushes along the original hit direction with its own share of the
                // damage and green colour.
                victim.data.healthHandler.DoDamage(direction * tick.Damage, position, Color.green, weapon,
                    attacker, true, lethal, false);
            }
        }
    }

    internal static class FatalPoisonSchedule
    {
        /// <summary>
        /// 40 ticks at the 0.5 s Interval add up to the 20 s Duration.
        /// </summary>
        public const float Duration = 20f;
        public const int TickCount = 40;
        public const float Interval = 0.5f;

        public static IEnumerable<Tick> GetTicks(float normalHitDamage)
        {
            // Zero, negative or infinite damage yields no ticks.
            if (normalHitDamage <= 0f || float.IsInfinity(normalHitDamage))
            {
                yield break;
            }

            double total = normalHitDamage * 5d;
            double previous = 0d;
            for (int i = 1; i <= TickCount; i++)
            {
                // Each tick is the difference of running totals computed in double, so the ticks
                // sum to the total without per-tick rounding building up; a hit of 10 gives a
                // total of 50 and 1.25 per tick.
                double next = total * i / TickCount;
                yield return new Tick { Delay = Interval, Damage = (float)(next - previous) };
                previous = next;
            }
        }

        internal struct Tick
        {
            public float Delay;
            public float Damage;
        }
    }

    public sealed class FatalPoisonVisual : MonoBehaviour
    {
        private static Sprite glowSprite;
        private static Texture2D glowTexture;
        private static Material trailMaterial;
        private static readonly Color bulletColor = new Color(1f, 0.55f, 1f);
        private SpriteRenderer[] bodySprites;
        private Color[] originalColors;
        private GameObject visualRoot;
        private TrailRenderer trail;

        /// <summary>
        /// Visuals are built lazily on the first activation; deactivating restores the sprite
        /// colours captured then.
        /// </summary>
        public void Configure(bool active)
        {
            if (active && visualRoot == null)
            {
                CreateVisuals();
            }
            enabled = active;
            if (visualRoot != null)
            {
                visualRoot.SetActive(active);
            }
            if (trail != null)
            {
                // Clearing the trail stops it from drawing a streak from where the bullet was
                // before.
                trail.Clear();
            }
            if (bodySprites == null)
            {
                return;
            }
            for (int i = 0; i < bodySprites.Length; i++)
            {
                if (bodySprites[i] != null)
                {
                    // originalColors shares indices with bodySprites because both were filled in
                    // the same loop.
                    bodySprites[i].color = active ? bulletColor : originalColors[i];
                }
            }
        }

        private void CreateVisuals()
        {
            // Removes any child already using this name so only one glow root exists.
            Transform existing = transform.Find("Fatal Poison Glow and Tail");
            if (existing != null)
            {
                DestroyImmediate(existing.gameObject);
            }
            // Sprites are captured before the glow child is added, so the glow is never recoloured
            // or restored.
            bodySprites = GetComponentsInChildren<SpriteRenderer>(true);
            originalColors = new Color[bodySprites.Length];
            for (int i = 0; i < bodySprites.Length; i++)
            {
                originalColors[i] = bodySprites[i].color;
            }

            EnsureSharedResources();
            visualRoot = new GameObject("Fatal Poison Glow and Tail");
            visualRoot.transform.SetParent(transform, false);
            SpriteRenderer glow = visualRoot.AddComponent<SpriteRenderer>();
            glow.sprite = glowSprite;
            glow.color = new Color(0.8f, 0.15f, 1f, 0.7f);
            glow.sortingOrder = 110;

            trail = visualRoot.AddComponent<TrailRenderer>();
            trail.sharedMaterial = trailMaterial;
            trail.time = 0.1f;
            trail.minVertexDistance = 0.15f;
            trail.widthMultiplier = 0.24f;
            trail.widthCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);
            trail.numCornerVertices = 2;
            trail.numCapVertices = 2;
            trail.sortingOrder = 109;
            Gradient gradient = new Gradient();
            gradient.SetKeys(
                new[]
                {
                    new GradientColorKey(bulletColor, 0f),
                    new GradientColorKey(new Color(0.65f, 0.1f, 1f), 0.35f),
                    new GradientColorKey(new Color(0.3f, 0.02f, 0.65f), 1f),
                },
                new[] { new GradientAlphaKey(0.9f, 0f), new GradientAlphaKey(0.5f, 0.4f), new GradientAlphaKey(0f, 1f) });
            trail.colorGradient = gradient;
        }

        /// <summary>
        /// Runs after ordinary updates each frame and overwrites any colour set on the body sprites
        /// meanwhile.
        /// </summary>
        private void LateUpdate()
        {
            if (bodySprites == null)
            {
                return;
            }
            foreach (SpriteRenderer sprite in bodySprites)
            {
                if (sprite != null)
                {
                    sprite.color = bulletColor;
                }
            }
        }

        private void OnDisable()
        {
            if (trail != null)
            {
                trail.Clear();
            }
        }

        /// <summary>
        /// The material and glow sprite are created once and shared by every instance until
        /// ReleaseSharedResources.
        /// </summary>
        private static void EnsureSharedResources()
        {
            if (trailMaterial == null)
            {
                trailMaterial = new Material(Shader.Find("Sprites/Default"));
            }
            if (glowSprite != null)
            {
                return;
            }

            glowTexture = new Texture2D(32, 32, TextureFormat.RGBA32, false)
            {
                wrapMode = TextureWrapMode.Clamp,
                filterMode = FilterMode.Bilinear,
            };
            Color[] colors = new Color[32 * 32];
            for (int y = 0; y < 32; y++)
            {
                for (int x = 0; x < 32; x++)
                {
                    // Maps each pixel centre to -1..1; the centre pixel (15, 15) gives dx = dy ≈
                    // -0.03 and alpha near 1, while corners lie past distance 1 and get alpha 0,
                    // and squaring the alpha softens the edge.
                    float dx = (x + 0.5f) * 2f / 32f - 1f;
                    float dy = (y + 0.5f) * 2f / 32f - 1f;
                    float alpha = Mathf.Clamp01(1f - Mathf.Sqrt(dx * dx + dy * dy));
                    colors[y * 32 + x] = new Color(1f, 1f, 1f, alpha * alpha);
                }
            }
            glowTexture.SetPixels(colors);
            // The second argument makes the texture non-readable, so its CPU-side pixel copy is
            // released.
            glowTexture.Apply(false, true);
            // 32 pixels per unit makes the glow sprite one world unit wide.
            glowSprite = Sprite.Create(glowTexture, new Rect(0f, 0f, 32f, 32f), new Vector2(0.5f, 0.5f), 32f);
        }

        /// <summary>
        /// After this, the next EnsureSharedResources call rebuilds everything.
        /// </summary>
        public static void ReleaseSharedResources()
        {
            if (glowSprite != null)
            {
                Destroy(glowSprite);
            }
            if (glowTexture != null)
            {
                Destroy(glowTexture);
            }
            if (trailMaterial != null)
            {
                Destroy(trailMaterial);
            }
            glowSprite = null;
            glowTexture = null;
            trailMaterial = null;
        }
    }
}
