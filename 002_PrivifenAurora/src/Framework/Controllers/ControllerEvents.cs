/*
 * Declares the callback type for controller events, passing the sending controller.
 */
namespace Privifen.Aurora.Framework.Controllers
{
	public delegate void ControllerEventHandler(IController sender);


}
