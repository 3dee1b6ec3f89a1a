// The start: plays Unity's part for the game. Registers the scenes and prefab, starts the loader
// scene, then reads one command a line from standard input (see README.md) until it ends or quit.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Scaffolding;
using UnityEngine;
using UnityEngine.UI;
using ValnoNor;

namespace Player
{
    /// <summary>
    /// Drives the game from standard input in place of a running Unity player. Main resets the
    /// Engine, applies command-line options, routes output to the console, registers the scene
    /// builders and starts the first scene. It then reads one command per line and passes each to
    /// Run, which turns it into Engine input, frame stepping, scene moves or a Screen dump. Screen
    /// walks the live objects and prints one line per text, image, playing audio source, button,
    /// sprite, picture and web view, using Path for their hierarchy names. The session ends on end
    /// of input, a quit command, or once the Engine reports a quit request.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Reset comes before every option, so options only change fresh defaults.
            Engine.Reset();
            // The default data folder is "player-data" under the working directory; --data
            // replaces it with a full path.
            Engine.PersistentDataPath = System.IO.Path.Combine(Environment.CurrentDirectory, "player-data");
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--offline": Engine.Reachability = NetworkReachability.NotReachable; break;
                    case "--no-camera-roll": Engine.CameraRollAccess = false; break;
                    // Options that take a value read the next argument and skip past it with ++i.
                    case "--vram": Engine.GraphicsMemoryMB = int.Parse(args[++i]); break;
                    case "--data": Engine.PersistentDataPath = System.IO.Path.GetFullPath(args[++i]); break;
                    case "--seed": Engine.Seed = int.Parse(args[++i]); break;
                    case "--screen":
                        // A value such as "1024x768" splits on 'x' into width 1024 and height 768.
                        string[] size = args[++i].Split('x');
                        Engine.ScreenWidth = int.Parse(size[0]);
                        Engine.ScreenHeight = int.Parse(size[1]);
                        break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        // Any unknown option stops the program with exit code 2 before a scene is
                        // registered.
                        return 2;
                }
            }
            // Output is routed before scenes are registered and started, so lines the game writes
            // while starting reach standard output.
            Engine.Output = Console.WriteLine;
            Scenes.Register();
            Engine.Start(Scenes.First);

            string line;
            // The quit check comes before reading, so a quit raised during a previous command
            // stops the loop without consuming another line.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                // Blank lines and lines starting with "#" are skipped without being echoed.
                if (line.Length == 0 || line.StartsWith("#")) continue;
                // Each command is echoed with "> " so the output interleaves commands with their
                // results.
                Console.WriteLine("> " + line);
                try
                {
                    // Only format, index and argument errors are caught; they print "error:" and
                    // the session continues. Any other exception leaves Main.
                    if (!Run(line)) break;
                }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    Console.WriteLine("error: " + e.Message);
                }
            }
            return 0;
        }

        /// <summary>Runs one command; false when the session should end.</summary>
        private static bool Run(string line)
        {
            // Runs of spaces are collapsed, so "tap  10 20" gives three words. A missing argument
            // raises IndexOutOfRangeException, which the loop reports.
            string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (w[0])
            {
                case "wait": Engine.RunSeconds(Number(w[1])); break;
                case "frames": Engine.RunFrames(int.Parse(w[1])); break;
                // A tap is a press and a release at the same point with five frames run between
                // them.
                case "tap": Engine.PointerDown(Number(w[1]), Number(w[2])); Engine.RunFrames(5); Engine.PointerUp(Number(w[1]), Number(w[2])); break;
                case "down": Engine.PointerDown(Number(w[1]), Number(w[2])); break;
                case "move": Engine.PointerMove(Number(w[1]), Number(w[2])); break;
                case "up": Engine.PointerUp(Number(w[1]), Number(w[2])); break;
                case "press": if (!Engine.Press(w[1])) Console.WriteLine("error: no active button " + w[1]); break;
                // The key name is matched case-insensitively, so "key escape" gives
                // KeyCode.Escape; an unknown name throws ArgumentException.
                case "key": Engine.KeyPress((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); break;
                case "pause": Engine.ApplicationPause(true); break;
                case "resume": Engine.ApplicationPause(false); break;
                // Only the word "ok" answers true; any other word answers false.
                case "popup": if (!Engine.AnswerPopup(w[1] == "ok")) Console.WriteLine("error: no popup is waiting"); break;
                case "page": Page(w); break;
                case "scene":
                    Services.Scene.MoveToScene((SBScene)Enum.Parse(typeof(SBScene), w[1], true));
                    // A single frame runs straight after the move request, so this command
                    // advances time itself, unlike down or press.
                    Engine.RunFrames(1);
                    break;
                case "screen": Console.Write(Screen()); break;
                // Returning false makes Main leave its loop right after the quit is sent.
                case "quit": Engine.ApplicationQuit(); return false;
                default: Console.WriteLine("error: unknown command " + w[0]); break;
            }
            return true;
        }

        /// <summary>
        /// Invariant culture makes "1.5" parse the same way whatever the machine's locale.
        /// </summary>
        private static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        private static void Page(string[] w)
        {
            // "loaded" sends "load", "close" sends "close", and "js" sends the remaining words
            // rejoined with single spaces, so "page js a  b" sends "a b". Any other word gives
            // null.
            string message = w[1] == "loaded" ? "load" : w[1] == "close" ? "close" : w[1] == "js" ? string.Join(" ", w.Skip(2)) : null;
            if (message == null) Console.WriteLine("error: page loaded|close|js MESSAGE");
            else if (!Engine.PageMessage(message)) Console.WriteLine("error: no web page is showing");
        }

        /// <summary>
        /// The active scene, the views and overlays showing, and each active text, image, playing audio
        /// source, button, sprite, picture and web view with its state and position.
        /// </summary>
        public static string Screen()
        {
            var s = new System.Text.StringBuilder();
            s.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " (tk2d platform " + tk2dSystem.CurrentPlatform + ")");
            AbstractView[] showing = UnityEngine.Object.FindObjectsOfType<AbstractView>();
            // A view counts as an overlay when a ViewManager is among its ancestors and as a view
            // otherwise; both lists come from the same search.
            s.AppendLine("views: " + string.Join(", ", showing.Where(v => v.GetComponentInParent<ViewManager>() == null).Select(v => v.name)));
            s.AppendLine("overlays: " + string.Join(", ", showing.Where(v => v.GetComponentInParent<ViewManager>() != null).Select(v => v.name)));
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
            {
                // Alpha prints with up to two decimals: 1 as "1", 0.5 as "0.5", 0.333 as "0.33".
                s.AppendLine("  text " + Path(t.transform) + " \"" + t.text + "\" alpha " + t.color.a.ToString("0.##", CultureInfo.InvariantCulture) + " at " + t.transform.position);
            }
            // Images that carry a Button are skipped here because they are listed as buttons
            // below.
            foreach (Image i in UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.GetComponent<Button>() == null))
            {
                s.AppendLine("  image " + Path(i.transform) + " alpha " + i.color.a.ToString("0.##", CultureInfo.InvariantCulture) + " at " + i.transform.position);
            }
            foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
            {
                s.AppendLine("  audio " + Path(a.transform) + " playing " + a.clip.name + (a.mute ? " muted" : ""));
            }
            foreach (Button b in UnityEngine.Object.FindObjectsOfType<Button>())
            {
                AbstractButton ab = b.GetComponent<AbstractButton>();
                AbstractView view = b.GetComponentInParent<AbstractView>();
                // A button prints as on only when UGUI reports it interactable, its Scaffolding
                // button (if any) is enabled and its enclosing view (if any) has inputs enabled.
                bool on = b.IsInteractable() && (ab == null || ab.Enabled) && (view == null || view.InputsEnabled);
                s.AppendLine("  button " + Path(b.transform) + (on ? " on" : " off") + " at " + b.transform.position);
            }
            foreach (tk2dBaseSprite sp in UnityEngine.Object.FindObjectsOfType<tk2dBaseSprite>())
            {
                tk2dSpriteAnimator anim = sp.GetComponent<tk2dSpriteAnimator>();
                // The animator's clip name is added only while it is playing.
                string clip = anim != null && anim.Playing ? " playing " + anim.CurrentClip.name : "";
                s.AppendLine("  sprite " + Path(sp.transform) + " \"" + sp.CurrentSprite.name + "\"" + clip + " at " + sp.transform.position);
            }
            foreach (SpriteRenderer r in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().Where(r => r.sprite != null))
            {
                // Only renderers holding a sprite are listed, with that sprite's texture size.
                s.AppendLine("  picture " + Path(r.transform) + " " + r.sprite.texture.width + "x" + r.sprite.texture.height + " at " + r.transform.position);
            }
            foreach (WebViewObject web in UnityEngine.Object.FindObjectsOfType<WebViewObject>())
            {
                s.AppendLine("  webview " + Path(web.transform) + (web.Visible ? " visible " : " hidden ") + (web.Url ?? "(no page)"));
            }
            return s.ToString();
        }

        private static string Path(Transform t)
        {
            // Builds the path from the root down, e.g. "ViewManager/UIOverlay/Canvas/PauseButton".
            return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
        }
    }
}
