/*
 * Defines the Scattershot card through three gun values set once in SetupCard on the card's own
 * gun, with nothing added to the player, so OnAddCard is empty.
 */
using UnboundLib.Cards;
using UnityEngine;

namespace FirstRoundsMod.Cards
{
    /// <summary>
    /// A wide spread, a bigger magazine and faster shots.
    /// </summary>
    public sealed class Scattershot : CustomCard
    {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats,
            CharacterStatModifiers statModifiers, Block block)
        {
            // GetStats shows this spread only as Wide, so the 0.3 appears nowhere in the card
            // text.
            gun.spread = 0.3f;
            // Shown as +4 in GetStats; below, 1f / 1.5f evaluates to about 0.667, which GetStats
            // lists as +50% attack speed.
            gun.ammo = 4;
            // A lower attackSpeed fires faster: 50% more shots a second is two thirds of the wait.
            gun.attackSpeed = 1f / 1.5f;
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
        }

        protected override string GetTitle()
        {
            return "Scattershot";
        }

        protected override string GetDescription()
        {
            // The description gives no numbers, so only GetStats must follow changes above.
            return "Spray a wide spread of bullets, with more ammo and a faster trigger.";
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
                new CardInfoStat { positive = true, stat = "Ammo", amount = "+4" },
                new CardInfoStat { positive = true, stat = "Attack Speed", amount = "+50%" },
                new CardInfoStat { positive = false, stat = "Spread", amount = "Wide" },
            };
        }

        protected override CardThemeColor.CardThemeColorType GetTheme()
        {
            return CardThemeColor.CardThemeColorType.FirepowerYellow;
        }

        public override string GetModName()
        {
            return "FRM";
        }
    }
}
