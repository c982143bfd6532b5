/*
 * Gives bullets fired by Rocket Jump holders a RocketJumpImpact and registers it once the
 * projectile starts. The BulletInit postfix also configures an impact that already exists, passing
 * false when the shooter lacks the card, along with the gun's knockback at the moment of firing.
 * The Start postfix then calls Register on whatever impact the projectile carries.
 */
using FirstRoundsMod.Effects;
using HarmonyLib;
using UnityEngine;

namespace FirstRoundsMod.Patches
{
    [HarmonyPatch(typeof(Gun), nameof(Gun.BulletInit))]
    internal static class RocketJumpBulletPatch
    {
        private static void Postfix(Gun __instance, GameObject __0)
        {
            ProjectileHit hit = __0.GetComponent<ProjectileHit>();
            if (hit == null)
            {
                return;
            }

            bool rocketJump = false;
            if (__instance.player != null)
            {
                foreach (CardInfo card in __instance.player.data.currentCards)
                {
                    if (card != null && card.GetComponent<Cards.RocketJump>() != null)
                    {
                        rocketJump = true;
                    }
                }
            }

            RocketJumpImpact impact = hit.GetComponent<RocketJumpImpact>();
            if (impact == null && rocketJump)
            {
                impact = hit.gameObject.AddComponent<RocketJumpImpact>();
            }

            if (impact != null)
            {
                // Knockback is passed as a float value, so later changes to the gun do not reach
                // this bullet.
                impact.Configure(hit, rocketJump, __instance.knockback);
            }
        }
    }

    [HarmonyPatch(typeof(ProjectileHit), "Start")]
    internal static class RocketJumpProjectileStartPatch
    {
        private static void Postfix(ProjectileHit __instance)
        {
            RocketJumpImpact impact = __instance.GetComponent<RocketJumpImpact>();
            if (impact != null)
            {
                impact.Register();
            }
        }
    }
}
