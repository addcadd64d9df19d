/*
 * Runs a Unity screen where the player browses dress and prop items, either from the store config
 * (shop mode) or from owned items (backpack mode), tries dresses on a preview character, and buys
 * or saves the result. ShowUI loads the screen and calls SetData, which sorts owned items into
 * per-category lists, builds the preview, maps the mini-category markers, and opens the all-dress
 * tab. Item clicks go through OnShopDressChange, OnBackpackDressChange or OnPropsItemClick, which
 * set currentStoreConfigData and fill the two carts that RealCartList merges for the badge and
 * checkout. Backend events refresh money, the backpack lists and the saved outfit while the screen
 * listens between OnAddListener and OnRemoveListener.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopUI : UIBase
{
    /// <summary>
    /// Chooses whether the list view shows store config entries (shop) or the player's owned items
    /// (backpack); kept in shopOrBackpack and passed to the tab methods and the filter panel.
    /// </summary>
    public enum ShopOrBackpack
    {
        shop,
        backpack
    }

    public enum BackpackTabs
    {
        clothes,
        rahmen
    }
    /// <summary>
    /// Root panels of the dress page and the props page; the tab methods show exactly one of them,
    /// and ShowNoCategoryTip may switch an empty props page back to the dress root.
    /// </summary>
    private Transform Comp_dressRoot;
    private Transform Comp_propsRoot;

    private Transform Btn_shopDress;
    private Transform Btn_shopProps;
    private Transform Btn_backpackDress;

    private Transform Btn_back;

    /// <summary>
    /// The cart count label's parent is the badge that SetClothesItemNum hides whenever
    /// RealCartList is empty.
    /// </summary>
    private Transform Btn_shoppingCart; 
    private Transform Lbl_carItemNum;
    private Transform Lbl_diamondNum;
    private Transform Lbl_goldNum;
    private Transform Img_diamond;
    private Transform Img_gold;


    private Transform Lbl_playerName;
    private Transform Comp_equipsVipBox;


    /// <summary>
    /// Despite the name, only TabButtonBackpackClick writes this; the recycle and purchase answer
    /// handlers pass it back so the backpack reopens on the same category.
    /// </summary>
    private CategoryLabel shopTabs = CategoryLabel.all;
    private Transform Comp_shopButtonRootInDressPage;
    private Transform Comp_backpackButtonRootInDressPage;
    private Transform Btn_recycle;
    private Transform Btn_renew;
    private Transform Btn_randomMatch;
    private Transform Btn_saveEquip; 
    private Transform Btn_revertEquip; 

    /// <summary>
    /// Each of these is the Img_euqip marker under one mini-category slot; SetMiniCategory shows a
    /// marker while the preview wears an element of that category, and its Img_animation child
    /// plays when an unowned piece of that category enters the cart.
    /// </summary>
    private Transform Comp_hairOrnament;
    private Transform Comp_hair;
    private Transform Comp_eye;
    private Transform Comp_face;
    private Transform Comp_faceUp;
    private Transform Comp_ear;
    private Transform Comp_faceMiddle;
    private Transform Comp_faceBelow;

    private Transform Comp_shopButtonRootInPropsPage;
    private Transform Comp_backpackButtonRootInPropsPage;

    private Transform Btn_buyNow;
    private Transform Btn_AddToCart;
    private Transform Btn_buyMore;
    private Transform Lbl_name;
    private Transform Img_IconBox;
    private Transform Lbl_des;
    private Transform Btn_filtrate;
    private Transform Comp_Tips;

    /// <summary>
    /// Filled by InitShopTabs with the eight face and hair markers; CategoryLabel.all and rahmen
    /// have no entry, so every lookup first checks ContainsKey.
    /// </summary>
    private Dictionary<CategoryLabel, Transform> miniCategoryDic = new Dictionary<CategoryLabel, Transform>();


    private ListView listView_item;

    public AtlasCollection atlasCollection;


    private BackpackTabs backpackTabs;
    private ShopOrBackpack shopOrBackpack;
    private Panel_filtrate panel_filtrate;

    /// <summary>
    /// The store entry selected last; null means no selection. Both tab methods reset it, and the
    /// row binders pass "currentStoreConfigData == null" to each ShopItemClick.
    /// </summary>
    [HideInInspector]
    public StoreConfigData currentStoreConfigData;

    /// <summary>
    /// Unowned dress pieces currently tried on, at most one per ElementCategory, so choosing
    /// another piece for a slot replaces the previous cart entry.
    /// </summary>
    public Dictionary<CharacterElement.ElementCategory, StoreConfigData> clothCartList = new Dictionary<CharacterElement.ElementCategory, StoreConfigData>();
    /// <summary>
    /// Entries added explicitly by add-to-cart, buy-now, buy-more and renew; SetOtherCartList keeps
    /// an entry from being added twice.
    /// </summary>
    public List<StoreConfigData> otherCartList = new List<StoreConfigData>();
    /// <summary>
    /// Holds every owned dress; the category lists below are subsets rebuilt together in
    /// OnItemListUpdate, so one dress sits in clothesList and in at most one category list.
    /// </summary>
    private List<Item> clothesList = new List<Item>();
    private List<Item> hairList = new List<Item>();
    private List<Item> hairOrnamentList = new List<Item>();
    private List<Item> eyeList = new List<Item>();
    private List<Item> faceList = new List<Item>();
    private List<Item> faceUpList = new List<Item>();
    private List<Item> faceMiddleList = new List<Item>();
    private List<Item> faceBelowList = new List<Item>();
    private List<Item> earList = new List<Item>();

    private List<Item> rahmenList = new List<Item>();
    private List<Item> propsList = new List<Item>();
    /// <summary>
    /// The backpack dress chosen last in OnBackpackDressChange; the recycle button reads its Count
    /// and ID.
    /// </summary>
    private Item currentItem;

    /// <summary>
    /// The preview figure created in InitEquips; outfit changes, marker refresh and saving all read
    /// or change it.
    /// </summary>
    private CustomizableCharacter customizableCharacter;


    /// <summary>
    /// Resolves every child by a fixed hierarchy path; Transform.Find returns null when a path is
    /// missing, so renaming a child in the prefab breaks the matching field here.
    /// </summary>
    private void Awake()
    {
        Btn_shopDress = transform.Find("Comp_bottonUI/Comp_ButtonGroup/Btn_shopDress");
        Btn_shopProps = transform.Find("Comp_bottonUI/Comp_ButtonGroup/Btn_shopProps");
        Btn_backpackDress = transform.Find("Comp_bottonUI/Comp_ButtonGroup/Btn_backpackDress");


        //comp
        Comp_dressRoot = transform.Find("Comp_topUI/Comp_dressRoot");
        Comp_propsRoot = transform.Find("Comp_topUI/Comp_propsRoot");

        Btn_back = transform.Find("Comp_backgroundUi/Btn_back");

        Btn_shoppingCart = transform.Find("Comp_topUI/Btn_shoppingCart");
        Lbl_carItemNum = transform.Find("Comp_topUI/Btn_shoppingCart/Img_carItemNum/Lbl_carItemNum");
        Lbl_diamondNum = transform.Find("Comp_topUI/Img_diamond/Lbl_diamondNum");
        Lbl_goldNum = transform.Find("Comp_topUI/Img_gold/Lbl_goldNum");
        Img_diamond = transform.Find("Comp_topUI/Img_diamond");
        Img_gold = transform.Find("Comp_topUI/Img_gold");
        Comp_equipsVipBox = transform.Find("Comp_topUI/Comp_equipsVipBox");
        Lbl_playerName = transform.Find("Comp_topUI/Lbl_playerName");

        Comp_shopButtonRootInDressPage = transform.Find("Comp_topUI/Comp_dressRoot/Comp_shopButtonRootInDressPage");
        Comp_backpackButtonRootInDressPage = transform.Find("Comp_topUI/Comp_dressRoot/Comp_backpackButtonRootInDressPage");
        Btn_recycle = transform.Find("Comp_topUI/Comp_dressRoot/Comp_backpackButtonRootInDressPage/Btn_recycle");
        Btn_renew = transform.Find("Comp_topUI/Comp_dressRoot/Comp_backpackButtonRootInDressPage/Btn_renew");
        Btn_randomMatch = transform.Find("Comp_topUI/Comp_dressRoot/Comp_shopButtonRootInDressPage/Btn_randomMatch");
        Btn_saveEquip = transform.Find("Comp_topUI/Comp_dressRoot/Btn_saveEquip");
        Btn_revertEquip = transform.Find("Comp_topUI/Comp_dressRoot/Btn_revertEquip");



        Comp_hairOrnament = transform.Find("Comp_topUI/Comp_dressRoot/Comp_miniCategory/Comp_hairOrnament/Img_euqip");
        Comp_hair = transform.Find("Comp_topUI/Comp_dressRoot/Comp_miniCategory/Comp_hair/Img_euqip");
        Comp_eye = transform.Find("Comp_topUI/Comp_dressRoot/Comp_miniCategory/Comp_eye/Img_euqip");
        Comp_face = transform.Find("Comp_topUI/Comp_dressRoot/Comp_miniCategory/Comp_face/Img_euqip");
        Comp_faceUp = transform.Find("Comp_topUI/Comp_dressRoot/Comp_miniCategory/Comp_faceUp/Img_euqip");
        Comp_ear = transform.Find("Comp_topUI/Comp_dressRoot/Comp_miniCategory/Comp_ear/Img_euqip");
        Comp_faceMiddle = transform.Find("Comp_topUI/Comp_dressRoot/Comp_miniCategory/Comp_faceMiddle/Img_euqip");
        Comp_faceBelow = transform.Find("Comp_topUI/Comp_dressRoot/Comp_miniCategory/Comp_faceBelow/Img_euqip");

        Comp_shopButtonRootInPropsPage = transform.Find("Comp_topUI/Comp_propsRoot/Comp_shopButtonRootInPropsPage");
        Comp_backpackButtonRootInPropsPage = transform.Find("Comp_topUI/Comp_propsRoot/Comp_backpackButtonRootInPropsPage");

        Btn_buyNow = transform.Find("Comp_topUI/Comp_propsRoot/Comp_shopButtonRootInPropsPage/Btn_buyNow");
        Btn_AddToCart = transform.Find("Comp_topUI/Comp_propsRoot/Comp_shopButtonRootInPropsPage/Btn_AddToCart");
        Btn_buyMore = transform.Find("Comp_topUI/Comp_propsRoot/Comp_backpackButtonRootInPropsPage/Btn_buyMore");
        Lbl_name = transform.Find("Comp_topUI/Comp_propsRoot/Comp_BigPropsItem/Lbl_name");
        Img_IconBox = transform.Find("Comp_topUI/Comp_propsRoot/Comp_BigPropsItem/Img_IconBox");
        Lbl_des = transform.Find("Comp_topUI/Comp_propsRoot/Comp_des/Lbl_des");
        Btn_filtrate = transform.Find("Comp_bottonUI/Btn_filtrate");

        Comp_Tips = transform.Find("Comp_bottonUI/Comp_Tips");

        // The ListView sits on the nested grid object, not on the outer ListView node.
        listView_item = transform.Find("Comp_bottonUI/ListView/ListView/grid").GetComponent<ListView>();
        atlasCollection = transform.GetComponent<AtlasCollection>();
        panel_filtrate = transform.Find("Panel_filtrate").GetOrAdd<Panel_filtrate>();
    }



    /// <summary>
    /// Subscribes each button's click through the uEventListener on that object.
    /// </summary>
    protected override void InitUI()
    {
        Btn_shopDress.GetOrAdd<uEventListener>().PointerClicked += OnBtn_shopDressClick;
        Btn_shopProps.GetOrAdd<uEventListener>().PointerClicked += OnBtn_shopPropsClick;
        Btn_backpackDress.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backpackDressClick;


        SetPlayerStateForBulletScreen(BulletScreenManager.PlayerStateForBulletScreen.ShopUI);

        Btn_back.GetOrAdd<uEventListener>().PointerClicked += OnBtn_backClick;


        //Comp
        Btn_shoppingCart.GetOrAdd<uEventListener>().PointerClicked += OnBtn_shoppingCartClick;
        Img_diamond.GetOrAdd<uEventListener>().PointerClicked += OnImg_diamondClick;
        Img_gold.GetOrAdd<uEventListener>().PointerClicked += OnImg_goldClick;

        Btn_recycle.GetOrAdd<uEventListener>().PointerClicked += OnBtn_recycleClick;
        Btn_renew.GetOrAdd<uEventListener>().PointerClicked += OnBtn_renewClick;
        Btn_randomMatch.GetOrAdd<uEventListener>().PointerClicked += OnBtn_randomMatchClick;
        Btn_saveEquip.GetOrAdd<uEventListener>().PointerClicked += OnBtn_saveEquipClick;
        Btn_revertEquip.GetOrAdd<uEventListener>().PointerClicked += OnBtn_revertEquipClick;

        Btn_buyNow.GetOrAdd<uEventListener>().PointerClicked += OnBtn_buyNowClick;
        Btn_AddToCart.GetOrAdd<uEventListener>().PointerClicked += OnBtn_AddToCartClick;
        // Buy-more on an owned prop shares the add-to-cart handler, so it adds the currently
        // selected store entry to otherCartList just as the shop page does.
        Btn_buyMore.GetOrAdd<uEventListener>().PointerClicked += OnBtn_AddToCartClick;
        Btn_filtrate.GetOrAdd<uEventListener>().PointerClicked += OnBtn_filtrateClick;
    }

    /// <summary>
    /// Every backend subscription here has a matching removal in OnRemoveListener; adding one
    /// without the other keeps the backend event pointing at this screen after it stops listening.
    /// </summary>
    protected override void OnAddListener()
    {
        GameBackend.playerBuyItemAnswerEvent += OnPlayerBuyItemAnswerEvent;
        GameBackend.playerChangeEquipNotifyEvent += OnPlayerChangeEquipNotifyEvent;
        GameBackend.playerChangeEquipAnswerEvent += OnPlayerChangeEquipAnswerEvent;
        GameBackend.updateMoneyEvent += OnUpdateMoneyEvent;
        GameBackend.itemListUpdateEvent += OnItemListUpdate;
        GameBackend.playerRecycleItemAnswerEvent += OnPlayerRecycleItemAnswerEvent;
        GameBackend.playerRecycleSingleItemAnswerEvent += OnPlayerRecycleSingleItemAnswerEvent;

        // Money may have changed while the screen was not listening, so the labels are refreshed
        // as soon as listening starts.
        UpdateMoneyUI();
    }

    protected override void OnRemoveListener()
    {
        GameBackend.playerBuyItemAnswerEvent -= OnPlayerBuyItemAnswerEvent;
        GameBackend.playerChangeEquipNotifyEvent -= OnPlayerChangeEquipNotifyEvent;
        GameBackend.playerChangeEquipAnswerEvent -= OnPlayerChangeEquipAnswerEvent;
        GameBackend.updateMoneyEvent -= OnUpdateMoneyEvent;
        GameBackend.itemListUpdateEvent -= OnItemListUpdate;
        GameBackend.playerRecycleItemAnswerEvent -= OnPlayerRecycleItemAnswerEvent;
        GameBackend.playerRecycleSingleItemAnswerEvent -= OnPlayerRecycleSingleItemAnswerEvent;
    }

    /// <summary>
    /// Only redraws the current backpack category; the category lists themselves change only when
    /// OnItemListUpdate runs.
    /// </summary>
    private void OnPlayerRecycleSingleItemAnswerEvent(protocol.v2.PlayerRecycleSingleItemAnswer obj)
    {
        TabButtonBackpackClick(shopTabs);
    }

    /// <summary>
    /// The success prompt depends on the answer state, but the backpack list is redrawn in every
    /// case.
    /// </summary>
    private void OnPlayerRecycleItemAnswerEvent(protocol.v2.PlayerRecycleItemAnswer obj)
    {
        if (obj.state == protocol.v2.RecycleType.ok)
            MessageBox.Prompt(L10N.Localize("回收成功"), 3.0f);
        TabButtonBackpackClick(shopTabs);
    }

    private void OnUpdateMoneyEvent()
    {
        UpdateMoneyUI();
    }

    /// <summary>
    /// On success the server's equip becomes the saved outfit, which revert restores and the back
    /// button compares against.
    /// </summary>
    private void OnPlayerChangeEquipAnswerEvent(protocol.v2.PlayerChangeEquipAnswer obj)
    {
        if (obj.isSuccess)
        {
            MessageBox.Prompt(L10N.Localize("保存装扮成功"), 3.0f);
            DataPool.Instance.localPlayer.equips = obj.equip;
        }
        else MessageBox.Prompt(L10N.Localize("保存装扮失败"), 3.0f);
    }

    /// <summary>
    /// A pushed change replaces the saved outfit without touching the preview or the carts.
    /// </summary>
    private void OnPlayerChangeEquipNotifyEvent(protocol.v2.PlayerChangeEquipNotify obj)
    {
        DataPool.Instance.localPlayer.equips = obj.equip;
    }

    /// <summary>
    /// Both carts are emptied whatever the result, so hadClothes must be read before Clear. After a
    /// successful purchase that included dress pieces, the save handler runs with an empty
    /// clothCartList and so sends the preview outfit to the server.
    /// </summary>
    private void OnPlayerBuyItemAnswerEvent(protocol.v2.PlayerBuyItemAnswer obj)
    {
        bool hadClothes = clothCartList.Count > 0;
        clothCartList.Clear();
        otherCartList.Clear();

        SetClothesItemNum();

        if (obj.isSuccess && hadClothes)
            OnBtn_saveEquipClick(null);

        // Only the backpack view is redrawn, since it shows owned items; the shop view lists store
        // config.
        if (shopOrBackpack == ShopOrBackpack.backpack)
            TabButtonBackpackClick(shopTabs);
    }

    /// <summary>
    /// Shop and backpack dress buttons set the mode field first, because TabButtonClick takes the
    /// mode as a parameter and does not store it.
    /// </summary>
    private void OnBtn_shopDressClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        shopOrBackpack = ShopOrBackpack.shop;
        TabButtonClick(CategoryLabel.all, shopOrBackpack);
    }



    private void OnBtn_shopPropsClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        shopOrBackpack = ShopOrBackpack.shop;
        TabPropsButtonClick(shopOrBackpack);
    }


    private void OnBtn_backpackDressClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        shopOrBackpack = ShopOrBackpack.backpack;
        TabButtonClick(CategoryLabel.all, shopOrBackpack);
    }

    private void OnBtn_filtrateClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        panel_filtrate.SetData(this, shopOrBackpack);
    }

    /// <summary>
    /// ListView row binder for store entries; the third argument is true only while no entry is
    /// selected.
    /// </summary>
    private void OnItemUpdate(GameObject item, object data)
    {
        item.GetOrAdd<ShopItemClick>().SetData((StoreConfigData)data, this, currentStoreConfigData == null);
    }

    /// <summary>
    /// Row binder for owned items, with the same selection flag as OnItemUpdate.
    /// </summary>
    private void OnBackpackItemUpdate(GameObject item, object data)
    {
        item.GetOrAdd<ShopItemClick>().SetData((Item)data, this, currentStoreConfigData == null);
    }


    /// <summary>
    /// Clears the selection, hides the props page and both dress button groups, then shows the
    /// group for the given mode. In backpack mode recycle and renew stay hidden until
    /// OnBackpackDressChange enables them for a chosen item.
    /// </summary>
    public void TabButtonClick(CategoryLabel tabs, ShopOrBackpack tempShopOrBackpack)
    {
        currentStoreConfigData = null;

        Comp_shopButtonRootInDressPage.SetActive(false);
        Comp_backpackButtonRootInDressPage.SetActive(false);
        Comp_propsRoot.SetActive(false);
        Comp_dressRoot.SetActive(true);
        Btn_filtrate.SetActive(true);


        if (tempShopOrBackpack == ShopOrBackpack.shop)
        {
            Comp_shopButtonRootInDressPage.SetActive(true);
            TabButtonShopClick(tabs);


        }
        else if (tempShopOrBackpack == ShopOrBackpack.backpack)
        {
            Comp_backpackButtonRootInDressPage.SetActive(true);
            Btn_recycle.SetActive(false);
            Btn_renew.SetActive(false);
            TabButtonBackpackClick(tabs);
        }
    }


    /// <summary>
    /// Shows the props page for the given mode. The shop branch hides the filter button and lists
    /// every prop in the store config; the backpack branch clears the detail panel when no props
    /// are owned. With zero entries ShowNoCategoryTip (isProp true) shows the tip and switches back
    /// to the dress page.
    /// </summary>
    public void TabPropsButtonClick(ShopOrBackpack tempShopOrBackpack)
    {
        currentStoreConfigData = null;
        Comp_shopButtonRootInPropsPage.SetActive(false);
        Comp_backpackButtonRootInPropsPage.SetActive(false);

        Comp_propsRoot.SetActive(true);
        Comp_dressRoot.SetActive(false);
        Btn_filtrate.SetActive(true);
        if (tempShopOrBackpack ==ShopOrBackpack.shop)
        {
            Comp_shopButtonRootInPropsPage.SetActive(true);
            Btn_filtrate.SetActive(false);
            listView_item.InitListView(GameManager.Instance.ConfigManager.StoreConfig.propsList, OnItemUpdate);
            ShowNoCategoryTip(GameManager.Instance.ConfigManager.StoreConfig.propsList.Count,true);
        }
        else if (tempShopOrBackpack == ShopOrBackpack.backpack)
        {
            Comp_backpackButtonRootInPropsPage.SetActive(true);
            if (propsList.Count<=0)
            {
                OnPropsItemClick(null);
            }
            listView_item.InitListView(propsList, OnBackpackItemUpdate);
            ShowNoCategoryTip(propsList.Count, true);

        }
    }


    /// <summary>
    /// Picks the store list for a category from the config lists indexed by localPlayer.sex; a
    /// category with no case, such as rahmen, keeps the new empty list, so the list view empties
    /// and the tip shows.
    /// </summary>
    void TabButtonShopClick(CategoryLabel tabs)
    {
        Btn_randomMatch.SetActive(true);
        List<StoreConfigData> list = new List<StoreConfigData>();
        switch (tabs)
        {
            case CategoryLabel.all:
                list = GameManager.Instance.ConfigManager.StoreConfig.allSellDressList[DataPool.Instance.localPlayer.sex];
                break;
            case CategoryLabel.hair:
                list = GameManager.Instance.ConfigManager.StoreConfig.hairList[DataPool.Instance.localPlayer.sex];
                break;
            case CategoryLabel.face:
                list = GameManager.Instance.ConfigManager.StoreConfig.faceList[DataPool.Instance.localPlayer.sex];
                break;
            case CategoryLabel.ear:
                list = GameManager.Instance.ConfigManager.StoreConfig.earList[DataPool.Instance.localPlayer.sex];
                break;
            case CategoryLabel.eye:
                list = GameManager.Instance.ConfigManager.StoreConfig.eyeList[DataPool.Instance.localPlayer.sex];
                break;
            case CategoryLabel.faceBelow:
                list = GameManager.Instance.ConfigManager.StoreConfig.faceBelowList[DataPool.Instance.localPlayer.sex];
                break;
            case CategoryLabel.faceMiddle:
                list = GameManager.Instance.ConfigManager.StoreConfig.faceMiddleList[DataPool.Instance.localPlayer.sex];
                break;
            case CategoryLabel.faceUp:
                list = GameManager.Instance.ConfigManager.StoreConfig.faceUpList[DataPool.Instance.localPlayer.sex];
                break;
            case CategoryLabel.hairOrnament:
                list = GameManager.Instance.ConfigManager.StoreConfig.hairOrnamentList[DataPool.Instance.localPlayer.sex];
                break;
            default:
                break;
        }
        listView_item.InitListView(list, OnItemUpdate);

        ShowNoCategoryTip(list.Count, false);
    }


    /// <summary>
    /// Records the category in shopTabs for later refreshes, then shows the matching owned list.
    /// The field list itself is assigned, not a copy.
    /// </summary>
    void TabButtonBackpackClick(CategoryLabel tabs)
    {
        shopTabs = tabs;
        Btn_randomMatch.SetActive(false);
        List<Item> list = new List<Item>();
        switch (tabs)
        {
            case CategoryLabel.all:
                list = clothesList;
                break;
            case CategoryLabel.hair:
                list = hairList;
                break;
            case CategoryLabel.face:
                list = faceList;
                break;
            case CategoryLabel.ear:
                list = earList;
                break;
            case CategoryLabel.eye:
                list = eyeList;
                break;
            case CategoryLabel.faceBelow:
                list = faceBelowList;
                break;
            case CategoryLabel.faceMiddle:
                list = faceMiddleList;
                break;
            case CategoryLabel.faceUp:
                list = faceUpList;
                break;
            case CategoryLabel.hairOrnament:
                list = hairOrnamentList;
                break;
            case CategoryLabel.rahmen:
                list = rahmenList;
                break;
            default:
                break;
        }
        listView_item.InitListView(list, OnBackpackItemUpdate);

        ShowNoCategoryTip(list.Count, false);
    }

    /// <summary>
    /// A count of zero or less shows the tip, and for props also swaps to the dress root; a
    /// positive count only hides the tip and leaves the roots as the caller set them.
    /// </summary>
    void ShowNoCategoryTip(int count,bool isProp)
    {
        if (count<=0)
        {
            Comp_Tips.SetActive(true);
            if (isProp)
            {
                Comp_propsRoot.SetActive(false);
                Comp_dressRoot.SetActive(true);
            }

        }
        else
        {
            Comp_Tips.SetActive(false);

        }
    }



    /// <summary>
    /// Restores the last saved outfit from the data pool.
    /// </summary>
    private void OnBtn_revertEquipClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        RevertEquip(DataPool.Instance.localPlayer.equips);
    }



    /// <summary>
    /// Dresses the preview with the given outfit, then empties clothCartList, because its try-on
    /// entries no longer match the preview. otherCartList is kept, so the badge can stay above
    /// zero.
    /// </summary>
    void RevertEquip(protocol.v2.EquipInfo equips)
    {
        DressHelper.ChangeDress(equips, customizableCharacter);

        clothCartList.Clear();
        SetClothesItemNum();
        currentStoreConfigData = null;
        SetMiniCategory(false);

    }

    /// <summary>
    /// With unowned pieces in the cart the outfit is not sent; the cart screen opens instead. After
    /// a successful purchase, OnPlayerBuyItemAnswerEvent calls this again with the cart emptied,
    /// which reaches the request.
    /// </summary>
    private void OnBtn_saveEquipClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        if (clothCartList.Count > 0)
        {
            ShoppingCarUI.ShowUI(this);

        }
        else
        {
            GameBackend.PlayerChangeEquipRequest(customizableCharacter.GetCurrentEquipInfo());
        }
    }

    /// <summary>
    /// Sex 0 takes the female random list, any other value the male one.
    /// </summary>
    private void OnBtn_randomMatchClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        List<SystemSettingConfig.RandomClothesConfig.SingleRandomDress> randomDressList = new List<SystemSettingConfig.RandomClothesConfig.SingleRandomDress>();
        if (DataPool.Instance.localPlayer.sex == 0)
        {
            randomDressList = GameManager.Instance.ConfigManager.SystemSettingConfig.randomClothesConfig.randomFemaleDress;
        }
        else
        {
            randomDressList = GameManager.Instance.ConfigManager.SystemSettingConfig.randomClothesConfig.randomMaleDress;

        }

        // An empty random list shows a prompt and leaves the preview unchanged.
        if (randomDressList.Count == 0)
        {
            MessageBox.Prompt(L10N.Localize("没有配置随机服装"), 3.0f);
            return;
        }


        // Random.Range with int arguments excludes the upper bound, so with 3 configured outfits
        // the index is 0, 1 or 2.
        int randomDressIndex = UnityEngine.Random.Range(0, randomDressList.Count);
        List<string> randomDressCodeList = randomDressList[randomDressIndex].singleRandomDressList;

        // The preview is first reset to the template outfit for the local player, which also
        // empties clothCartList, before the random pieces go on.
        protocol.v2.EquipInfo tempEquip = GameManager.Instance.ConfigManager.SystemSettingConfig.templateRoleConfig.GetInitEquip(DataPool.Instance.LocalUID);

        RevertEquip(tempEquip);
        for (int i = 0; i < randomDressCodeList.Count; i++)
        {
            // A code with no store entry is skipped; every other code goes through
            // OnShopDressChange, which puts the piece on and carts it when unowned.
            var tempStoreConfigData = GameManager.Instance.ConfigManager.StoreConfig.GetStoreConfigDataByCode(randomDressCodeList[i]);
            if (tempStoreConfigData == null)
            {
                continue;
            }
            OnShopDressChange(tempStoreConfigData);
        }
    }




    /// <summary>
    /// Acts only for a backpack dress with more than one copy and a selected store entry. The value
    /// of one copy is the last dayPriceList price times recycleMul, truncated to int, then
    /// multiplied by the copies beyond the first: price 100, recycleMul 0.35, Count 3 gives 35 × 2
    /// = 70. The request is sent only after the player confirms.
    /// </summary>
    private void OnBtn_recycleClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        if (currentItem.Count > 1)
        {

            if (currentItem.Info.IsDress)
            {
                if (currentStoreConfigData != null)
                {
                    float price_gold = 0;
                    float price_gem = 0;
                    if (currentStoreConfigData.IsNeedGem)
                        price_gem += currentStoreConfigData.dayPriceList[currentStoreConfigData.dayPriceList.Count - 1].price * currentStoreConfigData.recycleMul;
                    else if (currentStoreConfigData.IsNeedGold)
                        price_gold += currentStoreConfigData.dayPriceList[currentStoreConfigData.dayPriceList.Count - 1].price * currentStoreConfigData.recycleMul;
                    price_gem = (int)price_gem * (currentItem.Count - 1);
                    price_gold = (int)price_gold * (currentItem.Count - 1);
                    MessageBox.MsgBox(string.Format(L10N.Localize("此重复物品可分解成\n金币：{0},金水：{1},\n您是否确定分解"), price_gold, price_gem), null, true, (bool sure) =>
                    {
                        if (sure)
                        {
                            GameBackend.PlayerRecycleSingleItemRequest(currentItem.ID);
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Covers every owned item, dress or prop. A code is added to equipMoreThanOne once for each
    /// copy beyond the first, so three copies count twice.
    /// </summary>
    void RecycleAllItem()
    {
        List<string> equipMoreThanOne = new List<string>();
        List<string> totalEquip = new List<string>();
        for (int i = 0; i < DataPool.Instance.myItems.Count; i++)
        {
            if (totalEquip.Contains(DataPool.Instance.myItems[i].Info.code))
            {
                equipMoreThanOne.Add(DataPool.Instance.myItems[i].Info.code);
            }
            else
                totalEquip.Add(DataPool.Instance.myItems[i].Info.code);
        }
        float price_gold = 0;
        float price_gem = 0;
        for (int i = 0; i < equipMoreThanOne.Count; i++)
        {
            var tempStoreConfigData = GameManager.Instance.ConfigManager.StoreConfig.GetStoreConfigDataByCode(equipMoreThanOne[i]);
            if (tempStoreConfigData == null)
            {
                continue;
            }

            // Each extra copy adds the first dayPriceList price times recycleMul; the sums stay
            // float and are truncated only when shown.
            if (tempStoreConfigData.IsNeedGem)
                price_gem += tempStoreConfigData.dayPriceList[0].price * tempStoreConfigData.recycleMul;
            else if (tempStoreConfigData.IsNeedGold)
                price_gold += tempStoreConfigData.dayPriceList[0].price * tempStoreConfigData.recycleMul;


        }

        // With nothing to gain in either currency the player gets a prompt and no dialog.
        if (price_gold <= 0 && price_gem <= 0)
        {
            MessageBox.Prompt(L10N.Localize("没有可分解的物品"), 3.0f);
            return;
        }
        MessageBox.MsgBox(string.Format(L10N.Localize("此重复物品可分解成金币：{0}，\n金水：{1},您是否确定分解"), (int)price_gold, (int)price_gem), null, true, (bool sure) =>
        {
            if (sure)
            {
                // The request carries no item list, only the player's confirmation.
                GameBackend.PlayerRecycleItemRequest();
            }
        });
    }

    /// <summary>
    /// Renewal only queues the selected store entry in otherCartList, and only in backpack mode;
    /// OnBackpackDressChange keeps that selection even for an expired item so it can be renewed.
    /// </summary>
    private void OnBtn_renewClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        if (currentStoreConfigData != null)
        {
            if (shopOrBackpack == ShopOrBackpack.backpack)
            {
                SetOtherCartList(currentStoreConfigData);
            }
        }
    }

    private void OnBtn_AddToCartClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        SetOtherCartList(currentStoreConfigData);
    }

    /// <summary>
    /// Adds the selection, then goes through the cart button's handler, so an empty cart still
    /// gives the prompt.
    /// </summary>
    private void OnBtn_buyNowClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        SetOtherCartList(currentStoreConfigData);
        OnBtn_shoppingCartClick(null);
    }

    /// <summary>
    /// Gold and diamond icons open the same VIP screen with the same argument.
    /// </summary>
    private void OnImg_goldClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        VipUI.ShowUI(false);
    }

    private void OnImg_diamondClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        VipUI.ShowUI(false);
    }


    /// <summary>
    /// SetClothesItemNum both refreshes the badge and returns the merged cart count; at zero the
    /// cart screen does not open.
    /// </summary>
    private void OnBtn_shoppingCartClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        if (SetClothesItemNum() == 0)
        {
            MessageBox.Prompt("您未添加任何物品到购物车", 3f);
            return;
        }
        ShoppingCarUI.ShowUI(this);
    }


    /// <summary>
    /// Compares the saved outfit with the preview to decide whether to warn before leaving.
    /// </summary>
    private void OnBtn_backClick(UnityEngine.EventSystems.PointerEventData obj)
    {
        bool isChangeOldEquip = false;
        protocol.v2.EquipInfo currentEquipInfo = customizableCharacter.GetCurrentEquipInfo();
        // A different slot count already means the outfit changed.
        if (DataPool.Instance.localPlayer.equips.equipMap.Count != currentEquipInfo.equipMap.Count)
        {
            isChangeOldEquip = true;
        }
        else
        {
            #region 判断服装是否有变化

            // With equal counts, each saved slot key is looked up in the preview; a missing key or
            // a different code marks a change. Example: saved {1:"a", 2:"b"} against preview
            // {1:"a", 2:"c"} stops at key 2.
            for (int i = 0; i < DataPool.Instance.localPlayer.equips.equipMap.Count; i++)
            {
                protocol.v2.IntStrME current = currentEquipInfo.equipMap.Find((protocol.v2.IntStrME info) =>
                {
                    return info.key == DataPool.Instance.localPlayer.equips.equipMap[i].key;
                });
                if (current != null && DataPool.Instance.localPlayer.equips.equipMap[i].value != current.value)
                {
                    isChangeOldEquip = true;
                    break;
                }
                else if (current == null)
                {
                    isChangeOldEquip = true;
                    break;
                }

            }

            #endregion
        }

        // A non-empty cart takes priority over an unsaved outfit, so only the cart warning shows
        // when both apply; PopUI runs only on confirmation.
        if (SetClothesItemNum() > 0)
        {
            MessageBox.MsgBox(L10N.Localize("退出将会清空购物车物品，\n是否离开?"), string.Empty, true, (bool sure) =>
            {
                if (sure)
                {
                    GameManager.Instance.GUIManager.PopUI();
                }
            });
        }
        else if (isChangeOldEquip)
        {
            MessageBox.MsgBox(L10N.Localize("装扮暂未保存，是否离开？"), string.Empty, true, (bool sure) =>
            {
                if (sure)
                {
                    GameManager.Instance.GUIManager.PopUI();
                }
            });
        }
        else
        {
            GameManager.Instance.GUIManager.PopUI();
        }
    }

    /// <summary>
    /// Counts the merged cart from RealCartList, hides the badge at zero, otherwise writes the
    /// count, and returns it for the callers' checks.
    /// </summary>
    private int SetClothesItemNum()
    {
        int count = RealCartList().Count;
        if (count == 0)
        {
            Lbl_carItemNum.parent.SetActive(false);
        }
        else
        {
            Lbl_carItemNum.parent.SetActive(true);
            Lbl_carItemNum.SetText(count.ToString());
        }
        return count;
    }





    /// <summary>
    /// A null list is logged and the previous lists are kept. Otherwise all eleven lists are
    /// cleared and rebuilt. A dress goes into clothesList and into the list for its element's
    /// category label; a prop goes into propsList; any other item is left out.
    /// </summary>
    public virtual void OnItemListUpdate(List<Item> itemList)
    {
        if (itemList == null)
        {
            Debug.LogError("背包数据没下发");
            return;
        }
        rahmenList.Clear();
        clothesList.Clear();
        earList.Clear();
        eyeList.Clear();
        faceList.Clear();
        faceBelowList.Clear();
        faceMiddleList.Clear();
        faceUpList.Clear();
        hairList.Clear();
        hairOrnamentList.Clear();
        propsList.Clear();

        for (int i = 0; i < itemList.Count; i++)
        {
            if (itemList[i].Info.IsDress)
            {
                clothesList.Add(itemList[i]);
                try
                {
                    // If the element lookup returns null, reading categoryLabel throws; the catch
                    // logs the item code and the dress stays only in clothesList.
                    var label = GameManager.Instance.ConfigManager.ElementsDB.GetCharacterElementById(itemList[i].Info.childID).categoryLabel;
                    if (label == CategoryLabel.rahmen)
                    {
                        rahmenList.Add(itemList[i]);
                    }
                    else if (label == CategoryLabel.ear)
                    {
                        earList.Add(itemList[i]);

                    }
                    else if (label == CategoryLabel.eye)
                    {
                        eyeList.Add(itemList[i]);

                    }
                    else if (label == CategoryLabel.face)
                    {
                        faceList.Add(itemList[i]);

                    }
                    else if (label == CategoryLabel.faceBelow)
                    {
                        faceBelowList.Add(itemList[i]);

                    }
                    else if (label == CategoryLabel.faceMiddle)
                    {
                        faceMiddleList.Add(itemList[i]);

                    }
                    else if (label == CategoryLabel.faceUp)
                    {
                        faceUpList.Add(itemList[i]);

                    }
                    else if (label == CategoryLabel.hair)
                    {
                        hairList.Add(itemList[i]);

                    }
                    else if (label == CategoryLabel.hairOrnament)
                    {
                        hairOrnamentList.Add(itemList[i]);
                    }
                }
                catch (Exception)
                {

                    Debug.LogError(itemList[i].Info.code);
                }
            }
            else if (itemList[i].Info.IsProps)
            {
                propsList.Add(itemList[i]);
            }
        }

    }



    /// <summary>
    /// Creates the preview under the equips box and dresses it with the saved outfit; every method
    /// that reads customizableCharacter needs this to have run.
    /// </summary>
    private void InitEquips()
    {
        customizableCharacter = CustomizableCharacter.CreateEquips(transform.Find("Comp_topUI/Comp_dressRoot/Comp_equipsVipBox/Comp_equipsBox"));
        DressHelper.ChangeDress(DataPool.Instance.localPlayer.equips, customizableCharacter);
    }



    /// <summary>
    /// Dictionary.Add throws on a key that is already present, so this may run only once per
    /// instance.
    /// </summary>
    private void InitShopTabs()
    {
        miniCategoryDic.Add(CategoryLabel.ear, Comp_ear);
        miniCategoryDic.Add(CategoryLabel.eye, Comp_eye);
        miniCategoryDic.Add(CategoryLabel.face, Comp_face);
        miniCategoryDic.Add(CategoryLabel.faceBelow, Comp_faceBelow);
        miniCategoryDic.Add(CategoryLabel.faceMiddle, Comp_faceMiddle);
        miniCategoryDic.Add(CategoryLabel.faceUp, Comp_faceUp);
        miniCategoryDic.Add(CategoryLabel.hair, Comp_hair);
        miniCategoryDic.Add(CategoryLabel.hairOrnament, Comp_hairOrnament);
    }



    /// <summary>
    /// With addListeners true, which only SetData passes, each marker's animation end hides its own
    /// Img_animation child; the foreach variable is fresh per iteration in C#, so each lambda hides
    /// its own marker. All markers are then hidden and re-shown for each category label the preview
    /// currently wears.
    /// </summary>
    void SetMiniCategory(bool addListeners)
    {
        foreach (var item in miniCategoryDic)
        {
            if (addListeners)
                item.Value.Find("Img_animation").GetComponent<USpriteAnimation>().onFinished.AddListener(() => item.Value.Find("Img_animation").SetActive(false));
            item.Value.SetActive(false);
        }


        foreach (var item in customizableCharacter.GetCurrentConfig())
        {
            if (item.Value != null && miniCategoryDic.ContainsKey(item.Value.categoryLabel))
            {
                miniCategoryDic[item.Value.categoryLabel].SetActive(true);
            }
        }
    }








    /// <summary>商城中脱掉某一类服装</summary>
    /// <param name="_storeConfigData"></param>
    /// <param name="callback"></param>
    public void TakeOffElementCategory(StoreConfigData _storeConfigData,System.Action callback)
    {
            // A piece that cannot come off is replaced by the one saved for that category; the
            // saved code is looked up as a store entry and tried on in its place.
            CharacterElement element = GameManager.Instance.ConfigManager.ElementsDB.GetCharacterElementById(_storeConfigData.itemInfo.childID);
            if (element.CanTakeOff == false)
            {
                string elementCode = DataPool.Instance.localPlayer.equips.equipMap.Find((protocol.v2.IntStrME info) => { return info.key == (int)element.category; }).value;
                _storeConfigData = GameManager.Instance.ConfigManager.StoreConfig.GetStoreConfigDataByCode(elementCode);
                if (_storeConfigData == null)
                {
                    // A saved piece with no store entry (a default one) goes back on as it is, and
                    // the category leaves the cart.
                    customizableCharacter.ChangeElement(GameManager.Instance.ConfigManager.ElementsDB.GetCharacterElementById(GameManager.Instance.ConfigManager.ItemConfig.GetDressIDByItemID(elementCode)), element.category);
                    SetClothCartList(element.category, null);
                }
            }
        // A removable piece goes through OnShopDressChange, which takes it off when that exact
        // element is worn; the callback runs after either path.
        if (_storeConfigData != null)
            OnShopDressChange(_storeConfigData);
        if (callback != null)
            callback();
    }




    /// <summary>背包服饰选中</summary>
    /// <param name="_item"></param>
    /// <param name="_storeConfigData"></param>
    public void OnBackpackDressChange(Item _item, StoreConfigData _storeConfigData)
    {
        // Both buttons start hidden for every selection.
        currentItem = _item;
        Btn_recycle.SetActive(false);
        Btn_renew.SetActive(false);

        // A timed item whose store entry is open for purchase gets the renew button. When the time
        // left from server time is below zero hours, the item is only selected, for renewal, and
        // is not put on the preview.
        if (currentItem.validityTime != 0 && _storeConfigData.openBuy)
        {
            Btn_renew.SetActive(true);
            var remaining = GameData.Instance.GetDifferenceDateTimeByMilliseconds(DataPool.Instance.ServerTimeUtc, currentItem.validityTime);
            if (remaining.TotalHours < 0)
            {
                currentStoreConfigData = _storeConfigData;
                return;
            }
        }
        else
        {
            // Items without a time limit, or whose entry is not open for purchase, get the recycle
            // button only when more than one copy is owned.
            if (currentItem.Count > 1)
                Btn_recycle.SetActive(true);
        }
        OnShopDressChange(_storeConfigData);
    }

    /// <summary>商城服饰选中</summary>
    /// <param name="_storeConfigData"></param>
    public void OnShopDressChange(StoreConfigData _storeConfigData)
    {
        // Sets the selection before any preview change, so it holds even if the preview is
        // missing.
        currentStoreConfigData = _storeConfigData;

        var element = GameManager.Instance.ConfigManager.ElementsDB.GetCharacterElementById(_storeConfigData.itemInfo.childID);
        bool isTakeOff = false;
        // Unity's bool conversion is false for a null or destroyed object, so without a preview no
        // clothes change, no cart update and the selection is the only effect.
        if (customizableCharacter)
        {
            // A removable element toggles: clicking the worn one takes it off and drops its cart
            // slot; any other element is put on. A non-removable element is always put on.
            if (element.CanTakeOff)
            {
                CharacterElement worn = customizableCharacter.GetCurrent(element.category);

                if (worn == element)
                {
                    customizableCharacter.ChangeElement(null, element.category);
                    isTakeOff = true;
                }
                else
                {
                    customizableCharacter.ChangeElement(element);
                }
            }
            else
            {
                customizableCharacter.ChangeElement(element);
            }

            if (isTakeOff)
                SetClothCartList(element.category, null);
            else
                SetClothCartList(element.category, _storeConfigData);
        }

        // Markers are refreshed after every change, whether something was put on or taken off.
        SetMiniCategory(false);
    }


    /// <summary>
    /// A null entry clears the category's cart slot.
    /// </summary>
    void SetClothCartList(CharacterElement.ElementCategory category,StoreConfigData storeConfigData)
    {
        if (storeConfigData == null)
        {
            clothCartList.Remove(category);
            SetClothesItemNum();
            return;
        }
        CharacterElement element = GameManager.Instance.ConfigManager.ElementsDB.GetCharacterElementById(storeConfigData.itemInfo.childID);

        // Ownership is matched by code against every owned item; an unowned piece plays its slot's
        // marker animation and takes the category slot, while an owned piece clears that slot.
        var equip = DataPool.Instance.myItems.Find((Item info) => { return info.Info.code == storeConfigData.code; });
        if (equip == null)
        {
            if (miniCategoryDic.ContainsKey(element.categoryLabel))
            {
                USpriteAnimation anim = miniCategoryDic[element.categoryLabel].Find("Img_animation").GetComponent<USpriteAnimation>();
                anim.transform.SetActive(true);
                anim.enabled = true;
                anim.ResetToBeginning();
            }
            clothCartList[category] = storeConfigData;
        }
        else
        {
            if (clothCartList.ContainsKey(category))
                clothCartList.Remove(category);
        }
        // The element can hide other categories; any carted piece in those is dropped, since it is
        // no longer shown on the preview.
        if (element != null)
        {
            foreach (var item in element.hideCategorys)
            {
                if (clothCartList.ContainsKey(item))
                {
                    clothCartList.Remove(item);
                }
            }
        }

        SetClothesItemNum();
    }


    /// <summary>
    /// An entry already in the list is not added again, so repeated clicks only refresh the badge.
    /// </summary>
    void SetOtherCartList(StoreConfigData storeConfigData)
    {
        if (!otherCartList.Contains(storeConfigData))
        {
            MessageBox.Prompt(string.Format(L10N.Localize("添加<color=#fec017>{0}</color>进入购物车"), storeConfigData.name), 3f);
            otherCartList.Add(storeConfigData);
        }
        SetClothesItemNum();
    }



    /// <summary>获得真正的购物车列表</summary>
    /// <returns></returns>
    public List<StoreConfigData> RealCartList()
    {
        List<StoreConfigData> list = new List<StoreConfigData>();
        List<StoreConfigData> tempOtherCartList = new List<StoreConfigData>();
        tempOtherCartList.AddRange(otherCartList);
        foreach (var item in clothCartList)
        {
            var cartItem = tempOtherCartList.Find((StoreConfigData info) => { return info.code == item.Value.code; });
            if (cartItem != null)
            {
                tempOtherCartList.Remove(cartItem);
                continue;
            }
            else
                list.Add(item.Value);
        }
        list.AddRange(tempOtherCartList);

        return list;

    }





    /// <summary>
    /// Selects a prop and fills the detail panel; null clears the name, description and icon.
    /// </summary>
    public void OnPropsItemClick(StoreConfigData _storeConfigData)
    {
        currentStoreConfigData = _storeConfigData;
        if (_storeConfigData == null)
        {
            Lbl_name.SetText(string.Empty);
            Lbl_des.SetText(string.Empty);
            var item = Img_IconBox.GetComponentInChildren<ItemIconView>(true);
            if (item)
            {
                // Destroy only takes effect at the end of the frame, so the icon is detached first
                // to leave the box empty at once.
                item.transform.SetParent(null, false);
                UnityEngine.Object.Destroy(item.gameObject);
            }

            return;
        }
        Lbl_name.SetText(currentStoreConfigData.name);
        Lbl_des.SetText(currentStoreConfigData.desc);
        ItemIconView.GetOrCreateIconView(Img_IconBox, _storeConfigData.itemInfo.icon, ItemIconView.IconSize.Large);

    }





    /// <summary>
    /// Order matters: the backpack lists come before the first tab draws them, the preview before
    /// the markers, and InitShopTabs before SetMiniCategory(true). shopOrBackpack still holds its
    /// default, the first enum member shop, so the screen opens on the shop's all-dress tab.
    /// </summary>
    public void SetData()
    {
        GuideUI.ShowUI(2);
        OnItemListUpdate(DataPool.Instance.myItems);
        Lbl_playerName.SetText(DataPool.Instance.localPlayer.name);
        InitEquips();
        InitShopTabs();
        SetMiniCategory(true);

        TabButtonClick(CategoryLabel.all,shopOrBackpack);
        UpdateMoneyUI();
    }








    /// <summary>
    /// The diamond label shows the player's money and the gold label shows gold.
    /// </summary>
    private void UpdateMoneyUI()
    {
        Lbl_diamondNum.SetText(DataPool.Instance.localPlayer.money.ToString());
        Lbl_goldNum.SetText(DataPool.Instance.localPlayer.gold.ToString());
    }

    /// <summary>
    /// Loads the screen by prefab name and runs SetData in the load callback.
    /// </summary>
    public static void ShowUI()
    {
        GameManager.Instance.GUIManager.LoadUI<ShopUI>("ShopUI", (script) =>
        {
            script.SetData();
        });
    }
}
