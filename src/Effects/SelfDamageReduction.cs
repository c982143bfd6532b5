using UnityEngine;

namespace FirstRoundsMod.Effects
{
    /// <summary>
    /// Training Wheels: each copy halves the damage a player does to itself.
    /// </summary>
    internal static class SelfDamageReduction
    {
        public static float Multiplier(int defenderId, int attackerId, int copies)
        {
            // Damage from another player, or with no copy held, is unchanged.
            if (defenderId != attackerId || copies <= 0)
            {
                return 1f;
            }
            // Example: two copies leave a quarter.
            return Mathf.Pow(0.5f, copies);
        }
    }
}
