using System;

/// <summary>
/// One named value of a save file; the value is kept as text.
/// </summary>
[Serializable]
public class SaveFile {

	public string Name;
	public string Value;

	public SaveFile(string name, string value) {
		Name = name;
		Value = value;
	}
}
