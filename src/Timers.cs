using UnityEngine;
using System;

/// <summary>
/// Countdowns, stopwatches and lerps. Each runs on game time (Time.time, so it follows timeScale
/// and pauses), real time (Time.realtimeSinceStartup) or a manual clock that the owner sets.
/// </summary>
public class Timers
{
	public enum TimeSource
	{
		GameTime,
		RealTime,
		Manual,
	}

	/// <summary>
	/// Forward runs T from 0 to 1 and Reverse from 1 to 0, once; the loop directions start over at
	/// the end of each run and never finish.
	/// </summary>
	public enum TimeDirection
	{
		Forward,
		Reverse,
		LoopForward,
		LoopReverse,
	}

	/// <summary>
	/// How T follows the time: Linear evenly, RampUp slow at first and fast at the end (ease-in),
	/// InverseRampUp fast at first and slow at the end (ease-out).
	/// </summary>
	public enum InterpolationStyle
	{
		Linear,
		RampUp,
		InverseRampUp,
	}

	/// <summary>
	/// A free tag the owner keeps on a timer, e.g. whether the next run goes in or out.
	/// </summary>
	public enum State
	{
		None,
		In,
		Out,
	}

	/// <summary>
	/// The clock shared by the timers.
	/// </summary>
	public abstract class Clock
	{
		TimeSource source = TimeSource.GameTime;
		float manualTime = 0f;
		protected float startTime = 0f;
		protected bool running = false;

		public State TimerState { get; set; }

		/// <summary>
		/// A running timer keeps the time it has counted when its source changes.
		/// </summary>
		public TimeSource Source
		{
			get { return source; }
			set
			{
				float elapsed = Now - startTime;
				source = value;
				startTime = Now - elapsed;
			}
		}

		/// <summary>
		/// The current time of a Manual clock.
		/// </summary>
		public float ManualTime
		{
			get { return manualTime; }
			set { manualTime = value; }
		}

		public bool IsTimerRunning
		{
			get { return running; }
		}

		protected float Now
		{
			get
			{
				switch (source)
				{
				case TimeSource.RealTime:
					return Time.realtimeSinceStartup;
				case TimeSource.Manual:
					return manualTime;
				default:
					return Time.time;
				}
			}
		}
	}

	/// <summary>
	/// A countdown of a number of seconds. T goes from 0 to 1 (shaped by the interpolation style,
	/// reversed or looping by the direction) and IsDone is true once a running, non-looping timer
	/// has reached its end.
	/// </summary>
	public class Interval : Clock
	{
		float duration;
		float stopped = 0f;
		TimeDirection direction = TimeDirection.Forward;
		InterpolationStyle style = InterpolationStyle.Linear;

		public Interval(float seconds)
		{
			duration = seconds;
		}

		public void StartTimer()
		{
			startTime = Now;
			running = true;
		}

		public void StartTimer(float seconds)
		{
			duration = seconds;
			StartTimer();
		}

		public void StartTimer(float seconds, State state)
		{
			TimerState = state;
			StartTimer(seconds);
		}

		/// <summary>
		/// Stops the timer where it is; T keeps its last value.
		/// </summary>
		public void StopTimer()
		{
			if (running)
			{
				stopped = ElapsedSeconds;
			}
			running = false;
		}

		public bool IsLooping
		{
			get { return direction == TimeDirection.LoopForward || direction == TimeDirection.LoopReverse; }
		}

		public bool IsDone
		{
			get { return running && !IsLooping && ElapsedSeconds >= duration; }
		}

		/// <summary>
		/// The timer's progress from 0 to 1.
		/// </summary>
		public float T
		{
			get { return Interpolate(style, DirectedT(Phase)); }
		}

		/// <summary>
		/// T, rising from 0 to 1 over a forward run.
		/// </summary>
		public float rampUpT
		{
			get { return T; }
		}

		/// <summary>
		/// 1 - T, falling from 1 to 0 over a forward run.
		/// </summary>
		public float rampDownT
		{
			get { return 1f - T; }
		}

		/// <summary>
		/// A running timer carries on from where it is: a loop that becomes a single run finishes
		/// its current course, and turning round keeps T where it is.
		/// </summary>
		public void SetTimerDirection(TimeDirection newDirection)
		{
			float phase = Phase;
			if (IsReverse(direction) != IsReverse(newDirection))
			{
				phase = 1f - phase;
			}
			direction = newDirection;
			float elapsed = phase * duration;
			if (running)
			{
				startTime = Now - elapsed;
			}
			else
			{
				stopped = elapsed;
			}
		}

		public void SetInterpolationStyle(InterpolationStyle newStyle)
		{
			style = newStyle;
		}

		float ElapsedSeconds
		{
			get { return running ? Now - startTime : stopped; }
		}

		/// <summary>
		/// The linear position in the current run, 0 to 1.
		/// </summary>
		float Phase
		{
			get
			{
				if (duration <= 0f)
				{
					return 1f;
				}
				float elapsed = Mathf.Max(ElapsedSeconds, 0f);
				if (IsLooping)
				{
					return Mathf.Repeat(elapsed, duration) / duration;
				}
				return Mathf.Clamp01(elapsed / duration);
			}
		}

		float DirectedT(float phase)
		{
			return IsReverse(direction) ? 1f - phase : phase;
		}

		static bool IsReverse(TimeDirection d)
		{
			return d == TimeDirection.Reverse || d == TimeDirection.LoopReverse;
		}
	}

	/// <summary>
	/// A stopwatch: ElapsedTime counts the seconds since the last start, holds its value once
	/// stopped and is 0 before the first start.
	/// </summary>
	public class Elapsed : Clock
	{
		float stopped = 0f;

		public Elapsed()
		{
		}

		/// <summary>
		/// Starts counting again from 0.
		/// </summary>
		public void StartTimer()
		{
			startTime = Now;
			running = true;
		}

		public void StopTimer()
		{
			if (running)
			{
				stopped = Now - startTime;
			}
			running = false;
		}

		/// <summary>
		/// Back to 0, running or stopped, with the given state.
		/// </summary>
		public void Reset(bool run, State state)
		{
			TimerState = state;
			stopped = 0f;
			running = false;
			if (run)
			{
				StartTimer();
			}
		}

		public float ElapsedTime
		{
			get { return running ? Now - startTime : stopped; }
		}
	}

	/// <summary>
	/// A vector moving from one value to End over a number of seconds; Position follows the timer's T.
	/// </summary>
	public class LerpVector : Interval
	{
		Vector3 from;
		Vector3 to;

		public LerpVector(Vector3 from, Vector3 to, float seconds) : base(seconds)
		{
			this.from = from;
			this.to = to;
		}

		public Vector3 End { get { return to; } }

		public Vector3 Position
		{
			get { return Vector3.Lerp(from, to, T); }
		}
	}

	/// <summary>
	/// A float moving from one value to End over a number of seconds; Position follows the timer's T.
	/// </summary>
	public class LerpFloat : Interval
	{
		float from;
		float to;

		public LerpFloat(float from, float to, float seconds) : base(seconds)
		{
			this.from = from;
			this.to = to;
		}

		public float End { get { return to; } }

		public float Position
		{
			get { return Mathf.Lerp(from, to, T); }
		}
	}

	/// <summary>
	/// A countdown on the wall clock whose deadline is kept in PlayerPrefs under its key, so it
	/// carries on across runs of the game.
	/// </summary>
	public class PersistentInterval
	{
		string key;
		int seconds;

		public PersistentInterval(string key, int seconds)
		{
			this.key = key;
			this.seconds = seconds;
		}

		public void StartTimer()
		{
			StartTimer(seconds);
		}

		public void StartTimer(int seconds)
		{
			this.seconds = seconds;
			PlayerPrefs.SetString(key, DateTime.UtcNow.AddSeconds(seconds).Ticks.ToString());
		}

		/// <summary>
		/// A deadline has been set (in this run or an earlier one).
		/// </summary>
		public bool IsTimerRunning
		{
			get { return Deadline.HasValue; }
		}

		public bool IsDone
		{
			get { return Deadline.HasValue && DateTime.UtcNow.Ticks >= Deadline.Value; }
		}

		long? Deadline
		{
			get
			{
				long ticks;
				if (long.TryParse(PlayerPrefs.GetString(key, string.Empty), out ticks))
				{
					return ticks;
				}
				return null;
			}
		}
	}

	/// <summary>
	/// Real seconds between reads: read once a frame, Delta is the frame time unaffected by
	/// timeScale.
	/// </summary>
	public class RealDelta
	{
		float last = -1f;

		public float Delta
		{
			get
			{
				float now = Time.realtimeSinceStartup;
				float delta = last < 0f ? 0f : now - last;
				last = now;
				return delta;
			}
		}
	}

	static float Interpolate(InterpolationStyle style, float t)
	{
		switch (style)
		{
		case InterpolationStyle.RampUp:
			return t * t;
		case InterpolationStyle.InverseRampUp:
			return 1f - (1f - t) * (1f - t);
		default:
			return t;
		}
	}
}
