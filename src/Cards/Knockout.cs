/*
 * Defines the Knockout card through two gun values set once in SetupCard on the card's own gun,
 * with nothing added to the player, so OnAddCard is empty.
 */
using UnboundLib.Cards;
using UnityEngine;

namespace FirstRoundsMod.Cards
{
    /// <summary>
    /// Trades half the bullet damage for ten times the knockback.
    /// </summary>
    public sealed class Knockout : CustomCard
    {
        public override void SetupCard(CardInfo cardInfo, Gun gun, ApplyCardStats cardStats,
            CharacterStatModifiers statModifiers, Block block)
        {
            // A factor of 10 shows as +900% in GetStats: ten times the base is the base plus nine
            // times more.
            gun.knockback = 10f;
            // 0.5 is half the damage, listed as -50%.
            gun.damage = 0.5f;
        }

        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
        }

        protected override string GetTitle()
        {
            return "Knockout";
        }

        protected override string GetDescription()
        {
            // The description names no numbers, so only GetStats must track changes above.
            return "Your bullets hit far harder but hurt less.";
        }

        protected override GameObject GetCardArt()
        {
            return null;
        }

        protected override CardInfo.Rarity GetRarity()
        {
            return CardInfo.Rarity.Uncommon;
        }

        protected override CardInfoStat[] GetStats()
        {
            return new[]
            {
                new CardInfoStat { positive = true, stat = "Knockback", amount = "+900%" },
                new CardInfoStat { positive = false, stat = "Damage", amount = "-50%" },
            };
        }

        protected override CardThemeColor.CardThemeColorType GetTheme()
        {
            return CardThemeColor.CardThemeColorType.DestructiveRed;
        }

        public override string GetModName()
        {
            return "FRM";
        }
    }
}
