/*
 * Defines the Reckless Ricochet card through two gun values set once in SetupCard on the card's
 * own gun, with nothing added to the player, so OnAddCard is empty.
 */
using UnboundLib.Cards;
using UnityEngine;

namespace FirstRoundsMod.Cards
{
    /// <summary>
    /// One more bounce, and each bounce speeds the bullet up.
    /// </summary>
    public sealed class RecklessRicochet : CustomCard
    {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats,
            CharacterStatModifiers statModifiers, Block block)
        {
            // GetStats shows this 1 as +1 bounce and the 1.5 below as +50% speed per bounce; the
            // text is kept in step with these values by hand.
            gun.reflects = 1;
            gun.speedMOnBounce = 1.5f;
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
        }

        protected override string GetTitle()
        {
            return "Reckless Ricochet";
        }

        protected override string GetDescription()
        {
            // The description names no numbers, so only GetStats has to follow the values above.
            return "Bullets bounce once more and get faster with every bounce.";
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
                new CardInfoStat { positive = true, stat = "Bounces", amount = "+1" },
                new CardInfoStat { positive = true, stat = "Speed per Bounce", amount = "+50%" },
            };
        }

        protected override CardThemeColor.CardThemeColorType GetTheme()
        {
            return CardThemeColor.CardThemeColorType.TechWhite;
        }

        public override string GetModName()
        {
            return "FRM";
        }
    }
}
