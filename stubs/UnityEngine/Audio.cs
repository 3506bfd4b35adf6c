// Stand-in for the engine (not the engine itself): audio sources, clips and the mixer (nothing is heard), written from what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
	// The host's own constructor: a silent clip of that length (seconds).
	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	// Playing lasts the clip's length in real time (always while loop is on), until Stop or until its object is deactivated.
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop;
		bool played;
		double end;
		List<(AudioClip clip, double end)> shots = new List<(AudioClip, double)>();

		public void Play() => PlayDelayed(0);

		public void PlayDelayed(float delay)
		{
			if (clip == null) return;
			played = true;
			end = Time.rt + delay + clip.length;
		}

		public void Stop() { played = false; shots.Clear(); }

		public void PlayOneShot(AudioClip clip, float volumeScale = 1)
		{
			if (clip != null) shots.Add((clip, Time.rt + clip.length));
		}

		public bool isPlaying => played && clip != null && (loop || Time.rt < end);

		internal override void Cloned() { played = false; shots = new List<(AudioClip, double)>(); }
		internal override void Deactivated() => Stop();

		// The clips sounding now (the stand-in's own, for Engine.Dump).
		internal List<AudioClip> Sounding()
		{
			var l = new List<AudioClip>();
			if (isPlaying) l.Add(clip);
			shots.RemoveAll(s => s.end <= Time.rt);
			foreach (var s in shots) l.Add(s.clip);
			return l;
		}
	}
}

namespace UnityEngine.Audio
{
	// Keeps the values set on its exposed parameters.
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
	}
}
