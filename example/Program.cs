// The host: does the engine's part for the game's scripts. It builds the scene, then runs frames and hands
// on input from the commands on standard input, one a line, until the input ends or the game quits.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
GameScene.Build();
string line;
while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    try
    {
        if (words.Length == 2 && words[0] == "wait")
        {
            Engine.Run(float.Parse(words[1]));
        }
        else if (words.Length == 2 && words[0] == "key")
        {
            Engine.Press(Enum.Parse<KeyCode>(words[1]));
        }
        else if ((words.Length == 3 || words.Length == 4) && words[0] == "send")
        {
            Send(words[1], words[2], words.Length == 4 ? Argument(words[3]) : null);
        }
        else if (words.Length == 2 && words[0] == "show")
        {
            Show(words[1]);
        }
        else if (words.Length > 1 && words[0] == "ad" && line.Split('|').Length == 5)
        {
            AndroidJavaClass.currentActivity.Ad = line.Trim().Substring(2).Trim().Split('|');
        }
        else if (words.Length > 0)
        {
            Console.WriteLine("unknown command: " + line);
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + (e.InnerException ?? e).Message);
    }
}

/// <summary>
/// Sends the message to each component of the active object of that name, as a button's click, an Android
/// message or a collision does, and says so where none has that method.
/// </summary>
static void Send(string name, string message, object argument)
{
    var target = GameObject.Find(name);
    if (target == null)
    {
        Console.WriteLine("no active object " + name);
    }
    else if (!target.components.ToList().Select(c => GameObject.Invoke(c, message, argument)).ToList().Contains(true))
    {
        Console.WriteLine(name + " has no " + message);
    }
}

static object Argument(string word)
{
    if (int.TryParse(word, out var i)) return i;
    if (float.TryParse(word, out var f)) return f;
    if (bool.TryParse(word, out var b)) return b;
    return word;
}

/// <summary>
/// Prints the time scale, then the object, active or not, and each component's public values.
/// </summary>
static void Show(string name)
{
    var target = Engine.Find(name);
    if (target == null)
    {
        Console.WriteLine("no object " + name);
        return;
    }
    var t = target.transform;
    Console.WriteLine("timeScale " + Time.timeScale);
    Console.WriteLine($"{name} active {target.activeInHierarchy} position {t.position} scale {t.localScale} angles {t.eulerAngles}");
    foreach (var c in target.components.Skip(1))
    {
        Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Select(f => f.Name + " " + Format(f.GetValue(c)))));
    }
}

static string Format(object value)
{
    if (value is UnityEngine.Object o) return o.name;
    if (value is IEnumerable list && !(value is string)) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
    return value?.ToString() ?? "null";
}
