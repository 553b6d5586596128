/*
 * Keeps save data in an in-memory string table. The table is filled from a byte array by Load,
 * which then triggers the shared load of player data.
 */
using System.Collections.Generic;

public class SaveLoadGoogle : ILocalLoad<string, string> {
	// save load
	private Dictionary<string, string> datum;

	public SaveLoadGoogle() {
		StaticData.EndSavePD -= Save;
		StaticData.EndSavePD += Save;
		
		// LoadPlayerData will now call AsyncLoad instead of loading directly.
		StaticData.OverrideLoadPlayerData(AsyncLoad);
	}

	private void Save() {
	}

	private void AsyncLoad() {
	}

	private void Load(byte[] array) {
		datum = StaticData.GetAllSaveFromByteArray(array);
		StaticData.InnerLoadPlayerData();
	}

	public void DeleteElement(string key) {
		datum.Remove(key);
	}

	public string Get(string key, string defaultValue) {
		string temp;
		// A missing key returns defaultValue.
		return datum.TryGetValue(key, out temp) ? temp : defaultValue;
	}
}
