/*
 * Checks that building a World loads the plugin: it logs the load line, registers eleven cards,
 * adds five game-mode hooks and applies Harmony patches. Disposing the World must remove all of
 * these again.
 */
using System;
using System.IO;
using System.Linq;
using FirstRoundsMod.Host;
using HarmonyLib;
using UnboundLib.GameModes;
using Xunit;

namespace FirstRoundsMod.Tests
{
    public sealed class PluginTests
    {
        /// <summary>
        /// Counts every registered callback across all hook names, not the number of names.
        /// </summary>
        private static int Hooks => GameModeManager.hooks.Values.Sum(list => list.Count);

        [Fact]
        public void LoadingRegistersCardsHooksAndPatchesAndUnloadingRemovesThem()
        {
            // Console output is sent to the same log, so lines the plugin prints to the console
            // can be searched as well, and the original writer is restored in finally.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                World world = new World(log);
                string[] lines = log.ToString().Split('\n');
                Assert.Contains(lines, line => line.Contains("First Rounds Mod 1.11.0 loaded; registering cards."));
                Assert.Equal(11, lines.Count(line => line.Contains("Registered card:")));
                Assert.Equal(5, Hooks);
                Assert.True(Harmony.HasAnyPatches(Plugin.Id));

                // Unloading must leave no hooks and no patches, or later tests would run them
                // twice.
                world.Dispose();
                Assert.Equal(0, Hooks);
                Assert.False(Harmony.HasAnyPatches(Plugin.Id));
            }
            finally
            {
                Console.SetOut(console);
            }
        }
    }
}
