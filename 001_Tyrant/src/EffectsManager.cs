/*
 * Creates skill effects and combat or map backgrounds as Transforms, and silences their particles
 * when the device rates below a requested quality. GetRandomInstance picks a name from one of two
 * fixed lists and passes it to GetInstance. GetInstance finds skills by name in the SkillEffects
 * array and loads backgrounds from Resources under a folder chosen by effect type. Every instance
 * returned by GetInstance goes through EnsureQuality, which compares minQuality with
 * GetDeviceQuality.
 */
using UnityEngine;
using Tyrant.Data;

public class EffectsManager : GameManager
{
	/// <summary>
	/// Levels are ordered so that a plain less-than works. For example, a medium device (2) asked
	/// for minQuality 3 has its particles stopped.
	/// </summary>
	public const int QUALITY_LOW = 1;
	public const int QUALITY_MED = 2;
	public const int QUALITY_HIGH = 3;

	//effect prefabs
	public Transform[] SkillEffects;
	
	private string[] _combatBackgrounds = new string[]{
		"CombatBGSnow",
		"CombatBGJungle",
		"CombatBGDesert",
		"CombatBGLava",
		"CombatBG_Kor",
		"CombatBGBlightlands",
		"CombatBGTartarus",
	};

	private string[] _mapBackgrounds = new string[]{
		"Map1",
		"Map2",
		"Map3",
		"Map4",
		"Map5",
		"Map6",
		"Map7",
	};


	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}
	
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public Transform GetInstance(TEffect effectType, string name, int minQuality=QUALITY_LOW)
	{
		Transform instance;
		switch(effectType)
		{
		case TEffect.Skill:
			instance = InstanceByName(SkillEffects, name);
			break;
			
		case TEffect.CombatBG:
			instance = (Transform)Object.Instantiate(Resources.Load("GFX/FX/CombatBG/" + name, typeof(Transform)));
			break;
		case TEffect.MapBG:
			instance = (Transform)Object.Instantiate(Resources.Load("GFX/FX/MapBG_wide/Prefabs/" + name, typeof(Transform)));
			break;
			
		default:
			instance = null;
			break;
		}

		EnsureQuality(instance, minQuality);
		return instance;
	}

	public Transform GetRandomInstance(TEffect effectType, int minQuality=QUALITY_LOW)
	{
		string instanceName;
		switch(effectType)
		{
		case TEffect.CombatBG:
			instanceName = _combatBackgrounds[Random.Range(0, _combatBackgrounds.Length)];
			break;
		case TEffect.MapBG:
			instanceName = _mapBackgrounds[Random.Range(0, _mapBackgrounds.Length)];
			break;
		case TEffect.Skill:
			// A random skill is cloned directly and returned without going through GetInstance or
			// EnsureQuality.
			return (Transform)Object.Instantiate(SkillEffects[Random.Range(0, SkillEffects.Length)]);
			
		default:
			instanceName = string.Empty;
			break;
		}
		return GetInstance(effectType, instanceName, minQuality);
	}

	public void EnsureQuality(Transform effect, int minQuality=QUALITY_LOW)
	{
		// Unity's bool conversion skips null or destroyed effects, such as an unmatched skill
		// name.
		if(effect && GetDeviceQuality() < minQuality)
		{
			ParticleSystem[] pss = effect.gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem ps in pss)
			{
				// Clear after Stop also removes particles already emitted, not just future
				// emission.
				ps.Stop();
				ps.Clear();
			}
			
			ParticleEmitter[] pes = effect.gameObject.GetComponentsInChildren<ParticleEmitter>();
			foreach(ParticleEmitter pe in pes)
			{
				pe.enabled = false;
			}

		}
	}

	private Transform InstanceByName(Transform[] source, string name)
	{
		foreach(Transform trans in source)
		{
			// Names are compared case-insensitively and the first match is cloned. Null is
			// returned when nothing matches.
			if(trans.gameObject.name.ToLower() == name.ToLower())
			{
				return (Transform)Object.Instantiate(trans);
			}
		}
		return null;
	}

	//there must be a better way to get this information
	public int GetDeviceQuality()
	{
		Debug.Log("graphics device :name:" + SystemInfo.graphicsDeviceName +
			" :id:" + SystemInfo.graphicsDeviceID +
			" :vendor:" + SystemInfo.graphicsDeviceVendor +
			" :v-id:" + SystemInfo.graphicsDeviceVendorID +
			" :version:" + SystemInfo.graphicsDeviceVersion +
			" :size:" + SystemInfo.graphicsMemorySize +
			" :fillrate:" + SystemInfo.graphicsPixelFillrate +
			" :shader:" + SystemInfo.graphicsShaderLevel);
		
		// The editor always counts as high, so effects are never stripped there.
		if(Application.isEditor)
		{
			return QUALITY_HIGH;
		}

		string model = SystemInfo.deviceModel;
		// The iPod check comes first, so any model starting with "iPod" reports low before the
		// high-quality tests run.
		if(model.StartsWith("iPod"))
		{
			return QUALITY_LOW;
		}
		if(model.StartsWith("iPad") || iPhone.generation == iPhoneGeneration.iPhone5 ||
			iPhone.generation == iPhoneGeneration.iPhone4S || model.StartsWith("iPhone5") ||
			model.StartsWith("iPhone6"))
		{
			return QUALITY_HIGH;
		}
		
		//default to medium
		return QUALITY_MED;
	}
}
