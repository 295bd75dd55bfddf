/*
 * One crate in the daily bonus popup, tied to a reward position by BonusIndex. Tapping it
 * broadcasts that index. When the results arrive, the crate matching the chosen index plays its
 * opening animation and fades in the won reward. The other crates wait for that animation's
 * completion message, then cross-fade to an x-ray view showing what they held. The completion
 * message reaches every crate, so one crate's animation releases all the waiting ones.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Tyrant/Daily Bonus/Reward")]
public class Reward : MonoBehaviour {        
    /// <summary>
    /// Must match this crate's position in the popup's reward list, since reveal messages carry
    /// that position.
    /// </summary>
    public int BonusIndex = 1;
    public tk2dTextMesh RewardAmountSlot;
    public tk2dTextMesh RewardAmountShadowSlot;
    public tk2dSprite GoldSlot;
    public tk2dSprite WarBondSlot;
    public tk2dSprite SalvagePointSlot;
    public UICard CardSlot;
    public Transform HighlightSlot;
    public tk2dAnimatedSprite CrateBackAnim;
    public tk2dAnimatedSprite CrateFrontAnim;
    public tk2dSprite CrateFront;
    public tk2dSprite CrateXRay;
    
    protected bool _animComplete;

    public string RewardAmount
    {
        get
        {
            return RewardAmountSlot.text;
        }
        // Setting the amount shows both the text and its shadow copy.
        set
        {
            RewardAmountSlot.gameObject.SetActive( true );
            RewardAmountSlot.text = value;
            RewardAmountShadowSlot.gameObject.SetActive( true );
            RewardAmountShadowSlot.text = value;
        }
    }

    //
    // MonoBehaviour methods
    //

    private void Awake()
    {
        Messenger<int, ServiceBonusData>.AddListener( "DAILY_BONUS_REVEALED_OTHER", OnRewardRevealedOther );
        Messenger<int, ServiceBonusData>.AddListener( "DAILY_BONUS_REVEALED_SELECTED", OnRewardRevealedSelected );
        Messenger.AddListener( "DAILY_BONUS_ANIM_COMPLETE", OnRewardRevealAnimComplete );
        
        // Everything starts hidden, and Start zeroes the icons' alpha so later fades begin from
        // transparent.
        HideAll();
        HighlightSlot.gameObject.SetActive( false );
        CrateXRay.gameObject.SetActive( false );
    }
    
    private void Start()
    {
        FadeInRewardCallback( 0 );
    }
    
    private void OnDestroy()
    {
        Messenger<int, ServiceBonusData>.RemoveListener( "DAILY_BONUS_REVEALED_OTHER", OnRewardRevealedOther );
        Messenger<int, ServiceBonusData>.RemoveListener( "DAILY_BONUS_REVEALED_SELECTED", OnRewardRevealedSelected );
        Messenger.RemoveListener( "DAILY_BONUS_ANIM_COMPLETE", OnRewardRevealAnimComplete );
    }

    //
    // Event handlers
    //
    
    private void OnRewardRevealedOther( int index, ServiceBonusData reward )
    {
        Debug.Log( "bonus other revealed: " + index );
        // Every crate receives every reveal; only the crate with the matching index goes on.
        if( index != BonusIndex ) { return; }
        StartCoroutine( DisplayXRay( reward ) );
    }
    
    private void OnRewardRevealedSelected( int index, ServiceBonusData reward )
    {
        Debug.Log( "bonus selected revealed: " + index );
        if( index != BonusIndex ) { return; }
        
        HideAll();
        DisplaySelected( reward );
    }
    
    //
    // Helpers
    //

    private void HideAll()
    {
        RewardAmountSlot.gameObject.SetActive( false );
        RewardAmountShadowSlot.gameObject.SetActive( false );
        GoldSlot.gameObject.SetActive( false );
        WarBondSlot.gameObject.SetActive( false );
        SalvagePointSlot.gameObject.SetActive( false );
        CardSlot.Hide();
    }
    
    private void DisplaySelected( ServiceBonusData reward )
    {
        FadeInRewardCallback( 0 );
        
        DisplayReward( reward );
        
        // The won reward fades to full alpha over 0.2 s after a 0.5 s delay.
        FadeInReward( 0.2f, 0.5f, 1.0f );
        
        CrateFront.gameObject.SetActive( false );
        CrateXRay.gameObject.SetActive( false );
        HighlightSlot.gameObject.SetActive( true );
        
        // The end of the front animation is what releases the other crates to show their x-ray.
        CrateFrontAnim.animationCompleteDelegate = AnimationCompleteDelegate;
        CrateBackAnim.Play();
        CrateFrontAnim.Play();
    }
    
    private IEnumerator DisplayXRay( ServiceBonusData reward )
    {
        // Checks once per frame until a chosen crate's opening animation has finished.
        while( !_animComplete ) { yield return 0; }
        
        // The x-ray fades in over 1 s after a 0.3 s delay, while the crate front fades out in
        // step.
        FadeInXRay( 1, 0.3f );
        
        CrateXRay.gameObject.SetActive( true );
        CrateFront.gameObject.SetActive( true );
        CrateFrontAnim.gameObject.SetActive( false );
        CrateBackAnim.gameObject.SetActive( false );
        
        FadeInRewardCallback( 0 );
        DisplayReward( reward );
        // Rewards that were not chosen stay dimmed: the card at 0.7, and the icons fading up to
        // 0.7 alpha.
        CardSlot.SetFade( 0.7f );

        FadeInReward( 1, 0.5f, 0.7f );
    }
    
    private void DisplayReward( ServiceBonusData reward )
    {
        // Only the slot for the bonus type is shown; a type not listed here leaves every slot
        // hidden.
        if( reward.BonusType == ServiceBonusData.TBonus.Card )
        {
            CardSlot.LoadCard( reward.CardID );
            CardSlot.Show();
        }
        else if( reward.BonusType == ServiceBonusData.TBonus.Money )
        {
            RewardAmount = reward.Money.ToString();
            GoldSlot.gameObject.SetActive( true );
        }
        else if( reward.BonusType == ServiceBonusData.TBonus.Tokens )
        {
            RewardAmount = reward.Tokens.ToString();
            WarBondSlot.gameObject.SetActive( true );
        }
        else if( reward.BonusType == ServiceBonusData.TBonus.SalvagePoints )
        {
            RewardAmount = reward.SalvagePoints.ToString();
            SalvagePointSlot.gameObject.SetActive( true );
        }
    }
    
    // 
    // UI Events
    //
    
    public void RewardTapped()
    {
        Debug.Log( "reward tapped: " + BonusIndex );
        Messenger<int>.Broadcast( "DAILY_BONUS_SELECTED", BonusIndex );
    }
    
    //
    // Animation Events
    //
    
    private void AnimationCompleteDelegate( tk2dAnimatedSprite sprite, int clipId )
    {
        Messenger.Broadcast( "DAILY_BONUS_ANIM_COMPLETE" );
    }

    private void OnRewardRevealAnimComplete()
    {
        _animComplete = true;
    }
    
    private void FadeInXRay( float speed, float delay )
    {
        Hashtable args = new Hashtable();
        args.Add( "from", 0 );
        args.Add( "to", 1 );
        args.Add( "delay", delay );
        args.Add( "time", speed );
        // iTween calls this method by name on the same object on each update, passing the current
        // value.
        args.Add( "onupdate", "FadeInXRayCallback" );
        iTween.ValueTo( this.gameObject, args );    
    }

    private void FadeInXRayCallback( float newValue )
    {
        // Cross-fade: at 0.25 the x-ray has alpha 0.25 and the crate front has 0.75.
        Color xrayFrom = new Color( 1, 1, 1, newValue );
        Color xrayTo = new Color( 1, 1, 1, 1-newValue );
        CrateXRay.color = xrayFrom;
        CrateFront.color = xrayTo;
    }
    
    private void FadeInReward( float speed, float delay, float to )
    {
        Hashtable args = new Hashtable();
        args.Add( "from", 0 );
        args.Add( "to", to );
        args.Add( "delay", delay );
        args.Add( "time", speed );
        args.Add( "onupdate", "FadeInRewardCallback" );
        iTween.ValueTo( this.gameObject, args );    
    }
    
    private void FadeInRewardCallback( float newValue )
    {
        Color amountFrom = new Color( 1f, 1f, 1f, newValue );
        // The shadow text stays black; only its alpha follows the fade.
        Color amountShadowFrom = new Color( 0f, 0f, 0f, newValue );
        GoldSlot.color = amountFrom;
        WarBondSlot.color = amountFrom;
        SalvagePointSlot.color = amountFrom;
        RewardAmountSlot.color = amountFrom;
        RewardAmountShadowSlot.color = amountShadowFrom;
    }
    
}
