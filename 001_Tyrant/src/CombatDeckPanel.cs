/*
 * Shows a player's remaining deck size as a number clamped to 0 through 99. AddCard and RemoveCard
 * step it by one through that setter, and the label stays blank until the count is first set.
 */
using UnityEngine;

/// <summary>
/// Controls a card deck on the player side
/// </summary>
[AddComponentMenu("Tyrant/Combat/Deck Panel")]
public class CombatDeckPanel : MonoBehaviour
{
	public tk2dTextMesh DeckCountLabel;
	private int _deckCount;

	public int DeckCount {
		get { return this._deckCount; }
		set {
			this._deckCount = Mathf.Clamp(value, 0, 99);
			this.DeckCountLabel.text = this._deckCount.ToString();
		}
	}

	private void Start() {
		this.DeckCountLabel.text = string.Empty;
	}

	private void Update() {

	}

	public void AddCard() {
		this.DeckCount++;
	}

	public void RemoveCard() {
		this.DeckCount--;
	}

	public void Reset() {
		this.DeckCount = 0;
	}
}
