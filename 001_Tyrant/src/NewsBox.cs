/*
 * Shows one news item at a time with previous and next arrows. It starts at the last entry of the
 * news list, which is read once in Start.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/Home/News Box")]
public class NewsBox : MonoBehaviour
{
    public tk2dButton PreviousArrow;
    public tk2dButton NextArrow;
    public tk2dSprite Picture;
    public tk2dTextMesh DateText;
    public tk2dTextMesh DetailText;
    public tk2dTextMesh TitleText;
    public AudioClip ButtonTappedSound;

    protected int _currentIndex;
    protected List<ServiceNewsData> _news;

    //
    // MonoBehaviour methods
    //
    
    void Start()
    {
        _news = Managers.News.CurrentNews;
        // With no news the box stays blank and its arrows hidden. Refresh would index into an empty list.
        if( _news.Count == 0 )
        {
            PreviousArrow.gameObject.SetActive( false );
            NextArrow.gameObject.SetActive( false );
            return;
        }
        // _currentIndex starts at 0, so moving by Count-1 lands on the last item: with 5 items the
        // index becomes 4.
        MoveTo( _news.Count-1 );
    }
    
    //
    // Helpers
    //
    
    public void Refresh()
    {
        DateText.text = _news[_currentIndex].Date;
        TitleText.text = _news[_currentIndex].Title;
        DetailText.text = _news[_currentIndex].Text;
    }
    
    private void MoveTo( int direction ) 
    {
        _currentIndex += direction;
        // Clamping keeps taps at either end in range. Each arrow is visible only while an item
        // exists in its direction.
        _currentIndex = Mathf.Clamp( _currentIndex, 0, _news.Count-1 );
        PreviousArrow.gameObject.SetActive( _currentIndex > 0 );
        NextArrow.gameObject.SetActive( _currentIndex < _news.Count-1 );
        Refresh();
    }

    //
    // UI Interface
    //
    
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
