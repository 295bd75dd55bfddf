/*
 * Runs the daily bonus choice: the player picks one reward crate, the claim goes to the reward
 * service, and the result is revealed across all crates. A tap on a Reward broadcasts
 * DAILY_BONUS_SELECTED. This popup claims only once, calls UseDailyBonus, and on DAILY_BONUS_USED
 * broadcasts one reveal message per reward, which each Reward filters by its own index. Category
 * markers show the consecutive-day streak, and any finger tap toggles an enlarged detail card over
 * the card that was picked.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Daily Bonus/Daily Bonus Popup")]
public class DailyBonusPopup : Popup
{
    public tk2dButton OKButton;
    public AudioClip CrateTappedSound;
    public AudioClip BonusSuccessSound;
    public AudioClip BonusFailedSound;
    public Vector3 RewardOffset;
    public UICard DetailCard;
    
    public DailyBonusCategory[] Categories;
    public tk2dTextMesh Message;

    protected int _selectedIndex;
    protected UICard _detailCard;
    protected bool _bonusClaimed;
    protected bool _detailCardOpen;

    protected override void Awake()
    {
        base.Awake();

        // These three messages are subscribed in Awake and removed in OnDestroy.
        Messenger<int>.AddListener("DAILY_BONUS_SELECTED", OnDailyBonusSelected);
        Messenger<UseDailyBonusResponse>.AddListener("DAILY_BONUS_USED", OnDailyBonusUsed);
        Messenger<string>.AddListener("DAILY_BONUS_FAILED", OnDailyBonusFailed);

        // The OK button stays hidden until the service confirms the bonus.
        OKButton.gameObject.SetActive(false);
        
        SetupDetailCard();
        SetupCategories();
    }

    protected override void OnDestroy()
    {
        Messenger<int>.RemoveListener("DAILY_BONUS_SELECTED", OnDailyBonusSelected);
        Messenger<UseDailyBonusResponse>.RemoveListener("DAILY_BONUS_USED", OnDailyBonusUsed);
        Messenger<string>.RemoveListener("DAILY_BONUS_FAILED", OnDailyBonusFailed);
    }

    protected virtual void OnEnable()
    {
        FingerGestures.OnFingerTap += FingerGestures_OnFingerTap;
    }

    protected virtual void OnDisable()
    {
        FingerGestures.OnFingerTap -= FingerGestures_OnFingerTap;
    }

    /// <summary>
    /// While the detail card is open, any tap only closes it. Otherwise a tap on a card opens the
    /// detail copy over that card, and a tap anywhere else hides it.
    /// </summary>
    protected virtual void FingerGestures_OnFingerTap(int fingerIndex, Vector2 fingerPos)
    {
        if( _detailCardOpen )
        {
            _detailCard.Hide();
            _detailCardOpen = false;
        }
        else
        {
            UICard card = ScreenUtil.PickCard( gameObject, fingerPos );
            if( card != null )
            {                                
                _detailCard.LoadCard( card.CardID );
                _detailCard.transform.parent = card.transform;
                // Parenting to the tapped card at local z -5 places the detail directly in front
                // of that card.
                _detailCard.transform.localPosition = new Vector3( 0f, 0f, -5f );
                _detailCard.Show();
                _detailCard.CloseDetail();
                _detailCard.OpenDetail();      
                _detailCardOpen = true;
            }
            else
            {
                _detailCard.Hide();
                _detailCardOpen = false;
            }
        }
    }

    //
    // Helpers
    //

    private void SetupCategories()
    {
        // The streak count is 1-based. With 3 consecutive days dayVal is 2, so categories 0 and 1
        // are checked off, 2 is selected and the rest are deselected.
        int dayVal = Managers.Reward.DailyBonusConsecutiveDays - 1;
        for( int i=0; i<Categories.Length; i++ )
        {
            Categories[i].Uncheck();
            if( i < dayVal )
            {
                Categories[i].CheckOff();
            }
            else if( i == dayVal )
            {
                Categories[i].Select();
            }
            else
            {
                Categories[i].Deselect();
            }
        }
    }
    
    private void SetupDetailCard()
    {
        _detailCard = (UICard) Instantiate( DetailCard );
        _detailCard.Hide();
    }

    // 
    // Events
    //

    private void OnDailyBonusSelected( int index )
    {
        // Only the first selection is sent. Later taps are ignored, even after a failure, because
        // a failure closes the popup.
        if( _bonusClaimed )
        {
            return;
        }
        
        _bonusClaimed = true;
        _selectedIndex = index;
        Managers.Reward.UseDailyBonus();
    }
    
    private void OnDailyBonusUsed( UseDailyBonusResponse response )
    {
        Managers.Initialization.ForceRefresh();

        Managers.Audio.PlaySound( CrateTappedSound );
        Managers.Audio.PlaySound( BonusSuccessSound );
        RevealBonus( response.BonusResult );
        OKButton.gameObject.SetActive( true );
        Message.gameObject.SetActive( false );
    }
    
    private void OnDailyBonusFailed( string message )
    {
        Managers.Audio.PlaySound( BonusFailedSound );
        ClosePopup();
        Managers.ScreenMgr.Say( "Daily Bonus", message);
    }
    
    private void RevealBonus( ServiceBonusResultData result )
    {
        int i = 0;
        foreach( ServiceBonusData data in result.Rewards )
        {
            // The chosen crate gets result.Bonus, the actual award; the others get their own entry
            // from Rewards. This is why crate positions must match Reward.BonusIndex.
            if( _selectedIndex == i )
            {
                Messenger<int, ServiceBonusData>.Broadcast( "DAILY_BONUS_REVEALED_SELECTED", i, result.Bonus );
            }
            else
            {
                Messenger<int, ServiceBonusData>.Broadcast( "DAILY_BONUS_REVEALED_OTHER", i, data );
            }
            
            i++;
        }
    }
    
    // 
    // Popup Overrides
    //
    
    public override void ClosePopup()
    {
        base.ClosePopup();
        Managers.Audio.PlaySound( ButtonTappedSound );
    }
}
