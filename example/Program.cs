/*
 * Runs the game from a console. Main starts the host, loads the Main scene and then repeatedly
 * sleeps 20 ms and steps Engine.Frame with the real elapsed time, while a background thread queues
 * stdin lines. The loop takes at most one command per frame. It handles quit and wait itself and
 * passes every other command to Run. Run turns a command into a scene load, an object lookup,
 * simulated input, a game event, a reflective static call or a text dump of the active hierarchy
 * built by Show. Exceptions inside Run come back as printed text rather than ending the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace Example
{
    /// <summary>Starts the game and runs frames in real time, reading typed commands, one a line.</summary>
    public static class Program
    {
        /// <summary>With no arguments starts a game server; with PORT NID joins the one on PORT as player NID.</summary>
        public static void Main(string[] args)
        {
            // A first argument is parsed with int.Parse as the port to join. Without it, port 0
            // makes Host.Start launch its own server. The optional second argument is the player
            // id.
            Host.Start(args.Length > 0 ? int.Parse(args[0]) : 0, args.Length > 1 ? args[1] : null);
            // Host.Game is set only when the server was started here, so the port is printed only
            // in that case.
            if (Host.Game != null)
                Console.WriteLine("game server on port " + Host.Game.Port);
            SceneLoader.Load("Main");
            BlockingCollection<string> commands = new BlockingCollection<string>();
            // Console.ReadLine blocks, so it runs on a background thread that cannot keep the
            // process alive. At end of input, CompleteAdding marks the queue finished so the loop
            // can stop once the queue drains.
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    commands.Add(line);
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();

            Stopwatch clock = Stopwatch.StartNew();
            // last holds the time of the previous frame, and waitUntil holds the time before which
            // no command is taken.
            double last = 0, waitUntil = 0;
            while (true)
            {
                // Each frame advances the engine by the real time since the previous one, so a
                // slow frame takes a larger step; for example, frames at 1.000 s and 1.023 s pass
                // 0.023.
                Thread.Sleep(20);
                double now = clock.Elapsed.TotalSeconds;
                Engine.Frame((float)(now - last));
                last = now;
                string command;
                // During a wait, commands stay queued while frames keep running; for example, wait
                // 1.5 read at 4.0 s holds the next command until 5.5 s.
                if (now < waitUntil || !commands.TryTake(out command))
                {
                    // The loop ends only once input is closed, the queue is empty and any wait has
                    // passed, so a trailing wait still plays out.
                    if (commands.IsCompleted && now >= waitUntil)
                        break;
                    continue;
                }
                Console.WriteLine("> " + command);
                // The line is split into at most three words, so the third keeps its inner spaces;
                // for example, type Input hello world gives type, Input and hello world.
                string[] words = command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                if (words[0] == "quit")
                    break;
                // wait is handled here rather than in Run because it changes the loop's own
                // timing. Its seconds are parsed with the invariant culture, so 1.5 is always
                // written with a dot.
                if (words[0] == "wait")
                    waitUntil = now + double.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                else
                    Console.Write(Run(words));
            }
            Host.Stop();
        }

        /// <summary>Runs one typed command and returns what it prints.</summary>
        public static string Run(string[] words)
        {
            // Any exception from a command becomes an error line, so a bad command does not stop
            // the frame loop.
            try
            {
                // arg is the third word, which is the rest of the line, or null when there is
                // none.
                string arg = words.Length > 2 ? words[2] : null;
                switch (words[0])
                {
                    case "scene":
                        SceneLoader.Load(words[1]);
                        return string.Empty;
                    case "race":
                        // What a challenge screen would do: the race against that player, or with no NID against the bot.
                        CyroNor.TunerLife.Global.challenge_user_network_id = words.Length > 1 ? words[1] : string.Empty;
                        CyroNor.TunerLife.Global.challenge_user_network_type = CyroNor.Social.SocialNetwork.NetworkType.ToString();
                        SceneLoader.Load("Race");
                        return string.Empty;
                    case "click":
                        // click passes the third word to SendMessage as the name of the method to
                        // call on the found object.
                        Find(words[1]).SendMessage(arg);
                        return string.Empty;
                    case "type":
                        // A missing text sets the input to an empty string rather than null.
                        Find(words[1]).GetComponent<UIInput>().value = arg ?? string.Empty;
                        return string.Empty;
                    case "slide":
                        Find(words[1]).GetComponent<UISlider>().value = float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
                        return string.Empty;
                    case "release":
                        Input.ReleaseMouse(0);
                        return string.Empty;
                    case "key":
                        // The key is given by its KeyCode member name, which Enum.Parse matches
                        // case-sensitively.
                        Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                        return string.Empty;
                    case "event":
                        // The rest of the line is split on single spaces, and Parse converts each
                        // piece; for example, event X 5 foo passes 5 as an int and foo as a
                        // string, unless foo names a GarageSceneType.
                        string[] args = arg == null ? new string[0] : arg.Split(' ');
                        object[] values = new object[args.Length];
                        for (int i = 0; i < args.Length; i++)
                            values[i] = Parse(args[i]);
                        GameEventDispatcher.GameEvent((ClientEvent)Enum.Parse(typeof(ClientEvent), words[1]), values);
                        return string.Empty;
                    case "call":
                        // words[1] is Type.Method, split at the last dot. The type is matched by
                        // simple name across MainApp's assembly, with the last match winning, and
                        // the method must be public, static and parameterless. An unknown type
                        // leaves type null, and a name with no dot makes Substring throw; the
                        // catch reports both.
                        int dot = words[1].LastIndexOf('.');
                        Type type = null;
                        foreach (Type t in typeof(MainApp).Assembly.GetTypes())
                            if (t.Name == words[1].Substring(0, dot))
                                type = t;
                        type.GetMethod(words[1].Substring(dot + 1), BindingFlags.Public | BindingFlags.Static, Type.EmptyTypes).Invoke(null, null);
                        return string.Empty;
                    case "show":
                        StringBuilder screen = new StringBuilder();
                        // With a name, only that object's subtree is dumped; otherwise every
                        // object without a parent is dumped as a root.
                        if (words.Length > 1)
                            Show(Find(words[1]).transform, 0, screen);
                        else
                            foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>())
                                if (root.transform.parent == null)
                                    Show(root.transform, 0, screen);
                        return screen.ToString();
                }
                return "unknown command: " + words[0] + "\n";
            }
            catch (Exception e)
            {
                // Invoke wraps the called method's exception, so the inner exception's message is
                // shown when there is one.
                return "error: " + (e.InnerException ?? e).Message + "\n";
            }
        }

        private static GameObject Find(string name)
        {
            // GameObject.Find returns only active objects. The thrown exception reaches Run's
            // catch and is printed as an error line.
            GameObject go = GameObject.Find(name);
            if (go == null)
                throw new ArgumentException("no active object " + name);
            return go;
        }

        private static object Parse(string word)
        {
            int number;
            GarageSceneType scene;
            // int is tried first, so numeric words stay ints even though Enum.TryParse would also
            // accept them. Other words become a GarageSceneType if they name one, and otherwise
            // stay strings.
            if (int.TryParse(word, out number))
                return number;
            if (Enum.TryParse(word, out scene))
                return scene;
            return word;
        }

        /// <summary>Prints an active object with what it shows, then its active children.</summary>
        private static void Show(Transform t, int depth, StringBuilder screen)
        {
            // An inactive object is skipped together with its whole subtree.
            if (!t.gameObject.activeInHierarchy)
                return;
            // Each level of depth indents the line by two more spaces.
            screen.Append(new string(' ', depth * 2)).Append(t.name);
            foreach (Component c in t.GetComponents<Component>())
            {
                // Each component adds at most one note, from the first branch that matches, so a
                // disabled UIWidget shows only (off). Label newlines are escaped to keep one line
                // per object. A texture prints its size, or its uv only when the rect is narrower
                // than 1. Panel alpha appears only below 1, and a tweener is marked only while
                // enabled.
                if (c is UIWidget && !((UIWidget)c).enabled)
                    screen.Append(" (off)");
                else if (c is UILabel)
                    screen.Append(" \"").Append((((UILabel)c).text ?? string.Empty).Replace("\n", "\\n")).Append('"');
                else if (c is UISlider)
                    screen.Append(" slider=").Append(((UISlider)c).value.ToString("0.00"));
                else if (c is UISprite)
                    screen.Append(" sprite fill=").Append(((UISprite)c).fillAmount.ToString("0.00"));
                else if (c is UITexture && ((UITexture)c).mainTexture != null)
                    screen.Append(" texture=").Append(((UITexture)c).mainTexture.width).Append('x').Append(((UITexture)c).mainTexture.height);
                else if (c is UITexture && ((UITexture)c).uvRect.width < 1)
                    screen.Append(" uv=").Append(((UITexture)c).uvRect);
                else if (c is UIInput)
                    screen.Append(" input=\"").Append(((UIInput)c).value).Append('"');
                else if (c is UIButton && !((UIButton)c).isEnabled)
                    screen.Append(" (disabled)");
                else if (c is UIPanel && ((UIPanel)c).alpha < 1)
                    screen.Append(" alpha=").Append(((UIPanel)c).alpha.ToString("0.00"));
                else if (c is UIToggle)
                    screen.Append(" toggle=").Append(((UIToggle)c).value);
                else if (c is UITweener && ((UITweener)c).enabled)
                    screen.Append(" (playing)");
                else if (c is Reporter)
                    screen.Append(" log:\n").Append(((Reporter)c).screenText);
            }
            // The rotation is printed only when the z angle is not zero, rounded to whole degrees.
            if (t.eulerAngles.z != 0)
                screen.Append(" angle=").Append(t.eulerAngles.z.ToString("0"));
            screen.Append('\n');
            // Children are printed in transform order, one level deeper.
            foreach (Transform child in t)
                Show(child, depth + 1, screen);
        }
    }
}
