/*
 * Turns a drag, tracked by an ID, into a slingshot-style shot. ControlStart records the start
 * point and ID, ControlContinue updates the arrow for moves with that same ID, and ControlEnd
 * fires and clears the aim. While dragging, AimUpdate sizes, turns and places the arrow and its
 * shadow and passes the angle to PlayerTank as the turret target; on release, the stored pullPower
 * becomes the shot power.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PullArrowControls : MonoBehaviour {
    public static PullArrowControls Instance;
    public SpriteRenderer spriteRenderer;
    public Animator anim;
    private float reloadSpeed;


    public GameObject shadow;
    public GameObject turret;

    public float pullPower;
    private bool isFireablePos;

    private bool isAiming;

    private Vector2 aimStartPos;
    /// <summary>
    /// ID of the drag being tracked; -1 after AimEnd.
    /// </summary>
    private int aimID;

    private void Awake() {
        Instance = this;
    }

    void Start () {
        GetComponent<Renderer>().enabled = false;
        shadow.GetComponent<Renderer>().enabled = false;
    }

    private void AimUpdate(Vector3 posStart, Vector3 posPull) {
        Vector3 diffPower = posStart - posPull;

        posStart.z = 0f;
        posPull.z = 0f;
        float pullreleaseDist = Vector2.Distance((Vector2)posStart, (Vector2)posPull);

        // A pull above the start point or less than 0.5 units away hides the arrow and makes the
        // release not fire.
        if (posPull.y > posStart.y || pullreleaseDist < 0.5f) {
            isFireablePos = false;
            GetComponent<Renderer>().enabled = false;
            shadow.GetComponent<Renderer>().enabled = false;
            return;
        } else {
            isFireablePos = true;
            GetComponent<Renderer>().enabled = true;
            shadow.GetComponent<Renderer>().enabled = true;
        }
        if (posPull.y > posStart.y - 1) {
                posPull.y = posStart.y - 1;
        } else if (posPull.y < posStart.y-3) {
            posPull.y = posStart.y - 3;
        }

        // Power is the pull distance less a tenth of the sideways offset, squared and capped at 2.
        // Pulling from (0,0) to (0.3,-0.6) gives 0.671 - 0.03 = 0.641, squared about 0.41; pulling
        // 1.5 straight down gives 2.25, capped to 2.
        pullPower = pullreleaseDist;
        pullPower -= Mathf.Abs((posStart.x - posPull.x))* 0.1f;
        pullPower = pullPower * pullPower;
        if (pullPower > 2) {
            pullPower = 2;
        }

        // The arrow grows with power and reaches full size at a power of about 1.18.
        float sizeToUse = pullPower *0.85f;
        if (sizeToUse > 1) {
            sizeToUse = 1;
        }
        transform.localScale = new Vector3(sizeToUse, sizeToUse, sizeToUse);
        shadow.transform.localScale = new Vector3(sizeToUse, sizeToUse, sizeToUse);

        // Angle of the vector from the pull point to the start point, less 90, so a pull straight
        // down gives 0.
        float degRotation = Mathf.Atan2(diffPower.y, diffPower.x) * Mathf.Rad2Deg;
        degRotation -= 90;
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, degRotation));
        PlayerTank.Instance.TargetTurretRotation(degRotation);
        diffPower.Normalize();

        // The arrow sits opposite the pull, 0.75 plus the power away from the turret.
        transform.position = turret.transform.position + (diffPower * (0.75f +pullPower));

        shadow.transform.position = transform.position + new Vector3(0.05f, -0.05f, 0f);
    }

    /// <summary>
    /// Plays the animation matching the reload unlock level; other levels trigger nothing.
    /// </summary>
    private void ArrowReload () {
        switch (PlayerUnlocks.Instance.tankReload) {
            case 0:
                anim.SetTrigger("firedLvl1");
                break;
            case 1:
                anim.SetTrigger("firedLvl2");
                break;
            case 2:
                anim.SetTrigger("firedLvl3");
                break;
            case 3:
                anim.SetTrigger("firedLvl4");
                break;
            case 4:
                anim.SetTrigger("firedLvl5");
                break;
        }
    }


    /// <summary>
    /// A second drag while one is active is ignored.
    /// </summary>
    public void ControlStart(Vector3 pos, int ID) {
        if (isAiming) {
            return;
        }
        isAiming = true;
        aimStartPos = pos;
        aimID = ID;
        isFireablePos = false;
        GetComponent<Renderer>().enabled = true;
        shadow.GetComponent<Renderer>().enabled = true;
        pullPower = 0;
    }

    public void ControlContinue(Vector3 pos, int ID) {
        if (!isAiming) {
            return;
        }
        if (ID == aimID) {
            AimUpdate(aimStartPos, pos);
        }
    }

    public void ControlEnd(Vector3 pos, int ID) {
        if (!isAiming) {
            return;
        }
        if (ID == aimID) {
            AimFire();
        }
    }

    /// <summary>
    /// Parks the arrow and shadow at (-10, -10) and stops the turret aiming; PlayerTank also calls
    /// this on death.
    /// </summary>
    public void AimEnd() {
        aimID = -1;
        isAiming = false;
        pullPower = 0;
        transform.position = new Vector3(-10,-10, 0);
        shadow.transform.position = new Vector3(-10, -10, 0);
        PlayerTank.Instance.StopTurretRotation();
    }

    /// <summary>
    /// Fire is requested only for a fireable pull, and the aim ends either way.
    /// </summary>
    private void AimFire() {
        if (isFireablePos && PlayerTank.Instance.Fire(pullPower)) {
            ArrowReload();
        }
        AimEnd();
    }
}
