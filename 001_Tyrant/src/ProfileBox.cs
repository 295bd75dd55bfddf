/*
 * Shows the player's trophy rating, name and stars, and opens a modal rankings popup.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Home/Profile Box")]
public class ProfileBox : MonoBehaviour
{
    public tk2dTextMesh StarsText;
    public tk2dTextMesh RatingText;
    public tk2dTextMesh NameText;
    public AudioClip ButtonTappedSound;
    public RankingPopup Rankings;

    //
    // MonoBehaviour methods
    //
    
    void Start()
    {
        Refresh();
    }
    
    //
    // Helpers
    //
    
    public void Refresh()
    {
		// The rating gets thousands separators, so 12345 shows as 12,345.
		RatingText.text = Managers.Player.TrophyRating.ToString( "#,##0" );
        NameText.text = Managers.Player.PlayerName;
		StarsText.text = "" + Managers.Player.Stars;
    }
    
    /// <summary>
    /// Both previous and next taps end here and only redraw the current stats.
    /// </summary>
    private void MoveTo( int direction ) 
    {
        Refresh();
    }

    //
    // UI Events
    //
    
    public void RankingsTapped()
    {
        Managers.Audio.PlaySound( ButtonTappedSound );
        // A new instance is made from the template on every tap.
        RankingPopup rankings = (RankingPopup)Instantiate( Rankings );
        rankings.IsModal = true;
        rankings.OpenPopup();
    }
    
    public void PreviousTapped()
    {
        Managers.Audio.PlaySound( ButtonTappedSound );
        MoveTo( -1 );
    }
    
    public void NextTapped()
    {
        Managers.Audio.PlaySound( ButtonTappedSound );
        MoveTo( 1 );
    }
    
}
