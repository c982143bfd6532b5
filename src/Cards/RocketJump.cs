/*
 * Defines the Rocket Jump card as a marker with no values of its own: SetupCard is not overridden
 * and OnAddCard is empty, so the blast and its knockback and self-damage factors are carried out
 * by code that checks for the card.
 */
using UnboundLib.Cards;
using UnityEngine;

namespace FirstRoundsMod.Cards
{
    /// <summary>
    /// Explosive bullets that can launch their shooter. RocketJumpBulletPatch finds this card in
    /// currentCards.
    /// </summary>
    public sealed class RocketJump : CustomCard
    {
        public override void OnAddCard(Player player, Gun gun, GunAmmo gunAmmo, CharacterData data,
            HealthHandler health, Gravity gravity, Block block, CharacterStatModifiers characterStats)
        {
        }

        protected override string GetTitle()
        {
            return "Rocket Jump";
        }

        protected override string GetDescription()
        {
            // The 3 units, -75%, 10x and 4x here and in GetStats are display text; nothing in this
            // class sets them, so they must follow the code that does.
            return "Your bullets explode on hit, pushing everyone within 3 units. The blast hurts you less and launches you further.";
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
            // Every line is positive, self-blast damage included, because -75% damage to yourself
            // is a gain.
            return new[]
            {
                new CardInfoStat { positive = true, stat = "Explosive Bullets", amount = "3 unit blast" },
                new CardInfoStat { positive = true, stat = "Self-Blast Damage", amount = "-75%" },
                new CardInfoStat { positive = true, stat = "Self-Knockback", amount = "10x" },
                new CardInfoStat { positive = true, stat = "Other-Player Knockback", amount = "4x" },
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
