// The start: does the Unity player's part, headless. Boots the engine stand-in, instantiates the Game prefab, runs frames
// in real time and plays what a player does from lines of standard input, one command between two frames:
//   show                  the objects on screen with their label, sprite and input texts, and the click targets
//   click NAME            clicks the object on screen of that name (or path ending): its GSUIClick, else OnClick
//   type NAME TEXT        sets the text of that object's UIInput (on it or its children)
//   key NAME              a key released (Input.GetKeyUp), e.g. key Escape
//   drag NAME TARGET      NGUI's messages for a drag of NAME dropped on TARGET (found when the touch is released)
//   wait SECONDS          keeps running frames that long before the next command
//   quit
// It ends when its input ends (after a pending wait) or when the game calls Application.Quit.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// Headless driver with two threads: the reader thread only fills _Lines, and everything else,
/// including every command and drag step, runs on the frame thread.
/// </summary>
public static class Program
{
    private const double FrameTime = 1.0 / 30;
    /// <summary>
    /// Caps the time handed to one frame, so a stall does not push game timers far ahead. For
    /// example, a 2 s gap still gives a frame of only 0.333 s.
    /// </summary>
    private const double MaxDeltaTime = 1.0 / 3;   // Unity's Time.maximumDeltaTime

    private static readonly Queue<string> _Lines = new Queue<string>();
    private static readonly Queue<Action> _Steps = new Queue<Action>();
    private static readonly Stopwatch _Clock = new Stopwatch();
    private static bool _InputEnded;
    private static bool _Quit;
    /// <summary>
    /// Clock time in seconds before which no step or command runs. At 0 nothing is waiting.
    /// </summary>
    private static double _WaitEnd;

    public static void Main(string[] args)
    {
        UnityEngine.Object.Instantiate(Resources.Load("Game", typeof(GameObject)));
        // ReadLine blocks, so input is read off the frame thread and frames keep running while
        // stdin is idle. As a background thread, it never keeps the process alive.
        new Thread(ReadInput) { IsBackground = true }.Start();

        _Clock.Start();
        double last = 0;
        while (!Engine.QuitRequested && !_Quit)
        {
            double now = _Clock.Elapsed.TotalSeconds;
            Engine.Frame((float)Math.Min(now - last, MaxDeltaTime));
            last = now;
            // During a wait, nothing more is taken from input. Step returning false ends the loop
            // only after any pending wait has run out.
            if (now >= _WaitEnd && !Step())
            {
                break;
            }
            // Whatever is left of the 1/30 s frame after the frame and the command ran. For
            // example, 10 ms of work gives (33.3 − 10) ≈ 23 ms of sleep. A frame that ran long
            // gives zero or less, and the next frame starts at once.
            int sleep = (int)((last + FrameTime - _Clock.Elapsed.TotalSeconds) * 1000);
            if (sleep > 0)
            {
                Thread.Sleep(sleep);
            }
        }
        // as the player quitting: every object is destroyed (OnDestroy closes the game's connections)
        Engine.Reset();
    }

    private static void ReadInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            lock (_Lines)
            {
                _Lines.Enqueue(line);
            }
        }
        // Set under the same lock as the queue, so Step never sees the input as ended while a last
        // line is still being added.
        lock (_Lines)
        {
            _InputEnded = true;
        }
    }

    /// <summary>Runs the next step or command; false when the input has ended and nothing is left.</summary>
    private static bool Step()
    {
        if (RunStep())
        {
            return true;
        }
        string line;
        lock (_Lines)
        {
            if (_Lines.Count == 0)
            {
                // No line yet: keep running frames while input is still open.
                return !_InputEnded;
            }
            line = _Lines.Dequeue().Trim();
        }
        Do(line);
        return true;
    }

    /// <summary>Runs one pending step of an earlier command (a drag spreads over frames); false when none is left.</summary>
    public static bool RunStep()
    {
        if (_Steps.Count == 0)
        {
            return false;
        }
        _Steps.Dequeue()();
        return true;
    }

    /// <summary>Does one command line as a player types it.</summary>
    public static void Do(string line)
    {
        // A count of 3 keeps the TEXT of "type" whole. "type Name hello  world" gives "type",
        // "Name", "hello  world", and doubled spaces between the first words are dropped.
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (words.Length == 0)
        {
            return;
        }
        // Looked up before the switch so the case guards can test it. Commands that take no object
        // ignore it.
        GameObject go = words.Length > 1 ? Find(words[1]) : null;
        switch (words[0])
        {
            case "show":
                Show();
                break;
            // The order of the cases matters. The collider checks must come before the plain click
            // and drag cases, and the unguarded click/type/drag cases at the end catch an object
            // that was not found. "type" has no collider check.
            case "click" when go != null && !TakesTouches(go):
            case "drag" when go != null && !TakesTouches(go):
                // NGUI delivers no touch to an object whose collider is off
                Console.WriteLine(words[1] + " can't be " + (words[0] == "click" ? "clicked" : "dragged") + " now");
                break;
            case "click" when go != null:
                GSUIClick click = go.GetComponent<GSUIClick>();
                if (click != null)
                {
                    click.Click();
                }
                else
                {
                    go.SendMessage("OnClick");
                }
                break;
            case "type" when go != null:
                UIInput input = go.GetComponent<UIInput>() ?? go.GetComponentInChildren<UIInput>();
                if (input == null)
                {
                    Console.WriteLine("no input on " + words[1]);
                    break;
                }
                string text = words.Length > 2 ? words[2] : "";
                // as NGUI's typing: no more than maxChars
                input.text = input.maxChars > 0 && text.Length > input.maxChars ? text.Substring(0, input.maxChars) : text;
                // Sent to the object that holds the UIInput, which may be a child of the named
                // one.
                input.gameObject.SendMessage("OnInputChanged", input);
                break;
            case "key":
                KeyCode key;
                // The key name is matched ignoring case, so "key escape" works too.
                if (words.Length > 1 && Enum.TryParse(words[1], true, out key))
                {
                    Engine.KeyUp(key);
                }
                else
                {
                    Console.WriteLine("no key " + (words.Length > 1 ? words[1] : ""));
                }
                break;
            case "drag" when go != null:
                Drag(go, words.Length > 2 ? words[2] : "");
                break;
            case "wait":
                double seconds;
                if (words.Length > 1 && double.TryParse(words[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                {
                    // A wait counts from when the command runs. A missing or unreadable number is
                    // ignored without a message, and a negative one waits not at all.
                    _WaitEnd = _Clock.Elapsed.TotalSeconds + seconds;
                }
                break;
            case "quit":
                _Quit = true;
                break;
            case "click":
            case "type":
            case "drag":
                Console.WriteLine("no active object " + (words.Length > 1 ? words[1] : ""));
                break;
            default:
                Console.WriteLine("unknown command " + words[0]);
                break;
        }
    }

    // what NGUI's UICamera sends for a touch pressed on go, moved onto the target and released there, one message a frame;
    // the target is what is under the touch after each move (a drag may bring it on screen) and at the release
    private static void Drag(GameObject go, string targetName)
    {
        // One step now plus four queued steps, one per frame. Step runs queued steps before
        // reading input, so the next command runs only after the drop.
        UICamera.MouseOrTouch touch = new UICamera.MouseOrTouch { current = go };
        UICamera.currentTouch = touch;
        Engine.MousePosition = go.transform.position;
        go.SendMessage("OnPress", true);
        for (int i = 0; i < 3; i++)
        {
            _Steps.Enqueue(() =>
            {
                // Set again each frame, because the static touch may have been replaced between
                // frames.
                UICamera.currentTouch = touch;
                go.SendMessage("OnDrag", new Vector2(0, 10));
                GameObject target = Find(targetName);
                // Null when the target is missing or its collider is off, as when no object is
                // under the touch.
                touch.current = target != null && TakesTouches(target) ? target : null;
                if (target != null)
                {
                    Engine.MousePosition = target.transform.position;
                }
            });
        }
        _Steps.Enqueue(() =>
        {
            // The release comes before the drop, and the target is looked up again at the moment
            // of release.
            go.SendMessage("OnPress", false);
            GameObject target = Find(targetName);
            if (target == null)
            {
                Console.WriteLine("no active object " + targetName);
            }
            else if (!TakesTouches(target))
            {
                Console.WriteLine(targetName + " can't be dropped on now");
            }
            else
            {
                target.SendMessage("OnDrop", go);
            }
        });
    }

    /// <summary>False when the object's collider is off: NGUI delivers it no touch.</summary>
    public static bool TakesTouches(GameObject go)
    {
        BoxCollider collider = go.GetComponent<BoxCollider>();
        // An object without a BoxCollider counts as taking touches.
        return collider == null || collider.enabled;
    }

    /// <summary>Active, and neither it nor a parent scaled to zero (x or y): NGUI neither draws nor touches it.</summary>
    private static bool OnScreen(GameObject go)
    {
        if (!go.activeInHierarchy)
        {
            return false;
        }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            // A zero x or y scale anywhere up the parent chain hides the object, even when it is
            // active.
            if (t.localScale.x == 0 || t.localScale.y == 0)
            {
                return false;
            }
        }
        return true;
    }

    private static void Show()
    {
        foreach (GameObject go in Engine.Objects)
        {
            if (!OnScreen(go))
            {
                continue;
            }
            string text = "";
            UILabel label = go.GetComponent<UILabel>();
            if (label != null && !string.IsNullOrEmpty(label.text))
            {
                text += " label \"" + label.text + "\"";
            }
            UISprite sprite = go.GetComponent<UISprite>();
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
            {
                text += " sprite " + sprite.spriteName;
            }
            UIInput input = go.GetComponent<UIInput>();
            if (input != null)
            {
                text += " input \"" + input.text + "\"";
            }
            if (go.GetComponent<GSUIClick>() != null)
            {
                text += " [click]";
            }
            if (text.Length > 0)
            {
                Console.WriteLine(PathOf(go) + text);
            }
        }
    }

    /// <summary>The last created object on screen whose name, or path end, is name (the one on top).</summary>
    public static GameObject Find(string name)
    {
        GameObject found = null;
        foreach (GameObject go in Engine.Objects)
        {
            // The last match wins, so a later-created object with the same name shadows an earlier
            // one. The "/" prefix makes "Panel/OK" match "Root/Panel/OK" but not "Root/PanelX/OK".
            if (OnScreen(go) && (go.name == name || PathOf(go).EndsWith("/" + name)))
            {
                found = go;
            }
        }
        return found;
    }

    private static string PathOf(GameObject go)
    {
        // For example, "OK" under "Panel" under "Root" gives "Root/Panel/OK".
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
        {
            path = t.gameObject.name + "/" + path;
        }
        return path;
    }
}
