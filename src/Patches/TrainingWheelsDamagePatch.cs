/*
 * Scales self-inflicted damage before HealthHandler.DoDamage runs, using the number of Training
 * Wheels copies the defender holds.
 */
using FirstRoundsMod.Effects;
using HarmonyLib;
using UnityEngine;

namespace FirstRoundsMod.Patches
{
    [HarmonyPatch(typeof(HealthHandler), nameof(HealthHandler.DoDamage))]
    internal static class TrainingWheelsDamagePatch
    {
        private static void Prefix(
            HealthHandler __instance,
            ref Vector2 damage,
            Player damagingPlayer)
        {
            Player defender = __instance.GetComponent<Player>();
            // Damage from another player, or with no damaging player, is left untouched.
            if (defender == null || defender.data == null || damagingPlayer == null
                || damagingPlayer != defender)
            {
                return;
            }

            int copies = 0;
            foreach (CardInfo card in defender.data.currentCards)
            {
                if (card != null && card.GetComponent<Cards.TrainingWheels>() != null)
                {
                    copies++;
                }
            }

            // Zero copies still goes through Multiplier, and its result scales both components of
            // the damage vector.
            damage = damage * SelfDamageReduction.Multiplier(
                defender.playerID, damagingPlayer.playerID, copies);
        }
    }
}
