using UnityEngine;

namespace FirstRoundsMod.Effects
{
    /// <summary>
    /// Blast numbers for Rocket Jump. Both fall off in a straight line from full strength at the
    /// point to nothing at the 3-unit reach that RocketJumpImpact uses.
    /// </summary>
    internal static class RocketJumpRules
    {
        public const float Reach = 3f;

        /// <summary>
        /// Impulse of a blast at the point for a gun with 1x knockback, before the self or other
        /// multiplier.
        /// </summary>
        private const float BaseForce = 100f;

        /// <summary>
        /// The shooter gets 10x the gun's knockback so the blast can launch them; others get 4x.
        /// </summary>
        public static float Force(float knockbackMultiplier, bool self, float distance)
        {
            return knockbackMultiplier * BaseForce * (self ? 10f : 4f) * Falloff(distance);
        }

        /// <summary>
        /// Others take the bullet's damage; the shooter takes a quarter of it.
        /// </summary>
        public static float Damage(float damage, bool self, float distance)
        {
            return damage * (self ? 0.25f : 1f) * Falloff(distance);
        }

        private static float Falloff(float distance)
        {
            return Mathf.Clamp01(1f - distance / Reach);
        }
    }
}
