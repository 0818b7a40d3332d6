// The host's commands: what a player's touches and the engine's frame loop would do.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns one text command at a time into engine actions. Each command is followed by one or more
/// engine steps, so its effects run before the next line is read.
/// </summary>
public static class Host
{
    /// <summary>
    /// Start sets this before any scene is built. SceneKit.Manager copies it into
    /// M_GameManager.isEditVer each time a scene builds its Manager, so a later change only reaches
    /// scenes built after it.
    /// </summary>
    public static bool EditVersion;

    // Starts the game: a fresh engine, saved data under dataDir, the scene builders registered, scene 1 loaded.
    public static void Start(bool edit, string dataDir)
    {
        // The reset comes before the path, the flag and the scene registrations, so these are all
        // made on the fresh engine.
        EngineHost.Reset();
        EditVersion = edit;
        // With no --data value, saved data goes to a "data" folder beside the program. Either way
        // the path is made absolute, so a relative --data value is resolved against the working
        // directory at start.
        Application.persistentDataPath = Path.GetFullPath(dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"));
        // Makes the folder and any missing parents; an existing folder is left as it is.
        Directory.CreateDirectory(Application.persistentDataPath);
        // These numbers are the indices that LoadScene takes, so LoadScene(1) below runs
        // TitleScene.Build.
        EngineHost.RegisterScene(1, TitleScene.Build);
        EngineHost.RegisterScene(2, InGameScene.Build);
        EngineHost.RegisterScene(3, EditScene.Build);
        EngineHost.Build(InGameScene.RegisterPrefabs);
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        // Two steps run before the first command is read, so the loaded title scene has already
        // advanced when input starts.
        EngineHost.Step(2);
    }

    /// <summary>
    /// Words are separated by spaces. An empty line or one starting with "#" does nothing. Errors
    /// of the four caught types print "cannot do that" and leave the host running; any other
    /// exception passes out of Execute.
    /// </summary>
    public static void Execute(string line)
    {
        // RemoveEmptyEntries drops the gaps left by repeated spaces, so "tap  10   20" becomes
        // ["tap", "10", "20"].
        var a = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return;
        try
        {
            switch (a[0])
            {
                // Usage is "call object method args...". Every word after the method name becomes
                // one argument of the invoked method.
                case "call": Call(Find(a[1]), a[2], a.Skip(3).ToArray()); EngineHost.Step(); break;
                // Each click handler on the object receives a pointer placed at the object's own
                // screen position.
                case "click": Each<IPointerClickHandler>(Find(a[1]), h => h.OnPointerClick(Pointer(Find(a[1])))); EngineHost.Step(); break;
                case "drag": Drag(Find(a[1]), V(a[2], a[3]), V(a[4], a[5])); break;
                case "pinch": Pinch(V(a[1], a[2]), F(a[3]), F(a[4])); break;
                // A tap is a swipe whose two ends are equal, so Swipe sends only the Began and
                // Ended frames.
                case "tap": Swipe(V(a[1], a[2]), V(a[1], a[2])); break;
                case "swipe": Swipe(V(a[1], a[2]), V(a[3], a[4])); break;
                // Every remaining word is a coordinate. A trailing odd number is ignored by
                // Route's loop, and fewer than two numbers fails on c[1] with
                // IndexOutOfRangeException.
                case "path": Route(a.Skip(1).Select(F).ToArray()); break;
                // The key name must match a KeyCode member exactly. An unknown name makes
                // Enum.Parse throw ArgumentException, which is reported below.
                case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[1])); EngineHost.Step(); break;
                case "wait": EngineHost.RunSeconds(F(a[1])); break;
                case "show": Show(Find(a[1])); break;
                // The component's short type name must match exactly, and only objects active in
                // the hierarchy are listed.
                case "list": foreach (var g in EngineHost.GameObjects.Where(g => g.activeInHierarchy && g.components.Any(c => c.GetType().Name == a[1]))) Console.WriteLine("  " + g.name + " " + Screen(g)); break;
                // The remaining words are joined back with single spaces to form the button label.
                // The frame step runs whether or not a button was pressed.
                case "popup": if (!MNPopup.Press(string.Join(" ", a.Skip(1)))) Console.WriteLine("no such popup button: " + string.Join(" ", a.Skip(1))); EngineHost.Step(); break;
                default: Console.WriteLine("unknown command: " + a[0]); break;
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is FormatException || e is InvalidOperationException)
        {
            // A missing argument shows up as IndexOutOfRangeException, a bad number as
            // FormatException, and a refusal from Call as InvalidOperationException.
            Console.WriteLine("cannot do that: " + e.Message);
        }
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so a hidden object is reported as missing.
    /// Throwing ArgumentException lets Execute print the message instead of stopping.
    /// </summary>
    public static GameObject Find(string name)
    {
        var g = GameObject.Find(name);
        if (g == null) throw new ArgumentException("no active object named " + name);
        return g;
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every machine; "0,5" fails with
    /// FormatException.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
    static Vector2 V(string x, string y) => new Vector2(F(x), F(y));

    // A UI button press: the public method of that name on a component of the object. Refused where no player could press:
    // on an object holding a Button that is not interactable, and on an object kept across scenes.
    static void Call(GameObject g, string method, string[] args)
    {
        if (g.keep) throw new InvalidOperationException(g.name + " is kept across scenes and holds no button");
        if (g.components.OfType<UnityEngine.UI.Button>().Any(b => !b.interactable)) throw new InvalidOperationException(g.name + "'s button is not interactable");
        // Components are searched in order. The first one with a public instance method of that
        // name and argument count is invoked, and the rest are not tried.
        foreach (var c in g.components)
        {
            var m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (m == null) continue;
            // Each word is converted to its parameter's type, so "3" becomes int 3 and "true"
            // becomes a bool.
            var p = m.GetParameters().Select((x, i) => Convert.ChangeType(args[i], x.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            var r = m.Invoke(c, p);
            // Invoking a method that returns IEnumerator only creates the iterator. It is started
            // as a coroutine on its own component so its body actually runs.
            if (r is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            return;
        }
        throw new ArgumentException("no public method " + method + " with " + args.Length + " arguments on " + g.name);
    }

    /// <summary>
    /// Having no handler at all is an error, so clicking an object that cannot take clicks is
    /// reported rather than passing silently.
    /// </summary>
    static void Each<T>(GameObject g, Action<T> act)
    {
        var handlers = g.components.OfType<T>().ToList();
        if (handlers.Count == 0) throw new ArgumentException(g.name + " has no " + typeof(T).Name);
        foreach (var h in handlers) act(h);
    }

    /// <summary>
    /// With no main camera, the pointer sits at (0, 0).
    /// </summary>
    static PointerEventData Pointer(GameObject g) => new PointerEventData { position = Camera.main ? (Vector2)Camera.main.WorldToScreenPoint(g.transform.position) : Vector2.zero };

    /// <summary>
    /// Only the object's own components receive the events; children get none. The positions are
    /// screen coordinates, and the move is split into 10 stepped frames.
    /// </summary>
    static void Drag(GameObject g, Vector2 from, Vector2 to)
    {
        const int steps = 10;
        var e = new PointerEventData { position = from, pressPosition = from };
        foreach (var h in g.components.OfType<IPointerDownHandler>()) h.OnPointerDown(e);
        foreach (var h in g.components.OfType<IBeginDragHandler>()) h.OnBeginDrag(e);
        EngineHost.Step();
        for (int i = 1; i <= steps; i++)
        {
            var p = Vector2.Lerp(from, to, (float)i / steps);
            // delta is the change since the previous event. For example, dragging from (0, 0) to
            // (100, 0) gives delta (10, 0) on every step.
            e = new PointerEventData { position = p, pressPosition = from, delta = p - e.position };
            foreach (var h in g.components.OfType<IDragHandler>()) h.OnDrag(e);
            EngineHost.Step();
        }
        // Both release events carry the last event, positioned at `to`.
        foreach (var h in g.components.OfType<IEndDragHandler>()) h.OnEndDrag(e);
        foreach (var h in g.components.OfType<IPointerUpHandler>()) h.OnPointerUp(e);
        EngineHost.Step();
    }

    // The mouse (and one touch) pressed at from, moved to `to`, released.
    static void Swipe(Vector2 from, Vector2 to)
    {
        Input.SetTouches(new Touch(from, TouchPhase.Began));
        EngineHost.Step();
        // Five moves are sent, and none when from equals to. From (0, 0) to (50, 0), the touch
        // visits x = 10, 20, 30, 40, 50, each with delta (10, 0).
        for (int i = 1; i <= 5 && from != to; i++)
        {
            var p = Vector2.Lerp(from, to, i / 5f);
            Input.SetTouches(new Touch(p, TouchPhase.Moved, p - Vector2.Lerp(from, to, (i - 1) / 5f)));
            EngineHost.Step();
        }
        Input.SetTouches(new Touch(to, TouchPhase.Ended));
        EngineHost.Step();
    }

    // `path X1 Y1 X2 Y2 ...`: pressed at the first point, moved through each next one (steps of 32 pixels at most), released at the last.
    static void Route(float[] c)
    {
        var p = new Vector2(c[0], c[1]);
        Input.SetTouches(new Touch(p, TouchPhase.Began));
        EngineHost.Step();
        for (int k = 2; k + 1 < c.Length; k += 2)
        {
            Vector2 from = p, to = new Vector2(c[k], c[k + 1]);
            // Each segment gets ceil(distance / 32) moves, and at least one, so a repeated point
            // still sends a Moved frame. A 100-pixel segment gets 4 moves of 25 pixels.
            int n = Math.Max(1, (int)Math.Ceiling(Vector2.Distance(from, to) / 32f));
            // The step sits in the loop's iterator, so each Moved touch gets its own frame.
            for (int i = 1; i <= n; i++, EngineHost.Step())
            {
                var q = Vector2.Lerp(from, to, (float)i / n);
                // p carries over from the previous segment, so the delta is always measured from
                // the last point sent.
                Input.SetTouches(new Touch(q, TouchPhase.Moved, q - p));
                p = q;
            }
        }
        Input.SetTouches(new Touch(p, TouchPhase.Ended));
        EngineHost.Step();
    }

    /// <summary>
    /// Two fingers sit on a horizontal line through centre, d1 pixels apart, and spread or close to
    /// d2 over 10 steps.
    /// </summary>
    static void Pinch(Vector2 centre, float d1, float d2)
    {
        Vector2 Off(float d) => new Vector2(d / 2, 0);
        Input.SetTouches(new Touch(centre - Off(d1), TouchPhase.Began), new Touch(centre + Off(d1), TouchPhase.Began));
        EngineHost.Step();
        for (int i = 1; i <= 10; i++)
        {
            // d and dp are the current and previous separations. With d1 = 100 and d2 = 200, the
            // first step gives d = 110 and dp = 100, so each finger moves 5 pixels outward.
            float d = d1 + (d2 - d1) * i / 10f, dp = d1 + (d2 - d1) * (i - 1) / 10f;
            Input.SetTouches(new Touch(centre - Off(d), TouchPhase.Moved, Off(dp) - Off(d)), new Touch(centre + Off(d), TouchPhase.Moved, Off(d) - Off(dp)));
            EngineHost.Step();
        }
        // The fingers lift in turn: the right one ends while the left one holds still, and the
        // left one ends on the next frame.
        Input.SetTouches(new Touch(centre - Off(d2), TouchPhase.Stationary), new Touch(centre + Off(d2), TouchPhase.Ended));
        EngineHost.Step();
        Input.SetTouches(new Touch(centre - Off(d2), TouchPhase.Ended));
        EngineHost.Step();
    }

    static string Screen(GameObject g) => Camera.main ? "at " + Fmt(Camera.main.WorldToScreenPoint(g.transform.position)) : "";
    /// <summary>
    /// Unity objects print their name, or "null" when their bool test fails. Arrays are formatted
    /// element by element, and anything else uses the invariant culture.
    /// </summary>
    static string Fmt(object v) => v switch
    {
        null => "null",
        Vector3 p => $"({p.x:0.##}, {p.y:0.##}, {p.z:0.##})",
        Vector2 p => $"({p.x:0.##}, {p.y:0.##})",
        Color c => $"rgba({c.r:0.##}, {c.g:0.##}, {c.b:0.##}, {c.a:0.##})",
        UnityEngine.Object o => o ? o.name : "null",
        string s => "\"" + s + "\"",
        Array arr => "[" + string.Join(", ", arr.Cast<object>().Select(Fmt)) + "]",
        _ => Convert.ToString(v, CultureInfo.InvariantCulture)
    };

    // The object, its screen position and each component's public fields and properties of note.
    static void Show(GameObject g)
    {
        Console.WriteLine(g.name + (g.activeInHierarchy ? " active " : " inactive ") + Screen(g) + " scale " + Fmt(g.transform.localScale));
        foreach (var c in g.components)
        {
            var fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Fmt(f.GetValue(c)));
            // Only the listed properties that the component's type has are printed, and they
            // appear before the public fields.
            var props = new[] { "text", "color", "sprite", "fillAmount", "enabled", "interactable", "mute", "isPlaying" }
                .Select(n => c.GetType().GetProperty(n)).Where(p => p != null).Select(p => p.Name + "=" + Fmt(p.GetValue(c)));
            Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(" ", props.Concat(fields)));
        }
    }
}
