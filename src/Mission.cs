/*
 * Holds one mission's definition and progress, and advances that progress from kill and score
 * events. Kill events count matching kills one at a time. Score events copy the reported score, so
 * a score mission's progress is a snapshot rather than a sum. Once finished, a mission ignores all
 * further events and NewRound no longer clears it. Completing a mission plays the toast sound
 * through GameScreen.Instance.
 */
using System;
using UnityEngine;

[Serializable]
public class Mission {

    /// <summary>
    /// Board position 1 to 3. It stays 0 from the constructor until SetSlot runs or the board
    /// writes it.
    /// </summary>
    public int missionSlot;
    public int missionOrder;
    /// <summary>
    /// Key used by the board's set of missions already handed out; generated missions all share
    /// 999.
    /// </summary>
    public int missionIndex;
    public MissionType missionType;
    public EnemyType enemyType;
    public DamageType killedBy;
    public string missionDetails;
    public int required;
    /// <summary>
    /// Progress toward required; it is capped at required when the mission finishes.
    /// </summary>
    public int current;
    public bool isResetOnNewRound;
    public int reward;

    public bool isMissionFinished;

    public Mission(int missionOrder, int missionIndex, MissionType missionType, EnemyType enemyType, DamageType killedBy, string missionDetails, int required, bool isResetOnNewRound, int reward) {
        this.missionOrder = missionOrder;
        this.missionIndex = missionIndex;
        this.missionType = missionType;
        this.enemyType = enemyType;
        this.killedBy = killedBy;
        this.missionDetails = missionDetails;
        this.required = required;
        this.isResetOnNewRound = isResetOnNewRound;
        this.reward = reward;
        this.isMissionFinished = false;
    }

    public void SetSlot(int slotToSet) {
        this.missionSlot = slotToSet;
    }

    public void NewRound() {
        // Only per-round missions lose progress, and a finished one keeps it so its completion
        // survives the round change.
        if (isResetOnNewRound && !IsCheckSuccess())
            this.current = 0;
    }
    
    public bool IsCheckSuccess() {
        return isMissionFinished;
    }

    /// <summary>
    /// Blank enemyType matches any enemy. AnyPlayer rejects kills caused by enemy damage sources;
    /// any other killedBy but Any must match exactly.
    /// </summary>
    public void EnemyKilled(EnemyType enemyType, DamageType dmgType) {
        if (isMissionFinished) return;
        if (missionType == MissionType.kill) {
            if (this.enemyType != EnemyType.Blank && this.enemyType != enemyType) return;
            if (killedBy != DamageType.Any) {
                if (killedBy == DamageType.AnyPlayer) {
                    switch (dmgType) {
                        case DamageType.EnemyExplosion:
                        case DamageType.EnemyCrushed:
                        case DamageType.EnemyGrenade:
                        case DamageType.EnemyMine:
                        case DamageType.EnemySoldierRocket:
                        case DamageType.EnemyTankRocket:
                            return;
                    }
                } else if (killedBy != dmgType) return;
            }
            // Example: required 15 and current 14. The 15th matching kill makes current 15,
            // finishes the mission and plays the toast once, since later calls return at the top.
            current++;
            if (current >= required) {
                current = required;

                GameScreen.Instance.audioMissionCompleteToast.Play();
                isMissionFinished = true;
            }
        }
    }

    public void PointsReached(int pointsReached) {
        if (isMissionFinished) return;
        if (missionType == MissionType.points) {
            // Stores the reported score rather than adding to it, so the caller must pass the
            // running total. Example: with required 500, a call with 320 gives current 320, and a
            // later call with 540 caps current at 500 and finishes. The plain points type accepts
            // scores in any score type.
            current = pointsReached;
            if (pointsReached >= required) {
                current = required;

                GameScreen.Instance.audioMissionCompleteToast.Play();
                isMissionFinished = true;
            }
        } else if (missionType == MissionType.pointsNormal && GameScreen.Instance != null) {
            if (GameScreen.Instance.scoreType == ScoreType.Normal) {
                current = pointsReached;
                if (pointsReached >= required) {
                    current = required;

                    GameScreen.Instance.audioMissionCompleteToast.Play();
                    isMissionFinished = true;
                }
            }
        } else if (missionType == MissionType.pointsNoTurn && GameScreen.Instance != null) {
            if (GameScreen.Instance.scoreType == ScoreType.NoTurn) {
                current = pointsReached;
                if (pointsReached >= required) {
                    current = required;

                    GameScreen.Instance.audioMissionCompleteToast.Play();
                    isMissionFinished = true;
                }
            }
        } else if (missionType == MissionType.pointsNoFire && GameScreen.Instance != null) {
            if (GameScreen.Instance.scoreType == ScoreType.NoFire) {
                current = pointsReached;
                if (pointsReached >= required) {
                    current = required;

                    GameScreen.Instance.audioMissionCompleteToast.Play();
                    isMissionFinished = true;
                }
            }
        }
    }
}
