/*
 * Shows a value against a maximum as "val/max". SetValue also sets the gauge capacity and fill.
 * SetText changes only the label, adding group separators.
 */
using UnityEngine;

[AddComponentMenu("Tyrant/Achievements/Progress Bar")]
public class ProgressBar : MonoBehaviour {
    public tk2dTextMesh 				Label;
    public GaugeBar 					Gauge;

    public void SetValue(int val, int maxVal) {
        Label.text = string.Format("{0}/{1}", val.ToString(), maxVal.ToString());
        Gauge.Capacity = maxVal;
        Gauge.SetValue(val);
    }


    public void SetText(int val, int maxVal) {
        // Under an English culture, 12345 of 50000 reads "12,345/50,000".
        Label.text = string.Format("{0}/{1}", val.ToString("#,##0"), maxVal.ToString("#,##0"));
    }
}
