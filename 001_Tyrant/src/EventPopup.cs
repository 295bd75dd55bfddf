/*
 * Shows the current special event's banner and a countdown to its end, using the last
 * initialization response. During the tutorial the popup does not open, but the event is cleared
 * either way. The banner is loaded once, and a LocalTimer created on the first open keeps calling
 * UpdateTime.
 */
using UnityEngine;

public class EventPopup : Popup
{   
    private bool _imgLoading = false;
    public tk2dTextMesh time;
    public ProgressBar timeBar;
    public int boundX;
    public int boundY;
    public float refreshInterval;
    LocalTimer _timer = null;
    private long _eventTime;
    private long _startTime;

    public override void OpenPopup()
    {
        if(Managers.Tutorial.InTutorial)
        {
            Managers.Initialization.clearSpecialEvent();
            return;
        }
        InitResponse response = Managers.Initialization.LastResponse;

        // _imgLoading is set once and not cleared here, so reopening the popup keeps the first
        // banner.
        if(!_imgLoading)
        {
            Managers.Sprite.LoadWebSprite(
                response.EventBanner, 
                BannerLoaded, 
                true
            );
            _imgLoading = true;
        }
        _eventTime = response.EventEndTime;
        _startTime = response.EventStartTime;

        if(_timer == null)
        {
            // Added only once; the timer calls UpdateTime by name every refreshInterval.
            _timer = this.gameObject.AddComponent<LocalTimer>();
            _timer.Interval = refreshInterval;
            _timer.NotifyMethod = "UpdateTime";
            _timer.StartTimer();
        }
        UpdateTime();

        Managers.Initialization.clearSpecialEvent();
        base.OpenPopup();
    }

    private void BannerLoaded(GameObject sprite)
    {
        sprite.transform.parent = transform;
        sprite.transform.localPosition = new Vector3(0, 60, -5);

        tk2dSprite spr = sprite.GetComponent<tk2dSprite>();
        Bounds bd = spr.GetBounds();
        // Shrinks an oversized banner uniformly: with boundX 400 and a width of 500 the scale is
        // 0.8. Height is checked only when the width already fits.
        if(bd.size.x > boundX)
        {
            float scale = boundX / bd.size.x;
            spr.scale = new Vector3(
                scale,
                scale,
                scale
            );
        }
        else if(bd.size.y > boundY)
        {
            float scale = boundY / bd.size.y;
            spr.scale = new Vector3(
                scale,
                scale,
                scale
            );
        }
    }
        
    private void UpdateTime()
    {
        long diff = _eventTime - Managers.GameTime.seconds;
        // The bar shows remaining time out of the total: start 1000, end 4600 and now 2800 give
        // 1800 of 3600.
        timeBar.SetValue((int)diff, (int)(_eventTime - _startTime));
        time.text = FormatUtils.TimeFull(diff) + " left"; 
    }
    public void EventButtonTapped()
    {   
        ClosePopup(); 
        Managers.ScreenMgr.NavigateTo(TScreen.Mission, false);
    }

}
