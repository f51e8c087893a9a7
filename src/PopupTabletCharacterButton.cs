/*
 * Drives a tablet button for one character: it shows that character's icon state from a gameplay
 * cycle config and, when tapped, starts that character's level. Init stores the config and
 * rebuilds the icons. Init must run before Show or any tap, because both read the stored config.
 * Init runs again when the content service reports an unlock of all content, or when the player
 * declines a purchase. Free characters go straight to SelectCurrentCharacter, while ads and in-app
 * characters go through the full-version popup, whose callbacks lead back here. On a completed
 * cycle, the heal and decline animations close the popup after a short delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Analytics;
using Common.CollectProduct;
using Common.Configs;
using Common.Cycle;
using DG.Tweening;
using UnityEngine;
using Zenject;

public class PopupTabletCharacterButton : AbstractButton
{
    /// <summary>
    /// Seconds to wait after the final heal or decline animation before GoToHome closes the popup
    /// on a completed cycle.
    /// </summary>
    private const float CYCLE_END_DELAY = 0.85f;

    [Inject] private IAnalyticsService _analyticsService;
    [Inject] private IContentService _contentService;
    [Inject] private LevelChanger _levelChanger;
    [Inject] private PopupManager _popupManager;
    [Inject] private GameData _gameData;
    [Inject] private GameplayCycleHolder _cycleHolder;
    [Inject] private CharactersConfig _charactersConfig;
    /// <summary>
    /// Optional; when present, choosing a character starts the collect-product game in the current
    /// scene instead of loading the runner level.
    /// </summary>
    [InjectOptional] private CollectProductController _collectProductController;
    
    [SerializeField] private CharacterID _character;
    [SerializeField] private Transform _bg;
    [SerializeField] private Transform _iconCall;
    [SerializeField] private Transform _iconInApp;
    [SerializeField] private Transform _iconAds;
    [SerializeField] private Transform _iconFree;
    [SerializeField] private Transform _iconComplete;
    [SerializeField] private tk2dSprite _iconCompleteSprite;
    [SerializeField] private Transform _whiteNoise;
    [SerializeField] private Transform _char;
    [SerializeField] private Transform _charName;
    [SerializeField] private tk2dSprite _blackScreen;
    [SerializeField] private Transform _smile;
    [SerializeField] private Transform _iconPhone;
    [SerializeField] private ParticleSystem _cryEffect;

    /// <summary>
    /// Set only by Init and read by most methods here, so Init must be called first.
    /// </summary>
    private GameplayCycleConfig _characterCycleConfig;
    private bool _declineAnimated;

    public CharacterID Character => _character;

    #region Init

    protected override void Awake()
    {
        base.Awake();
        // Kept for the object's lifetime and removed in OnDestroy, so an unlock of all content
        // re-runs icon setup with the stored config.
        _contentService.OnUnlockAll += OnFullVersionBought;
    }

    private void OnDestroy()
    {
        _contentService.OnUnlockAll -= OnFullVersionBought;
    }

    private void OnFullVersionBought()
    {
        // Reusing the same config makes the unlock flags count ads and in-app characters as free
        // on the next InitIcons pass.
        Init(_characterCycleConfig);
    }

    public void Init(GameplayCycleConfig characterCycleConfig)
    {
        _characterCycleConfig = characterCycleConfig;
        InitIcons();
    }

    #endregion

    public void Show(float showDelay = 0)
    {
        // Pops in from zero scale. The collider stays off during the tween so taps cannot land
        // mid-animation, and afterwards it is enabled only for characters not yet healed.
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, 0.35f).SetEase(Ease.InOutCubic).SetDelay(showDelay).OnStart(() => Collider.enabled = false).OnComplete(() =>
        {
            Collider.enabled = !_characterCycleConfig.Healed;
            // JustHealed is cleared here, so the heal animation plays only on the first show after
            // healing.
            if (_characterCycleConfig.JustHealed)
            {
                _characterCycleConfig.JustHealed = false;
                JustHealedAnimation();
            }
        });
    }

    private void StartIdleAnimation()
    {
        // After a random initial delay of 2-3 s, the phone icon shakes for 2 s, looping forever.
        // Each completed loop also jitters the whole button toward a random point within 0.1 on x
        // and y. The jitter is four 0.1 s yoyo steps, so the button ends where it began.
        _iconPhone.DOShakeRotation(2, Vector3.forward * 20, 10, 90, true).SetDelay(UnityEngine.Random.Range(2f, 3f)).OnStepComplete(() => transform.DOLocalMove(new Vector3(UnityEngine.Random.RandomRange(-0.1f, 0.1f), UnityEngine.Random.RandomRange(-0.1f, 0.1f)), 0.1f).SetLoops(4, LoopType.Yoyo)).SetLoops(-1);
    }
    
    private void JustHealedAnimation()
    {
        // At 1 s the complete icon shrinks from the 3x scale set in InitIcons to 1.3 while fading
        // in from alpha 0. At 2 s the character and background squash flat and then collapse to
        // zero.
        _iconComplete.DOScale(1.3f, 1).SetEase(Ease.InCubic).SetDelay(1);
        _iconCompleteSprite.SetAlpha(1, 1).SetEase(Ease.Linear).SetDelay(1).OnComplete(() => SoundPlayer.PlaySfx("tap_good", string.Empty, null, false, false));
        _char.DOScale(new Vector3(1f, 0.06f, 1f), 0.1f).SetEase(Ease.OutCubic).SetDelay(2).OnComplete(() => _char.DOScale(Vector3.zero, 0.1f));
        _bg.DOScale(new Vector3(1f, 0.06f, 1f), 0.1f).SetEase(Ease.OutCubic).SetDelay(2).OnComplete(() =>
        {
            _bg.DOScale(Vector3.zero, 0.1f);

            // The popup closes only after the background has collapsed, and only when this heal
            // completed the whole cycle.
            if (_cycleHolder.CurrentCycle.CycleComplete)
            {
                Invoke("GoToHome", CYCLE_END_DELAY);
            }
        });
    }

    /// <summary>
    /// Each icon is toggled only when its active state differs from the computed one, so repeated
    /// calls leave unchanged objects untouched.
    /// </summary>
    private void InitIcons()
    {
        var healed = _characterCycleConfig.Healed;
        var needShowJustHealed = healed && _characterCycleConfig.JustHealed;
        
        // The three purchase flags are mutually exclusive and all false once healed. Example: an
        // Ads character with IsPaidVersion true gives free=true, ads=false, inApp=false.
        var freeCharacter = (_characterCycleConfig.ContentType == ContentType.Free || _contentService.IsUnlockAll || _contentService.IsPaidVersion) && !healed;
        var withAdsCharacter = _characterCycleConfig.ContentType == ContentType.Ads && !_contentService.IsUnlockAll && !_contentService.IsPaidVersion && !healed;
        var needToBuyCharacter = _characterCycleConfig.ContentType == ContentType.InApp && !_contentService.IsUnlockAll && !_contentService.IsPaidVersion && !healed;

        // A completed cycle disables taps regardless of heal state.
        if (_cycleHolder.CurrentCycle.CycleComplete)
        {
            Collider.enabled = false;
        }
        else
        {            
            Collider.enabled = !healed;
        }

        // Declined state: it shows the call icon, plus the purchase icon for in-app characters,
        // then returns early so the heal and price logic below is skipped.
        if (_characterCycleConfig.DeclineHealing)
        {
            if (!_iconCall.gameObject.activeSelf)
            {
                _iconCall.gameObject.SetActive(true);
            }

            if (_iconComplete.gameObject.activeSelf)
            {
                _iconComplete.gameObject.SetActive(false);
            }

            if (_iconFree.gameObject.activeSelf)
            {
                _iconFree.gameObject.SetActive(false);
            }

            if (_iconAds.gameObject.activeSelf)
            {
                _iconAds.gameObject.SetActive(false);
            }

            if (_iconInApp.gameObject.activeSelf != needToBuyCharacter)
            {
                _iconInApp.gameObject.SetActive(needToBuyCharacter);
            }

            // The refusal sequence plays once per config; later calls jump straight to the white
            // noise screen. When the denial sound finishes, the character is replaced by white
            // noise, and on a completed cycle the popup closes after the delay.
            if (!_characterCycleConfig.DeclineHealingStateShowed)
            {
                _characterCycleConfig.DeclineHealingStateShowed = true;
                _char.gameObject.SetActive(true);

                SoundPlayer.PlaySfx("paymentcat_denied_2", string.Empty, () =>
                {
                    _whiteNoise.gameObject.SetActive(true);
                    SoundPlayer.PlaySfx("tablet_charCancel", string.Empty, null, false, false);
                    _char.gameObject.SetActive(false);

                    if (_cycleHolder.CurrentCycle.CycleComplete)
                    {
                        Invoke("GoToHome", CYCLE_END_DELAY);
                    }
                }, false, false);

                _cryEffect.Play();
            }
            else
            {
                _whiteNoise.gameObject.SetActive(true);
                _char.gameObject.SetActive(false);            
            }
            
            // IsTweening stops repeated Init calls from stacking a second endless shake on the
            // phone icon.
            if (_iconCall.gameObject.activeSelf && !DOTween.IsTweening(_iconPhone))
            {
                StartIdleAnimation();
            }

            return;
        }

        if (_iconCall.gameObject.activeSelf != !healed)
        {
            _iconCall.gameObject.SetActive(!healed);
        }

        if (_iconComplete.gameObject.activeSelf != healed)
        {
            _iconComplete.gameObject.SetActive(healed);
        }

        if (_iconFree.gameObject.activeSelf != freeCharacter)
        {
            _iconFree.gameObject.SetActive(freeCharacter);
        }

        if (_iconAds.gameObject.activeSelf != withAdsCharacter)
        {
            _iconAds.gameObject.SetActive(withAdsCharacter);
        }

        if (_iconInApp.gameObject.activeSelf != needToBuyCharacter)
        {
            _iconInApp.gameObject.SetActive(needToBuyCharacter);
        }

        // Runs when the character object's active state differs from !healed. A just-healed
        // character gets the complete icon at 3x scale and fully transparent, ready for
        // JustHealedAnimation; otherwise the background collapses at once.
        if (_char.gameObject.activeSelf != !healed)
        {
            _iconComplete.gameObject.SetActive(healed);
            _blackScreen.gameObject.SetActive(healed);
            _smile.gameObject.SetActive(!healed);

            if (needShowJustHealed)
            {
                _iconComplete.localScale = Vector3.one * 3f;
                _iconCompleteSprite.SetAlpha(0, 0);
            }
            else
            {
                _bg.localScale = Vector3.zero;
            }
        }

        if (_charName.gameObject.activeSelf != !healed)
        {
            _charName.gameObject.SetActive(!healed);
        }

        // White noise belongs to the declined state only, so it is cleared here.
        if (_whiteNoise.gameObject.activeSelf)
        {
            _whiteNoise.gameObject.SetActive(false);
        }
        
        if (_iconCall.gameObject.activeSelf && !DOTween.IsTweening(_iconPhone))
        {
            StartIdleAnimation();
        }
    }
    
    #region Buttons action

    protected override void ButtonAction()
    {
        // Healed characters ignore taps even if the collider is still on.
        if (_characterCycleConfig.Healed)
        {
            return;
        }
        
        // Same free test as InitIcons without the heal check; free characters skip the popup
        // entirely.
        if (_characterCycleConfig.ContentType == ContentType.Free || _contentService.IsPaidVersion || _contentService.IsUnlockAll)//Бесплатный
        {
            SelectCurrentCharacter();
            return;
        }
        else if (_characterCycleConfig.ContentType == ContentType.Ads)//С рекламой
        {
            // The three actions go in the same order as the in-app popup below. Here the first is
            // a no-op, and an ad watch or a purchase both end in SelectCurrentCharacter.
            _popupManager.ShowPopup(PopupId.FullVersion, null, PopupFullVersionType.WithAds, (Action) (() => {} ), (Action) WatchAdsForCharacterComplete, (Action) InappBought);
        }
        if (_characterCycleConfig.ContentType == ContentType.InApp)//В обмен на инапп
        {
            // For in-app characters, the first action marks the character declined. The ad
            // callback does nothing here because it checks for ContentType.Ads.
            _popupManager.ShowPopup(PopupId.FullVersion, null, PopupFullVersionType.InAppOnly, (Action) DeclineBoughtInapp, (Action) WatchAdsForCharacterComplete, (Action) InappBought);
        }
    }
    
    private void GoToHome()
    {
        // Called by name through Invoke, so renaming it silently breaks the delayed calls above.
        _popupManager.ClosePopup(null);
    }

    private void WatchAdsForCharacterComplete()
    {
        if (_characterCycleConfig.ContentType == ContentType.Ads)
        {
            SelectCurrentCharacter();
        }
    }

    private void DeclineBoughtInapp()
    {
        // Marks the config declined and re-runs Init, which takes the declined branch and plays
        // the refusal sequence once.
        if (_characterCycleConfig.ContentType == ContentType.InApp)
        {
            _characterCycleConfig.DeclineHealing = true;

            if(_cycleHolder.CurrentCycle.CycleComplete)
            {
                tk2dUIManager.Instance.InputEnabled = false; //Для отсановки анимации
            }
            
            Init(_characterCycleConfig);
        }
    }

    private void InappBought()
    {
        SelectCurrentCharacter();
    }

    private void SelectCurrentCharacter()
    {
        _analyticsService.LogEvent("GAME", new List<string>
        {
            _cycleHolder.CurrentCycle.DiseaseConfigs.Any(obj => obj.Healed) ? "start_L_1" : "start_L_1"
        });
        
        // Recorded on the current cycle before the game starts by either route.
        _cycleHolder.CurrentCycle.CurrentCharacter = _character;
        
        // With a collect-product controller, the game starts in place and every stacked popup is
        // cleared; otherwise the runner level loads in demo mode.
        if(_collectProductController != null)
        {
            _collectProductController.StartGame();
            _popupManager.RemoveAllFromStack();
            _popupManager.ClosePopup(null);            
        }
        else
        {
            _gameData.RunnerType = GoToPatientRunnerType.Demo;
            _levelChanger.StartLoadLevel(LevelId.Runner, true);
        }   
    }
    #endregion
}
