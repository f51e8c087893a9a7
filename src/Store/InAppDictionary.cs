/*
 * A catalog of in-app products, filled once in the constructor. It finds product data by enum or
 * by store id and lists only the active products. The single full-version entry turns ads off when
 * its action runs.
 */
using System.Collections.Generic;
using System.Linq;
using Zenject;

namespace Store
{
    public sealed class InAppDictionary : AbstractFactory<AbstractProductData, InAppProduct>
    {
        [Inject]
        private AdvertismentController _advertismentController;

        private List<AbstractProductData> _data = new List<AbstractProductData>();

        public InAppDictionary()
        {
            Filling();
        }

        protected override void Filling()
        {
            _data = new List<AbstractProductData>
            {
                new NonConcumableProductData(InAppProduct.FullVersion, "com.example.kidsdoctor.fullversion", true, "1", "$", () =>
                {
                    // The controller is read only when the action runs, so it is already injected
                    // even though Filling runs in the constructor.
                    _advertismentController.AdsDisabled = true;
                }),
            };
        }

        public override AbstractProductData GetObject(InAppProduct inApp)
        {
            // Returns null when no product has that value.
            return _data.FirstOrDefault(a => a.InApp == inApp);
        }

        public AbstractProductData GetDataByInAppId(string inAppId)
        {
            return _data.FirstOrDefault(a => a.InAppId == inAppId);
        }

        public List<AbstractProductData> GetInAppsList()
        {
            return _data.Where(a => a.IsActive).ToList();
        }

        public string[] GetProductIdArray()
        {
            var inAppIds = new List<string>();
            _data.Where(a => a.IsActive).ToList().ForEach(a => { inAppIds.Add(a.InAppId); });

            return inAppIds.ToArray();
        }
    }
}
