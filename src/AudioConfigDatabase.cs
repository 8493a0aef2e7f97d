/*
 * Callers look sounds up by SoundTypes through GetSound rather than by field, and each of those
 * fields is a CustomClip whose AudioClip is filled in when the asset loads. OnEnable does the
 * filling: it walks the SoundTypes values, asks GetSound for the matching field and loads Sounds/
 * plus the enum member's name into it, so the member's name, not the field's, picks the file. The
 * jump sound has no member and is loaded by its own name, and the music tracks load by their name
 * fields. The field list and GetSound's switch have to grow together with SoundTypes.
 */
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// The game's sounds: one CustomClip per SoundTypes member (the names the code plays them by), the
/// in-game jump, the background music tracks and the mixer. Loaded from Resources/AudioConfigDatabase
/// on first use. The data file holds volumes, pitches and track names; the clips and the mixer are
/// loaded when the asset is enabled: sound clips from Resources/Sounds/&lt;sound name&gt;, music from
/// Resources/Music/&lt;track name&gt;, the mixer from Resources/AudioMixer.
/// </summary>
public class AudioConfigDatabase : ScriptableObject
{
    /// <summary>
    /// The asset in Resources; Resources keeps a loaded asset, so every call gives the same object.
    /// </summary>
    public static AudioConfigDatabase Instance
    {
        // Null when no asset of that name and type sits in a Resources folder.
        get { return Resources.Load<AudioConfigDatabase>("AudioConfigDatabase"); }
    }

    /// <summary>
    /// Serialized, but OnEnable replaces whatever the asset holds with Resources/AudioMixer each
    /// time the asset is enabled.
    /// </summary>
    public AudioMixer audioMixer;

    /// <summary>
    /// Volume and pitch of each clip come from the data file; its audioClip is set by OnEnable from
    /// the file named after the SoundTypes member that GetSound maps to this field.
    /// </summary>
    public CustomClip smallCandyPickUpSound = new CustomClip();
    public CustomClip normalCandyPickUpSound = new CustomClip();
    public CustomClip bigCandyPickUpSound = new CustomClip();
    public CustomClip mapPanelSwapSound = new CustomClip();
    public CustomClip CCPanelSwapSound = new CustomClip();
    public CustomClip CardSelectionSound = new CustomClip();
    public CustomClip characterDeathSplashSound = new CustomClip();
    public CustomClip stargateStartSound = new CustomClip();
    public CustomClip stargateFinishSound = new CustomClip();
    public CustomClip boostPaySoundEffect = new CustomClip();
    public CustomClip failedResultsPanelSound = new CustomClip();
    public CustomClip gainedStarSound = new CustomClip();
    public CustomClip lightSpeedLoopSound = new CustomClip();
    public CustomClip generalPopUpSound = new CustomClip();
    public CustomClip positivePopUpSound = new CustomClip();
    public CustomClip jetPackLoopSound = new CustomClip();
    public CustomClip laserLoopSound = new CustomClip();
    /// <summary>
    /// Loaded from Sounds/spinWheelClikcSound, spelled as the SoundTypes member is.
    /// </summary>
    public CustomClip spinWheelClikcSound = new CustomClip();
    public CustomClip levelButtonClicked = new CustomClip();
    public CustomClip levelButtonFailed = new CustomClip();
    public CustomClip LevelEditorItemSelect = new CustomClip();
    public CustomClip LevelEditorDraw = new CustomClip();
    public CustomClip characterGroundSplashSound = new CustomClip();
    public CustomClip tankOpen = new CustomClip();
    public CustomClip tankAppear = new CustomClip();
    public CustomClip tankPop = new CustomClip();
    /// <summary>
    /// Reached through SoundTypes.SpinnerSpin and SpinnerWin, so their files are Sounds/SpinnerSpin
    /// and Sounds/SpinnerWin, capitalised unlike these fields.
    /// </summary>
    public CustomClip spinnerSpin = new CustomClip();
    public CustomClip spinnerWin = new CustomClip();
    public CustomClip characterHappy = new CustomClip();
    public CustomClip characterSad = new CustomClip();
    public CustomClip characterIdle = new CustomClip();
    public CustomClip characterAnimJumpUp = new CustomClip();
    public CustomClip thumbsUp = new CustomClip();
    public CustomClip thumbsDown = new CustomClip();
    public CustomClip inJelly = new CustomClip();
    public CustomClip tankAppearVar = new CustomClip();
    public CustomClip glassPlatform = new CustomClip();

    /// <summary>The character's jump in a level (characterAnimJumpUp is the menu character's).</summary>
    public CustomClip characterJumpUPSound = new CustomClip();

    /// <summary>Background music; a level's music index points into this array.</summary>
    public MusicTrack[] bgMusics;

    /// <summary>
    /// Unity calls this when the asset is loaded, so the first Instance read returns an asset whose
    /// clips are already filled.
    /// </summary>
    void OnEnable()
    {
        audioMixer = Resources.Load<AudioMixer>("AudioMixer");

        // Walks the enum rather than the fields, so a field with no SoundTypes member keeps
        // whatever audioClip it had unless it is loaded by hand, as the jump sound is below.
        foreach (SoundTypes type in System.Enum.GetValues(typeof(SoundTypes)))
        {
            // none has no field and GetSound returns null for it; LoadClip would throw on a null
            // clip, so every other member needs a case in GetSound too.
            if (type != SoundTypes.none)
            {
                LoadClip(GetSound(type), type.ToString());
            }
        }
        // characterJumpUPSound has no SoundTypes member, so its file name is written out here.
        LoadClip(characterJumpUPSound, "characterJumpUPSound");

        // Each track loads from Music/ plus its serialized name; a name with no matching file
        // leaves that track's audioClip null.
        foreach (MusicTrack track in bgMusics)
        {
            track.audioClip = Resources.Load<AudioClip>("Music/" + track.name);
        }
    }

    /// <summary>
    /// Resources.Load gives null when no AudioClip lies at the path, so a missing file leaves
    /// audioClip null rather than throwing.
    /// </summary>
    private static void LoadClip(CustomClip clip, string soundName)
    {
        // Only audioClip is set; the clip's volume and pitch from the data file stay as they are.
        clip.audioClip = Resources.Load<AudioClip>("Sounds/" + soundName);
    }

    /// <summary>
    /// The clip of a sound type; null for SoundTypes.none, which plays nothing.
    /// </summary>
    public CustomClip GetSound(SoundTypes type)
    {
        // Returns the field object itself, not a copy, so setting its audioClip, as OnEnable does,
        // changes the stored sound.
        switch (type)
        {
            case SoundTypes.smallCandyPickUpSound:
                return smallCandyPickUpSound;
            case SoundTypes.normalCandyPickUpSound:
                return normalCandyPickUpSound;
            case SoundTypes.bigCandyPickUpSound:
                return bigCandyPickUpSound;
            case SoundTypes.mapPanelSwapSound:
                return mapPanelSwapSound;
            case SoundTypes.CCPanelSwapSound:
                return CCPanelSwapSound;
            case SoundTypes.CardSelectionSound:
                return CardSelectionSound;
            case SoundTypes.characterDeathSplashSound:
                return characterDeathSplashSound;
            case SoundTypes.stargateStartSound:
                return stargateStartSound;
            case SoundTypes.stargateFinishSound:
                return stargateFinishSound;
            case SoundTypes.boostPaySoundEffect:
                return boostPaySoundEffect;
            case SoundTypes.failedResultsPanelSound:
                return failedResultsPanelSound;
            case SoundTypes.gainedStarSound:
                return gainedStarSound;
            case SoundTypes.lightSpeedLoopSound:
                return lightSpeedLoopSound;
            case SoundTypes.generalPopUpSound:
                return generalPopUpSound;
            case SoundTypes.positivePopUpSound:
                return positivePopUpSound;
            case SoundTypes.jetPackLoopSound:
                return jetPackLoopSound;
            case SoundTypes.laserLoopSound:
                return laserLoopSound;
            case SoundTypes.spinWheelClikcSound:
                return spinWheelClikcSound;
            case SoundTypes.levelButtonClicked:
                return levelButtonClicked;
            case SoundTypes.levelButtonFailed:
                return levelButtonFailed;
            case SoundTypes.LevelEditorItemSelect:
                return LevelEditorItemSelect;
            case SoundTypes.LevelEditorDraw:
                return LevelEditorDraw;
            case SoundTypes.characterGroundSplashSound:
                return characterGroundSplashSound;
            case SoundTypes.tankOpen:
                return tankOpen;
            case SoundTypes.tankAppear:
                return tankAppear;
            case SoundTypes.tankPop:
                return tankPop;
            case SoundTypes.SpinnerSpin:
                return spinnerSpin;
            case SoundTypes.SpinnerWin:
                return spinnerWin;
            case SoundTypes.characterHappy:
                return characterHappy;
            case SoundTypes.characterSad:
                return characterSad;
            case SoundTypes.characterIdle:
                return characterIdle;
            case SoundTypes.characterAnimJumpUp:
                return characterAnimJumpUp;
            case SoundTypes.thumbsUp:
                return thumbsUp;
            case SoundTypes.thumbsDown:
                return thumbsDown;
            case SoundTypes.inJelly:
                return inJelly;
            case SoundTypes.tankAppearVar:
                return tankAppearVar;
            case SoundTypes.glassPlatform:
                return glassPlatform;
            // Reached by none and by any member without a case above.
            default:
                return null;
        }
    }
}
