/*
 * In Awake, starts two endless, linear iTween rotations about z at GearSpinSpeed, one for each
 * gear.
 */
using UnityEngine;
using System.Collections;

public class SpinningGears : MonoBehaviour
{
	public tk2dSprite LoadingGearLarge;
	public tk2dSprite LoadingGearSmall;

	public float GearSpinSpeed = 100;

	void Awake()
	{
        Spin();
	}

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	public void Spin()
    {
		Hashtable largeGearSpin = new Hashtable();
		largeGearSpin.Add("x", 0);
		largeGearSpin.Add("y", 0);
		// The gears get opposite z amounts, 10 and -10, so they turn in opposite directions.
		// "loop" replays each rotation when it ends.
		largeGearSpin.Add("z", 10);
		largeGearSpin.Add("speed", GearSpinSpeed);
		largeGearSpin.Add("looptype", "loop");
		largeGearSpin.Add("easetype", "linear");

		Hashtable smallGearSpin = new Hashtable();
		smallGearSpin.Add("x", 0);
		smallGearSpin.Add("y", 0);
		smallGearSpin.Add("z", -10);
		smallGearSpin.Add("speed", GearSpinSpeed);
		smallGearSpin.Add("looptype", "loop");
		smallGearSpin.Add("easetype", "linear");

		iTween.RotateBy(LoadingGearLarge.gameObject, largeGearSpin);
		iTween.RotateBy(LoadingGearSmall.gameObject, smallGearSpin);
	}
}
