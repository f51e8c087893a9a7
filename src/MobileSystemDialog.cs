/*
 * Holds the data for an OS alert: its title, message, buttons and cancel action. The values are
 * set once in the constructor, and InternetConnection passes null for the cancel action.
 */
using System;
using System.Collections.Generic;

public class MobileSystemDialog
{
    public MobileSystemDialog(string title, string message, List<MobileSystemDialogButton> buttons, Action onCancel)
    {
        Title = title;
        Message = message;
        Buttons = buttons;
        OnCancel = onCancel;
    }

    public string Title { get; }

    public string Message { get; }

    public List<MobileSystemDialogButton> Buttons { get; }

    public Action OnCancel { get; }
}
