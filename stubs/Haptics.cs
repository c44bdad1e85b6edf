// Stands in for the device's haptic engine (the iOS impact feedback clIOSTools pulses):
// records each pulse, how many and the last one's style.
namespace StandIns
{
	public enum HapticStyle { Light, Medium, Heavy }

	public static class Haptics
	{
		public static int Count { get; private set; }
		public static HapticStyle Last { get; private set; }

		public static void Impact(HapticStyle style)
		{
			Count++;
			Last = style;
		}
	}
}
