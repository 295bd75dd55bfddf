/*
 * Switches the guild wars panel between its default view and the war view. Start shows the default
 * view through OnBack, which also refreshes the rewards grid. OnButton shows the war view and
 * refreshes both member lists. UpdateTime fills the countdown bar and label from _eventTime,
 * _startTime and the game clock.
 */
using UnityEngine;
using Tyrant;

[AddComponentMenu("Tyrant/Guild/Wars Controller")]
public class WarsController : MonoBehaviour {

	public GameObject defaultView;		// Non war panentation
	public GameObject warView;			// War panentation

	// The button you tap on
	public tk2dButton battleButton;
	public tk2dTextMesh buttonLabel;
	// The time label underneath the button
	public tk2dTextMesh time;
	// The progress bar within the button
	public ProgressBar timeBar;
	
	public tk2dTextMesh wartime;
	public ProgressBar wartimeBar;

	public float refreshInterval;
	

	private LocalTimer _timer;
	private long _eventTime;
	private long _startTime;

	private long _warTime;
	private long _warstartTime;

	// Display

	public tk2dTextMesh eventPointsLabel;
	public tk2dTextMesh ourRankLabel;
	public WarRewardsGrid rewardsGrid;

	public tk2dTextMesh ourDamageLabel;
	public tk2dTextMesh ourNameLabel;
	public WarMemberList ourMembersList;
	
	public tk2dTextMesh enemyDamageLabel;
	public tk2dTextMesh enemyNameLabel;
	public WarMemberList enemyMembersList;


	void Awake()
	{
	}
	
	void OnDestroy() {
		try
		{
		}
		catch
		{
		};
	}

	// Use this for initialization
	void Start () {
		OnBack();
    }

    void UpdateTime()
    {
		// These are the seconds left until _eventTime. The bar gets this value out of the full
		// span _eventTime - _startTime, both cast to int, so 300 left of 1200 fills a quarter.
		long remaining = _eventTime - Managers.GameTime.seconds;
		timeBar.SetValue((int)remaining, (int)(_eventTime - _startTime));
		time.text = FormatUtils.TimeFull(remaining) + " left";
	}
	
	public void OnButton()
	{
		defaultView.SetActive(false);
		warView.SetActive(true);

		ourMembersList.Refresh();
		enemyMembersList.Refresh();
    }

	public void OnBack()
	{
		defaultView.SetActive(true);
		warView.SetActive(false);

		rewardsGrid.Refresh();
    }
	
}
