namespace Privifen.Aurora.Framework.Controllers
{
	/// <summary>
	/// A controller that drives a control from a view model.
	/// </summary>
	public interface IController
	{
	}
}
