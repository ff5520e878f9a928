/*
 * Builds the shop from a purchasing platform's product list. Show detaches from any previous
 * platform, clears old cards, subscribes to its events and requests products whose ids come from
 * the PurchaseRecord table, showing the bar until an answer arrives. OnProductGot fills one
 * ProductDataView per product, moves coin packs to the second grid, orders cards with two
 * index-to-id dictionaries and puts a free-coins card first. Platform-confirmed purchases mark
 * cards sold. Hide undoes the event links and destroys the free-coins card, which also turns off
 * Cancel handling in Update.
 */
namespace GoopEscape.View.Gui
{
    using System.Collections.Generic;
    using System.Linq;
    using GoopEscape.Data.Records;
    using GoopEscape.Logic;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityLibrary.Services;
    using UnityLibrary.Social;
    using UnityLibrary.Social.Purchasing;
    using UnityLibrary.View;
    using ValviLix.UnityDatabase;

    public class ShopViewer : BaseTargetViewerWithViewers<IPurchasingPlatform, ProductDataView>
    {
        [SerializeField]
        GameObject bar;
        [SerializeField]
        GridLayoutGroup grid2;
        [SerializeField]
        ProductDataView freeCoinsPrefab;
        [SerializeField]
        GameObject button1;
        [SerializeField]
        GameObject button2;
        [SerializeField]
        ScrollRect scroll1;
        [SerializeField]
        ScrollRect scroll2;


        /// <summary>
        /// Created once per opening in OnProductGot and destroyed in Hide; Update uses its presence
        /// to know the shop is populated.
        /// </summary>
        private ProductDataView freeCoinsGameObject;
        /// <summary>
        /// Each maps a sibling index to a product id; OnProductGot moves the card named with that
        /// id to that index. Item keys start at 1 because index 0 goes to the free-coins card.
        /// </summary>
        private Dictionary<int, string> itemsDictionary;
        private Dictionary<int, string> coinsDictionary;

        public ShopViewer()
        {
            itemsDictionary = new Dictionary<int, string>();

            itemsDictionary.Add(1, "energy");
            itemsDictionary.Add(2, "hints15");
            itemsDictionary.Add(3, "hints30");
            itemsDictionary.Add(4, "hints75");
            itemsDictionary.Add(5, "hints150");
            itemsDictionary.Add(6, "undo50");
            itemsDictionary.Add(7, "undo100");
            itemsDictionary.Add(8, "undo200");
            itemsDictionary.Add(9, "undo500");
            itemsDictionary.Add(10, "teams");
            itemsDictionary.Add(11, "backgrounds");
            itemsDictionary.Add(12, "destroyer_goop");

            coinsDictionary = new Dictionary<int, string>();
            coinsDictionary.Add(0, "coins250");
            coinsDictionary.Add(1, "coins500");
            coinsDictionary.Add(2, "coins750");
            coinsDictionary.Add(3, "coins1000");
        }

        protected override void Awake()
        {
            // Screens at least 2048 pixels tall get a lower scroll sensitivity of 0.1 on both
            // scroll views.
            if(Screen.height >= 2048f)
            {
                this.scroll1.scrollSensitivity = 0.1f;
                this.scroll2.scrollSensitivity = 0.1f;
            }
        }

        public override void Show(IPurchasingPlatform target)
        {
            if (Target != null) // Disable previous target
            {
                Target.ProductsGot -= OnProductGot;
                Target.GetProductsFailed -= OnGetProductsFailed;
                Target.PurchaseSuccessful -= this.TargetOnPurchaseSuccessful;
            }

            base.Show(target);

            if (this.Target == null)
            {
                return;
            }

            // Opens on the items grid with the coin grid hidden.
            grid.transform.parent.gameObject.SetActive(true);
            grid2.transform.parent.gameObject.SetActive(false);
            button1.transform.SetSiblingIndex(7);
            button2.transform.SetSiblingIndex(3);

            var table = UDB.RuntimeInstance.GetTable<PurchaseRecord>();
            // Without the UDB table, Show stops before clearing or subscribing, so no product
            // request is made.
            if (table == null)
            {
                return;
            }

            // Old cards are destroyed before the new request so OnProductGot starts from an empty
            // list.
            Clear();

            bar.SetActive(true);
            this.Target.ProductsGot += OnProductGot;
            this.Target.GetProductsFailed += OnGetProductsFailed;
            this.Target.PurchaseSuccessful += this.TargetOnPurchaseSuccessful;
            // Products arrive later through OnProductGot; the bar stays visible until they do, or
            // until OnGetProductsFailed.
            this.Target.GetProducts(table.Records.Select(r => r.PurchaseId));

            ShopCoinViewer.Instance.UpdateView();
        }

        private void TargetOnPurchaseSuccessful(IPurchaseData purchaseData)
        {
            foreach (var viewer in this.viewers)
            {
                // Only a card whose id is also in the profile's ResourcesDictionary is marked, and
                // only the first match.
                if (viewer.GetProductId() == purchaseData.ProductId &&
                    Container.Get<PlayerProfile>().ResourcesManager.ResourcesDictionary.ContainsKey(purchaseData.ProductId))
                {
                    viewer.MarkSold();
                    break;
                }
            }

            ShopCoinViewer.Instance.UpdateView();
        }

        private bool IsSold(string id)
        {
            // Only backgrounds and teams can count as sold: the id must be in ResourcesDictionary
            // and its profile flag set; any other id returns false.
            var profile = Container.Get<PlayerProfile>();
            if (!profile.ResourcesManager.ResourcesDictionary.ContainsKey(id))
            {
                return false;
            }

            if (profile.BackgroundsBought && id == "backgrounds")
            {
                return true;
            }

            if (profile.TeamsBought && id == "teams")
            {
                return true;
            }

            return false;
        }

        private void OnGetProductsFailed(SocialErrorResult error)
        {
            bar.SetActive(false);
            InfoPanel.Instance.ShowInfo(error.Reason);
        }

        private void OnProductGot(IEnumerable<IProductData> products)
        {
            bar.SetActive(false);

            // Created only if none exists and a prefab is assigned; parenting without keeping
            // world position lets the grid lay it out.
            if (this.freeCoinsGameObject == null && this.freeCoinsPrefab != null)
            {
                this.freeCoinsGameObject = Instantiate(this.freeCoinsPrefab) as ProductDataView;
                if (this.freeCoinsGameObject != null)
                {
                    this.freeCoinsGameObject.transform.SetParent(grid.transform, false);
                }
            }

            // One card per product; the loop below pairs cards and products in order through a
            // separate enumerator, so the two counts must match.
            this.CreateViewers(products.Count());

            var enumerator = products.GetEnumerator();
            var profile = Container.Get<PlayerProfile>();
            List<ProductDataView> coinsGameObjects = new List<ProductDataView>();
            foreach (var viewer in this.viewers)
            {
                enumerator.MoveNext();
                viewer.Show(enumerator.Current);

                if (profile.ResourcesManager.ShopIconsDictionary.ContainsKey(viewer.GetProductId()))
                {
                    viewer.SetIcon(profile.ResourcesManager.ShopIconsDictionary[viewer.GetProductId()]);
                }

                // Sold state is applied after Show, since Show does not reset the sold marker.
                if (this.IsSold(viewer.GetProductId()))
                {
                    viewer.MarkSold();
                }

                // Coin packs move to the second grid and are kept for their own ordering pass.
                if (viewer.IsCoins())
                {
                    viewer.transform.SetParent(grid2.transform);
                    coinsGameObjects.Add(viewer);
                }

                // Routes the card's confirmed real-money Buy to the platform; Hide removes this
                // link.
                viewer.Buy += this.Target.Buy;
            }

            // Gathers the cards still in the items grid, including the free-coins card; coin packs
            // were already moved out.
            ProductDataView[] objectsToOrder = grid.GetComponentsInChildren<ProductDataView>();
            List<string> objectsNameList = objectsToOrder.Select(t => t.name).ToList();
            // i runs from 0 to the card count minus one, so only keys in that range are placed;
            // e.g. key 2 puts hints15 at index 2.
            for (var i = 0; i < objectsNameList.Count; i++)
            {
                foreach (var item in objectsToOrder)
                {
                    if (itemsDictionary.ContainsKey(i) && item.name == itemsDictionary[i])
                    {
                        item.transform.SetSiblingIndex(i);
                    }

                    // destroyer_goop stays hidden until the player's LastLevelIndex reaches 18.
                    if(item.name == "destroyer_goop" && profile.LastLevelIndex < 18)
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }

            List<string> coinsList = coinsGameObjects.Select(t => t.name).ToList();
            // Same ordering for coin packs inside the second grid, coins250 at index 0 through
            // coins1000 at index 3.
            for (var i = 0; i < coinsList.Count; i++)
            {
                foreach (var coins in coinsGameObjects)
                {
                    if (coinsDictionary.ContainsKey(i) && coins.name == coinsDictionary[i])
                    {
                        coins.transform.SetSiblingIndex(i);
                    }
                }
            }

            // Done last so the free-coins card ends at index 0 whatever the moves above did.
            this.freeCoinsGameObject.transform.SetSiblingIndex(0);
        }

        private void Clear()
        {
            // Destroys each card's GameObject and empties the list so stale cards are never paired
            // with new products.
            foreach (var viewer in this.viewers)
            {
                Destroy(viewer.gameObject);
            }

            this.viewers.Clear();
        }

        public override void Hide()
        {
            bar.SetActive(false);
            // Destroyed here so the next OnProductGot builds it again; none exists when the
            // products never came.
            if (this.freeCoinsGameObject != null)
                DestroyObject(this.freeCoinsGameObject.gameObject);
            // Unlinking the platform events and each card's Buy before base.Hide keeps a later
            // product list or purchase from reaching the hidden shop.
            this.Target.ProductsGot -= OnProductGot;
            this.Target.GetProductsFailed -= OnGetProductsFailed;
            this.Target.PurchaseSuccessful -= this.TargetOnPurchaseSuccessful;
            foreach (var v in this.viewers)
            {
                v.Buy -= this.Target.Buy;
            }

            base.Hide();
        }

        private void Update()
        {
            // Cancel closes the shop only while the free-coins card exists; Unity treats a
            // destroyed object as null, so after Hide this fails until products load again.
            if (Input.GetButtonDown("Cancel"))
            {
                if (this.freeCoinsGameObject != null)
                {
                    this.Hide();
                }
            }
        }
    }
}
