/*
 * Popup for a gacha promo that shows the time left, the cost with the player's war bond count, a
 * banner loaded from the web and the grid of cards. Awake lays out the grid for phone or larger
 * screens and subscribes to STORE_ITEMS_UPDATED. After an OpenPopup, that message reloads the
 * promo's gacha data and refreshes the grid. A LocalTimer added on the first open calls UpdateTime
 * by name every refreshInterval. Buying again goes through the StoreController set in OpenPopup.
 */
using Tyrant.Data;
using UnityEngine;

[AddComponentMenu("Tyrant/Store/Gacha Popup")]
public class GachaPopup : Popup
{
    public GachaGrid gachaBox;
    public tk2dTextMesh time;
    public tk2dTextMesh cost;
    public tk2dSlicedSprite instr;
    public float refreshInterval = 0.0f;

    private LocalTimer _timer;
    /// <summary>
    /// Local y at which the loaded banner is placed; set in Awake for each screen type.
    /// </summary>
    private int _bannerY = 0;
    /// <summary>
    /// Zero until OpenPopup; OnItemsUpdated ignores messages while it is zero.
    /// </summary>
    private int _promoID = 0;
    private ServiceGachaData _gachaData;
    protected StoreController _controller;
    private bool _imgLoading;

    private void Awake()
    {
        Messenger.AddListener("STORE_ITEMS_UPDATED", OnItemsUpdated);

        if (PhoneDoubleSize.isPhone)
        {
            gachaBox.transform.localPosition = new Vector3(gachaBox.transform.localPosition.x, 
                0, gachaBox.transform.localPosition.z);

            gachaBox.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
            gachaBox.gridRows = 1;
            gachaBox.gridCols = 4;
            _bannerY = 250;
        }
        else
        {
            gachaBox.transform.localPosition = new Vector3(gachaBox.transform.localPosition.x, 
                130, gachaBox.transform.localPosition.z);

            gachaBox.transform.localScale = Vector3.one;
            gachaBox.gridRows = 2;
            gachaBox.gridCols = 5;
            _bannerY = 300;
        }
    }

    private void OnDestroy()
    {
        Messenger.RemoveListener("STORE_ITEMS_UPDATED", OnItemsUpdated);
    }

    public void OpenPopup(StoreController controller, int promoID, ServiceGachaData gachaData)
    {
        _promoID = promoID;
        _gachaData = gachaData;
        _controller = controller;
        instr.gameObject.SetActive(false);
        cost.text = string.Format("{0} [{1} Left]", _gachaData.Cost, Managers.Player.WarBonds);
        // The timer is created on the first open only and kept for later opens. Its NotifyMethod
        // string must match the UpdateTime method name.
        if (_timer == null)
        {
            _timer = gameObject.AddComponent<LocalTimer>();
            _timer.Interval = refreshInterval;
            _timer.NotifyMethod = "UpdateTime";
            _timer.StartTimer();
        }
        
        UpdateTime();
        // No shown code clears _imgLoading, so the banner is requested on the first open only;
        // BannerLoaded places it under this popup.
        if(!_imgLoading)
        {
            Managers.Sprite.LoadWebSprite(_gachaData.WebBanner, BannerLoaded, true);
            _imgLoading = true;
        }
        base.OpenPopup();
        gachaBox.Refresh(_gachaData);
    }

    void BannerLoaded(GameObject sprite)
    {
        sprite.transform.parent = transform;
        sprite.transform.localPosition = new Vector3(0, _bannerY, -5);
    }

    void UpdateTime()
    {
        // Seconds left are EndTime minus the current game time, for example 3600 for one hour. A
        // past end time gives a negative value, passed to TimeFull as it is.
        long timeRemaining = _gachaData.EndTime - Managers.GameTime.seconds;
        time.text = FormatUtils.TimeFull(timeRemaining) + " left";
    }

    void OnItemsUpdated()
    {
        if (_promoID == 0)
        {
            return;
        }
        // The cost text is built from the current _gachaData. The data is then replaced by the
        // store's copy for this promo, and the grid is refreshed.
        cost.text = string.Format("{0} [{1} Left]", _gachaData.Cost, Managers.Player.WarBonds);
        _gachaData = (Managers.Store.GetPromoItem(_promoID)).gachaData;
        gachaBox.Refresh(_gachaData);
    }

    public void ShowInstr()
    {
        // Each call flips the instructions panel between shown and hidden.
        if (instr.gameObject.activeSelf)
        {
            instr.gameObject.SetActive(false);
        }
        else
        {
            instr.gameObject.SetActive(true);
        }
    }

    public void PurchaseGacha()
    {
        Managers.Audio.PlaySound(this.ButtonTappedSound);
        
        // The purchase goes through the controller's BuyAgain; no gacha data is passed here.
        _controller.BuyAgain();
    }
}
