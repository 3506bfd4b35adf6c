/*
 * Runs the pause menu, a persistent singleton panel with a sliding volume bar, SFX and music
 * volume controls, social buttons, and a filtered music mix while it is open. Spawn activates the
 * object, starts the bar sliding in, and loads both volumes from GameController. Touch input
 * arrives as ControlStart, ControlContinue and ControlEnd, matched by touch ID. Every volume
 * change goes through VolumeChanged, which updates the bar graphics, plays a ping, writes the
 * value back to GameController and marks settings as changed. A tap that hits nothing on the
 * buttons layer runs ExitPauseMenu, which saves only if something changed and slides the bar out
 * before deactivating the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to reach Awake; any later copy destroys itself.
    /// </summary>
    public static PauseMenu Instance;

    /// <summary>
    /// Read every frame by both slide coroutines, so reopening during a slide-out stops that slide
    /// and keeps the object active.
    /// </summary>
    private bool isSetToOpen;
    /// <summary>
    /// Set by every VolumeChanged call, and cleared at the end of Spawn so that the initial refresh
    /// does not count as a change.
    /// </summary>
    private bool isSettingsChanged;

    public GameObject VolumeBar;
    /// <summary>
    /// Anchored positions of the volume bar; the slides animate only x, so y stays 219.
    /// </summary>
    private Vector3 posVolumeBarOffScreen = new Vector3(-43, 219, 0);
    private Vector3 posVolumeBarOnScreen = new Vector3(36, 219, 9);
    private Vector3 posVolumeBar;

    /// <summary>
    /// Last y of each drag, used to turn movement into a volume change; the touch IDs are -1 when
    /// no drag is active.
    /// </summary>
    private float posSFXDrag;
    private float posMusicDrag;
    private int touchIDSFX;
    private int touchIDMusic;

    private bool isSFXOn;
    private float sfxVolume;
    /// <summary>
    /// Volume saved before a mute tap, restored by the next tap on the same icon.
    /// </summary>
    private float sfxVolumePrev;
    public GameObject SFXVolumeRange;
    public GameObject SFXVolumeFill;
    public GameObject SFXIcon;

    private bool isMusicOn;
    private float musicVolume;
    private float musicVolumePrev;
    public GameObject MusicVolumeRange;
    public GameObject MusicVolumeFill;
    public GameObject MusicIcon;

    public Collider2D colSocialTwitter;
    public Collider2D colSocialFacebook;
    public Collider2D colSocialGameCenter;

    public AudioMixer musicMixer;
    public AudioSource audioSFXPing;
    public AudioSource audioMusicPing;

    /// <summary>
    /// Seconds each volume bar slide takes.
    /// </summary>
    public float timeToEnter = 0.25f;

    /// <summary>
    /// The surviving instance is kept across scene loads.
    /// </summary>
    private void Awake()
    {
        // singleton
        if (Instance == null) 
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
		} 
        else if (Instance != this)
        {
            Destroy(gameObject);
		}
    }

	void Start()
    {
        // The menu starts hidden until Spawn is called.
        gameObject.SetActive(false);
	}

    public void EnteringPauseMenu()
    {
        // Sets the exposed MusicLowPass and MusicHighPass mixer parameters to filter the music
        // while the menu is open.
        isSetToOpen = true;

        // music mixer
        musicMixer.SetFloat("MusicLowPass", 7000.0f);
        musicMixer.SetFloat("MusicHighPass", 1000.0f);
	}

	/// <summary>
	/// Returns the two filter parameters to 22000 and 0 to restore the unfiltered music.
	/// </summary>
	public void ExitingPauseMenu()
	{
		// music mixer
		musicMixer.SetFloat("MusicLowPass", 22000.0f);
		musicMixer.SetFloat("MusicHighPass", 0.0f);
	}

	public void Spawn()
    {
        gameObject.SetActive(true);
        EnteringPauseMenu();
        SceneFadeInOut.Instance.FadeToBlack(0, 0.25f, 0.75f);

        // reset volume bar
        posVolumeBar = posVolumeBarOffScreen;
        // Snaps the bar off screen first so the slide always starts from the same x.
        VolumeBar.GetComponent<RectTransform>().anchoredPosition = posVolumeBarOffScreen;
        StartCoroutine(VolumeOnScreen());

        MissionBoard.Instance.ShowBoard();
        SocialButtons.Instance.ShowSocialButtons();

        // volume bar
        sfxVolume = GameController.Instance.GetVolumeSFX;
        // Reads both stored volumes before the bars are refreshed below.
        musicVolume = GameController.Instance.GetVolumeMusic;

        touchIDSFX = touchIDMusic = -1;
        posSFXDrag = posMusicDrag = 0;

        // isInitial is true here, so no ping plays while the bars are set up.
        VolumeChanged(SFXIcon, SFXVolumeFill, sfxVolume, true, true);
        VolumeChanged(MusicIcon, MusicVolumeFill, musicVolume, false, true);

        // Must come after the two calls above, since VolumeChanged sets this flag.
        isSettingsChanged = false;
    }

	/// <summary>
	/// Smoothly slides the bar's x from the off-screen to the on-screen value over timeToEnter
	/// seconds.
	/// </summary>
	IEnumerator VolumeOnScreen()
    {
        // Uses real time so the slide does not depend on Time.timeScale.
        float startTime = Time.realtimeSinceStartup;
        float xPos = posVolumeBarOffScreen.x;

        // Mathf.SmoothStep clamps t to 0..1, so once timeToEnter has passed x equals the target
        // exactly and the equality test ends the loop.
        while (posVolumeBar.x != posVolumeBarOnScreen.x && isSetToOpen)
        {
            float t = (Time.realtimeSinceStartup - startTime) / timeToEnter;
            xPos = Mathf.SmoothStep(posVolumeBarOffScreen.x, posVolumeBarOnScreen.x, t);

            posVolumeBar = new Vector3(xPos, posVolumeBar.y, 0);
            VolumeBar.GetComponent<RectTransform>().anchoredPosition = posVolumeBar;

            yield return null;
        }
	}

	/// <summary>
	/// Same slide in reverse; it runs only while the menu is closing.
	/// </summary>
	IEnumerator VolumeOffScreen()
	{
		float startTime = Time.realtimeSinceStartup;
		float xPos = posVolumeBarOnScreen.x;

		while (posVolumeBar.x != posVolumeBarOffScreen.x && !isSetToOpen)
		{
			float t = (Time.realtimeSinceStartup - startTime) / timeToEnter;
			xPos = Mathf.SmoothStep(posVolumeBarOnScreen.x, posVolumeBarOffScreen.x, t);

			posVolumeBar = new Vector3(xPos, posVolumeBar.y, 0);
			VolumeBar.GetComponent<RectTransform>().anchoredPosition = posVolumeBar;

			yield return null;
		}

        // Skips deactivating if the menu was reopened before the slide finished.
        if (!isSetToOpen)
        {
            gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// brightBar's y scale is the number of lit steps, one per 0.0625 of volume, so 16 steps cover
    /// 0..1.
    /// </summary>
    void VolumeChanged(GameObject icon, GameObject brightBar, float volume, bool isSFX, bool isInitial)
    {
        // At zero or below, the icon renderer is hidden and the bar shrinks to nothing.
        if (volume <= 0)
        {
            icon.GetComponent<Renderer>().enabled = false;
            brightBar.transform.localScale = new Vector3(0, 0, 1);
        }
        else
        {
            // Step count before the change, compared below to decide on a ping.
            int oldScale = (int)brightBar.transform.localScale.y;

            icon.GetComponent<Renderer>().enabled = true;

            // Example: volume 0.5 gives 8 steps, and volume 0.03 gives 0, which is raised to 1 so
            // any nonzero volume shows one step.
            int newScale = (int)(volume/0.0625f);
            if (newScale < 1) { newScale = 1; }
            brightBar.transform.localScale = new Vector3(1, newScale, 1);

            // A ping plays only when the step count changes, so a drag pings once for each step it
            // crosses.
            if (!isInitial)
            {
                if (oldScale != newScale)
                {
                    if (isSFX)
                    {
                        audioSFXPing.Play();
                    }
                    else
                    {
                        // The music ping is skipped while music is playing.
                        if (!MusicPlayer.Instance.IsMusicPlaying())
                        {
                            audioMusicPing.Play();
                        }
                    }
                }
            }
        }

        // Each call stores the value in GameController, including the calls made on open.
        if (isSFX)
        {
            GameController.Instance.SetVolumeSFX(volume);
        }
        else
        {
            GameController.Instance.SetVolumeMusic(volume);
        }

        // Causes ExitPauseMenu to call SaveData.
        isSettingsChanged = true;
    }

    /// <summary>
    /// Clears isSetToOpen first so VolumeOnScreen stops and VolumeOffScreen's loop can run.
    /// </summary>
    private void ExitPauseMenu()
    {
        isSetToOpen = false;
        MissionBoard.Instance.HideBoard();
        SocialButtons.Instance.HideSocialButtons();
        StartCoroutine(VolumeOffScreen());
        SceneFadeInOut.Instance.FadeToClear(0.15f);
        GameScreen.Instance.GameUnPause();

        // Saves only when a volume was changed since Spawn.
        if (isSettingsChanged)
        {
            GameController.Instance.SaveData();
        }

        ExitingPauseMenu();
	}

	/// <summary>
	/// Handles a touch down, where pos is used as a world point for a 2D raycast.
	/// </summary>
	public void ControlStart(Vector3 pos, int ID)
	{
		// Only colliders on layer 17 are tested.
		int layerMask = 1 << 17;  // buttons
		// A zero direction makes this a point query that returns every collider under pos.
		RaycastHit2D[] hit = Physics2D.RaycastAll(pos, Vector2.zero, 100.0f, layerMask);

        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider == SFXIcon.GetComponent<Collider2D>())
            {
                // Tapping the icon toggles mute: a nonzero volume is saved and set to 0, and from
                // 0 the saved value is restored, or 0.5 if none was saved.
                if (sfxVolume > 0)
                {
                    sfxVolumePrev = sfxVolume;
                    sfxVolume = 0;
                    VolumeChanged(SFXIcon, SFXVolumeFill, sfxVolume, true, false);
                }
                else
                {
                    // sfxVolumePrev stays 0 until a first mute, so the first unmute from 0 gives
                    // 0.5.
                    if (sfxVolumePrev > 0)
                    {
                        sfxVolume = sfxVolumePrev;
                    }
                    else
                    {
                        sfxVolume = 0.5f;
                    }
                    VolumeChanged(SFXIcon, SFXVolumeFill, sfxVolume, true, false);
                }
            }
            else if (hit[i].collider == MusicIcon.GetComponent<Collider2D>())
            {
                if (musicVolume > 0)
                {
                    musicVolumePrev = musicVolume;
                    musicVolume = 0;
                    VolumeChanged(MusicIcon, MusicVolumeFill, musicVolume, false, false);
                }
                else
                {
                    if (musicVolumePrev > 0)
                    {
                        musicVolume = musicVolumePrev;
                    }
                    else
                    {
                        musicVolume = 0.5f;
                    }
                    VolumeChanged(MusicIcon, MusicVolumeFill, musicVolume, false, false);
                }
            }
            else if (hit[i].collider == SFXVolumeRange.GetComponent<Collider2D>())
            {
                // Starts a drag on the range that ControlContinue follows for this touch ID.
                touchIDSFX = ID;
                posSFXDrag = pos.y;
            }
            else if (hit[i].collider == MusicVolumeRange.GetComponent<Collider2D>())
            {
                touchIDMusic = ID;
                posMusicDrag = pos.y;
            }
            else if (hit[i].collider == colSocialTwitter)
            {
                SocialButtons.Instance.ActivateTwitter();
            }
            else if (hit[i].collider == colSocialFacebook)
            {
                SocialButtons.Instance.ActivateFacebook();
            }
            else if (hit[i].collider == colSocialGameCenter)
            {
                SocialButtons.Instance.ActivateGameCenter();
            }
        }

        // A touch that hits no button closes the menu.
        if (hit.Length == 0)
        {
            ExitPauseMenu();
            return;
        }
    }

	/// <summary>
	/// Follows a drag by touch ID; IDs not matching either active drag are ignored.
	/// </summary>
	public void ControlContinue(Vector3 pos, int ID)
	{
        if (ID == touchIDSFX)
        {
            float newPosY = pos.y;
            // Moving up raises the volume by 0.2 per unit of y: from 100 to 102.5, posDiff is
            // -2.5, so volume rises by 0.5.
            float posDiff = posSFXDrag - newPosY;
            posSFXDrag = newPosY;

            sfxVolume -= posDiff * 0.2f;

            // Clamps to 0..1 after each move, so overshooting does not accumulate.
            if (sfxVolume > 1)
            {
                sfxVolume = 1;
            }
            else if (sfxVolume < 0)
            {
                sfxVolume = 0;
            }

            VolumeChanged(SFXIcon, SFXVolumeFill, sfxVolume, true, false);
            return;
        }
        else if (ID == touchIDMusic)
        {
            float newPosY = pos.y;
            float posDiff = posMusicDrag - newPosY;
            posMusicDrag = newPosY;

            musicVolume -= posDiff * 0.2f;

            if (musicVolume > 1)
            {
                musicVolume = 1;
            }
            else if (musicVolume < 0)
            {
                musicVolume = 0;
            }

            VolumeChanged(MusicIcon, MusicVolumeFill, musicVolume, false, false);
            return;
        }
	}

	/// <summary>
	/// Clears the drag's touch ID so later moves with that ID are ignored, then applies the final
	/// volume once more.
	/// </summary>
	public void ControlEnd(Vector3 pos, int ID)
	{
        if (ID == touchIDSFX)
        {
            touchIDSFX = -1;
            VolumeChanged(SFXIcon, SFXVolumeFill, sfxVolume, true, false);
            return;
        }
        else if (ID == touchIDMusic)
        {
            touchIDMusic = -1;
            VolumeChanged(MusicIcon, MusicVolumeFill, musicVolume, false, false);
            return;
        }
	}
}
