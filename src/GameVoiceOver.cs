using System;
using System.Collections.Generic;
using UnityEngine;
using ValnoNor;

/// <summary>
/// The snowman game's voice-overs: the game intro and, for each section, an intro, outros,
/// encouragements and idle prompts, named from Sounds in the inspector. Intros and outros call back
/// when their clip completes; encouragements and idle prompts never cut in on a voice that is
/// playing.
/// </summary>
public class GameVoiceOver : MonoBehaviour
{
	[Serializable]
	public class SectionVoiceOver
	{
		public int Section;
		[SoundList] public string Intro;
		[SoundList] public List<string> Outros = new List<string>();
		[SoundList] public List<string> Encouragements = new List<string>();
		[SoundList] public List<string> IdlePrompts = new List<string>();
	}

	[SoundList] public string GameIntro;
	public List<SectionVoiceOver> Sections = new List<SectionVoiceOver>();

	SectionVoiceOver _current;
	string _waitingForClip;
	Action _onClipComplete;
	int _outroIdx = -1;
	int _encourageIdx = -1;
	int _idleIdx = -1;

	void Start()
	{
		Services.Sound.VOChannel.OnAudioComplete += HandleVOComplete;
	}

	public void SetCurrentSection(int section)
	{
		_current = Sections.Find(s => s.Section == section);
	}

	public void PlayGameIntroVO()
	{
		Play(GameIntro, null);
	}

	public void PlaySectionIntro(Action onComplete)
	{
		Play(_current.Intro, onComplete);
	}

	public void PlaySectionOutro(Action onComplete)
	{
		Play(Next(_current.Outros, ref _outroIdx), onComplete);
	}

	public void PlaySectionEncourage()
	{
		if (!Services.Sound.VoiceIsPlaying) Play(Next(_current.Encouragements, ref _encourageIdx), null);
	}

	public void PlaySectionIdle()
	{
		if (!Services.Sound.VoiceIsPlaying) Play(Next(_current.IdlePrompts, ref _idleIdx), null);
	}

	/// <summary>
	/// Cycles through the list; null when it is empty.
	/// </summary>
	string Next(List<string> clips, ref int index)
	{
		if (clips.Count == 0) return null;
		index = (index + 1) % clips.Count;
		return clips[index];
	}

	/// <summary>
	/// With no clip to play, the callback runs at once so the game goes on.
	/// </summary>
	void Play(string clip, Action onComplete)
	{
		_waitingForClip = clip;
		_onClipComplete = onComplete;
		if (string.IsNullOrEmpty(clip))
		{
			Complete();
			return;
		}
		Services.Sound.VOChannel.Play(clip);
	}

	void HandleVOComplete(AudioVO vo)
	{
		if (vo.ClipName == _waitingForClip) Complete();
	}

	void Complete()
	{
		Action callback = _onClipComplete;
		_waitingForClip = null;
		_onClipComplete = null;
		if (callback != null) callback();
	}

	void OnDestroy()
	{
		Services.Sound.VOChannel.OnAudioComplete -= HandleVOComplete;
	}
}
