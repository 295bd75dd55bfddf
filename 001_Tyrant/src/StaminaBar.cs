/*
 * Shows current stamina and, while stamina is below maximum, the time until the next point
 * recharges and a button that opens the refill popup. A LocalTimer refreshes it every
 * refreshInterval, and it is also refreshed whenever player data is updated.
 */
using UnityEngine;
using Tyrant;

[AddComponentMenu("Tyrant/Hunting/Stamina Bar")]
public class StaminaBar : MonoBehaviour 
{
	public float refreshInterval;

	public AudioClip buyRefillTappedSound;

	public tk2dTextMesh staminaLabel;
	public tk2dTextMesh rechargeLabel;
	public tk2dButton buyRefillButton;

	public StaminaRefillPopup refillPopup;
	
	LocalTimer _timer;
	
	void Awake()
	{
		Messenger.AddListener("PLAYER_DATA_UPDATED", Refresh);
	}

	// Use this for initialization
	void Start () 
	{	
		_timer = gameObject.AddComponent<LocalTimer>();
		_timer.Interval = refreshInterval;
		_timer.NotifyMethod = "Refresh";
		_timer.StartTimer();
		
		Refresh();
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	void OnDestroy()
	{
		Messenger.RemoveListener("PLAYER_DATA_UPDATED", Refresh);
	}

	public void Refresh()
	{
		staminaLabel.text = string.Empty + Managers.Player.Stamina;
		rechargeLabel.text = string.Empty;
		
		if (Managers.Player.Stamina < Managers.Player.MaxStamina)
		{
			long diff =	Managers.Player.LastStaminaTime + Managers.Player.StaminaRechargeTime - Managers.GameTime.seconds;
			
			// If the last recharge time is stale, the countdown moves forward by whole recharge
			// periods: with a recharge time of 300 and diff -420, it becomes -120, then 180.
			while (diff <= 0)
			{
				diff += Managers.Player.StaminaRechargeTime;
			}

			rechargeLabel.text = FormatUtils.TimeConcise(diff);
		}

		// The buy button is shown under the same condition as the countdown.
		buyRefillButton.gameObject.SetActive(Managers.Player.Stamina < Managers.Player.MaxStamina);
	}

	public void BuyStaminaRefillTapped()
	{
		Managers.Audio.PlaySound(buyRefillTappedSound);

        refillPopup.OpenPopup();
	}
}
