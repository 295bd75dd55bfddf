/*
 * A base grid cell component that records the index passed to UpdateElement, which subclasses can
 * override to display the data.
 */
using UnityEngine;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/UI/GridElement")]
public class GridElement : MonoBehaviour {
    protected int _index;
	// Use this for initialization
    protected virtual void Start() {
	
	}
    
    public virtual void UpdateElement(int index, DataObject data ) {
        _index = index;
	}
}
