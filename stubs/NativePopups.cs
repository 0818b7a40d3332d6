// Stands in for the native-popups plug-in (MNP preloader, MNPopup): prints each popup; MNPopup.Press presses a button of the one on show.
using System;
using System.Collections.Generic;
using System.Linq;

public static class MNP
{
    static bool preloader;
    public static void ShowPreloader(string title, string message) { preloader = true; Console.WriteLine($"[preloader] {title}: {message}"); }
    public static void HidePreloader() { if (preloader) Console.WriteLine("[preloader] hidden"); preloader = false; }
}

public class MNPopup
{
    static readonly List<MNPopup> onShow = new List<MNPopup>();
    public string title, message;
    readonly List<KeyValuePair<string, Action>> actions = new List<KeyValuePair<string, Action>>();

    static MNPopup() { UnityEngine.EngineHost.OnReset += () => onShow.Clear(); }
    public MNPopup(string title, string message) { this.title = title; this.message = message; }
    public void AddAction(string name, Action action) => actions.Add(new KeyValuePair<string, Action>(name, action));
    // Nothing here dismisses a popup without a button, so the listener never runs.
    public void AddDismissListener(Action listener) { }

    public void Show()
    {
        onShow.Add(this);
        Console.WriteLine($"[popup] {title}: {message} " + string.Join(" ", actions.Select(a => "[" + a.Key + "]")));
    }

    // The popup on show (the last shown, still open), or null.
    public static MNPopup Shown => onShow.Count > 0 ? onShow[onShow.Count - 1] : null;

    // Presses the named button of the popup on show: closes it, then runs the button's action. False when there is no such button.
    public static bool Press(string buttonName)
    {
        var popup = Shown;
        int i = popup == null ? -1 : popup.actions.FindIndex(a => a.Key == buttonName);
        if (i < 0) { Console.WriteLine("[popup] no button " + buttonName); return false; }
        onShow.Remove(popup);
        popup.actions[i].Value?.Invoke();
        return true;
    }
}
