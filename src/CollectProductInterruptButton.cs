/*
 * A button that asks the injected collect-product controller to interrupt its game, but only while
 * that game is in progress.
 */
#region Using Directives

using Common.CollectProduct;
using Zenject;

#endregion

public class CollectProductInterruptButton : AbstractButton
{
    #region Inject

    [Inject]
    private CollectProductController _collectProductController;

    #endregion

    protected override void ButtonAction()
    {
        if (_collectProductController.GameState == GameState.InProgress)
        {
            _collectProductController.InterruptGame();
        }   
    }
}
