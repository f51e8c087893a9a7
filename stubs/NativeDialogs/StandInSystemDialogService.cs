// Stand-in for the OS's native alert dialog (not rebuilt): logs each dialog and keeps it open until the host or a test
// presses one of its buttons, which runs that button's action.
using System.Collections.Generic;
using UnityEngine;

public class StandInSystemDialogService : ISystemDialogService
{
    private static readonly List<MobileSystemDialog> _open = new List<MobileSystemDialog>();

    static StandInSystemDialogService() => Engine.Resetting += _open.Clear;

    /// <summary>The dialog on top, or null when none is open.</summary>
    public static MobileSystemDialog Current => _open.Count == 0 ? null : _open[_open.Count - 1];

    public void Show(MobileSystemDialog dialog)
    {
        _open.Add(dialog);
        var buttons = "";
        foreach (var b in dialog.Buttons) buttons += " [" + b.Text + "]";
        Debug.Log("System dialog: " + dialog.Title + " | " + dialog.Message + " |" + buttons);
    }

    public static void PressButton(int index) => Close("button " + Current.Buttons[index].Text, Current.Buttons[index].OnClick);

    public static void PressButton(string text) => PressButton(Current.Buttons.FindIndex(b => b.Text == text));

    private static void Close(string what, System.Action action)
    {
        _open.RemoveAt(_open.Count - 1);
        Debug.Log("System dialog " + what);
        action?.Invoke();
    }
}
