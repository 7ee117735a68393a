using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using XInputDotNetPure;

/// <summary>
/// Plays the engine's part: starts level 0, sets the pads from an input script at the given times
/// and runs the frames until the game quits or the script's last line's time has passed.
/// Each line is "seconds pad what [values]"; # starts a comment.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string[][] lines = File.ReadLines(args[0])
            .Select(line => line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries))
            .Where(words => words.Length != 0)
            .OrderBy(words => Number(words[0]))
            .ToArray();
        float end = Number(lines.Last()[0]);
        int next = 0;

        Levels.Start();
        while (Engine.running && Engine.seconds <= end + Engine.FrameSeconds / 2)
        {
            for (; next != lines.Length && Number(lines[next][0]) <= Engine.seconds + Engine.FrameSeconds / 2; next++)
            {
                Apply(lines[next].Skip(1).ToArray());
            }
            Engine.Frame();
        }
    }

    /// <summary>
    /// One input: pad One to Four; connect or disconnect; A, B or Back then 1 (pressed) or 0
    /// (released); left or right then the stick's X and Y. A state holds until changed.
    /// </summary>
    public static void Apply(params string[] input)
    {
        PlayerIndex pad = Enum.Parse<PlayerIndex>(input[0]);
        GamePadState state = GamePad.GetState(pad);
        ButtonState button = input.Length > 2 && input[2] == "1" ? ButtonState.Pressed : ButtonState.Released;
        GamePadThumbSticks.StickValue stick = input.Length > 3 ? new GamePadThumbSticks.StickValue { X = Number(input[2]), Y = Number(input[3]) } : default;

        switch (input[1])
        {
            case "connect": state.IsConnected = true; break;
            case "disconnect": state.IsConnected = false; break;
            case "A": state.Buttons.A = button; break;
            case "B": state.Buttons.B = button; break;
            case "Back": state.Buttons.Back = button; break;
            case "left": state.ThumbSticks.Left = stick; break;
            case "right": state.ThumbSticks.Right = stick; break;
            default: throw new FormatException("Unknown input: " + string.Join(" ", input));
        }
        GamePad.SetState(pad, state);
    }

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
}
