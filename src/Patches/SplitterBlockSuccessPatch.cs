/*
 * Spawns Splitter Block return bullets when a live player holding the card blocks a projectile. It
 * also stops those replicas from running ProjectileHit.Start. The blocked postfix only acts when
 * the blocked object is a projectile. It hands the method's third argument, a position, to the
 * factory.
 */
using FirstRoundsMod.Cards;
using FirstRoundsMod.Effects;
using HarmonyLib;
using UnityEngine;

namespace FirstRoundsMod.Patches
{
    [HarmonyPatch(typeof(Block), "blocked")]
    internal static class SplitterBlockSuccessPatch
    {
        private static void Postfix(
            Block __instance,
            GameObject __0,
            Vector3 __2)
        {
            if (__0 == null)
            {
                return;
            }

            ProjectileHit attack = __0.GetComponent<ProjectileHit>();
            Player player = __instance.GetComponent<Player>();
            if (attack == null || player == null || player.data.dead)
            {
                return;
            }

            foreach (CardInfo card in player.data.currentCards)
            {
                if (card != null && card.GetComponent<SplitterBlock>() != null)
                {
                    SplitterBlockFactory.Split(attack, player, __2);
                    // Returning after the first match means extra copies of the card do not add
                    // more splits.
                    return;
                }
            }
        }
    }

    [HarmonyPatch(typeof(ProjectileHit), "Start")]
    internal static class SplitterBlockReplicaStartPatch
    {
        private static bool Prefix(ProjectileHit __instance)
        {
            SplitterBlockReplica marker = __instance.GetComponent<SplitterBlockReplica>();
            if (marker == null)
            {
                return true;
            }

            marker.InitializeHit(__instance);
            // Returning false skips the original Start; InitializeHit does the replica's setup
            // instead.
            return false;
        }
    }
}
