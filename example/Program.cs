// The start: does the engine's part. It loads scene N (a build index, 0 by default; "pose" for the
// pose game), then runs the commands typed on standard input, one a line, till the input ends or
// the game quits.
using System;
using System.Globalization;
using UnityEngine;

Scenes.Start(args.Length == 0 ? 0 : args[0] == "pose" ? Scenes.Pose : int.Parse(args[0]));
string line;
while (!Engine.Quit && (line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    string argument = words.Length > 1 ? words[1].Trim() : "";
    bool isKey = Enum.TryParse(argument, true, out KeyCode key) && key != KeyCode.None && !int.TryParse(argument, out _);
    if (words[0] == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        Engine.Run(seconds);
    else if (words[0] == "press" && isKey)
        Engine.Press(key);
    else if (words[0] == "release" && isKey)
        Engine.Release(key);
    else if (words[0] == "tap" && isKey)
        Engine.Tap(key);
    else if (words[0] == "click" && Scenes.Click(argument))
        continue;
    else if (words[0] == "where" && Engine.Find(argument) != null)
        Console.WriteLine($"{argument} at {Engine.Find(argument).transform.position}");
    else
        Console.WriteLine("? wait S | press KEY | release KEY | tap KEY | click NewGame | click Exit | where NAME");
}
