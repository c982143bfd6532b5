/*
 * BepInEx entry point that patches this assembly with Harmony in Awake, then registers every
 * custom card and the match hooks in Start, and undoes all of it in OnDestroy. The hooks drive
 * match-scoped state. Game start clears splitter replicas and recall markers and resets bargain
 * progress. Round start clears markers and advances bargains. Pick end and point start reconcile
 * bargains with the cards each player holds. Point end clears splitters and markers. OnDestroy
 * removes the same five hooks before clearing effects and unpatching.
 */
using System.Collections;
using BepInEx;
using BepInEx.Logging;
using FirstRoundsMod.Cards;
using FirstRoundsMod.Effects;
using HarmonyLib;
using UnboundLib;
using UnboundLib.Cards;
using UnboundLib.GameModes;
using UnityEngine;

namespace FirstRoundsMod
{
    /// <summary>
    /// Hard dependency on Unbound, which provides CustomCard and GameModeManager used below.
    /// </summary>
    [BepInDependency("com.willis.rounds.unbound", BepInDependency.DependencyFlags.HardDependency)]
    [BepInProcess("Rounds.exe")]
    [BepInPlugin(Id, Name, Version)]
    public sealed class Plugin : BaseUnityPlugin
    {
        public const string Id = "com.telteren.rounds.firstmod";
        public const string Name = "First Rounds Mod";
        public const string Version = "1.11.0";

        private Harmony harmony;

        private void Awake()
        {
            // The plugin Id doubles as the Harmony id, so UnpatchAll(Id) in OnDestroy removes only
            // the patches made here.
            harmony = new Harmony(Id);
            // Applies every [HarmonyPatch] class in this assembly, which covers all the patch
            // files here.
            harmony.PatchAll(typeof(Plugin).Assembly);
        }

        private void Start()
        {
            Logger.LogInfo($"{Name} {Version} loaded; registering cards.");
            CustomCard.BuildCard<Knockout>(card =>
            {
                Logger.LogInfo($"Registered card: {card.cardName} (10x knockback / -50% bullet damage).");
            });
            CustomCard.BuildCard<Scattershot>(card =>
            {
                Logger.LogInfo($"Registered card: {card.cardName} (wide spread / +4 ammo / +50% attack speed).");
            });
            CustomCard.BuildCard<KirbyFlight>(card =>
            {
                Logger.LogInfo($"Registered card: {card.cardName} (+6 jumps / -30% jump strength / -10% player gravity).");
            });
            CustomCard.BuildCard<RecklessRicochet>(card =>
            {
                Logger.LogInfo($"Registered card: {card.cardName} (+1 bounce / +50% bullet speed per bounce).");
            });
            CustomCard.BuildCard<PanicShot>(card =>
            {
                Logger.LogInfo($"Registered card: {card.cardName} (free shot on bullet hit; ammo and reload unchanged).");
            });
            CustomCard.BuildCard<FatalPoison>(card =>
            {
                Logger.LogInfo($"Registered card: {card.cardName} (5x bullet damage over 20 seconds).");
            });
            CustomCard.BuildCard<EmergencyRecall>(card =>
            {
                Logger.LogInfo($"Registered card: {card.cardName} (block marker / recall; separate 2s ability cooldown).");
            });
            CustomCard.BuildCard<TrainingWheels>(card =>
            {
                Logger.LogInfo($"Registered card: {card.cardName} (-50% self-damage per copy).");
            });
            CustomCard.BuildCard<RocketJump>(card =>
            {
                Logger.LogInfo($"Registered card: {card.cardName} (explosive bullets; -75% self-blast damage / 10x self-knockback / 4x other-player knockback).");
            });
            CustomCard.BuildCard<SplitterBlock>(card =>
            {
                Logger.LogInfo($"Registered card: {card.cardName} (3 full-damage return bullets per successful block).");
            });
            CustomCard.BuildCard<DevilsBargain>(card =>
            {
                Logger.LogInfo($"Registered card: {card.cardName} (+10% damage / -5% max health per round).");
            });
            // HookPickEnd and HookPointStart share OnStatsReady, so bargains are rechecked after
            // card picks and again before each point.
            GameModeManager.AddHook(GameModeHooks.HookGameStart, OnGameStart);
            GameModeManager.AddHook(GameModeHooks.HookRoundStart, OnRoundStart);
            GameModeManager.AddHook(GameModeHooks.HookPickEnd, OnStatsReady);
            GameModeManager.AddHook(GameModeHooks.HookPointStart, OnStatsReady);
            GameModeManager.AddHook(GameModeHooks.HookPointEnd, OnPointEnd);
        }

        /// <summary>
        /// Each hook returns a coroutine; yield break ends it at once because all the work here is
        /// synchronous.
        /// </summary>
        private IEnumerator OnGameStart(IGameModeHandler gameMode)
        {
            SplitterBlockFactory.Clear();
            EmergencyRecallEffect.ClearMarkers();
            DevilsBargainEffect.ResetMatch();
            yield break;
        }

        private IEnumerator OnRoundStart(IGameModeHandler gameMode)
        {
            EmergencyRecallEffect.ClearMarkers();
            // StartRound reconciles ownership itself before adding a round, so no separate
            // reconcile is needed here.
            DevilsBargainEffect.StartRound();
            yield break;
        }

        private IEnumerator OnStatsReady(IGameModeHandler gameMode)
        {
            DevilsBargainEffect.ReconcileAll();
            yield break;
        }

        private IEnumerator OnPointEnd(IGameModeHandler gameMode)
        {
            SplitterBlockFactory.Clear();
            EmergencyRecallEffect.ClearMarkers();
            yield break;
        }

        private void OnDestroy()
        {
            GameModeManager.RemoveHook(GameModeHooks.HookGameStart, OnGameStart);
            GameModeManager.RemoveHook(GameModeHooks.HookRoundStart, OnRoundStart);
            GameModeManager.RemoveHook(GameModeHooks.HookPickEnd, OnStatsReady);
            GameModeManager.RemoveHook(GameModeHooks.HookPointStart, OnStatsReady);
            GameModeManager.RemoveHook(GameModeHooks.HookPointEnd, OnPointEnd);
            // Bargain multipliers are stripped from live stats while the reset patches that would
            // reapply them are still in place.
            DevilsBargainEffect.ClearAll();
            PanicShotEffect.ClearAll();
            EmergencyRecallEffect.DetachAll();
            FatalPoisonVisual.ReleaseSharedResources();
            SplitterBlockFactory.Clear();
            harmony?.UnpatchAll(Id);
        }
    }
}
