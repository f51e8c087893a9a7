/*
 * Drop target that accepts any item id. AddHat disables the hat, parents it to the basket, and
 * moves it along the _hatWay points' local positions over _speed seconds before raising
 * OnHatCollected.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Common.CatsHealing
{
    public class CatsHealingHatsBasket : AbstractDragAndDropTarget<int>
    {
        [SerializeField] private float _speed = 0.5f;
        [SerializeField] private List<Transform> _hatWay;

        public event Action OnHatCollected = () => { };

        public override bool Compare(int id)
        {
            return true;
        }

        public void AddHat(CatsHealingHats hat)
        {
            hat.enabled = false;
            hat.transform.SetParent(transform);
            hat.transform.DOLocalPath(_hatWay.Select(a => a.localPosition).ToArray(), _speed).OnComplete(() =>
            {
                OnHatCollected();
            });
        }
    }
}
