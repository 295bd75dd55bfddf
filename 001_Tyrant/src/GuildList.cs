/*
 * Paged list of guilds. setData converts the guild records and marks the grid dirty, and each
 * element update shows the none label only when the data is empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Tyrant;

public class GuildList : PagedGrid {
	
	public const int TYPE_APPLICATION = 1;
	public const int TYPE_ACCEPT = 2;

	private void Awake() {}
	private void OnDestroy() {}

	public tk2dTextMesh none;

	protected override void UpdateElements() {
		base.UpdateElements();	
		
		if (_dataSource.Count == 0) {
			none.gameObject.SetActive(true);
		}
		else {
			none.gameObject.SetActive(false);
		}
	}
	
	public void setData(List<ServiceGuildData> guilds) {
		_dataSource = Tyrant.Utils.DataObject.convertDataList(guilds);
		_dirty = true;
	}
	
}
