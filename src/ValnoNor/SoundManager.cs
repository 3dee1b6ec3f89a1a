/*
 * At Setup this builds four audio channels as children of this object, each routed to a group of
 * the MasterAudioMixer asset loaded from Resources, and adds an AudioListener if the scene has
 * none. The UI channel shares the SFX mixer group and the sfxVolume parameter, so both follow one
 * volume. The playback queries return false until Setup has created the channels.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace ValnoNor
{
	public class SoundManager : AbstractService
	{
	    
	    public AudioChannel VOChannel;
	    public AudioChannel SFXChannel;
	    public AudioChannel UIChannel;
	    public AudioChannel BGChannel;
        
	    private AudioMixer _masterAudioMixer;
        private const bool OVERRIDE_MUTE = true;

		public override void Setup()
        {
            // The mixer must load first, because each channel creation reads a group from it;
            // indexing [0] requires each named group path to exist in the asset.
            LoadMasterAudioMixer();
            SetupAudioGroups();

            if(FindObjectOfType<AudioListener>() == null)
            {
                gameObject.AddComponent<AudioListener>();
            }
            
            MuteOverride();
        }

        public void MuteOverride()
        {
        }

	    public bool VoiceIsPlaying 
        {
	        get {
				// Checks only the source returned by GetNextAvailableAudioSource, so the answer
				// depends on which source that method picks.
				return VOChannel != null && VOChannel.GetNextAvailableAudioSource().isPlaying;
			}
	    }

        public bool SfxIsPlaying(string sfx)
        {
            if (SFXChannel != null && SFXChannel.IsPlaying(sfx))
            {
                return true;
            }

            return false;
        }

	    private void LoadMasterAudioMixer()
        {
			_masterAudioMixer = Resources.Load<AudioMixer>("MasterAudioMixer");
        }

        private void SetupAudioGroups()
        {
            CreateVOChannel();
            CreateSFXChannel();
            CreateUIChannel();
            CreateBGMusicChannel();
        }

        private void CreateVOChannel()
        {
            GameObject VOGroup = new GameObject();
            // Parenting under this object keeps each channel's game object grouped beneath the
            // service in the hierarchy.
            VOGroup.transform.SetParent(transform);
            VOGroup.name = "VO GROUP";

            AudioMixerGroup mixerGroup = _masterAudioMixer.FindMatchingGroups("Master/Voice Over")[0];
            VOChannel = VOGroup.AddComponent<AudioChannel>();
            VOChannel.Setup(mixerGroup, "voVolume");
        }
        
        private void CreateSFXChannel()
        {
            GameObject SFXGroup = new GameObject();
            SFXGroup.transform.SetParent(transform);
            SFXGroup.name = "SFX GROUP";

            AudioMixerGroup mixerGroup = _masterAudioMixer.FindMatchingGroups("Master/SFX")[0];
            SFXChannel = SFXGroup.AddComponent<AudioChannel>();
            // The source count is assigned before Setup; the VO channel leaves AmountOfSources at
            // its default.
            SFXChannel.AmountOfSources = 15;
            SFXChannel.Setup(mixerGroup, "sfxVolume");
        }

		private void CreateUIChannel()
		{
			GameObject UIGroup = new GameObject ();
			UIGroup.transform.SetParent(transform);
			UIGroup.name = "UI GROUP";

			AudioMixerGroup mixerGroup = _masterAudioMixer.FindMatchingGroups("Master/SFX")[0];
			UIChannel = UIGroup.AddComponent<AudioChannel>();
            UIChannel.AmountOfSources = 15;
			UIChannel.Setup(mixerGroup, "sfxVolume");
		}

		private void CreateBGMusicChannel()
		{
			GameObject BGGroup = new GameObject();
			BGGroup.transform.SetParent(transform);
			BGGroup.name = "BG GROUP";

			AudioMixerGroup mixerGroup = _masterAudioMixer.FindMatchingGroups("Master/Background Music")[0];
			BGChannel = BGGroup.AddComponent<AudioChannel>();
            // Background music gets only two sources, against fifteen for each of the effect
            // channels.
            BGChannel.AmountOfSources = 2;
			BGChannel.Setup(mixerGroup, "bgVolume");
		}
	}
}
