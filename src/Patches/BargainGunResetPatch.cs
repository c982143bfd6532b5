/*
 * After the game resets a gun's stats, this tells the owner's bargain effect that its damage
 * factor is gone, so the current factor is reapplied.
 */
using FirstRoundsMod.Effects;
using HarmonyLib;
using UnityEngine;

namespace FirstRoundsMod.Patches
{
    [HarmonyPatch(typeof(Gun), nameof(Gun.ResetStats))]
    internal static class BargainGunResetPatch
    {
        private static void Postfix(Gun __instance)
        {
            if (__instance.player != null)
            {
                __instance.player.GetComponent<DevilsBargainEffect>()?.DamageWasReset(__instance);
            }
        }
    }
}
