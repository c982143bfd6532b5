/*
 * After CharacterStatModifiers resets, this marks the bargain's health factor as cleared on the
 * same object and reapplies it.
 */
using FirstRoundsMod.Effects;
using HarmonyLib;

namespace FirstRoundsMod.Patches
{
    [HarmonyPatch(typeof(CharacterStatModifiers), nameof(CharacterStatModifiers.ResetStats))]
    internal static class BargainHealthResetPatch
    {
        private static void Postfix(CharacterStatModifiers __instance)
        {
            __instance.GetComponent<DevilsBargainEffect>()?.HealthWasReset();
        }
    }
}
