/*
 * A dialog button's label and click action, which may be null.
 */
using System;

public class MobileSystemDialogButton
{
    public MobileSystemDialogButton(string text, Action onClick)
    {
        Text = text;
        OnClick = onClick;
    }

    public string Text { get; }

    public Action OnClick { get; }
}
