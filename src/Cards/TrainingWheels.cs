/*
 * Defines the Training Wheels card as a marker with no values of its own: OnAddCard is empty, and
 * the reduction is worked out elsewhere from the number of copies held.
 */
using UnboundLib.Cards;
using UnityEngine;

namespace FirstRoundsMod.Cards
{
    /// <summary>
    /// Halves self-inflicted damage per copy. TrainingWheelsDamagePatch counts the copies in
    /// currentCards.
    /// </summary>
    public sealed class TrainingWheels : CustomCard
    {
        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
        }

        protected override string GetTitle()
        {
            return "Training Wheels";
        }

        protected override string GetDescription()
        {
            // The halving compounds: one copy leaves 1/2 of the self-damage, two leave 1/4, three
            // 1/8; the -50% in GetStats shows one copy only.
            return "Damage you deal to yourself is halved for each copy.";
        }

        protected override GameObject GetCardArt()
        {
            return null;
        }

        protected override CardInfo.Rarity GetRarity()
        {
            return CardInfo.Rarity.Common;
        }

        protected override CardInfoStat[] GetStats()
        {
            return new[]
            {
                new CardInfoStat { positive = true, stat = "Self-Damage", amount = "-50%" },
            };
        }

        protected override CardThemeColor.CardThemeColorType GetTheme()
        {
            return CardThemeColor.CardThemeColorType.DefensiveBlue;
        }

        public override string GetModName()
        {
            return "FRM";
        }
    }
}
