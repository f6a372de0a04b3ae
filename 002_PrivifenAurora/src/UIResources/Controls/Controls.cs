namespace Privifen.Aurora.UIResources.Controls {
	/// <summary>
	/// Summary of LED states, 0 = off, 1 = on, 2 = mouse over off, 3 = mouse over on
	/// </summary>
	public enum LEDState {
		/// <summary>
		/// The numeric order matches the documented values 0 to 3.
		/// </summary>
		Off,
		On,
		MouseOverOff,
		MouseOverOn,
	}

	public enum LEDColor {
		None,
		Red,
		Yellow,
		Green,
		Blue,
		Purple,
		White,
		Brown,
	}

	public enum FlipRotation {
		ForwardX,
		ReverseX,
		ForwardY,
		ReverseY,
	}

	public delegate void CompletedEvent();
}
