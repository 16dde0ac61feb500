/*
 * Plays music and sound effects through two AudioSources, one for music and one for one-shot
 * effects, and reacts to GameLogic state changes. Entering the menu from anywhere but pause or
 * settings starts the pause clip, unless PreserveMusicOnMainMenuChange is set. Level end and
 * player death fade the music out and play a random effect. Pausing stores the level music
 * position and plays the pause clip, and returning to play restarts or resumes the level track.
 * Fades are coroutines started by name; each fade first stops both of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour {

    private static AudioManager _instance;
    public AudioSource AudioSourceEffects;
    public AudioSource AudioSourceMusic;
    public bool PreserveMusicOnMainMenuChange;
    public List<AudioClip> MusicClips = new List<AudioClip>();
    public float LevelFailVolumeScale = 1f;
    public float FadeOutMusicTime = 0.5f;
    /// <summary>
    /// Both positions are in samples. The first is where the level track was at pause; the second
    /// is where the music stood when play resumed.
    /// </summary>
    private int _sampledLevelMusicTimeBeforePausing;
    private int _sampledPausedMusicTime;
    public AudioClip PausedClip;
    public List<AudioClip> PlayerDeathEffects;
    public List<AudioClip> LevelFailEffects;
    public List<AudioClip> LevelEndEffects;
    public AudioClip EyeLaughEffect;
    public AudioClip ButtonClickEffect;    
    public AudioClip BulletPickupEffect;
    public AudioClip ShieldPickupEffect;
    public AudioClip ShieldUseEffect;
    [Header("Lives left clips")]
    public List<AudioClip> LivesLeftClips = new List<AudioClip>();
    [Header("Difficulty Completed Clips")]
    public List<AudioClip> DifficultyCompletedClips = new List<AudioClip>();
    [Header("Difficulty end clips")]
    public AudioClip DifficultyEndClip;
    public AudioClip DifficultyEndEyeDeathEffect;
    [Header("Tutorial clips")]
    public AudioClip TutorialClip;
    public AudioClip TutorialCountdownEffect;
    [Header("GO level start clip")]
    public AudioClip LevelStartClip;

    /// <summary>
    /// Falls back to a scene search if read before this Awake has run.
    /// </summary>
    public static AudioManager Instance {
        get {
            if (_instance == null) {
                _instance = FindObjectOfType<AudioManager>();
            }

            return _instance;
        }
    }

    public void FadeOutMusic() {
        // Only one fade runs at a time. A fade-in stopped midway leaves the volume where it was,
        // and the fade-out starts from there.
        StopCoroutine("FadeInMusicCoroutine");
        StopCoroutine("FadeOutMusicCoroutine");
        StartCoroutine("FadeOutMusicCoroutine");
    }


    private IEnumerator FadeOutMusicCoroutine() {
        float initialVolume = AudioSourceMusic.volume;
        float currentTime = 0f;
        while(currentTime < FadeOutMusicTime) {
            // Example: with FadeOutMusicTime 0.5 and a start volume of 0.8, the volume is 0.4 at
            // 0.25 s. The assignment after the loop makes it exactly 0 whatever the last frame's
            // overshoot.
            AudioSourceMusic.volume = Mathf.Lerp(initialVolume, 0f, Mathf.Clamp01(currentTime / FadeOutMusicTime));
            currentTime += Time.deltaTime;
            yield return null;
        }
        AudioSourceMusic.volume = 0f;
    }
    public void FadeInMusic() {
        StopCoroutine("FadeOutMusicCoroutine");
        StopCoroutine("FadeInMusicCoroutine");
        StartCoroutine("FadeInMusicCoroutine");
    }

    /// <summary>
    /// Always starts from silence and ramps over FadeOutMusicTime to the MusicVolume read once at
    /// start.
    /// </summary>
    private IEnumerator FadeInMusicCoroutine() {
        float initialVolume = 0f;
        AudioSourceMusic.volume = 0f;
        float finalVolume = GameLogic.Instance.MusicVolume;
        float currentTime = 0f;
        while(currentTime < FadeOutMusicTime) {
            AudioSourceMusic.volume = Mathf.Lerp(initialVolume, finalVolume, Mathf.Clamp01(currentTime / FadeOutMusicTime));
            currentTime += Time.deltaTime;
            yield return null;
        }
        AudioSourceMusic.volume = finalVolume;
    }


    void Awake() {
        // Sets the singleton before any Start runs, so lookups made during Start find this
        // instance.
        _instance = this;
    }

	void Start () {
        GameLogic.Instance.OnStateChanged.AddListener(OnGameStateChanged);
        GameLogic.Instance.OnLevelStarted.AddListener(OnLevelStarted);
        // Each OnPausedDetails notification plays the button click; its argument is ignored.
        GameLogic.Instance.OnPausedDetails.AddListener((t)=>{ ButtonPress(); });
	}

    private void OnLevelStarted() {
        // The start clip is skipped in the tutorial and while returning.
        if (!GameLogic.Instance.IsInTutorial && !GameLogic.Instance.IsInReturning) {
            AudioSourceEffects.PlayOneShot(LevelStartClip);
        }
    }

    private void OnGameStateChanged(Advance.StateMachine.AbstractState oldState, Advance.StateMachine.AbstractState newState) {
        if(newState is MenuGameState) {
            //Only at start of the game:
            if (!(oldState is PausedGameState) && !(oldState is SettingsGameState)) {
                // The preserve flag works once: when set, the current music keeps playing and the
                // flag is cleared for the next menu entry.
                if (!PreserveMusicOnMainMenuChange) {
                    FadeInMusic();
                    PlayPauseMusic();
                }
                PreserveMusicOnMainMenuChange = false;
            }
        } else if(newState is LevelEndGameState) {
            FadeOutMusic();
            LevelEnd();            
        } else if (newState is PlayerDeadGameState) {
            FadeOutMusic();
            LevelFail();
        } else if(newState is PausedGameState && !(oldState is SettingsGameState)) {
            // Keeps the level music position so that leaving the pause resumes it. The pause music
            // itself restarts from where the last pause left it. Back from settings it plays on.
            _sampledLevelMusicTimeBeforePausing = AudioSourceMusic.timeSamples;
            StopMusic();
            PlayPauseMusic(_sampledPausedMusicTime);
        } else if(newState is PlayingGameState) {
            if (!GameLogic.Instance.IsInReturning) {
                // Samples the position before anything changes; coming from pause, this is the
                // pause clip's position, which the next pause resumes from.
                _sampledPausedMusicTime = AudioSourceMusic.timeSamples;
                // Only these previous states trigger a fade-in; coming from pause, the volume is
                // left as it is.
                if (oldState is LevelEndGameState || oldState is PlayingGameState || oldState is PlayerDeadGameState) {
                    Debug.Log("old state is " + oldState.ToString());
                    FadeInMusic();
                }

                // In the tutorial the current music keeps playing. Otherwise the level track
                // resumes at the stored sample after a pause, or starts from sample 0.
                if (!GameLogic.Instance.IsInTutorial) {
                    StopMusic();
                    if (oldState is PausedGameState) {
                        ResumeLevelMusic(GameLogic.Instance.GetCurrentLevelIndex(), _sampledLevelMusicTimeBeforePausing);
                    } else {
                        PlayLevelMusic(GameLogic.Instance.GetCurrentLevelIndex());
                    }
                }
            }
        }
    }
    /// <summary>
    /// levelIndex must be a valid index into MusicClips; only an empty list is checked.
    /// </summary>
    public void PlayLevelMusic(int levelIndex) {
        if(MusicClips.Count > 0) {            
            AudioSourceMusic.clip = MusicClips[levelIndex];
            AudioSourceMusic.timeSamples = 0;
            AudioSourceMusic.Play();
        } else {
            Debug.LogWarning("No music clips assigned");
        }
    }
	public void ResumeLevelMusic(int levelIndex, int timeSamples) {
		if (MusicClips.Count > 0) {
			AudioSourceMusic.clip = MusicClips [levelIndex];
			AudioSourceMusic.timeSamples = timeSamples;
			AudioSourceMusic.Play ();
		} else {
			Debug.LogWarning ("No music clips assigned");
		}
	}

    /// <summary>
    /// The default of 0 plays the pause clip from its beginning, as on the menu.
    /// </summary>
    public void PlayPauseMusic(int timeSamples = 0) {
        AudioSourceMusic.clip = PausedClip;
        AudioSourceMusic.timeSamples = timeSamples;
        AudioSourceMusic.Play();
    }

    public void PlayLivesLeft(int index) {
        // An out-of-range index logs an error instead of throwing. With PlayerAudioSubscriber the
        // index is the remaining health, so health 0 plays the first clip.
        if (LivesLeftClips != null && (index >= 0 && index < LivesLeftClips.Count)) {
            AudioSourceEffects.PlayOneShot(LivesLeftClips[index]);
        } else {
            Debug.LogError("Lives left index invalid: " + index);
        }
    }
    public void PlayDifficultyCompleted(GameDifficulty difficulty) {
        // Clip i plays for the difficulty whose integer value is i.
        int index = (int)difficulty;
        if(DifficultyCompletedClips != null && (index >= 0 && index < DifficultyCompletedClips.Count)) {
            AudioSourceEffects.PlayOneShot(DifficultyCompletedClips[index]);
        } else {
            Debug.LogError("Difficulty Completed index: " + index);
        }
    }

    public void StopMusic() {
        AudioSourceMusic.Stop();
    }

    public void StopEffects() {
        AudioSourceEffects.Stop();
    }

    public void PlayerDied() {
        // Random.Range with int arguments excludes the upper bound, so every clip in the list can
        // be chosen.
        AudioSourceEffects.PlayOneShot(PlayerDeathEffects[Random.Range(0, PlayerDeathEffects.Count)]);            
    }
    public void LevelEnd() {
        AudioSourceEffects.PlayOneShot(LevelEndEffects[Random.Range(0, LevelEndEffects.Count)]);
    }
    public void LevelFail() {
        // The second argument scales this one-shot relative to the effects source volume.
        AudioSourceEffects.PlayOneShot(LevelFailEffects[Random.Range(0, LevelFailEffects.Count)], LevelFailVolumeScale);
    }
    public void EyeLaugh() {
        AudioSourceEffects.PlayOneShot(EyeLaughEffect);
    }
    public void ButtonPress() {
        AudioSourceEffects.PlayOneShot(ButtonClickEffect);
    }
    public void BulletPickup() {
        AudioSourceEffects.PlayOneShot(BulletPickupEffect);
    }
    public void ShieldPickup() {
        AudioSourceEffects.PlayOneShot(ShieldPickupEffect);
    }
    public void ShieldUse() {
        AudioSourceEffects.PlayOneShot(ShieldUseEffect);
    }
    public void TutorialCountdown() {
        AudioSourceEffects.PlayOneShot(TutorialCountdownEffect);
    }
    public void DifficultyEndEyeDeath() {
        AudioSourceEffects.PlayOneShot(DifficultyEndEyeDeathEffect);
    }
    public void DifficultyEndMusic() {
        AudioSourceMusic.clip = DifficultyEndClip;
        // Switches straight to the end clip without a fade.
        AudioSourceMusic.Play();
    }
}
