/*
 * Displays one leaderboard row: five text slots and two backgrounds, both hidden at Awake. ShowAlt
 * and Select each turn one background on and the other off. Hide and Show toggle the whole row,
 * and Refresh writes the five strings.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Arena/Leaderboard Ranking")]
public class LeaderboardRanking : MonoBehaviour {
    public Transform    AltBackground;
    public Transform    SelectedBackground;
    public tk2dTextMesh RankSlot;
    public tk2dTextMesh NameSlot;
    public tk2dTextMesh RatingSlot;
    public tk2dTextMesh WinsSlot;
    public tk2dTextMesh LossesSlot;

//	virtual
    private void Awake() {
        AltBackground.gameObject.SetActive(false);
        SelectedBackground.gameObject.SetActive(false);
    }

    
    private void Start() {
    }


    private void Update() {
    }
    //  custom
    
    public void ShowAlt() {
        // After ShowAlt or Select, no method here turns both backgrounds off again; only Awake
        // does.
        AltBackground.gameObject.SetActive(true);
        SelectedBackground.gameObject.SetActive(false);
    }


    public void Select() {
        AltBackground.gameObject.SetActive(false);
        SelectedBackground.gameObject.SetActive(true);
    }


    public void Hide() {
        this.gameObject.SetActive(false);
    }
    
    
    public void Show() {
        this.gameObject.SetActive(true);
    }
    

    /// <summary>
    /// Values are written as given, so the caller must format them.
    /// </summary>
    public void Refresh(string rank, string name, string rating, string wins, string losses) {
        RankSlot.text = rank;
        NameSlot.text = name;
        RatingSlot.text = rating;
        WinsSlot.text = wins;
        LossesSlot.text = losses;
    }
}
