/*
 * Tests the pure rule classes without a game. It covers Rocket Jump damage and force by distance,
 * self-damage halving, edge inputs to the poison schedule, the Emergency Recall place-and-recall
 * timing, and the way the Bargain round counter compounds and forfeits.
 */
using FirstRoundsMod.Effects;
using Xunit;

namespace FirstRoundsMod.Tests
{
    public sealed class RulesTests
    {
        [Fact]
        public void RocketJumpSpareTheShooterDamageButPushItHarderAndFallOffToTheReach()
        {
            // At zero distance another player takes the full damage and the shooter a quarter. The
            // shooter's force is 2.5 times larger, and force is proportional to its first
            // argument.
            Assert.Equal(55f, RocketJumpRules.Damage(55f, false, 0f));
            Assert.Equal(55f / 4f, RocketJumpRules.Damage(55f, true, 0f));
            Assert.Equal(2.5f * RocketJumpRules.Force(2f, false, 0f), RocketJumpRules.Force(2f, true, 0f));
            Assert.Equal(2f * RocketJumpRules.Force(1f, false, 0f), RocketJumpRules.Force(2f, false, 0f));

            // At distance 1.5, damage is half of 55 and force half of its zero-distance value.
            // Both are zero at or beyond 3.
            Assert.Equal(27.5f, RocketJumpRules.Damage(55f, false, 1.5f), 3);
            Assert.Equal(RocketJumpRules.Force(1f, true, 0f) / 2f, RocketJumpRules.Force(1f, true, 1.5f), 3);
            Assert.Equal(0f, RocketJumpRules.Damage(55f, false, 3f));
            Assert.Equal(0f, RocketJumpRules.Force(1f, true, 4f));
        }

        [Fact]
        public void SelfDamageIsHalvedPerCopyAndOtherDamageIsNot()
        {
            // Self-damage is halved once per copy only when the first two arguments match. With
            // (0, 1) the two copies change nothing.
            Assert.Equal(1f, SelfDamageReduction.Multiplier(0, 0, 0));
            Assert.Equal(0.5f, SelfDamageReduction.Multiplier(0, 0, 1));
            Assert.Equal(0.25f, SelfDamageReduction.Multiplier(0, 0, 2));
            Assert.Equal(1f, SelfDamageReduction.Multiplier(0, 1, 2));
        }

        [Fact]
        public void PoisonHasNoTicksForNoOrEndlessDamage()
        {
            // Zero, negative and infinite damage all produce an empty tick list rather than a
            // schedule.
            Assert.Empty(FatalPoisonSchedule.GetTicks(0f));
            Assert.Empty(FatalPoisonSchedule.GetTicks(-1f));
            Assert.Empty(FatalPoisonSchedule.GetTicks(float.PositiveInfinity));
        }

        [Fact]
        public void RecallTogglesPlaceAndRecallWithATwoSecondCooldown()
        {
            EmergencyRecallState state = new EmergencyRecallState();
            // A false second argument never places anything.
            Assert.Equal(EmergencyRecallState.Action.None, state.TryBlock(0d, false));
            Assert.Equal(EmergencyRecallState.Action.Place, state.TryBlock(5d, true));
            // At 6.9 s, 1.9 s after placing, the block falls inside the 2 s cooldown. At 7 s
            // exactly 2 s have passed and it recalls. At 8 s a new cooldown has started from the
            // recall.
            Assert.Equal(EmergencyRecallState.Action.None, state.TryBlock(6.9d, true));
            Assert.Equal(EmergencyRecallState.Action.Recall, state.TryBlock(7d, true));
            Assert.Equal(EmergencyRecallState.Action.None, state.TryBlock(8d, true));

            state.Clear();
            Assert.False(state.HasMarker);
            // After Clear, the next block places a marker again regardless of the last action's
            // time.
            Assert.Equal(EmergencyRecallState.Action.Place, state.TryBlock(8d, true));
        }

        [Fact]
        public void BargainCompoundsWhileHeldAndForfeitsRoundsWhenLost()
        {
            BargainProgress progress = new BargainProgress();
            float maxHealth = 100f, health = 100f;
            progress.Acquire();
            progress.StartRound();
            progress.StartRound();
            // Two rounds give 100 × 0.95² = 90.25. Applying again returns false because nothing
            // new has accrued.
            Assert.True(progress.ApplyHealth(ref maxHealth, ref health));
            Assert.Equal(90.25f, health, 3);
            Assert.False(progress.ApplyHealth(ref maxHealth, ref health));

            // Rounds do not count while suspended, and raising the maximum back does not heal.
            health = 50f;
            progress.Suspend();
            progress.StartRound();
            progress.ApplyHealth(ref maxHealth, ref health);
            Assert.Equal(100f, maxHealth, 3);
            Assert.Equal(50f, health);
            // The two earned rounds stay counted while suspended. Only ConfirmOwnership(false)
            // forfeits them.
            Assert.Equal(2, progress.Rounds);

            progress.ConfirmOwnership(false);
            Assert.Equal(0, progress.Rounds);
        }
    }
}
