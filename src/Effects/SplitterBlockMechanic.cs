using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace FirstRoundsMod.Effects
{
    /// <summary>
    /// Turns a blocked bullet into three return bullets owned by the blocker. A replica waits in
    /// the pending list from Split until its start, and Clear destroys any still waiting, so none
    /// carries into the next point.
    /// </summary>
    internal static class SplitterBlockFactory
    {
        private static readonly List<SplitterBlockReplica> pending = new List<SplitterBlockReplica>();

        /// <summary>
        /// Degrees between neighbouring replicas. Small enough that all three still reach a
        /// shooter a few units away.
        /// </summary>
        private const float FanStep = 5f;

        public static void Split(ProjectileHit attack, Player player, Vector3 position)
        {
            MoveTransform move = attack.GetComponent<MoveTransform>();
            // Without a velocity there is no way back to send the replicas along.
            if (move == null || ((Vector2)move.velocity).sqrMagnitude <= 0f)
            {
                return;
            }

            Vector2 back = -(Vector2)move.velocity;
            Gun gun = player.data.weaponHandler.gun;
            for (int i = -1; i <= 1; i++)
            {
                float angle = i * FanStep * Mathf.Deg2Rad;
                GameObject bullet = new GameObject("Splitter Block Replica");
                bullet.transform.position = position;
                ProjectileHit hit = bullet.AddComponent<ProjectileHit>();
                hit.ownPlayer = player;
                hit.ownWeapon = gun.gameObject;
                // Each replica carries the blocked bullet's full damage and push.
                hit.damage = attack.damage;
                hit.force = attack.force;
                bullet.AddComponent<SpriteRenderer>();
                bullet.AddComponent<MoveTransform>().velocity = new Vector2(
                    back.x * Mathf.Cos(angle) - back.y * Mathf.Sin(angle),
                    back.x * Mathf.Sin(angle) + back.y * Mathf.Cos(angle));
                pending.Add(bullet.AddComponent<SplitterBlockReplica>());
            }
        }

        internal static void Started(SplitterBlockReplica replica)
        {
            pending.Remove(replica);
        }

        public static void Clear()
        {
            foreach (SplitterBlockReplica replica in pending.ToArray())
            {
                // Unity's null check skips replicas whose bullet is already gone.
                if (replica != null)
                {
                    Object.Destroy(replica.gameObject);
                }
            }
            pending.Clear();
        }
    }

    /// <summary>
    /// Marks a split bullet. ProjectileHit.Start is skipped for it, because the replica was not
    /// fired by a gun, and InitializeHit sets up what Start would have.
    /// </summary>
    public sealed class SplitterBlockReplica : MonoBehaviour
    {
        private static readonly FieldInfo hasControl =
            AccessTools.Field(typeof(ProjectileHit), "hasControl");

        internal void InitializeHit(ProjectileHit hit)
        {
            SplitterBlockFactory.Started(this);
            // Control follows the blocker's view, so only the blocker's client applies the hits.
            hasControl.SetValue(hit, hit.ownPlayer != null && hit.ownPlayer.data.view.IsMine);
        }
    }
}
