/*
 * Marks bullets fired by Fatal Poison holders and changes how their hits deal damage. The
 * BulletInit postfix adds or updates FatalPoisonProjectile and FatalPoisonVisual on each
 * projectile. When the shooter lacks the card, any existing components are switched off rather
 * than left as they were. At hit time, the prefix strips RayHitPoison effects from marked bullets.
 * The transpiler reroutes every Damagable.CallTakeDamage call in RPCA_DoHit to
 * FatalPoisonProjectile.ApplyHit.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Reflection.Emit;
using FirstRoundsMod.Effects;
using HarmonyLib;
using UnityEngine;

namespace FirstRoundsMod.Patches
{
    [HarmonyPatch(typeof(Gun), nameof(Gun.BulletInit))]
    internal static class FatalPoisonBulletPatch
    {
        private static void Postfix(Gun __instance, GameObject __0)
        {
            bool poison = false;
            if (__instance.player != null)
            {
                foreach (CardInfo card in __instance.player.data.currentCards)
                {
                    if (card != null && card.GetComponent<Cards.FatalPoison>() != null)
                    {
                        poison = true;
                        break;
                    }
                }
            }

            ProjectileHit hit = __0.GetComponent<ProjectileHit>();
            if (hit == null)
            {
                return;
            }

            FatalPoisonProjectile marker = hit.GetComponent<FatalPoisonProjectile>();
            // New components are only added for poison shooters; existing ones are still
            // configured so they can be turned off.
            if (marker == null && poison)
            {
                marker = hit.gameObject.AddComponent<FatalPoisonProjectile>();
            }

            if (marker != null)
            {
                marker.ConvertsDamage = poison;
            }

            FatalPoisonVisual visual = hit.GetComponent<FatalPoisonVisual>();
            if (visual == null && poison)
            {
                visual = hit.gameObject.AddComponent<FatalPoisonVisual>();
            }

            if (visual != null)
            {
                visual.Configure(poison);
            }
        }
    }

    [HarmonyPatch(typeof(ProjectileHit), "RPCA_DoHit")]
    internal static class FatalPoisonHitPatch
    {
        private static void Prefix(ProjectileHit __instance)
        {
            FatalPoisonProjectile marker = __instance.GetComponent<FatalPoisonProjectile>();
            if (marker == null || !marker.ConvertsDamage || __instance.effects == null)
            {
                return;
            }

            int removed = __instance.effects.RemoveAll(effect => effect is RayHitPoison);
            // The private bulletCanDealDeamage field is set true by reflection only when at least
            // one poison effect was removed.
            if (removed > 0)
            {
                AccessTools.Field(typeof(ProjectileHit), "bulletCanDealDeamage")
                    .SetValue(__instance, true);
            }
        }

        private static IEnumerable<CodeInstruction> Transpiler(
            IEnumerable<CodeInstruction> instructions)
        {
            MethodInfo original = AccessTools.Method(typeof(Damagable),
                nameof(Damagable.CallTakeDamage));
            MethodInfo replacement = AccessTools.Method(typeof(FatalPoisonProjectile),
                nameof(FatalPoisonProjectile.ApplyHit));
            int replacements = 0;

            foreach (CodeInstruction instruction in instructions)
            {
                if (instruction.Calls(original))
                {
                    // Ldarg_0 pushes the ProjectileHit after the original call's arguments, so
                    // ApplyHit must take those same arguments plus the projectile last.
                    CodeInstruction loadProjectile = new CodeInstruction(OpCodes.Ldarg_0);
                    // Labels and exception blocks move to the new first instruction, so branches
                    // that targeted the old call land on it.
                    loadProjectile.MoveLabelsFrom(instruction);
                    loadProjectile.MoveBlocksFrom(instruction);
                    yield return loadProjectile;
                    yield return new CodeInstruction(OpCodes.Call, replacement);
                    replacements++;
                }
                else
                {
                    yield return instruction;
                }
            }

            // Throwing makes the patch fail outright instead of silently leaving every hit
            // unconverted.
            if (replacements == 0)
            {
                throw new InvalidOperationException(
                    "Fatal Poison: projectile damage call sites were not found.");
            }
        }
    }
}
