/*
 * Defines the Fatal Poison card as a pure marker: it overrides neither SetupCard nor OnRemoveCard
 * and its OnAddCard is empty, so holding the card changes no value by itself and dropping it needs
 * no cleanup here.
 */
using UnboundLib.Cards;
using UnityEngine;

namespace FirstRoundsMod.Cards
{
    /// <summary>
    /// Bullets poison instead of dealing direct damage. FatalPoisonBulletPatch finds this card in
    /// currentCards, so picking it needs nothing more.
    /// </summary>
    public sealed class FatalPoison : CustomCard
    {
        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
        }

        protected override string GetTitle()
        {
            return "Fatal Poison";
        }

        protected override string GetDescription()
        {
            // The 5x and 20 seconds are display text; nothing in this class sets them, so they
            // must be changed together with the code that acts on the card.
            return "Your bullets deal no direct damage. Instead they poison for 5x their damage over 20 seconds.";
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
            return new[]
            {
                new CardInfoStat { positive = true, stat = "Poison", amount = "5x damage over 20s" },
                new CardInfoStat { positive = false, stat = "Direct Damage", amount = "None" },
            };
        }

        protected override CardThemeColor.CardThemeColorType GetTheme()
        {
            return CardThemeColor.CardThemeColorType.PoisonGreen;
        }

        public override string GetModName()
        {
            return "FRM";
        }
    }
}
