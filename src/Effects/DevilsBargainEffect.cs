/*
 * Keeps a per-player compounding contract that multiplies gun damage by 1.1 and max health by 0.95
 * for each round the card has been held, and reapplies it whenever the game resets those stats.
 * BargainProgress remembers the factor it last folded into each stat, so every Apply divides that
 * out and multiplies the new one in instead of stacking. Effects add themselves to a static list
 * so the match hooks can step, reconcile or clear them all. The reset patches call DamageWasReset
 * or HealthWasReset, which puts the remembered factor back to 1.0 before reapplying.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using HarmonyLib;
using UnityEngine;

namespace FirstRoundsMod.Effects
{
    /// <summary>A match-local compounding stat contract.</summary>
    internal sealed class BargainProgress
    {
        public int Rounds { get; private set; }
        public bool Active { get; private set; }
        /// <summary>
        /// Factors currently folded into the live stats; 1.0 means the stat holds no bargain
        /// effect.
        /// </summary>
        private double appliedDamage = 1.0, appliedHealth = 1.0;

        public void Acquire() { Active = true; }
        public void Suspend() { Active = false; }
        public void ConfirmOwnership(bool ownsCard)
        {
            Active = ownsCard;
            // Losing the card also forgets the round count, so picking it up again starts from
            // 1.0x.
            if (!ownsCard) { Rounds = 0; }
        }
        /// <summary>
        /// Rounds only advance while active, so rounds spent suspended do not compound.
        /// </summary>
        public void StartRound() { if (Active) { Rounds++; } }
        public void ResetMatch() { Rounds = 0; }
        public void DamageWasReset() { appliedDamage = 1.0; }
        public void HealthWasReset() { appliedHealth = 1.0; }

        public void ApplyDamage(ref float damage)
        {
            double desired = Active ? Math.Pow(1.1, Rounds) : 1.0;
            // Example: at Rounds 3, desired is 1.331; damage 60.5 (base 50 at an applied 1.21)
            // becomes 60.5 * 1.331 / 1.21 = 66.55, which is 50 * 1.331.
            damage = (float)(damage * (desired / appliedDamage));
            appliedDamage = desired;
        }

        public bool ApplyHealth(ref float maxHealth, ref float currentHealth)
        {
            double desired = Active ? Math.Pow(0.95, Rounds) : 1.0;
            // Returns false when the factor is unchanged, so the caller skips the mass and size
            // call.
            if (desired == appliedHealth) { return false; }
            maxHealth = (float)(maxHealth * (desired / appliedHealth));
            // Current health is clamped down to the new max but never raised when max health grows
            // back.
            currentHealth = Math.Min(currentHealth, maxHealth);
            appliedHealth = desired;
            return true;
        }
    }

    /// <summary>Reverses and reapplies one known scalar after Rounds' resets.</summary>
    public sealed class DevilsBargainEffect : MonoBehaviour
    {
        private static readonly List<DevilsBargainEffect> instances = new List<DevilsBargainEffect>();
        /// <summary>
        /// Private game method, looked up once by reflection and called after each max-health
        /// change.
        /// </summary>
        private static readonly MethodInfo configureMassAndSize = AccessTools.Method(
            typeof(CharacterStatModifiers), "ConfigureMassAndSize");

        private Player player;
        private Gun gun;
        private readonly BargainProgress progress = new BargainProgress();

        private void Awake() { instances.Add(this); }

        public void Acquire(Player owner, Gun weapon)
        {
            player = owner;
            gun = weapon;
            progress.Acquire();
            Apply();
        }

        public void Suspend()
        {
            progress.Suspend();
            Apply();
        }

        private bool OwnsCard()
        {
            if (player == null || player.data == null) { return false; }
            foreach (CardInfo card in player.data.currentCards)
            {
                if (card != null && card.GetComponent<Cards.DevilsBargain>() != null) { return true; }
            }
            return false;
        }

        private void Reconcile()
        {
            progress.ConfirmOwnership(OwnsCard());
            Apply();
        }

        private void Apply()
        {
            if (player == null || player.data == null) { return; }
            if (gun != null) { progress.ApplyDamage(ref gun.damage); }
            if (progress.ApplyHealth(ref player.data.maxHealth, ref player.data.health))
            {
                configureMassAndSize.Invoke(player.data.stats, null);
            }
        }

        internal void DamageWasReset(Gun weapon)
        {
            // The gun passed in after a reset replaces the one stored at Acquire.
            gun = weapon;
            progress.DamageWasReset();
            Apply();
        }

        internal void HealthWasReset()
        {
            progress.HealthWasReset();
            Apply();
        }

        public static void StartRound()
        {
            // ToArray snapshots the list, so an effect destroyed during the loop cannot break
            // enumeration.
            foreach (DevilsBargainEffect effect in instances.ToArray())
            {
                // Ownership is confirmed before counting, so a player who lost the card drops to
                // zero instead of gaining a round.
                effect.Reconcile();
                effect.progress.StartRound();
                effect.Apply();
            }
        }

        public static void ReconcileAll()
        {
            foreach (DevilsBargainEffect effect in instances.ToArray()) { effect.Reconcile(); }
        }

        public static void ResetMatch()
        {
            foreach (DevilsBargainEffect effect in instances.ToArray())
            {
                // Rounds is zeroed first, so Reconcile reapplies 1.0 and strips the factor left
                // over from the previous match.
                effect.progress.ResetMatch();
                effect.Reconcile();
            }
        }

        public static void ClearAll()
        {
            foreach (DevilsBargainEffect effect in instances.ToArray())
            {
                // With Active false, Apply divides the applied factors back out and leaves the
                // stats at their base values.
                effect.progress.ConfirmOwnership(false);
                effect.Apply();
            }
        }

        private void OnDestroy() { instances.Remove(this); }
    }
}
