using Privifen.Aurora.Framework;

namespace Privifen.Aurora.Framework.MVVMHelper
{
	/// <summary>
	/// Refresh is 0, so it is also the enum's default value.
	/// </summary>
	public enum ViewModelMessages
	{
		Refresh // Notification to a view model that it should refresh whatever data it has plus the view.
	}
}
