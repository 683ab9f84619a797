// Stand-in for the native alert dialog plugin (AlertViewController.Show with AlertViewOptions):
// the dialog is logged as "[dialog] title: message [ok/cancel]" and kept open until the host
// answers it with AlertViewController.Answer(ok) (the Player's ok / cancel commands). Dialogs
// stack; the newest one is answered first.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AlertViewOptions
{
    public string okButtonTitle;
    public string cancelButtonTitle;
    public Action okbuttonDelegate;
    public Action cancelButtonDelegate;
}

public static class AlertViewController
{
    sealed class Dialog
    {
        public string title, message;
        public AlertViewOptions options;
        public string Text { get { return string.IsNullOrEmpty(title) ? message : title + ": " + message; } }
    }

    static readonly List<Dialog> open = new List<Dialog>();

    public static void Show(string title, string message, AlertViewOptions options)
    {
        var dialog = new Dialog { title = title, message = message, options = options ?? new AlertViewOptions() };
        open.Add(dialog);
        Debug.Log("[dialog] " + dialog.Text + " [" + (dialog.options.okButtonTitle ?? "-") + "/" + (dialog.options.cancelButtonTitle ?? "-") + "]");
    }

    /// <summary>Whether a native dialog is open.</summary>
    public static bool IsOpen { get { return open.Count > 0; } }

    /// <summary>The newest open dialog as "title: message" (just the message when it has no title); null when none is open.</summary>
    public static string OpenText { get { return open.Count > 0 ? open[open.Count - 1].Text : null; } }

    /// <summary>
    /// Answers the newest dialog, as a person tapping its OK (true) or cancel (false) button:
    /// closes it, then runs that button's delegate if it has one. False when no dialog is open.
    /// </summary>
    public static bool Answer(bool ok)
    {
        if (open.Count == 0)
        {
            Debug.Log("[dialog] no dialog is open");
            return false;
        }
        Dialog dialog = open[open.Count - 1];
        open.RemoveAt(open.Count - 1);
        string button = ok ? dialog.options.okButtonTitle : dialog.options.cancelButtonTitle;
        Debug.Log("[dialog] " + (ok ? "ok" : "cancel") + (button != null ? " (" + button + ")" : ""));
        Action action = ok ? dialog.options.okbuttonDelegate : dialog.options.cancelButtonDelegate;
        if (action != null) action();
        return true;
    }

    /// <summary>Closes every dialog without answering (a new game, for the host and tests).</summary>
    public static void Reset() { open.Clear(); }
}
