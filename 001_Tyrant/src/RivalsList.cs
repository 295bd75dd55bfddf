/*
 * Swipe grid of rivals. RefreshData requests rivals, and the broadcast response becomes the data
 * source and marks the grid dirty. The first created slot is tagged for the tutorial. After each
 * data load, the next Update tells the tutorial once that rivals are loaded.
 */
using UnityEngine;
using Tyrant;
using Tyrant.Data;
using Tyrant.Utils;

public class RivalsList : SwipeGrid 
{
    private bool notifyTutorial;

	void Awake()
	{
		Messenger<GetRivalsResponse>.AddListener("HUNTING_RIVALS_UPDATED", OnRivalsUpdated);
	}
	
	void OnDestroy()
	{
		Messenger<GetRivalsResponse>.RemoveListener("HUNTING_RIVALS_UPDATED", OnRivalsUpdated);
	}

    protected override void CreateGridSlots()
    {
        base.CreateGridSlots();

		var firstBox = _elements[0].gameObject.GetComponent<TutorialElement>();
		firstBox.ElementID = "rivalBox1";
    }
	
	public void RefreshData()
	{
        Managers.Stats.GetRivalsData();
    }

    void OnRivalsUpdated(GetRivalsResponse response)
    {
        _dataSource = response.rivals;

        _dirty = true;

        notifyTutorial = true;
    }

    protected override void Update()
    {
        base.Update();

        if (notifyTutorial)
        {
            Managers.Tutorial.SendEvent("rivals_loaded", "1");
            notifyTutorial = false;
        }
    }
}
