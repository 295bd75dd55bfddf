/*
 * Shows the cost of refreshing the rivals list and asks the store to buy a refresh when tapped.
 * The label is set on Start and again at each rivals update broadcast, so a changed cost shows
 * after each refresh.
 */
using UnityEngine;
using Tyrant;

public class RefreshBar : MonoBehaviour 
{
	public tk2dTextMesh costLabel;

	public AudioClip buyTappedSound;

	void Awake()
	{
		Messenger<GetRivalsResponse>.AddListener("HUNTING_RIVALS_UPDATED", OnRivalsUpdated);
	}

	// Use this for initialization
	void Start () 
	{
		RefreshLabel();
	}
	
	void OnDestroy()
	{
		Messenger<GetRivalsResponse>.RemoveListener("HUNTING_RIVALS_UPDATED", OnRivalsUpdated);
	}

	public void RefreshLabel()
	{
		costLabel.text = Managers.Store.rivalsRefreshCost.ToString();
	}

	public void onBuyRefresh()
	{
		Managers.Audio.PlaySound(buyTappedSound);
		Managers.Store.BuyRivalsRefresh();
	}

	void OnRivalsUpdated(GetRivalsResponse response)
	{
		RefreshLabel();
	}
}
