/*
 * Reads one command line, splits it into words and dispatches on the first. quit ends the loop,
 * wait runs the engine for a number of seconds, and screen prints visible text. call, pointer,
 * touch and key each act once and are then followed by one EngineHost.Step. Missing or malformed
 * words print the usage text instead of throwing. Call and Pointer reach game code by reflection
 * or handler interfaces, and Guard prints that code's exceptions.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The player's side: one command a line, each tap followed by one frame.
public static class Commands
{
    const string Usage = "usage: wait SECONDS | call Type.Method [args] | pointer OBJECT down|up|drag X Y | touch X Y began|moved|ended [FINGER] | key escape | screen | quit";

    // Runs one command line; false on quit.
    public static bool Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces are harmless; a blank line gives no words
        // and does nothing, not even a frame step.
        var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        try
        {
            switch (w[0])
            {
                case "quit": return false;
                // wait, screen and quit return here, so they skip the frame step at the end.
                case "wait": EngineHost.Run(F(w[1])); return true;
                case "screen": Screen(); return true;
                // Everything after Type.Method is joined back with single spaces and handed over
                // as one argument string.
                case "call": Call(w[1], w.Length > 2 ? string.Join(" ", w.Skip(2)) : null); break;
                case "pointer": Pointer(w[1], w[2], new Vector2(F(w[3]), F(w[4]))); break;
                case "touch": EngineHost.Touch(new Vector2(F(w[1]), F(w[2])), Enum.Parse<TouchPhase>(w[3], true), w.Length > 4 ? int.Parse(w[4]) : 0); break;
                case "key": EngineHost.KeyDown(Enum.Parse<KeyCode>(w[1], true)); break;
                default: throw new FormatException();
            }
        }
        catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException)
        {
            EngineHost.Print(Usage);
            return true;
        }
        // Also runs when Call or Pointer only printed a not-found message, since they return
        // normally.
        EngineHost.Step();
        return true;
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse the same under every machine locale.
    /// </summary>
    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// OrderBy is stable, so active objects come first and each group keeps EngineHost's order;
    /// name lookups prefer an active object.
    /// </summary>
    static IOrderedEnumerable<GameObject> Live => EngineHost.Objects.OrderBy(g => g.activeInHierarchy ? 0 : 1);

    // What a UI button does: the public method on a live instance of the type (or on the object of that name), static ones too.
    static void Call(string target, string arg)
    {
        int dot = target.LastIndexOf('.');
        string tn = target.Substring(0, dot), mn = target.Substring(dot + 1);
        // The first type whose short or full name matches wins. With no type, tn is read as an
        // object name, and that object's first component having a public method named mn is used.
        var type = new[] { typeof(UIMainManager).Assembly, typeof(GameObject).Assembly }.SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == tn || t.FullName == tn);
        Component obj = type == null
            ? Live.Where(g => g.name == tn).SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().GetMethods().Any(x => x.Name == mn))
            : Live.SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(type.IsInstanceOfType);
        type = type ?? obj?.GetType();
        // One argument per parameter, split at spaces; a single string parameter takes the whole rest.
        var words = arg == null ? new string[0] : arg.Split(' ');
        string[] Args(MethodInfo x) => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType == typeof(string) && arg != null ? new[] { arg } : words;
        // A method fits when its required parameters are at most the word count and its total
        // parameters at least that; fewest parameters wins. With two words, M(int a, int b = 0)
        // fits and M(int a) does not.
        var m = type?.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
            .Where(x => x.Name == mn && x.GetParameters().Count(p => !p.IsOptional) <= Args(x).Length && x.GetParameters().Length >= Args(x).Length)
            .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
        if (m == null || !m.IsStatic && obj == null)
        {
            EngineHost.Print(type == null ? "no type or object " + tn : m == null ? "no method " + target : "no live " + tn);
            return;
        }
        var args = Args(m);
        // Parameters beyond the given words take their declared defaults; a failed conversion here
        // is outside Guard, so Execute prints the usage.
        var vals = m.GetParameters().Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
        Guard(() =>
        {
            // DoNotWrapExceptions lets the method's own exception reach Guard rather than a
            // TargetInvocationException.
            var r = m.Invoke(m.IsStatic ? null : obj, BindingFlags.DoNotWrapExceptions, null, vals, null);
            if (r != null) EngineHost.Print("= " + r);
        });
    }

    /// <summary>
    /// Enums parse case-insensitively, strings pass unchanged, and other types use ChangeType, so
    /// "2.5" becomes 2.5f for a float.
    /// </summary>
    static object Convert(string s, Type t) =>
        t.IsEnum ? Enum.Parse(t, s, true) : t == typeof(string) ? s : System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);

    static void Pointer(string name, string kind, Vector2 pos)
    {
        if (!new[] { "down", "up", "drag" }.Contains(kind)) throw new FormatException();
        var g = Live.FirstOrDefault(o => o.name == name);
        if (g == null)
        {
            EngineHost.Print("no object " + name);
            return;
        }
        var e = new PointerEventData(EventSystem.current) { position = pos };
        // Each component runs in its own Guard, so one throwing handler does not keep the others
        // from the event.
        foreach (var c in g.GetComponents<Component>())
            Guard(() =>
            {
                if (kind == "down" && c is IPointerDownHandler d) d.OnPointerDown(e);
                if (kind == "up" && c is IPointerUpHandler u) u.OnPointerUp(e);
                if (kind == "drag" && c is IDragHandler h) h.OnDrag(e);
            });
    }

    static void Guard(Action a)
    {
        try { a(); }
        catch (Exception e) { EngineHost.Print("[Exception] " + e.GetType().Name + ": " + e.Message); }
    }

    // Every active object that shows text, as "name: text".
    static void Screen()
    {
        // GetComponentsInParent includes the object itself, so a CanvasGroup at alpha 0 on it or
        // above hides it.
        foreach (var g in EngineHost.Objects.Where(o => o.activeInHierarchy && o.GetComponentsInParent<CanvasGroup>().All(c => c.alpha > 0)))
            foreach (var c in g.GetComponents<Graphic>())
            {
                string s = c is Text t ? t.text : (c as TMPro.TMP_Text)?.text;
                // Trailing newlines are cut and inner ones become " | ": "A\nB\n" prints as "name:
                // A | B".
                if (c.enabled && !string.IsNullOrEmpty(s)) EngineHost.Print(g.name + ": " + s.TrimEnd('\n').Replace("\n", " | "));
            }
    }
}
