using System.Windows;
using System.Windows.Controls;
using Privifen.Aurora.Framework.Controllers;

namespace Privifen.Aurora.Framework.Controllers.PasswordBoxController
{
	/// <summary>
	/// Password box counterpart of ITextBoxController. Both declare the same select-all event shape
	/// and ExecuteSelectAllOnAttach flag, so keep the two in step when changing either.
	/// </summary>
	public interface IPasswordBoxController : IController
	{
		/// <summary>
		/// Triggers controller when the box is selected, instead of via GotFocus.
		/// 
		/// We use this only when absolutely necessary as it will trigger the controller, selecting all text from the getgo,
		/// and any failed validations will display an error message on the initial switch, then the user has to be subject to
		/// the butt-ugly error message while attempting the select all. Ergo, don't want to use unless absolutely necessary,
		/// regardless of UX's previous decision based on mockups.
		/// </summary>
		event ControllerEventHandler PasswordBoxSelectAll;

		/// <summary>
		/// Default value for ExecuteOnSelectAll.
		/// </summary>
		bool ExecuteSelectAllOnAttach { get; set; }
	}
}
