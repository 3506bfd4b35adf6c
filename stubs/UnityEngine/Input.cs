// Stand-in for the engine (not the engine itself): touch input fed by the host (Engine.TouchDown/Move/Up), written from what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;   // screen pixels, origin bottom-left
		public TouchPhase phase;
	}

	public static class Input
	{
		static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int index) => touches[index];

		// This frame's touches: Began on the first frame after a finger is down, Moved when it moved
		// since the last frame, else Stationary; Ended on the first frame after it lifts (then gone).
		internal static void NextFrame(List<Engine.Finger> fingers)
		{
			var list = new List<Touch>();
			foreach (var f in fingers.ToArray()) {
				TouchPhase ph;
				if (!f.seen) { f.seen = true; ph = TouchPhase.Began; }
				else if (f.up) { ph = TouchPhase.Ended; fingers.Remove(f); }
				else ph = f.pos.x != f.last.x || f.pos.y != f.last.y ? TouchPhase.Moved : TouchPhase.Stationary;
				f.last = f.pos;
				list.Add(new Touch { fingerId = f.id, position = f.pos, phase = ph });
			}
			touches = list.ToArray();
		}
	}
}
