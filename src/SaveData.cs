using System;

/// <summary>
/// The old save file's record, read once by GameController.LoadData and then converted.
/// </summary>
[Serializable]
public class SaveData {

	public string Version;
	public int GamesPlayed;
}
