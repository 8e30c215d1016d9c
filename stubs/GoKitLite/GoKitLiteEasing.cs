// Stand-in for Prime31 GoKitLite's easing functions (GoKitLiteEasing): only the linear one the game uses.
namespace GoKitLiteEasing
{
	public static class Linear
	{
		// t: time passed, b: start value, c: change, d: duration.
		public static float EaseNone(float t, float b, float c, float d)
		{
			return c * t / d + b;
		}
	}
}
