using UnityEngine;

/// <summary>
/// A text slot of a popup, shown by the text mesh on the same object.
/// </summary>
[AddComponentMenu("Tyrant/UI/Text Label")]
[RequireComponent(typeof(tk2dTextMesh))]
public class TextLabel : MonoBehaviour
{
	public string text
	{
		get { return GetComponent<tk2dTextMesh>().text; }
	}

	public void SetText(string value)
	{
		tk2dTextMesh mesh = GetComponent<tk2dTextMesh>();
		mesh.text = value;
		mesh.Commit();
	}
}
