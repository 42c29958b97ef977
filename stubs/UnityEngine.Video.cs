// Stand-in for UnityEngine.Video (Unity's video module), which these machines lack.
// There is no decoder here: a VideoPlayer prepares at once, and a video that is played reaches its
// end when the frame it started in is over (isPlaying goes back to false unless it loops, and
// loopPointReached is raised), so code that waits for a video's end moves on.
namespace UnityEngine.Video
{
	public sealed class VideoClip : Object
	{
	}

	public sealed class VideoPlayer : Behaviour
	{
		public delegate void EventHandler(VideoPlayer _source);

		public event EventHandler prepareCompleted;
		public event EventHandler loopPointReached;

		VideoClip m_clip;
		bool m_playing;
		int m_play_id;

		public VideoClip clip { get => m_clip; set { if (m_clip != value) { m_clip = value; Stop(); isPrepared = false; } } }
		public bool isLooping { get; set; }

		public bool isPrepared { get; private set; }
		public bool isPaused { get; private set; }
		/// <summary>True from Play until the end is reached or Stop; false while paused, as in Unity.</summary>
		public bool isPlaying => m_playing && !isPaused;

		public void Prepare()
		{
			if (isPrepared) return;
			isPrepared = true;
			prepareCompleted?.Invoke(this);
		}

		public void Play()
		{
			Prepare();
			if (isPlaying) return;
			m_playing = true;
			isPaused = false;
			int id = ++m_play_id;
			Engine.later(0f, () => { if (id == m_play_id && isPlaying) reachEnd(); });
		}

		public void Stop()
		{
			m_play_id++;
			m_playing = false;
			isPaused = false;
		}

		/// <summary>The end of the video: a looping one goes on playing (silently, with nothing to show).</summary>
		void reachEnd()
		{
			if (!isLooping) m_playing = false;
			loopPointReached?.Invoke(this);
		}
	}
}
