/*
 * Shows the time left on the player's shield and opens the buy-shield popup from its button. A
 * LocalTimer refreshes the label every refreshInterval, and it is also refreshed whenever player
 * data is updated.
 */
using UnityEngine;
using Tyrant;

[AddComponentMenu("Tyrant/Hunting/ShieldBar")]
public class ShieldBar : MonoBehaviour 
{
	public tk2dTextMesh timeLabel;
	public tk2dSprite shieldIcon;
	public AudioClip buyShieldTappedSound;
	public tk2dButton buyShieldButton;
    public BuyShieldPopup buyShieldPopup;

    public float refreshInterval;
	
	LocalTimer _timer;

	void Awake()
	{
		Messenger.AddListener("PLAYER_DATA_UPDATED", Refresh);
	}

	void Start()
	{
		_timer = gameObject.AddComponent<LocalTimer>();
		_timer.Interval = refreshInterval;
		_timer.NotifyMethod = "Refresh";
		_timer.StartTimer();
		
		Refresh();
	}

	void Update()
	{
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("PLAYER_DATA_UPDATED", Refresh);
	}

	public void Refresh()
	{
		// With ShieldEndTime 7200 and game time 3600, 3600 seconds are formatted; at or past the
		// end time the label reads No Shield.
		long diff = Managers.Player.ShieldEndTime - Managers.GameTime.seconds;
		if (diff > 0) 
		{
			timeLabel.text = FormatUtils.TimeConcise(diff);
		}
		else 
		{
			timeLabel.text = "No Shield";
		}
	}

    public void onClickBuyProtection()
    {
        Managers.Audio.PlaySound(buyShieldTappedSound);
        buyShieldPopup.OpenPopup();
	}

}
