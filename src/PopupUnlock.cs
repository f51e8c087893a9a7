/*
 * Shows a popup announcing a newly unlocked item: either a tool pack chosen by the current cycle
 * number, or a product prefab cloned under a pivot. Zenject calls the two injected methods to pass
 * the unlock type, optional product and close action, and the level to return to. On show it logs
 * an analytics event, then after the show time plays a random announcement voice followed by the
 * item's own voice. On hide it either loads the return level or runs the base hide, then the
 * caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Analytics;
using UnityEngine;

public class PopupUnlock : PopupScreenWindow
{
    [Zenject.Inject] private readonly IAnalyticsService _analyticsService;
    [Zenject.Inject] private readonly LevelChanger _levelChanger;

    [Zenject.Inject] private GameData _gameData;
    [Zenject.Inject] private ProductsConfigHolder _productsConfigHolder;

    [SerializeField] private Transform _unlockInstrumentParent;
    [SerializeField] private List<PopupUnlockToolPack> _unlockInstruments;

    [SerializeField] private Transform _unlockProductParent;
    [SerializeField] private List<ProductRequest> _productPrefabsForUnlock;
    [SerializeField] private Transform _unlockProductPivot;

    [SerializeField] private List<string> _getVoice = new List<string>();

    private Action _onPopupCloseAction;
    private LevelId _levelToReturn;
    private bool _loadLevelAfterClosePopup;
    private string _itemVoice;

    /// <summary>
    /// Only the parent matching the unlock type stays active, and each parent is toggled only when
    /// its state differs.
    /// </summary>
    [Zenject.Inject]
    private void Initialize(PopupUnlockType unlockType, [Zenject.InjectOptional] ProductID productID, [Zenject.InjectOptional] Action onPopuppCloseAction)
    {
        _onPopupCloseAction = onPopuppCloseAction;

        if (_unlockInstrumentParent.gameObject.activeSelf != (unlockType == PopupUnlockType.Instrument))
        {
            _unlockInstrumentParent.gameObject.SetActive(unlockType == PopupUnlockType.Instrument);
        }

        if (_unlockProductParent.gameObject.activeSelf != (unlockType == PopupUnlockType.Product))
        {
            _unlockProductParent.gameObject.SetActive(unlockType == PopupUnlockType.Product);
        }

        if (unlockType == PopupUnlockType.Instrument)
        {
            var cycleNumber = _gameData.CycleNumber;

            // Only packs whose UnlockCycle equals the current cycle number are shown, and the
            // first such pack supplies the item voice.
            for (var i = 0; i < _unlockInstruments.Count; i++)
            {
                if (_unlockInstruments[i].gameObject.activeSelf != (cycleNumber == _unlockInstruments[i].UnlockCycle))
                {
                    _unlockInstruments[i].gameObject.SetActive(cycleNumber == _unlockInstruments[i].UnlockCycle);
                }
            }

            _itemVoice = _unlockInstruments.Find(a => a.UnlockCycle == cycleNumber).ToolVoice;
        }
        else
        {
            // The clone takes this popup's layer and sits at the pivot's origin at unit scale. Its
            // voice key is "v_i_" followed by the product id.
            var request = Instantiate(_productPrefabsForUnlock.Find(obj => obj.ProductId == productID));
            request.gameObject.SetLayerRecursively(gameObject.layer);
            request.transform.SetParent(_unlockProductPivot);
            request.transform.localPosition = Vector3.zero;
            request.transform.localScale = Vector3.one;

            _itemVoice = "v_i_" + request.ProductId;
        }
    }

    [Zenject.Inject]
    private void SetLevelToLoad([Zenject.InjectOptional] LevelId levelToReturn)
    {
        _levelToReturn = levelToReturn;
        // Logo serves as the no-level value: any other id makes hiding load that level instead of
        // closing normally.
        _loadLevelAfterClosePopup = _levelToReturn != LevelId.Logo;
    }

    protected override void OnShow(Action callback)
    {
        base.OnShow(callback);
        StartCoroutine(PlayGetVoice());
        _analyticsService.LogEvent("GAME", new List<string>
        {
            "finish_L_9"
        });
    }

    protected override void OnHide(Action callback)
    {
        // When a level loads, neither the base hide nor either callback runs.
        if (_loadLevelAfterClosePopup)
        {
            _levelChanger.StartLoadLevel(_levelToReturn, true);
        }
        else
        {
            base.OnHide(() =>
            {
                if (callback != null)
                {
                    callback();
                }

                if (_onPopupCloseAction != null)
                {
                    _onPopupCloseAction();
                }
            });
        }
    }

    private IEnumerator PlayGetVoice()
    {
        // Waits the base show time plus 0.2 s; the item voice is chained to start when the
        // announcement voice completes.
        yield return new WaitForSeconds(_showTime + 0.2f);

        VoicePlayer.PlayVoice(_getVoice.GetRandomItem(), string.Empty, () =>
        {
            VoicePlayer.PlayVoice(_itemVoice, string.Empty, null);
        });

    }
}
