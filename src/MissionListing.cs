/*
 * Shows one mission on the board as two text meshes and forwards board calls to that mission.
 * Every method but SetMission reads mission, so a mission must be set before they are called.
 */
using UnityEngine;

public class MissionListing : MonoBehaviour {

    public Mission mission;

    public GameObject missionDefinition;
    public GameObject missionStatus;

    TextMesh definition;
    TextMesh status;

	void Awake () {
        definition = missionDefinition.GetComponent<TextMesh>();
        status = missionStatus.GetComponent<TextMesh>();
	}

    public void SetMission(Mission missionToSet) {
        mission = missionToSet;
    }

    public void NewRound() {
        mission.NewRound();
    }

    public void UpdateMission() {
        string wordWrap = mission.missionDetails;

        // Breaks the text once, at the last space at or before position 19. Example: "Score 500
        // Points in any Mode." has a space at 19, so it shows "Score 500 Points in" and "  any
        // Mode." on two lines. Text after the break is not wrapped again.
        if (wordWrap.Length > 19) {
            int lastFoundSpace = -1;
            for (int i = 19; i > 0; i--) {
                if (wordWrap[i] == ' ') {
                    lastFoundSpace = i;
                    break;
                }
            }
            wordWrap = string.Empty;
            // When no space is found, the text is left unbroken.
            if (lastFoundSpace > 0) {
                for (int i = 0; i < mission.missionDetails.Length; i++) {
                    if (i == lastFoundSpace)
                        wordWrap += "\r\n" + "  ";
                    else wordWrap += mission.missionDetails[i];
                }
            }
            else wordWrap = mission.missionDetails;
        }
        definition.text = wordWrap;
        // Score missions show only the target number, while kill missions show progress such as
        // 7/30.
        if (mission.missionType == MissionType.points
            || mission.missionType == MissionType.pointsNormal 
            || mission.missionType == MissionType.pointsNoTurn 
            || mission.missionType == MissionType.pointsNoFire) {
            status.text = mission.required.ToString();
        } else {
            status.text = mission.current + "/" + mission.required;
        }
    }

    public void EnemyKilled(EnemyType enemyType, DamageType damageType) {
        mission.EnemyKilled(enemyType, damageType);
    }

    public void PointsReached (int pointsReached) {
        mission.PointsReached(pointsReached);
    }

    public bool IsMissionComplete () {
        return mission.IsCheckSuccess();
    }

    public int GetMissionValue () {
        return mission.reward;
    }
}
