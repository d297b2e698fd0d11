// The Unity player's part: turns typed lines into the player's input, plays a few frames after each,
// and shows the screen as text.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Engine.Play rounds (10/30 s) / (1/30 s) to 10 frames, which play after each command so that
    /// its effects show before the screen is printed.
    /// </summary>
    public const float FewFrames = 10 * Engine.FrameTime;

    public static void Run(string line)
    {
        // Dropping empty entries lets several spaces separate words. A blank line gives no words,
        // so FirstOrDefault is null and only the frames play.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click":
                // A command without its NAME throws IndexOutOfRangeException, which Program's loop
                // prints.
                Pointer(words[1], (c, e) =>
                {
                    (c as IPointerDownHandler)?.OnPointerDown(e);
                    // A button that is not interactable still gets the pointer-down, but its
                    // onClick is not invoked.
                    if (c is Button button && button.interactable) button.onClick.Invoke();
                });
                break;
            case "hover": Pointer(words[1], (c, e) => (c as IPointerEnterHandler)?.OnPointerEnter(e)); break;
            case "leave": Pointer(words[1], (c, e) => (c as IPointerExitHandler)?.OnPointerExit(e)); break;
            case "key": Input.PressKey(Enum.Parse<KeyCode>(words[1])); break;
            // Calls OnTriggerEnter on every component of the named object, passing the collider of
            // the object tagged Player.
            case "enter": Find(words[1]).SendMessage("OnTriggerEnter", PlayerCollider()); break;
            case "exit": Find(words[1]).SendMessage("OnTriggerExit", PlayerCollider()); break;
            case "send": Find(words[1]).SendMessage(words[2]); break;
            // The invariant culture makes "0.5" parse the same in every locale.
            case "wait": Engine.Play(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
            case null: break;
            default: throw new ArgumentException("commands: click, hover, leave NAME; key KEY; enter, exit NAME; send NAME METHOD; wait SECONDS; quit");
        }
        Engine.Play(FewFrames);
    }

    // the active scene's name, then each active Text with its object's path
    public static string Screen()
    {
        // Line breaks become " / " so that each label prints on one line, for example
        // "Canvas/StartMenu/Level1/Text: Level 1".
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled).Select(t => "  " + Path(t.transform) + ": " + t.text.Replace("\n", " / "));
        return "[" + SceneManager.GetActiveScene().name + "]\n" + string.Join("\n", texts);
    }

    static string Path(Transform t)
    {
        return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
    }

    static GameObject Find(string name)
    {
        return GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
    }

    static Collider PlayerCollider()
    {
        // The menu scene has no object tagged Player, so enter and exit throw
        // NullReferenceException there.
        return GameObject.FindGameObjectWithTag("Player").GetComponent<Collider>();
    }

    // only while an EventSystem is active, as in Unity
    static void Pointer(string name, Action<Component, PointerEventData> deliver)
    {
        EventSystem events = UnityEngine.Object.FindObjectOfType<EventSystem>();
        if (events == null)
        {
            Console.WriteLine("(no input: the EventSystem is off while the UI animates)");
            return;
        }
        PointerEventData eventData = new PointerEventData(events);
        // Every component of the object gets the same event data, so a Button and a UIMouseSound
        // on one object both react.
        foreach (Component c in Find(name).GetComponents<Component>()) deliver(c, eventData);
    }
}
