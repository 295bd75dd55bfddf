using Tyrant.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CodexManager class
/// </summary>
[AddComponentMenu("Tyrant/Managers/Codex Manager")]
public class CodexManager : GameManager
{
	List<CodexCategory> _categories;
    List<CodexEntry> _entries;

    StaticDataProvider<CodexCategory, CodexCategoryMapper> _categoryDS;
    StaticDataProvider<CodexEntry, CodexEntryMapper> _entryDS;

    /// <summary>
    /// initializes the manager
    /// </summary>
    public override void Startup()
    {	
		StartCoroutine(LoadData(Managers.Data.CodexData, OnDataLoaded));
	}
	
    /// <summary>
    /// clean up data on shutdown
    /// </summary>
    public override void Shutdown()
    {
        _status = TManagerStatus.Shutdown;	
	}

    /// <summary>
    /// Parses the codex in steps, yielding a frame between them so loading is spread over several
    /// frames. Both providers read the same codex string, and a null result becomes an empty list.
    /// </summary>
    IEnumerator LoadData(string codexData, Callback callback)
    {
		Debug.Log("codex data starting to load...");
		yield return 0;
        _categoryDS = new StaticDataProvider<CodexCategory, CodexCategoryMapper>(codexData);
        _categories = _categoryDS.SelectAll() ?? new List<CodexCategory>();
		yield return 0;
        _entryDS = new StaticDataProvider<CodexEntry, CodexEntryMapper>(codexData);
        _entries = _entryDS.SelectAll() ?? new List<CodexEntry>();
		yield return 0;
		callback();
	}

	void OnDataLoaded()
	{
		Debug.Log("codex entries loaded");
		// The manager is marked started only after both lists are built.
		_status = TManagerStatus.Started;	
	}

    /// <summary>
    /// gets all category data
    /// </summary>
	public List<CodexCategory> GetAllCategories()
	{
        // Returns an empty list rather than null before loading has finished.
        return _categories ?? new List<CodexCategory>();
	}

    /// <summary>
    /// gets category by id
    /// </summary>
	public CodexCategory GetCategoryByID(int id)
	{
        return _categoryDS.FindByID(id);
	}

    /// <summary>
    /// gets all entry data
    /// </summary>
    public List<CodexEntry> GetAllEntries()
    {
        return _entries ?? new List<CodexEntry>();
    }

    /// <summary>
    /// gets all entries in a category
    /// </summary>
    public List<CodexEntry> GetEntriesByCategory(int category)
    {
        return _entries.FindAll(e => e.category == category);
    }
}
