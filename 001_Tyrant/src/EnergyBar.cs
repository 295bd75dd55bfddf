/*
 * Shows the player's energy as "current/max" text and as a gauge, and shows the refill button only
 * while energy is below the maximum. Refresh runs on each PLAYER_DATA_UPDATED message and also on
 * a LocalTimer every RefreshInterval seconds. Tapping the refill button plays a sound and opens
 * the refill popup.
 */
using UnityEngine;
using Tyrant.Data;
using ExitGames.Client.Photon;


[AddComponentMenu("Tyrant/Missions/Energy Bar")]
public class EnergyBar : MonoBehaviour
{
	public tk2dTextMesh EnergyLabel;
	public GaugeBar EnergyGauge;
	public float RefreshInterval;
	public EnergyRefillPopup RefillPopup;
	public AudioClip BuyRefillTappedSound; 
    public tk2dButton BuyRefillButton;
	
	
	LocalTimer _timer;


    void Awake()
    {
        
        Messenger.AddListener("PLAYER_DATA_UPDATED", Refresh);
    }

    void Start()
    {
        _timer = gameObject.AddComponent<LocalTimer>();
        _timer.Interval = RefreshInterval;
        // The timer is given Refresh by its name as a string, so renaming that method stops the
        // periodic update.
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
		EnergyLabel.text = string.Format("{0}/{1}", Managers.Player.Energy.ToString(), Managers.Player.MaxEnergy.ToString());
		EnergyGauge.Capacity = Managers.Player.MaxEnergy;
		EnergyGauge.SetValue(Managers.Player.Energy);

        // For example, 7 of 10 energy shows "7/10" and the buy button, while 10 of 10 hides the
        // button.
        BuyRefillButton.gameObject.SetActive(Managers.Player.Energy < Managers.Player.MaxEnergy);
    }

    public void BuyRefillTapped()
    {
		Managers.Audio.PlaySound(BuyRefillTappedSound);
		RefillPopup.OpenPopup();
    }
}
