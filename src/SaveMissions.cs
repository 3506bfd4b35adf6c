using System;
using System.Collections.Generic;

/// <summary>
/// The missions file: the indexes of finished missions and the three current missions.
/// </summary>
[Serializable]
public class SaveMissions {

	public List<int> completed;
	public Mission mission1;
	public Mission mission2;
	public Mission mission3;
}
