/*
 * Plays sound clips through a fixed set of AudioSource children that all feed one mixer group.
 * Keys are resolved through SoundPaths.Paths and the clips are loaded with Resources.Load. Setup
 * must run first, because it builds the sources that every other method indexes. Each source owns
 * one reusable AudioVO in _playingAudio that describes its current clip, while _queuedAudio holds
 * requests waiting on a single-source channel. LateUpdate polls the sources to raise
 * OnAudioStarted and OnAudioComplete, clear finished clips and start the next queued entry, and
 * fades are DOTween tweens killed whenever a source is reused or stopped by key.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Audio;
using System.Collections.Generic;
using DG.Tweening;
using ValnoNor;

public class AudioChannel : MonoBehaviour
{
    public delegate void AudioEvent(AudioVO vo);
    public event AudioEvent OnAudioComplete;
    public event AudioEvent OnAudioStarted;

    /// <summary>
    /// Queue slots for PlayQueued, where Available false means waiting; slots are reused, never
    /// removed, so list order is slot order rather than request order.
    /// </summary>
    private List<AudioVO> _queuedAudio;
    /// <summary>
    /// Holds one AudioVO per AudioSource, created lazily and never removed; its fields describe the
    /// last clip that source was given.
    /// </summary>
    private List<AudioVO> _playingAudio;
    private AudioMixerGroup _audioMixer;

    private List<AudioSource> _audioSources;
    private string _exposedVolumeKey;
    private bool _muted;
    private bool _paused;

    /// <summary>
    /// Read only by GenerateAudioSources, so it must be set before Setup; a value of 1 makes the
    /// channel queue requests and take single-source branches.
    /// </summary>
    public int AmountOfSources = 1;
    private const float LOWEST_VOLUME = -80.0f;
    private const float HIGHEST_VOLUME = 0.0f;
    private float _lastVolume;
    public void Setup(AudioMixerGroup mixer, string volumeKey)
    {
        _audioMixer = mixer;

        _exposedVolumeKey = volumeKey;

        GenerateAudioSources();

        _audioMixer.audioMixer.GetFloat(_exposedVolumeKey, out _lastVolume);

        // Converts the mixer's decibels to the 0-to-1 scale SetVolume takes: -20 dB gives 1 - (-20
        // / -80) = 0.75, 0 dB gives 1 and -80 dB gives 0.
        _lastVolume = 1.0f - (_lastVolume / LOWEST_VOLUME);
    }

    private void GenerateAudioSources()
    {
        _audioSources = new List<AudioSource>();

        for (int i = 0; i < AmountOfSources; i++)
        {
            GameObject audioObject = new GameObject();
            audioObject.transform.SetParent(transform);
            audioObject.name = "AudioSource" + (i + 1);
            AudioSource audio = audioObject.AddComponent<AudioSource>();
            audio.outputAudioMixerGroup = _audioMixer;
            _audioSources.Add(audio);
        }
    }

    /// <summary>
    /// An unknown key logs only in the editor and returns null, so callers using the returned
    /// source must allow for that.
    /// </summary>
    public AudioSource Play(string clip, float volume = 1.0f, bool loop = false, float delay = 0.0f, float pitch = 1.0f)
    {
        if (!SoundPaths.Paths.ContainsKey(clip.ToString()))
        {
            Log("NO AUDIO CLIP CALLED " + clip + " FOUND!", LogType.Error);
            return null;
        }
        string clipName = SoundPaths.Paths[clip.ToString()];

        return Play(Resources.Load<AudioClip>(clipName), volume, loop, delay, pitch);
    }
    /// <summary>
    /// Picks a source, replaces what it held, starts the clip after delay seconds and records the
    /// request in that source's AudioVO.
    /// </summary>
    public AudioSource Play(AudioClip clip, float volume = 1.0f, bool loop = false, float delay = 0.0f, float pitch = 1.0f)
    {
        var playingSource = GetNextAvailableAudioSource();

        // A source already holding a clip of this name is returned untouched, so a repeat request
        // neither restarts it nor applies the new volume, loop, delay or pitch.
        if (playingSource.clip != null && playingSource.clip.name == clip.name)
        {
            return playingSource;
        }

        playingSource.Stop();

        // Kills tweens targeting this source, so a fade begun for the previous clip cannot alter
        // or stop the new one.
        DOTween.Kill(playingSource);

        playingSource.clip = clip;
        playingSource.volume = volume;
        playingSource.loop = loop;
        
        playingSource.PlayDelayed(delay);
        playingSource.pitch = pitch;

        // ClipName becomes the loaded asset's name rather than the key, and GetAudioForClip
        // compares against it.
        var vo = GetPlayingVOForSource(playingSource);
        vo.ClipName = playingSource.clip.name;
        vo.Volume = volume;
        vo.Delay = delay;
        vo.Loop = loop;

        // Runs on every play, releasing assets no longer referenced, such as the clip this source
        // just dropped.
        Resources.UnloadUnusedAssets();

        return playingSource;
    }


    /// <summary>
    /// Skips playback when any source holds a clip whose name equals the string, even if that clip
    /// is paused or ended but not yet cleared by LateUpdate.
    /// </summary>
    public void PlayOnce(string clip, float volume = 1.0f, bool loop = false, float delay = 0.0f, float pitch = 1.0f) {
        bool playing = false;

        for (int i = 0; i < _audioSources.Count; i++) {
       
                if (_audioSources[i].clip != null && _audioSources[i].clip.name == clip.ToString()) {
                    playing = true;
                }
           
            
        }

        if (!playing) {
            Play(clip, volume, loop, delay, pitch);
        }


    }

    /// <summary>
    /// With one source the request takes a queue slot and waits until PlayNextAudioInQueue finds
    /// the source without a clip.
    /// </summary>
    public void PlayQueued(string clip, float volume = 1.0f, bool loop = false, float delay = 0.0f)
    {
        if (AmountOfSources > 1)
        {
            Play(clip, volume, loop, delay);
            return;
        }

        var unavailableVo = GetNextAvailableAudioVO();
        unavailableVo.ClipName = clip;
        unavailableVo.Volume = volume;
        unavailableVo.Delay = delay;
        unavailableVo.Loop = loop;

        UpdateAudioQueue();
    }



    /// <summary>
    /// The int overload of Random.Range excludes its upper bound, so with three keys index is 0, 1
    /// or 2.
    /// </summary>
    public void PlayRandom(float volume = 1.0f, bool loop = false, float delay = 0.0f, params string[] clip)
    {
        int index = Random.Range(0, clip.Length);

        Play(clip[index], volume, loop, delay);
    }

    /// <summary>
    /// Frees the slots instead of removing them, so pending entries are dropped while a clip
    /// already started keeps playing.
    /// </summary>
    public void ClearQueue()
    {
        if (_queuedAudio == null) { return; }

        for (int i = 0; i < _queuedAudio.Count; i++)
        {
            _queuedAudio[i].Available = true;
        }
    }

    public void RemoveFromQueue(string clip)
    {
        string clipName = SoundPaths.Paths[clip.ToString()];

        if (_queuedAudio == null) { return; }

        for (int i = 0; i < _queuedAudio.Count; i++)
        {
            var queuedAudio = _queuedAudio[i];
            if (queuedAudio.ClipName == clip)
            {
                queuedAudio.Available = true;
            }
        }
    }


    /// <summary>
    /// With several sources this does nothing; use Stop(string) or StopAll.
    /// </summary>
    public void Stop()
    {
        if (AmountOfSources == 1)
        {
            _audioSources[0].Stop();
        }
    }

    /// <summary>
    /// The clip stays assigned, so the next LateUpdate reports the source complete and clears it.
    /// </summary>
    public void StopAll()
    {
        for (int i = 0; i < _audioSources.Count; i++)
        {
            if (_audioSources[i].clip != null)
            {
                _audioSources[i].Stop();
            }
        }
    }

    public void StopAllExcept(string sound) {
        for (int i = 0; i < _audioSources.Count; i++) {
            if (_audioSources [i].clip != null) {
                if (_audioSources [i].clip.name != sound.ToString()) {
                    _audioSources[i].Stop();
                }
            }
        }
    }

    public void Stop(string clip)
    {
        string clipName = SoundPaths.Paths[clip.ToString()];

        for (int i = 0; i < _audioSources.Count; i++)
        {
            if (_audioSources[i] == null) { continue; }

            if (_audioSources[i].clip != null)
            {
                // Substring test: with a path ending in Music/Theme, a clip named Theme matches.
                if (clipName.Contains(_audioSources[i].clip.name))
                {
                    DOTween.Kill(_audioSources[i]);
                    _audioSources[i].Stop();
                }
            }
        }
    }

    /// <summary>
    /// Uses the same substring match as Stop(string) but only checks that a clip is assigned, so a
    /// paused source, or an ended one not yet cleared, counts too.
    /// </summary>
    public bool IsPlaying(string sound)
    {
        string soundName = SoundPaths.Paths[sound.ToString()];

        for (int i = 0; i < _audioSources.Count; i++)
        {
            if (_audioSources[i].clip != null)
            {
                if (soundName.Contains(_audioSources[i].clip.name))
                {
                    return true;
                }
            }
        }

        return false;
    }


    /// <summary>
    /// The tween shares PlayDelayed's delay, so the fade from 0 begins when the sound does.
    /// </summary>
    public void FadeInAndPlay(string clip, float fadeTime, float volume = 1.0f, bool loop = false, float delay = 0.0f)
    {
        AudioSource source = Play(clip, 0.0f, loop, delay);
        source.DOFade(volume, fadeTime).SetDelay(delay);
    }

    /// <summary>
    /// Fades the source whose recorded ClipName matches, then calls Stop(clip), which resolves the
    /// same string as a key. If a Play or Stop kills the tween first, the callback never runs.
    /// </summary>
    public void FadeOutAndStop(string clip, float fadeTime, float volume = 0.0f, float delay = 0.0f)
    {
        var audio = GetAudioForClip(clip);
        if (audio != null)
        {
            var source = audio.Source;
            source.DOFade(volume, fadeTime).SetDelay(delay).OnComplete(() =>
            {
                Stop(clip);
            });
        }
    }

    public void FadeOutAndStop(float fadeTime, float volume = 0.0f, float delay = 0.0f)
    {
        if (_playingAudio != null)
        {
            var vo = GetFirstPlayingVO();
            if (vo != null)
            {
                var source = vo.Source;
                source.DOFade(volume, fadeTime).SetDelay(delay).OnComplete(() =>
                {
                    Stop(vo.ClipName);
                });
            }
        }

    }

    /// <summary>
    /// Fades without stopping, so the source keeps its slot at the new level.
    /// </summary>
    public void FadeOut(string clip, float fadeTime, float volume = 0.0f, float delay = 0.0f)
    {
        var audio = GetAudioForClip(clip);
        if (audio != null)
        {
            var source = audio.Source;
            source.DOFade(volume, fadeTime).SetDelay(delay);
        }
    }

    public void FadeOut(float fadeTime, float volume = 0.0f, float delay = 0.0f)
    {
        var vo = GetFirstPlayingVO();
        if (vo != null)
        {
            var source = vo.Source;
            source.DOFade(volume, fadeTime).SetDelay(delay);
        }
    }


    public void Mute(bool muted)
    {
        for (int i = 0; i < _audioSources.Count; i++)
        {
            _audioSources[i].mute = muted;
        }
        _muted = muted;
    }

    public bool IsMuted()
    {
        return _muted;
    }

    public AudioVO GetAudioForClip(string clip)
    {
        if (_playingAudio != null)
        {
            for (int i = 0; i < _playingAudio.Count; i++)
            {
                var vo = _playingAudio[i];
                if (vo.ClipName == clip)
                {
                    return vo;
                }
            }
        }
        return null;

    }

    /// <summary>
    /// Setting _paused halts UpdateAudioQueue, so paused sources, which report isPlaying false, are
    /// neither cleared nor reported complete.
    /// </summary>
    public void PauseAudio()
    {
        _paused = true;

        if (_playingAudio != null)
        {
            for (int i = 0; i < _playingAudio.Count; i++)
            {
                var audio = _playingAudio[i];
                audio.Source.Pause();
            }
        }
    }

    /// <summary>
    /// Calls Play on every source that has a VO, then polling resumes.
    /// </summary>
    public void ResumeAudio()
    {
        _paused = false;
        if (_playingAudio != null)
        {
            for (int i = 0; i < _playingAudio.Count; i++)
            {
                var audio = _playingAudio[i];
                audio.Source.Play();
            }
        }
    }

    /// <summary>
    /// Maps 0–1 linearly onto -80–0 dB, so 0.75 gives -20 dB, and Mathf.Lerp clamps values outside
    /// that range. A volume of 0 leaves _lastVolume at the last nonzero level.
    /// </summary>
    public void SetVolume(float volume)
    {
        if (volume != 0.0f)
        {
            _lastVolume = volume;
        }

        _audioMixer.audioMixer.SetFloat(_exposedVolumeKey, Mathf.Lerp(LOWEST_VOLUME, HIGHEST_VOLUME, volume));
    }

    public void SetVolume(string clip, float volume)
    {
        var vo = GetAudioForClip(clip);
        if (vo != null)
        {
            vo.Source.volume = volume;
        }
    }

    /// <summary>
    /// Returns raw decibels, not SetVolume's 0-to-1 scale.
    /// </summary>
    public float GetVolume()
    {
        float volume = 0.0f;
        _audioMixer.audioMixer.GetFloat(_exposedVolumeKey, out volume);
        return volume;
    }

    private void LateUpdate()
    {
        UpdateAudioQueue();
    }


    private void UpdateAudioQueue()
    {
        // Runs every LateUpdate; while the game is paused only a single-source channel is updated,
        // and a channel whose audio is paused waits for ResumeAudio, so its paused sources are not
        // taken as finished.
        if (!_paused && (!Services.State.IsPaused() || _audioSources.Count == 1))
        {
            for (int i = 0; i < _audioSources.Count; i++)
            {
                var source = _audioSources[i];
                // Both events receive this shared per-source VO, which the source's next Play
                // overwrites.
                var vo = GetPlayingVOForSource(source);

                //AUDIO START EVENT
                if (_audioSources[i].clip != null && _audioSources[i].isPlaying && _audioSources[i].time > 0.0f && _audioSources[i].time < Time.deltaTime * 2.0f)
                {
                    // Playback has just begun, with time above zero but under two frame durations,
                    // which is about 0 to 0.033 seconds at 60 frames per second.
                    if (OnAudioStarted != null)
                    {
                        OnAudioStarted(vo);
                    }
                }

                if (_audioSources[i].clip != null && !_audioSources[i].isPlaying)
                {
                    // Clearing the clip frees the source for reuse and stops this branch firing
                    // again; a looping clip stays playing and never reaches it.
                    _audioSources[i].clip = null;

                    StartCoroutine(WaitTillUnPausedForComplete(vo));

                    StartCoroutine(PlayNextAudioInQueue());
                }
                else if (_audioSources[i].clip == null && _audioSources.Count == 1)
                {
                    
                    // An idle single-source channel starts a queue check every frame, and that is
                    // how queued requests begin.
                    StartCoroutine(PlayNextAudioInQueue());
                }

            }
        }

    }


    /// <summary>
    /// On a multi-source channel the event waits, frame by frame, until Services.State.IsPaused()
    /// is false.
    /// </summary>
    IEnumerator WaitTillUnPausedForComplete(AudioVO vo)
    {
        while (Services.State.IsPaused() && _audioSources.Count != 1)
        {
            yield return new WaitForEndOfFrame();
        }

        if (OnAudioComplete != null)
        {
            OnAudioComplete(vo);
        }
    }

    /// <summary>
    /// Plays the first pending slot in list order, and because freed slots are reused from the
    /// front this can differ from request order. With A pending, B free and C pending, a new
    /// request D fills B and plays before C.
    /// </summary>
    IEnumerator PlayNextAudioInQueue()
    {
        while (Services.State.IsPaused())
        {
            yield return new WaitForEndOfFrame();
        }

        // Waits ended by one resume all run in the same frame; only one that finds the source free
        // starts an entry, so no queued entry replaces the one just started.
        if (_queuedAudio != null && _audioSources[0].clip == null)
        {
            for (int i = 0; i < _queuedAudio.Count; i++)
            {
                var vo = _queuedAudio[i];
                if (!vo.Available)
                {
                    vo.Source = Play(vo.ClipName, vo.Volume, vo.Loop, vo.Delay);
                    vo.Available = true;
                    break;
                }
            }
        }
    }


    public AudioVO GetFirstPlayingVO()
    {
        for (int i = 0; i < _audioSources.Count; i++)
        {
            if (_audioSources[i].clip != null)
            {
                return GetPlayingVOForSource(_audioSources[i]);
            }
        }
        return null;
    }

    /// <summary>
    /// A single source is always returned, so Play interrupts it. Otherwise an empty source wins,
    /// or else the one furthest through its clip: of 1 of 4 seconds (0.25) and 3 of 4 seconds
    /// (0.75), the second is chosen.
    /// </summary>
    public AudioSource GetNextAvailableAudioSource() {

        if (AmountOfSources == 1) {
            return _audioSources[0];
        }


        float farthestPercentagePlayed = 0.0f;
        int availableIndex = -1;

        for (int i = 0; i < _audioSources.Count; i++) {
            if (_audioSources[i].clip == null) {
                return _audioSources [i];
            }


            var timePlayed = _audioSources [i].time;
            var timePerc = timePlayed / _audioSources [i].clip.length;
            if (timePerc > farthestPercentagePlayed) {
                farthestPercentagePlayed = timePerc;
                availableIndex = i;
            }
        }



        // Every fraction was zero, for instance with all sources at time 0, so the first source is
        // reused.
        if (availableIndex == -1) {
            availableIndex = 0;
        }

        return _audioSources [availableIndex];

    }

    /// <summary>
    /// Returns the first free slot, or appends one, and marks the returned slot busy.
    /// </summary>
    private AudioVO GetNextAvailableAudioVO()
    {
        if (_queuedAudio == null)
        {
            _queuedAudio = new List<AudioVO>();
            var vo = new AudioVO();
            _queuedAudio.Add(vo);
            vo.Available = false;
            return vo;
        }
        else
        {
            for (int i = 0; i < _queuedAudio.Count; i++)
            {
                if (_queuedAudio[i].Available)
                {
                    _queuedAudio[i].Available = false;
                    return _queuedAudio[i];
                }
            }


            var newVO = new AudioVO();
            _queuedAudio.Add(newVO);
            newVO.Available = false;
            return newVO;
        }

    }

    /// <summary>
    /// Source is set only when the VO is created, so each VO stays bound to one source.
    /// </summary>
    private AudioVO GetPlayingVOForSource(AudioSource source)
    {
        if (_playingAudio == null)
        {
            _playingAudio = new List<AudioVO>();
            var vo = new AudioVO();
            _playingAudio.Add(vo);
            vo.Source = source;
            return vo;
        }
        else
        {
            for (int i = 0; i < _playingAudio.Count; i++)
            {
                if (_playingAudio[i].Source == source)
                {
                    return _playingAudio[i];
                }
            }


            var newVO = new AudioVO();
            _playingAudio.Add(newVO);
            newVO.Source = source;
            return newVO;
        }
    }

    /// <summary>
    /// Prints only in the editor, prefixed with the class name; any other LogType goes to
    /// Debug.Log.
    /// </summary>
    private void Log(string msg, LogType severity)
    {
        if (Application.isEditor)
        {
            msg = "[" + GetType() + "] " + msg;
            if (severity == LogType.Warning)
            {
                Debug.LogWarning(msg);
            }
            else if (severity == LogType.Error)
            {
                Debug.LogError(msg);
            }
            else
            {
                Debug.Log(msg);
            }
        }
    }
}
