/*
 * Builds name tables for UI and card sprites at startup and uses them to swap sprites, spawns
 * short-lived copies of animation templates, and turns downloaded web images into new sprites.
 * BuildLookup records for each sprite definition either its loaded collection (UI) or only the
 * collection's asset name (card), so SwapSprite loads card collections by name. Names are stored
 * in lower case, and SwapSprite lower-cases its input after stripping a known image extension.
 * LoadCachedSprite keeps downloaded textures by filename, while LoadWebSprite downloads every
 * time.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Tyrant.Utils;

/// <summary>
/// BuildLookupFor sets either CollectionData or CollectionName on each entry, never both.
/// </summary>
public class SpriteInfo
{
	public SpriteInfo()
	{
	}
	public TSprite SpriteType { get; set; }
	public string ID { get; set; }
	public string Name { get; set; }
	public tk2dSpriteCollectionData CollectionData { get; set; }
	public string CollectionName { get; set; }
}

/// <summary>
/// the SpriteManager handles loading sprites, animations, card art etc
/// </summary>
[AddComponentMenu("Tyrant/Managers/Sprite Manager")]
public class SpriteManager : GameManager
{
	/// <summary>
	/// BuildLookup sets both arrays to null once the tables are built.
	/// </summary>
	public tk2dSpriteCollectionData[] UICollectionData;
	public tk2dSpriteCollectionData[] CardCollectionData;
	public tk2dAnimatedSprite[] AnimationPoolTemplates;
	public int AnimationPoolInitialInstances = 1;
		
	public bool StripExtensions = true;

	/// <summary>
	/// Lists animation copies made so far; copies already destroyed are removed from the list each
	/// time a new one is added.
	/// </summary>
	List<tk2dAnimatedSprite> _animationPoolInstances;
	/// <summary>
	/// Sprite type, then lower-case sprite name, to entry; a later definition with the same name
	/// overwrites an earlier one.
	/// </summary>
	Dictionary<TSprite, Dictionary<string, SpriteInfo>> _SpriteLookup;
	Dictionary<string, Texture2D> _webImages;

	/// <summary>
	/// Startup the instance
	/// </summary>
	public override void Startup()
	{
		_animationPoolInstances = new List<tk2dAnimatedSprite>();
		// A second call leaves the tables as they are, since BuildLookup returns early once they
		// exist.
		BuildLookup();
		
		_webImages = new Dictionary<string, Texture2D>();

		_status = TManagerStatus.Started;
	}
	
	/// <summary>
	/// Shutdown the instance
	/// </summary>
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}
	
	/// <summary>
	/// Strip the file extension off a given filename.
	/// </summary>
	/// <param name="name">
	/// A <see cref="System.String"/> specifying the filename to strip the extension off of.
	/// </param>
	/// <returns>
	/// The filename with the extension removed.
	/// </returns>
	string StripExtension(string name)
	{
		if (string.IsNullOrEmpty(name))
		{
			Debug.LogError("empty sprite name");
			return string.Empty;
		}
		
		// A name shorter than four characters cannot hold a dot and three letters, so it is
		// returned unchanged.
		if (!StripExtensions || name.Length < 4)
		{
			return name;
		}
		
		// Only the last four characters are tested: they must begin with a dot and occur in this
		// list. Example: card.png gives card, while photo.jpeg is kept because its last four are
		// jpeg, with no dot.
		string sourceString = ".jpg.png.bmp.gif.swf";
		string extension = name.Substring(name.Length-4, 4);
		if (extension[0] == '.' && sourceString.IndexOf(extension) != -1)
		{
			return name.Substring(0, name.Length - 4);
		}

		return name;
	}
	
	/// <summary>
	/// Throws for a type that has no table; BuildLookup creates tables for UI and Card only.
	/// </summary>
	public List<string> GetSpriteNames(TSprite filter)
	{
		List<string> results = new List<string>();
		foreach (string spriteName in _SpriteLookup[filter].Keys)
		{
			results.Add(spriteName);
		}
		return results;
	}
	
	// Lookup a sprite by name.
	public SpriteInfo Lookup(TSprite filter, string name)
	{
		Dictionary<string, SpriteInfo> lookup;
		SpriteInfo info;
		if (_SpriteLookup.TryGetValue(filter, out lookup) && lookup.TryGetValue(name, out info))
		{
			return info;
		}
		return null;
	}
	
	// Swap out the sprite on an existing instance.
	public void SwapSprite(tk2dBaseSprite sprite, TSprite spriteType, string name)
	{
		// Stripping happens before lower-casing and the list is lower case, so Hero.PNG keeps its
		// extension and is looked up as hero.png.
		string sourceName = StripExtension(name).ToLower();
		
		SpriteInfo info = Lookup(spriteType, sourceName);
		if (info == null)
		{
			Debug.LogError("failed to lookup sprite: " + name);
			return;
		}
		
		tk2dSpriteCollectionData data;
		// Card entries carry only a collection name, so the load by name is requested on every
		// swap of such a sprite.
		if (info.CollectionData == null)
		{
			data = tk2dSystem.LoadResourceByName<tk2dSpriteCollectionData>(info.CollectionName);
		}
		else
		{
			data = info.CollectionData;
		}

		
		// The name is searched again inside the collection to get the numeric sprite id; -1 means
		// it is absent.
		int spriteId = data.GetSpriteIdByName(sourceName);
		if (spriteId == -1)
		{
			Debug.LogError("failed to obtain sprite ID for " + sourceName + " in " + info.Name );
			return;
		}
		
		sprite.SetSprite(data, spriteId);
	}

	public void PlayAnimation(string animName, Vector3 position)
	{
		PlayAnimation(animName, position, false, false);
	}
	
	/// <summary>
	/// Each call spawns a new copy through FindAnimation. The flip flags toggle the copy's current
	/// flip instead of setting it, so a template already flipped ends up unflipped.
	/// </summary>
	public void PlayAnimation(string animName, Vector3 position, bool flipX, bool flipY)
	{
		tk2dAnimatedSprite anim = FindAnimation(animName);
		if (anim == null)
		{
			Debug.LogError("cannot find animation: " + animName);
			return;
		}
		
		// flip horizontally
		if (flipX)
		{
			anim.FlipX = !anim.FlipX;
		}
		
		// flip vertically
		if (flipY)
		{
			anim.FlipY = !anim.FlipY;
		}
		
		anim.transform.position = position;
		anim.Play();
	}

	public void PlayAnimation(string animName, Transform parent, Vector3 localPosition)
	{
		PlayAnimation(animName, parent, localPosition, false, false);
	}
	
	/// <summary>
	/// The copy is parented to the given transform with unit local scale, so it moves with the
	/// parent.
	/// </summary>
	public void PlayAnimation(string animName, Transform parent, Vector3 localPosition, bool flipX, bool flipY)
	{
		tk2dAnimatedSprite anim = FindAnimation(animName);
		if (anim == null)
		{
			Debug.LogError("cannot find animation: " + animName);
			return;
		}
		
		// flip horizontally
		if (flipX)
		{
			anim.FlipX = !anim.FlipX;
		}
		
		// flip vertically
		if (flipY)
		{
			anim.FlipY = !anim.FlipY;
		}
		
		anim.transform.parent = parent;
		anim.transform.localPosition = localPosition;
		anim.transform.localScale = new Vector3(1, 1, 1);
		
		anim.Play();
	}
	
	/// <summary>
	/// Answering creates a real animation copy that is not played and is destroyed after five
	/// seconds.
	/// </summary>
	public bool AnimationExists(string animName)
	{
		return FindAnimation(animName) != null;
	}
	
	/// <summary>
	/// Matches by case-insensitive prefix in template order, and the first match wins: fire matches
	/// a template named fireball if that comes first, and an empty name matches the first template.
	/// </summary>
	tk2dAnimatedSprite FindAnimation(string animName)
	{
		for (int i = 0; i < AnimationPoolTemplates.Length; i++)
		{
			if (AnimationPoolTemplates[i].name.ToLower().StartsWith(animName.ToLower()))
			{
				return CreateAnimationInstance(AnimationPoolTemplates[i]);
			}
		}
		return null;
	}
	
	/// <summary>
	/// Every copy is destroyed five seconds after creation, whatever its clip length; it starts at
	/// z 1 until the caller moves it.
	/// </summary>
	tk2dAnimatedSprite CreateAnimationInstance(tk2dAnimatedSprite template)
	{
		tk2dAnimatedSprite newobj = (tk2dAnimatedSprite) Instantiate(template);
		_animationPoolInstances.RemoveAll(instance => instance == null);
		_animationPoolInstances.Add(newobj);
		newobj.animationCompleteDelegate = AnimationCompleteDelegate;
		
		newobj.transform.position = new Vector3(0, 0, 1);
		
		Destroy(newobj.gameObject, 5f);
		newobj.ForceBuild();
		
		return newobj;
	}
	
	/// <summary>
	/// Detaches the finished copy and parks it at x -5000 until its timed destroy.
	/// </summary>
	void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		//return sprite to a holding spot after animation finished.
		sprite.transform.parent = null;
		sprite.transform.position = new Vector3(-5000, 0, 2);
	}

	// Loads each collection and builds a table of sprite names -> ids
	// Necessary for SwapSprite after an instance is created.
	void BuildLookup()
	{
		// Running again would replace the tables with ones built from the arrays, which are null
		// after the first build.
		if (_SpriteLookup != null)
		{
			return;
		}
		
		_SpriteLookup = new Dictionary<TSprite, Dictionary<string, SpriteInfo>>();
		
		// build the loock ups for each collection
		ProcessCollection(TSprite.UI, UICollectionData);
		// Card collections are kept only by asset name and loaded when a swap needs them.
		ProcessCollection(TSprite.Card, CardCollectionData, true);
		
		// clean up collections we don't need anymore
		CardCollectionData = null;
		UICollectionData = null;
	}

	/// <summary>
	/// Every collection of a type feeds one table, so a name repeated across collections keeps the
	/// entry from the last one.
	/// </summary>
	void ProcessCollection(TSprite spriteType, tk2dSpriteCollectionData[] col, bool loadAtRuntime = false)
	{
		_SpriteLookup[spriteType] = new Dictionary<string, SpriteInfo>();
		foreach (tk2dSpriteCollectionData d in col)
		{
			BuildLookupFor(spriteType, d, loadAtRuntime);
		}
	}

	void BuildLookupFor(TSprite spriteType, tk2dSpriteCollectionData data, bool loadAtRuntime = false)
	{
		foreach (tk2dSpriteDefinition def in data.spriteDefinitions)
		{
			SpriteInfo info = new SpriteInfo();
			info.SpriteType = spriteType;
			// ID holds the source texture GUID, not the numeric id that SwapSprite fetches from
			// the collection.
			info.ID = def.sourceTextureGUID;
			info.Name = def.name;
			if (loadAtRuntime)
			{
				info.CollectionName = data.assetName;
			}
			else
			{
				info.CollectionData = data;
			}
			_SpriteLookup[spriteType][def.name.ToLower()] = info;
		}
	}

	/// <summary>
	/// Returns the manager's own dictionary, so changes a caller makes also change later lookups.
	/// </summary>
	public Dictionary<string, SpriteInfo> GetSprites(TSprite spriteType)
	{
		return _SpriteLookup[spriteType];
	}

	public delegate void CallbackSprite(GameObject sprite);

	/// <summary>
	/// Downloads ImageUrl plus filename on every call; the callback gets a new sprite GameObject,
	/// and an exception it throws is logged instead of ending the coroutine.
	/// </summary>
	public void LoadWebSprite(string filename, CallbackSprite callback, bool center = true)
	{
		StartCoroutine(DownloadImage(filename, callback, center));
	}
	
	IEnumerator DownloadImage(string filename, CallbackSprite callback, bool center)
	{
		WWW www = new WWW(Managers.App.ImageUrl + filename);
		yield return www;
		
		GameObject sprite = BuildSprite(www.texture, center);
		try
		{
			callback(sprite);
		}
		catch (Exception e)
		{
			Debug.Log("callback error: " + e);
		}
	}

	public void LoadCachedSprite(string filename, CallbackSprite callback, bool center = true)
	{
		// The cache is keyed by filename and never evicted; a failed download is not kept. A hit
		// still builds a new sprite, and misses for the same file in flight each download it.
		if (_webImages.ContainsKey(filename))
		{
			GameObject sprite = BuildSprite(_webImages[filename], center);
			// On a cache hit the callback runs before this method returns, and its exceptions are
			// not caught here, unlike the download path.
			callback(sprite);
		}
		else
		{
			StartCoroutine(DownloadCachedImage(filename, callback, center));
		}
	}
	
	IEnumerator DownloadCachedImage(string filename, CallbackSprite callback, bool center)
	{
		WWW www = new WWW(Managers.App.ImageUrl + filename);
		yield return www;
		
		// Only downloads with no error enter the cache; a later download of the same name
		// overwrites the entry.
		if (string.IsNullOrEmpty(www.error))
		{
			_webImages[filename] = www.texture;
		}
		GameObject sprite = BuildSprite(www.texture, center);
		try
		{
			callback(sprite);
		}
		catch (Exception e)
		{
			Debug.Log("callback error: " + e);
		}
	}
	
	/// <summary>
	/// With center set, the origin is the texture midpoint by integer division: a 101x51 texture
	/// gives (50, 25). The whole texture becomes one sprite sized for the tk2d camera.
	/// </summary>
	GameObject BuildSprite(Texture2D texture, bool center = true)
	{
		Vector2 origin = center ? 
			new Vector2(texture.width/2, texture.height/2) 
			: Vector2.zero;
		
		return tk2dSprite.CreateFromTexture(
			texture, 
			tk2dSpriteCollectionSize.ForTk2dCamera(), 
			new Rect(0, 0, texture.width, texture.height), 
			origin);
	}
}
