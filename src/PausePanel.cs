/*
 * Pause screen controller. Awake stores the instance in ins, which the static TurnOn/TurnOff
 * methods and the button handlers read. Start caches the panel's music and sound toggles and the
 * track label, then hides the panel. Buttons write the static action for another object to poll.
 * TurnOn reshows the panel, replays the entry animation, resets action to NotSet and syncs the
 * toggles with PlayerData.
 */
using UnityEngine;

public class PausePanel : MonoBehaviour 
{
    public enum Action
    {
        Resume,
        Quit,
        /// <summary>
        /// The value after TurnOn or TurnOff, until Resume or Quit is pressed.
        /// </summary>
        NotSet
    }

    /// <summary>
    /// Set in Awake; the static methods fail if called before any instance has woken.
    /// </summary>
    private static PausePanel ins;
    
    public static Action action;

    private GameObject panelPause;
    private UIStateToggleBtn buttonMusicOnOff;
    private UIStateToggleBtn buttonSoundOnOff;
    private SpriteText labelMusicPlaying;

    public PackedSprite spriteJake;
    public GameObject goBallon;
    public GameObject goButtonYes;
    public GameObject goButtonNo;
    
	void Awake() 
	{
        ins = this;
	}

	void Start() 
	{
        // GameObject.Find only returns active objects, so the panel must be active when Start
        // runs.
        panelPause = GameObject.Find("pause panel");
        buttonMusicOnOff = panelPause.transform.Find("options").Find("button music").GetComponent<UIStateToggleBtn>();
        buttonSoundOnOff = panelPause.transform.Find("options").Find("button sfx").GetComponent<UIStateToggleBtn>();
        labelMusicPlaying = panelPause.transform.Find("options").Find("button change music").Find("label game music").GetComponent<SpriteText>();
        // Hidden only after the lookups, because they need the panel active.
        panelPause.SetActiveRecursively(false);
	}

    public void OnButtonResume()
    {
    	AudioManager.PlayButtonClick();
        action = Action.Resume;
    }
    
    public void OnButtonQuit()
    {
    	AudioManager.PlayButtonClick();
        action = Action.Quit;
    }
    
    public void OnButtonMusic()
    {
        AudioManager.PlayButtonClick();
        AudioManager.ToggleMusic();
        // State 0 shows music on and 1 shows it off, matching the setting after the toggle.
        ins.buttonMusicOnOff.SetState(PlayerData.musicActive ? 0 : 1);
    }
    
    public void OnButtonSound()
    {
        AudioManager.PlayButtonClick();
        AudioManager.ToggleSFX();
        ins.buttonSoundOnOff.SetState(PlayerData.sfxActive ? 0 : 1);
    }
    
    public void OnButtonInstructions()
    {
        LoadingAnimation.ShowAnimation();
        // Blocks input while the instructions scene loads additively.
        UIManager.instance.blockInput = true;
        AudioManager.PlayButtonClick();
        Application.LoadLevelAdditiveAsync("Instructions-Addin");
        
        AnalyticsComponent.ScreenView("game/instructions");
    }
    
    public void OnButtonNextTrack()
    {
    	AudioManager.PlayButtonClick();
        AudioManager.NextTrack();
        ins.labelMusicPlaying.Text = AudioManager.GetCurrentTrackName();
    }
    
    public void OnButtonPreviousTrack()
    {
    	AudioManager.PlayButtonClick();
        AudioManager.PreviousTrack();
        ins.labelMusicPlaying.Text = AudioManager.GetCurrentTrackName();
    }
    
    public static void TurnOn() 
    {
        ins.panelPause.SetActiveRecursively(true);

        Transform balloonTransform = ins.goBallon.transform;
        Vector3 scale = Vector3.zero;
        // Every piece starts at zero scale, so the animations below grow it from nothing.
        ins.spriteJake.transform.localScale = scale;
        ins.goButtonYes.transform.localScale = scale;
        ins.goButtonNo.transform.localScale = scale;
        balloonTransform.localScale = scale;
        // Each element grows to full scale with an elastic ease; Jake starts first, and the Yes
        // and No buttons follow after short delays.
        AnimateScale.Do(ins.goButtonYes, EZAnimation.ANIM_MODE.By, Vector3.zero, Vector3.one, new EZAnimation.Interpolator(EZAnimation.elasticOut), 2.5f, 0.3f, null, null);
    	AnimateScale.Do(ins.goButtonNo, EZAnimation.ANIM_MODE.By, Vector3.zero, Vector3.one, new EZAnimation.Interpolator(EZAnimation.elasticOut), 2.5f, 0.4f, null, null);
	    AnimateScale.Do(ins.spriteJake.gameObject, EZAnimation.ANIM_MODE.By, Vector3.zero, Vector3.one, new EZAnimation.Interpolator(EZAnimation.elasticOut), 2.5f, 0f, null, null);
        // Clears any earlier choice so the poller waits for a new press.
        action = Action.NotSet;

        ins.labelMusicPlaying.Text = AudioManager.GetCurrentTrackName();
        ins.buttonMusicOnOff.SetState(PlayerData.musicActive ? 0 : 1);
        ins.buttonSoundOnOff.SetState(PlayerData.sfxActive ? 0 : 1);
    }
    
    public static void TurnOff() 
    {
        ins.panelPause.SetActiveRecursively(false);
        action = Action.NotSet;
    }
}
