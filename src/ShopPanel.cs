/*
 * Builds and runs a horizontally scrolling shop menu from the shop item list in the general
 * configs asset. init rebuilds the entries by cloning a template for each item, priced either from
 * the in-app purchase SKU list or from in-game costs. It then appends pack entries built from
 * registered client-side events and widens the layout to fit them all. show scrolls to the section
 * picked by the static startType. Each entry keeps an identifier as text in its
 * MouseDownMethodCall arg1, and buyItem spends diamonds, updates coins or energy, saves user
 * settings and refreshes the header values. Entries are named after their item type, or after the
 * event id for packs, and later lookups depend on those names.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Network;

public class ShopPanel : MenuPanelBase
{
    /// <summary>
    /// Static, so one value is shared by every panel and must be set before show runs.
    /// NonSerialized keeps Unity from storing it, so only code sets it. 0, 1, 2 and 3 pick the
    /// opening section in findOpeningPosition, and any other value leaves the scroll position as it
    /// is.
    /// </summary>
    [NonSerialized]
    public static int startType;
    /// <summary>
    /// Cloned once per entry. Children are reached by index: 0 takes the click, 1 holds the gain
    /// text and currency icon, 2 the item icon, 3 the cost text and cost currency icon, and 4 and 5
    /// are written only for the energy fill and capacity entries.
    /// </summary>
    [SerializeField]
    public RectTransform shopItemTemplate;
    [SerializeField]
    public RectTransform shopItemsLayout;
    [SerializeField]
    public Material grayscaleMaterial;

    /// <summary>
    /// Builds the entries once at init. closeMe does not rebuild them, so a reopened panel reuses
    /// the same entries.
    /// </summary>
    public override void init()
    {
        populateShopItems();
    }

    public override void show()
    {
        // Hides the object selection panel and replaces the shared header title while the shop is
        // open.
        ProgressPanelsV2.instance.SelectObjectsPanel.gameObject.SetActive(false);
        ProgressPanelsV2.instance.changeMenuHeaderText(Loc.getString(Loc.ID.ui_text_shop), Color.white);
        animatedMenuElement.showAnimated();
        // Runs after the show animation starts, so the scroll jump happens on the entries that
        // populateShopItems already laid out.
        findOpeningPosition();
    }

    protected override void closeMe()
    {
        animatedMenuElement.hideAnimated();
    }

    protected override void destroyed()
    {
    }

    protected override void setupInfo(string arg)
    {
    }

    /// <summary>
    /// The scroll positions are fixed and do not depend on where the matching entry sits. 0 jumps
    /// to the left edge, 1 and 2 jump to 0.99, and 3 jumps to the right edge on every child without
    /// checking names. For 0, 1 and 2, the jump happens only if a child with the matching type name
    /// exists. Otherwise the position stays at the 0 that populateShopItems set.
    /// </summary>
    void findOpeningPosition()
    {
        for (int i = 0; i < shopItemsLayout.childCount; i++)
        {
            if (startType == 0)
            {
                if (shopItemsLayout.GetChild(i).name == "KOIN")
                {
                    // The ScrollRect is expected two levels above the layout, on the layout's
                    // grandparent.
                    shopItemsLayout.parent.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
                    break;
                }
            }
            else if (startType == 1)
            {
                if (shopItemsLayout.GetChild(i).name == "DIAMOND")
                {
                    shopItemsLayout.parent.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0.99f;
                    break;
                }
            }
            else if (startType == 2)
            {
                if (shopItemsLayout.GetChild(i).name == "ENERGY")
                {
                    shopItemsLayout.parent.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0.99f;
                    break;
                }
            }
            else if (startType == 3)
            {
                shopItemsLayout.parent.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition = 1f;
            }
        }
    }

    /// <summary>
    /// Clears the layout and rebuilds every entry from the config list, then adds pack entries and
    /// sets the layout width. The array index i becomes the click argument, so the entry order
    /// follows the config order.
    /// </summary>
    void populateShopItems()
    {
        // Clearing first keeps a second call from stacking duplicate entries.
        GloFu.destroyChildren(shopItemsLayout);
        int length = ResLoad.instance.generalConfigsAsset.shopItems.Length;
        for (int i = 0; i < length; i++)
        {
            // An ENERGY_CAPACITY item gets an entry only when it is the last item in the list.
            // That entry gets no name, icon or text, and the click component on its child 5 is
            // turned off.
            if (ResLoad.instance.generalConfigsAsset.shopItems[i].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.ENERGY_CAPACITY)
            {
                if (i == ResLoad.instance.generalConfigsAsset.shopItems.Length - 1)
                {
                    RectTransform shopEntry = Instantiate(shopItemTemplate, shopItemTemplate.position, shopItemTemplate.rotation);
                    shopEntry.SetParent(shopItemsLayout, false);
                    shopEntry.GetChild(5).GetComponent<MouseDownMethodCall>().enabled = false;
                }
            }
            else
            {
                // Diamond and pack items use store prices only when billing is on, the network
                // client is connected and the SKU list already holds entries. In every other case
                // they fall through to the in-game cost path below.
                if ((ResLoad.instance.generalConfigsAsset.shopItems[i].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.DIAMOND || ResLoad.instance.generalConfigsAsset.shopItems[i].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.PACK) 
                    && Settings.instance.features.inAppBilling && NetworkClient.instance.connected && GlobalController.inAppPurchase.skuInfos.Count > 0)
                {
                    getIAPItem(i);
                    continue;
                }
                // A pack that is not sold through the store gets no entry here. Packs appear
                // instead through checkIfStartedPackAvailable, from client-side events.
                if (ResLoad.instance.generalConfigsAsset.shopItems[i].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.PACK)
                {
                    continue;
                }
                RectTransform shopEntry = Instantiate(shopItemTemplate, shopItemTemplate.position, shopItemTemplate.rotation);
                shopEntry.SetParent(shopItemsLayout, false);
                // The entry name is the item type. findOpeningPosition and buyItem look entries up
                // by this name, so two items of the same type share one name and Find returns the
                // first of them.
                shopEntry.name = ResLoad.instance.generalConfigsAsset.shopItems[i].itemType.ToString();
                shopEntry.GetChild(2).GetComponent<Image>().sprite = ResLoad.instance.generalConfigsAsset.shopItems[i].getIcon_shop;
                // The energy, energy fill and ad items stop after their name and icon are set.
                // Their texts, click argument and activation stay as the template has them.
                if (ResLoad.instance.generalConfigsAsset.shopItems[i].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.ENERGY)
                {
                    continue;
                }
                if (ResLoad.instance.generalConfigsAsset.shopItems[i].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.ENERGY_FILL)
                {
                    continue;
                }
                if (ResLoad.instance.generalConfigsAsset.shopItems[i].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.ENERGY_FROM_AD)
                {
                    continue;
                }
                shopEntry.GetChild(1).GetChild(0).GetComponent<LocalizationUIElement>().text = ResLoad.instance.generalConfigsAsset.shopItems[i].gainAmount.ToString();
                shopEntry.GetChild(3).GetChild(0).GetComponent<LocalizationUIElement>().text = ResLoad.instance.generalConfigsAsset.shopItems[i].costAmount.ToString();
                shopEntry.GetChild(1).GetChild(0).GetComponent<LocalizationUIElement>().color = ResLoad.instance.generalConfigsAsset.shopItems[i].textColor;
                shopEntry.GetChild(1).GetChild(1).GetComponent<Image>().sprite = GloFu.getCurrencyImage(ResLoad.instance.generalConfigsAsset.shopItems[i].itemType);
                // A null cost currency sprite means the item is priced without an icon. The icon
                // object is destroyed, so only the cost number shows.
                Sprite costCurrency = GloFu.getCurrencyImage(ResLoad.instance.generalConfigsAsset.shopItems[i].costType);
                if (costCurrency != null)
                {
                    shopEntry.GetChild(3).GetChild(1).GetComponent<Image>().sprite = costCurrency;
                }
                else
                {
                    Destroy(shopEntry.GetChild(3).GetChild(1).gameObject);
                }
                // The index is stored as text and refers to the position in the config list, not
                // to the position in the layout.
                shopEntry.GetChild(0).GetComponent<MouseDownMethodCall>().arg1 = i.ToString();
                shopEntry.gameObject.SetActive(true);
            }
        }
        // Packs are appended before the width is measured, so they are counted in it.
        checkIfStartedPackAvailable();
        GridLayoutGroup grid = shopItemsLayout.GetComponent<GridLayoutGroup>();
        // Example: with a cell width of 200 and spacing of 20, five children give 5 × 220 − 20 =
        // 1080. With no children, the width comes out as −20.
        float cellWidth = grid.cellSize.x + grid.spacing.x;
        float displayWidth = (shopItemsLayout.childCount * cellWidth) - grid.spacing.x;

        Vector2 shopLayoutSizeDelta = shopItemsLayout.sizeDelta;
        shopLayoutSizeDelta.x = displayWidth;
        shopItemsLayout.sizeDelta = shopLayoutSizeDelta;
        // Resets the scroll to the left edge. findOpeningPosition moves it when the panel is
        // shown.
        shopItemsLayout.parent.parent.GetComponent<ScrollRect>().horizontalNormalizedPosition = 0f;
    }

    /// <summary>
    /// Builds one entry for each SKU whose productId, parsed as an integer, equals the item's
    /// shopItemID. A productId that does not parse yields 0, so it matches a shopItemID of 0. The
    /// count is read before queryInventory is requested, so an empty list produces no entry in this
    /// call.
    /// </summary>
    void getIAPItem(int itemIndex)
    {
        int skuInfosCount = GlobalController.inAppPurchase.skuInfos.Count;
        if (skuInfosCount < 1)
        {
            GlobalController.inAppPurchase.queryInventory();
        }
        int ProductIDINT = 0;
        for (int i = 0; i < skuInfosCount; i++)
        {
            int.TryParse(GlobalController.inAppPurchase.skuInfos[i].productId, out ProductIDINT);
            if (ProductIDINT == ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].shopItemID)
            {
                if (ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.PACK)
                {
                    continue;
                }
                RectTransform shopEntry = Instantiate(shopItemTemplate, shopItemTemplate.position, shopItemTemplate.rotation);
                shopEntry.SetParent(shopItemsLayout, false);
                shopEntry.name = ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].itemType.ToString();
                shopEntry.GetChild(2).GetComponent<Image>().sprite = ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].getIcon_shop;
                shopEntry.GetChild(1).GetChild(0).GetComponent<LocalizationUIElement>().text = ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].gainAmount.ToString();
                // The cost text is the store's price string instead of costAmount.
                shopEntry.GetChild(3).GetChild(0).GetComponent<LocalizationUIElement>().text = GlobalController.inAppPurchase.skuInfos[i].price;
                shopEntry.GetChild(1).GetChild(0).GetComponent<LocalizationUIElement>().color = ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].textColor;
                shopEntry.GetChild(1).GetChild(1).GetComponent<Image>().sprite = GloFu.getCurrencyImage(ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].itemType);

                Sprite costCurrency = GloFu.getCurrencyImage(ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].costType);
                if (costCurrency != null)
                {
                    shopEntry.GetChild(3).GetChild(1).GetComponent<Image>().sprite = costCurrency;
                }
                else
                {
                    Destroy(shopEntry.GetChild(3).GetChild(1).gameObject);
                }

                // The cost currency icon is hidden because the store price string stands on its
                // own.
                shopEntry.GetChild(3).GetChild(1).gameObject.SetActive(false);
                // The click argument is the config index, just as in the in-game path.
                shopEntry.GetChild(0).GetComponent<MouseDownMethodCall>().arg1 = itemIndex.ToString();
                shopEntry.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Dispatches on the item type at itemIndex, and each branch either charges diamonds or defers
    /// to another system. Messages are anchored to the entry found by type name.
    /// </summary>
    public void buyItem(int itemIndex)
    {
        // Removes any floating texts still showing, walking backward, so only the new message
        // appears.
        if (ProgressPanelsV2.instance.floatingTextHolder.childCount > 0)
        {
            for (int i = ProgressPanelsV2.instance.floatingTextHolder.childCount - 1; i > -1; i--)
            {
                Destroy(ProgressPanelsV2.instance.floatingTextHolder.GetChild(i).gameObject);
            }
        }

        // The entry is found by its name, the item type: items without an entry move the later ones.
        Transform itemEntry = shopItemsLayout.Find(ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].itemType.ToString());

        if (ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.DIAMOND && Settings.instance.features.inAppBilling)
        {
            // With billing on, a diamond purchase goes to the store under the shopItemID as its
            // product id. This method does not handle the outcome.
            GlobalController.inAppPurchase.purchaseProduct(ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].shopItemID.ToString());
            return;
        }
        else if (ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.DIAMOND && !Settings.instance.features.inAppBilling)
        {
            if (ScoreCounter.instance.payWithDiamonds(-ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].gainAmount))
            {

            }
        }
        else if (ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.KOIN)
        {
            // payWithDiamonds returning true means the cost was taken. Only then are the coins
            // added.
            if (ScoreCounter.instance.payWithDiamonds((int)ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].costAmount))
            {
                ScoreCounter.instance.playerCoins += ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].gainAmount;

                // Coins are stored as an integer string, saved asynchronously, and then shown in
                // the header.
                Settings.setSettingUser(DatabaseEscape.KeyValueUser.koins, DataUtils.intToString((int)ScoreCounter.instance.playerCoins));
                Settings.saveSettingsUserAsync();

                ProgressPanelsV2.instance.updateCoinValue();
            }
            else
            {
                ProgressPanelsV2.instance.showFloatingText(Loc.getString(Loc.ID.ui_text_not_enough_diamonds), itemEntry.transform);
            }
        }
        else if (ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.PACK)
        {
            if (ScoreCounter.instance.payWithDiamonds((int)ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].costAmount))
            {

            }
        }
        else if (ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.ENERGY)
        {
            // Full energy is checked before charging. The gain is added as is, so 95 plus a gain
            // of 10 stores 105.
            if (ScoreCounter.instance.playerEnergy >= 100f)
            {
                ProgressPanelsV2.instance.showFloatingText(Loc.getString(Loc.ID.ui_text_full_energy), itemEntry.transform);
                return;
            }
            if (ScoreCounter.instance.payWithDiamonds((int)ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].costAmount))
            {
                GloFu.playAudioInSpot(GlobalController.activeCamera.position, ResLoad.instance.returnAudioFile(ResLoad.SOUNDEFFCLIPS.menu_fill_energy_single), 1f);
                ScoreCounter.instance.playerEnergy += ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].gainAmount;

                // The format "#.000" keeps three decimals and drops a leading zero, so 0.5 is
                // stored as ".500".
                Settings.setSettingUser(DatabaseEscape.KeyValueUser.energy, ScoreCounter.instance.playerEnergy.ToString("#.000"));
                Settings.saveSettingsUserAsync();

                ProgressPanelsV2.instance.updateEnergyValue();

                // Adds a notification event for the single energy purchase, passing this panel's
                // transform.
                NotificationEventDispatcher.instance.AddEventToNotificationEventList(Loc.ID.shop_energy_add_1, transform);
            }
            else
            {
                ProgressPanelsV2.instance.showFloatingText(Loc.getString(Loc.ID.ui_text_not_enough_diamonds), itemEntry.transform);
            }
        }
        else if (ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.ENERGY_FILL)
        {
            if (ScoreCounter.instance.playerEnergy >= 100f)
            {
                ProgressPanelsV2.instance.showFloatingText(Loc.getString(Loc.ID.ui_text_full_energy), itemEntry.transform);
                return;
            }
            //Ceil will rond the number up to the next integer, for example 4.1 will be 5 and 42.7 will be 43
            double amountRefill = System.Math.Ceiling((100f - ScoreCounter.instance.playerEnergy) / 10f);
            if (ScoreCounter.instance.payWithDiamonds((int)(ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].costAmount * amountRefill)))
            {
                GloFu.playAudioInSpot(GlobalController.activeCamera.position, ResLoad.instance.returnAudioFile(ResLoad.SOUNDEFFCLIPS.menu_fill_energy_full), 1f);
                ScoreCounter.instance.playerEnergy += ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].gainAmount * (float)amountRefill;

                Settings.setSettingUser(DatabaseEscape.KeyValueUser.energy, ScoreCounter.instance.playerEnergy.ToString("#.000"));
                Settings.saveSettingsUserAsync();

                // After a fill, the entry shows the max label on child 4 and "0" on child 5's
                // nested text. These children are written only here.
                itemEntry.GetChild(4).GetChild(0).GetComponent<LocalizationUIElement>().text = Loc.getString(Loc.ID.ui_max);
                itemEntry.GetChild(5).GetChild(0).GetChild(0).GetComponent<LocalizationUIElement>().text = "0";
                ProgressPanelsV2.instance.updateEnergyValue();
            }
            else
            {
                ProgressPanelsV2.instance.showFloatingText(Loc.getString(Loc.ID.ui_text_not_enough_diamonds), itemEntry.transform);
            }
        }
        else if (ResLoad.instance.generalConfigsAsset.shopItems[itemIndex].itemType == GeneralConfigsAsset.SHOP_ITEM_TYPE.ENERGY_FROM_AD)
        {
            // No diamonds are spent here. The request goes to the guide as a watch ad event, and
            // only when the ad agent exists and a rewarded video is ready.
            if (GlobalController.instance.supersonic != null && Supersonic.Agent.isRewardedVideoAvailable())
            {
                foxGuide.instance.foxGuideEventReceived(Loc.ID.ui_watch_ad, "IAP_Store");
            }
        }
    }

    /// <summary>
    /// Marks each registered event whose eventId matches as completed, then destroys the layout
    /// children named with that id. Those names come from parsePackItem. The event count is read
    /// once, before the backward walk.
    /// </summary>
    public void packItemBought(int eventID)
    {
        int serverEventsListCount = ClientSideEvents.instance.registeredEvents.Count;

        for (int i = serverEventsListCount - 1; i >= 0; i--)
        {
            if (eventID == ClientSideEvents.instance.registeredEvents[i].eventId)
            {
                ClientSideEvents.instance.eventCompleted(eventID);

                for (int x = shopItemsLayout.childCount - 1; x >= 0; x--)
                {
                    if (shopItemsLayout.GetChild(x).name == eventID.ToString())
                    {
                        Destroy(shopItemsLayout.GetChild(x).gameObject);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds a pack entry for each registered event of a pack type. With billing on, a pack is shown
    /// only if a SKU's numeric productId equals the event type. With billing off, every pack is
    /// shown and gets −1 as its SKU index.
    /// </summary>
    void checkIfStartedPackAvailable()
    {
        int clientSideEventsCount = ClientSideEvents.instance.registeredEvents.Count;
        for (int i = 0; i < clientSideEventsCount; i++)
        {
            if (checkIfPack(ClientSideEvents.instance.registeredEvents[i].eventType))
            {
                if (Settings.instance.features.inAppBilling)
                {
                    int IAPIndex = getIAPIndex(ClientSideEvents.instance.registeredEvents[i].eventType);
                    if (IAPIndex != -1)
                    {
                        parsePackItem(i, IAPIndex);
                    }
                }
                else
                {
                    parsePackItem(i, -1);
                }
            }
        }
    }

    /// <summary>
    /// Only the starter pack and the two event pack types count as packs.
    /// </summary>
    bool checkIfPack(int eventType)
    {
        if (eventType == (int)Gval.CLIENTSIDEEVENTS.STARTER_PACK || eventType == (int)Gval.CLIENTSIDEEVENTS.EVENT_PACK_1 || eventType == (int)Gval.CLIENTSIDEEVENTS.EVENT_PACK_2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the index of the first SKU whose parsed productId equals the event type, or −1 if
    /// none does. As in getIAPItem, an empty list stays empty for this call while queryInventory is
    /// requested.
    /// </summary>
    int getIAPIndex(int eventType)
    {
        int skuInfosCount = GlobalController.inAppPurchase.skuInfos.Count;
        if (skuInfosCount < 1)
        {
            GlobalController.inAppPurchase.queryInventory();
        }
        int ProductIDINT = 0;
        for (int i = 0; i < skuInfosCount; i++)
        {
            int.TryParse(GlobalController.inAppPurchase.skuInfos[i].productId, out ProductIDINT);
            if (ProductIDINT == eventType)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Loads the pack template from Resources on every call and parents it to the layout. The entry
    /// name is the event id, which packItemBought relies on.
    /// </summary>
    void parsePackItem(int eventIndex, int IAPItemIndex)
    {
        RectTransform packEntry = Instantiate(Resources.Load<RectTransform>("Prefabs/Menu/Templates/ShopPackItemTemplate"), Vector3.zero, Quaternion.identity, shopItemsLayout);
        packEntry.name = ClientSideEvents.instance.registeredEvents[eventIndex].eventId.ToString();
        packEntry.GetChild(1).GetComponent<LocalizationUIElement>().text = Loc.getString((Loc.ID)ClientSideEvents.instance.registeredEvents[eventIndex].eventDescId);
        packEntry.GetChild(2).GetComponent<Image>().sprite = GloFu.getMenuImage(ResLoad.EMenuImages.UI_Icon_Starter_pack);

        int daysLeft; int hoursLeft; int minsLeft;
        // Only the starter pack shows a countdown, and only when timeToEnd returns true. Example:
        // the available label followed by "2d 5h 30m" on the next line.
        if (ClientSideEvents.instance.registeredEvents[eventIndex].eventType == (int)Gval.CLIENTSIDEEVENTS.STARTER_PACK && ClientSideEvents.instance.registeredEvents[eventIndex].timeToEnd(out daysLeft, out hoursLeft, out minsLeft))
        {
            packEntry.GetChild(7).GetComponent<LocalizationUIElement>().text = string.Format("{0}\n{1}d {2}h {3}m", Loc.getString(Loc.ID.ui_text_available), daysLeft, hoursLeft, minsLeft);
            packEntry.GetChild(7).gameObject.SetActive(true);
        }
        // Each reward row is turned on only when its amount is above zero. A zero or negative
        // amount leaves the row as the template has it.
        if (ClientSideEvents.instance.registeredEvents[eventIndex].reward_koins > 0)
        {
            packEntry.GetChild(3).GetChild(0).GetChild(0).GetComponent<LocalizationUIElement>().text = ClientSideEvents.instance.registeredEvents[eventIndex].reward_koins.ToString();
            packEntry.GetChild(3).GetChild(0).GetChild(1).GetComponent<Image>().sprite = GloFu.getMenuImage(ResLoad.EMenuImages.CURRENCY_Koin);
            packEntry.GetChild(3).GetChild(0).gameObject.SetActive(true);
        }
        if (ClientSideEvents.instance.registeredEvents[eventIndex].reward_diamonds > 0)
        {
            packEntry.GetChild(3).GetChild(1).GetChild(0).GetComponent<LocalizationUIElement>().text = ClientSideEvents.instance.registeredEvents[eventIndex].reward_diamonds.ToString();
            packEntry.GetChild(3).GetChild(1).GetChild(1).GetComponent<Image>().sprite = GloFu.getMenuImage(ResLoad.EMenuImages.UI_DiamondIcon);
            packEntry.GetChild(3).GetChild(1).gameObject.SetActive(true);
        }

        // A reward tied to a global type fills child 4 through tryFindItemType.
        if (ClientSideEvents.instance.registeredEvents[eventIndex].globalType != (int)Gval.GLOBALTYPE.None)
        {
            tryFindItemType((Gval.GLOBALTYPE)ClientSideEvents.instance.registeredEvents[eventIndex].globalType, packEntry);
        }

        if (Settings.instance.features.inAppBilling)
        {
            // IAPItemIndex must be a valid SKU index here. checkIfStartedPackAvailable passes −1
            // only when billing is off.
            packEntry.GetChild(5).GetChild(0).GetComponent<LocalizationUIElement>().text = GlobalController.inAppPurchase.skuInfos[IAPItemIndex].price;
            int ProductIDINT;
            int.TryParse(GlobalController.inAppPurchase.skuInfos[IAPItemIndex].productId, out ProductIDINT);
            // A pack's click argument is the parsed product id, which equals the event type, not a
            // config index.
            packEntry.GetChild(0).GetComponent<MouseDownMethodCall>().arg1 = ProductIDINT.ToString();
        }
        else
        {
            packEntry.GetChild(5).GetChild(0).GetComponent<LocalizationUIElement>().text = "99.99€";
        }
    }

    /// <summary>
    /// Fills child 4 with the name and icon of a character or general boost that is still locked.
    /// An unlocked one returns early and leaves child 4 as the template has it.
    /// </summary>
    void tryFindItemType(Gval.GLOBALTYPE gType, RectTransform rectTransform)
    {
        if (ResLoad.instance.globalTypeInfoAsset.checkFlag(gType, Gval.GLOBALTYPE_FLAG.Player))
        {
            CharacterInfoAsset characterAsset = ResLoad.instance.findCharacterInfoAsset_all(gType);
            if (characterAsset.unlocked)
            {
                return;
            }
            rectTransform.GetChild(4).GetChild(0).GetComponent<LocalizationUIElement>().text = Loc.getString(characterAsset.charNameId);
            // A character is shown by the icon of the first boost in its boost set.
            rectTransform.GetChild(4).GetChild(1).GetComponent<Image>().sprite = characterAsset.characterBoost.boosts[0].getBoostIcon();
            rectTransform.GetChild(4).gameObject.SetActive(true);
        }
        else if (ResLoad.instance.globalTypeInfoAsset.checkFlag(gType, Gval.GLOBALTYPE_FLAG.GeneralBoost))
        {
            // General boosts come from the boost info found under the None global type. Matches
            // are checked by myGlobalType without stopping, so the first unlocked match returns
            // and otherwise each locked match overwrites the row.
            BoostInfo boostAssets = ResLoad.instance.findBoostInfoAsset_all(Gval.GLOBALTYPE.None);
            int totalBoosts = boostAssets.boosts.Length;
            for (int i = 0; i < totalBoosts; i++)
            {
                if (boostAssets.boosts[i].myGlobalType == gType)
                {
                    if (boostAssets.boosts[i].unlocked)
                    {
                        return;
                    }
                    rectTransform.GetChild(4).GetChild(0).GetComponent<LocalizationUIElement>().text = Loc.getString(boostAssets.boosts[i].boostName);
                    rectTransform.GetChild(4).GetChild(1).GetComponent<Image>().sprite = boostAssets.boosts[i].getBoostIcon();
                    rectTransform.GetChild(4).gameObject.SetActive(true);
                }
            }
        }
    }
}
