using System;
using System.Collections.Generic;
using System.Linq;
using Common.CollectProduct;
using UnityEngine;

public static partial class Host
{
    /// <summary>The ingredients game right of the menu: table, bubble, throw target and basket, progress bar, tutorials.</summary>
    static partial void BuildCollectProduct(SceneInstaller scene, MainMenuUIController ui)
    {
        var game = Add<CollectProductController>("CollectProduct", null, 20);
        var prefabs = Obj("ProductPrefabs", game.transform);
        prefabs.SetActive(false);
        var ids = Enum.GetValues(typeof(ProductID)).Cast<ProductID>().Where(id => id != ProductID.None).ToList();
        Set(game, "_productPrefabs", ids.Select(id => Product(id, prefabs.transform)).ToList());
        Set(game, "_productBubblePrefabs", ids.Select(id => Set(Obj(id.ToString(), prefabs.transform).AddComponent<ProductRequest>(), "_productId", id)).ToList());
        Set(game, "_productPivots", Enumerable.Range(0, 10).Select(i => Obj("Pivot" + i, game.transform, i % 5 * 3 - 6, i / 5 * 2 - 3.5f).transform).ToList());
        ((Transform)Get(game, "_bubble")).localPosition = new Vector3(0, 3);
        ((Transform)Get(game, "_bubbleProductPivot")).localPosition = new Vector3(0, 3, -0.1f);

        var thrower = Add<CollectProductTargetThrow>("ThrowTarget", game.transform, -5, 2, 1);
        Set(thrower, "_collectProductHide", ((Animator)Get(thrower, "_animator")).gameObject.AddComponent<CollectProductHide>());
        var basket = Add<CollectProductTarget>("Basket", game.transform, 5, 2, 1);
        Set(basket, "_wpBasket", new List<Transform> { Obj("Wp1", basket.transform, 0, 1).transform, Obj("Wp2", basket.transform).transform });
        foreach (var target in new CollectProductTarget[] { thrower, basket })
        {
            target.gameObject.AddComponent<BoxCollider>().size = new Vector3(2, 2, 1);
            Set(target, "_collectProductController", game);
        }
        Set(game, "_productsTarget", new List<CollectProductTarget> { thrower, basket });
        Set(game, "_uiController", ui);
        Set(game, "_bgMusicController", UnityEngine.Object.FindObjectOfType<BgMusicController>());
        Set(game, "_beginVoice", "v_collectProduct_begin");
        Set(game, "_tutor", "v_t_collectProduct");
        Set(game, "_endVoice", "v_collectProduct_end");
        Set(game, "_goodChoice", new List<string> { "v_welldone1", "v_welldone2", "v_welldone3" });
        Set(game, "_badChoice", new List<string> { "v_collectProduct_bad1", "v_collectProduct_bad2" });

        var raycaster = Obj("Raycaster", game.transform).AddComponent<CollectProductCustomRaycaster>();
        Set(Set(raycaster, "_raycastCamera", Get(scene, "_mainCamera")), "_collectProductController", game);

        var bar = Add<GUIProgressBarController>("ProgressBar");
        Set(Set(bar, "_showPoint", Obj("BarShown", game.transform, 0, 4.2f).transform), "_hidePoint", Obj("BarHidden", game.transform, 0, 7).transform);

        var ingredientsUI = ((List<Transform>)Get(ui, "_collectIngredientsUIObjList"))[0];
        Button<CollectProductInterruptButton>("InterruptButton", ingredientsUI, 12.5f, 4);
        Set(scene, "_progressBar", bar);
        Set(scene, "_tutorialController", Add<TutorialController>("Tutorial"));
        Set(scene, "_voiceStepTutorialController", Add<VoiceStepTutorialController>("VoiceTutorial"));
        Set(scene, "_gameControllers", new List<BaseAbstractGameController> { game });
    }

    /// <summary>A product prefab: touch collider and item on the root, its picture under TutorParent (the ghost's source).</summary>
    private static CollectProductProductController Product(ProductID id, Transform parent)
    {
        var go = Obj(id.ToString(), parent);
        go.AddComponent<BoxCollider>();
        var product = Set(go.AddComponent<CollectProductProductController>(), "_productId", id);
        product.uiItem = go.AddComponent<tk2dUIItem>();
        var picture = Obj("TutorParent", go.transform);
        picture.AddComponent<tk2dSprite>().SetSprite(id.ToString());
        Set(picture.AddComponent<CollectProductDragTutorial>(), "_instrument", product);
        return product;
    }
}
