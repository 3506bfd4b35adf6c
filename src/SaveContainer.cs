using System;
using System.Collections.Generic;

/// <summary>
/// What a save file holds: a list of named values.
/// </summary>
[Serializable]
public class SaveContainer {

	public List<SaveFile> saveData;
}
