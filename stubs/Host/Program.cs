// The start: does BepInEx's part and the game's part (see World), then reads commands from
// standard input until quit or the end of input.
using System;
using FirstRoundsMod.Host;

using (World world = new World(Console.Out))
{
    string line;
    while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
    {
        world.Execute(line);
    }
}
