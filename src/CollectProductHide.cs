/*
 * Deactivates the GameObject set in Obj when HideProduct runs; does nothing while Obj is null.
 */
using UnityEngine;

public class CollectProductHide : MonoBehaviour
{
    public GameObject Obj { private get; set; }

    public void HideProduct()
    {
        if (Obj != null)
        {
            Obj.SetActive(false);
        }    
    }
}
