/*
 * Defines the Splitter Block card as a marker only: it sets no gun or block values and runs an
 * empty OnAddCard, so sending a blocked bullet back as three is left to code that checks for the
 * card.
 */
using UnboundLib.Cards;
using UnityEngine;

namespace FirstRoundsMod.Cards
{
    /// <summary>
    /// A blocked bullet returns as three. SplitterBlockSuccessPatch finds this card in
    /// currentCards.
    /// </summary>
    public sealed class SplitterBlock : CustomCard
    {
        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
        }

        protected override string GetTitle()
        {
            return "Splitter Block";
        }

        protected override string GetDescription()
        {
            // The 3 bullets and full damage are text only; this class sets neither.
            return "Blocking a bullet splits it into 3 bullets that fly back with its full damage.";
        }

        protected override GameObject GetCardArt()
        {
            return null;
        }

        protected override CardInfo.Rarity GetRarity()
        {
            return CardInfo.Rarity.Rare;
        }

        protected override CardInfoStat[] GetStats()
        {
            // One positive line, as GetStats shows no cost for this card.
            return new[]
            {
                new CardInfoStat { positive = true, stat = "Return Bullets", amount = "3 per block" },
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
