/*
 * Contract for a settings object that reports validity and an error message, sets up its controls,
 * builds a CommStreamBase and raises change notifications.
 */
using System.ComponentModel;
using Privifen.CommLib;
using System.Windows.Controls;

namespace Privifen.Sports.SportPortControls
{
	public interface IConfigurationBase : INotifyPropertyChanged
	{
		bool ValidCfg
		{
			get;
		}

		CommStreamBase GetConfig();
        void SetupControls(bool smartConfig, bool useAttachedPropertyDefaults);

		string ErrorMessage { get; }
	}
}
