/*
 * Inspector-set cycle number and voice key that PopupUnlock matches against the current cycle.
 */
using DG.Tweening;
using UnityEngine;

public class PopupUnlockToolPack : MonoBehaviour
{
    [SerializeField] private int _unlockCycle;
    [SerializeField] private string _toolVoice;

    public int UnlockCycle => _unlockCycle;
    public string ToolVoice => _toolVoice;
}
