/*
 * Wraps the block coroutine of any player that has an EmergencyRecallEffect, so the effect learns
 * when each block starts and ends. The wrapper replays the original enumerator step by step. Its
 * finally reports the token, the origin and whether the block ran to completion, so EndBlock also
 * runs when the coroutine is stopped early.
 */
using System.Collections;
using FirstRoundsMod.Effects;
using HarmonyLib;
using UnityEngine;

namespace FirstRoundsMod.Patches
{
    [HarmonyPatch(typeof(Block), nameof(Block.IDoBlock))]
    internal static class EmergencyRecallBlockPatch
    {
        private static void Postfix(
            Block __instance,
            bool firstBlock,
            bool dontSetCD,
            BlockTrigger.BlockTriggerType triggerType,
            Vector3 useBlockPos,
            bool onlyBlockEffects,
            ref IEnumerator __result)
        {
            EmergencyRecallEffect effect = __instance.GetComponent<EmergencyRecallEffect>();
            if (effect == null)
            {
                return;
            }

            // Only a plain first block that sets the cooldown and is not effects-only counts as
            // eligible.
            bool eligible = firstBlock
                && !dontSetCD
                && !onlyBlockEffects
                && triggerType == BlockTrigger.BlockTriggerType.Default;
            __result = AfterBlock(__result, __instance, effect, useBlockPos, eligible);
        }

        private static IEnumerator AfterBlock(
            IEnumerator original,
            Block block,
            EmergencyRecallEffect effect,
            Vector3 useBlockPos,
            bool eligible)
        {
            int token = effect.BeginBlock();
            // A zero useBlockPos falls back to the block's position at the time the block starts.
            Vector3 origin = useBlockPos != Vector3.zero ? useBlockPos : block.transform.position;
            bool completed = false;
            try
            {
                while (original.MoveNext())
                {
                    yield return original.Current;
                }

                // Stays false if the coroutine throws or is stopped before finishing.
                completed = true;
            }
            finally
            {
                (original as System.IDisposable)?.Dispose();
                if (effect != null)
                {
                    effect.EndBlock(token, origin, eligible, completed);
                }
            }
        }
    }
}
