// The start: does the Android host's part for MainActivity and turns typed commands into frames,
// touches, keys and pad buttons. Usage: toadsworld [--size WxH] [--no-touch] [--keyboard] [--gamepad] [--signed-out] [--data DIR]
using System;
using System.Globalization;
using System.IO;
using Android.App;
using CocosSharp;
using Obnelio.ToadsWorld.Droid;

// Defaults apply when an option is absent: a 960x640 touch screen with no keyboard or pad, a
// player signed in to Play Games, and data kept under the local application data folder.
int width = 960, height = 640;
bool touch = true, keyboard = false, gamepad = false, signedIn = true;
string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ToadsWorld");
for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        // "--size" and "--data" consume the next argument. For example, "--size 1280x720" gives a
        // width of 1280 and a height of 720. A missing or malformed value throws and ends the
        // program.
        case "--size": var size = args[++i].Split('x'); width = int.Parse(size[0]); height = int.Parse(size[1]); break;
        case "--no-touch": touch = false; break;
        case "--keyboard": keyboard = true; break;
        case "--gamepad": gamepad = true; break;
        case "--signed-out": signedIn = false; break;
        case "--data": data = args[++i]; break;
        // Exit code 2 marks a bad option, and the game is not started.
        default: Console.Error.WriteLine($"unknown option {args[i]}"); return 2;
    }
}

// Paces each frame to 1/60 s of wall time, as a device would, instead of running frames as fast as
// possible.
var host = new AndroidHost(typeof(MainActivity), Path.Combine(AppContext.BaseDirectory, "Content"), data, width, height, touch, keyboard, gamepad, signedIn)
{
    RealTime = true
};
Console.WriteLine($"Screen {width}x{height}, design resolution {host.GameView.DesignResolution.Width}x{host.GameView.DesignResolution.Height}. Type help for the commands.");
// Parses with the invariant culture, so "0.5" means a half whatever the locale.
float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
string line;
while ((line = Console.ReadLine()) != null)
{
    var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Lines starting with # are skipped, so a script piped to standard input can carry comments.
    if (w.Length == 0 || w[0].StartsWith("#")) continue;
    switch (w[0])
    {
        // Without a number this runs one second, which Math.Round(1 / (1/60)) turns into 60
        // frames; "run 0.5" gives 30 frames.
        case "run": host.RunFrames(w.Length > 1 ? F(w[1]) : 1); break;
        case "tap": host.Tap(F(w[1]), F(w[2])); break;
        case "down": host.TouchDown(F(w[1]), F(w[2])); break;
        case "move": host.TouchMove(F(w[1]), F(w[2])); break;
        case "up": host.TouchUp(); break;
        // Press and release both go out before a single frame runs. The key name is matched
        // case-insensitively, and an unknown name throws.
        case "key": host.Key(Enum.Parse<CCKeys>(w[1], true), true); host.Key(Enum.Parse<CCKeys>(w[1], true), false); host.Frame(); break;
        case "keydown": host.Key(Enum.Parse<CCKeys>(w[1], true), true); break;
        case "keyup": host.Key(Enum.Parse<CCKeys>(w[1], true), false); break;
        case "pad": host.PadButton(w[1], true); host.PadButton(w[1], false); host.Frame(); break;
        case "paddown": host.PadButton(w[1], true); break;
        case "padup": host.PadButton(w[1], false); break;
        case "dpad": host.DPad(w[1], true); host.DPad(w[1], false); host.Frame(); break;
        // The rest of the line is joined back together, so button texts with spaces, such as "Sign
        // in", can be named.
        case "dialog": if (!host.PressDialogButton(string.Join(' ', w[1..]))) Console.WriteLine("no such dialog button"); break;
        case "show":
            Console.WriteLine($"-- {host.RunningScene?.GetType().Name} --");
            host.Screen().ForEach(Console.WriteLine);
            break;
        case "stop": host.Stop(); break;
        case "quit": return 0;
        default:
            Console.WriteLine("commands: run [SECONDS] | tap X Y | down X Y | move X Y | up | key NAME | keydown NAME | keyup NAME");
            Console.WriteLine("          pad BUTTON | paddown BUTTON | padup BUTTON | dpad DIRECTION | dialog BUTTON | show | stop | quit");
            break;
    }
}
// End of input also exits with code 0.
return 0;
