using StandIns;

/// <summary>
/// Device haptics. Callers check the vibration setting themselves where they honour it.
/// </summary>
public class clIOSTools
{
	public enum ImpactFeedback { Light, Midium, Heavy }

	public static void Impact( ImpactFeedback aFeedback )
	{
		// Same order as the device's styles: Light, Medium, Heavy.
		Haptics.Impact( (HapticStyle)aFeedback );
	}
}
