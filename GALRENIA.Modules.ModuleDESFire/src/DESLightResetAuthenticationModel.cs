/*
 * Exposes a DES Light reset-authentication action as a bindable command. The constructor resolves
 * the provider registered as "Provider". The RelayCommand asks that provider whether a DES Light
 * command may run, and executing it queues a call that sends an empty DesData payload under the
 * name "DESLightResetAuth". The Execute override and both persistors are empty, so this model
 * saves and restores no state.
 */
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Input;
using Microsoft.Practices.Composite.Events;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ControlsAndUtilities.Utilities;

namespace GALRENIA.Modules.ModuleDESFire
{
	public class DESLightResetAuthenticationModel : BaseModel, IDESLightResetAuthenticationModel
	{
		#region ->> Declarations
		IUnityContainer m_container;
		IProvider m_provider;
		readonly IEventAggregator m_eventAggregator;
		#endregion ->>

		public DESLightResetAuthenticationModel(IUnityContainer container,
												IEventAggregator eventAggregator)
			: base(" Reset Authentication ", container) // ->> actually not a command.. only util
		{
			m_container = container;
			m_eventAggregator = eventAggregator;
			m_provider = container.Resolve<IProvider>("Provider");
		}

		#region ->> - RELAY COMMANDS -
		RelayCommand m_Cmd_DESLightResetAuth;
		public ICommand Cmd_DESLightResetAuth
		{
			get
			{
				// The command is built on first access and then cached, so every binding shares
				// one instance.
				if (m_Cmd_DESLightResetAuth == null)
					m_Cmd_DESLightResetAuth = new RelayCommand(
									ExecuteDESLightResetAuthCommand //-- exec
									,
									CanExecuteCommand //-- can exec
									);
				return m_Cmd_DESLightResetAuth;
			}
		}
		#endregion ->>


		//----------------------------------
		// Execute
		//----------------------------------
		public override void Execute()
		{
		}

		bool CanExecuteCommand(object arg)
		{
			return m_provider.CanExecuteDESFireLightCommand();
		}

		void ExecuteDESLightResetAuthCommand(object arg)
		{
			// BeginInvoke returns at once, and the provider call runs later on the dispatcher at
			// Normal priority, so any failure shows up there and not in the caller.
			Dispatcher.BeginInvoke(
			   System.Windows.Threading.DispatcherPriority.Normal,
			   new ThreadStart(delegate
			   {
				   ActionService.DesData txAPDU = new ActionService.DesData();
				   m_provider.ExecuteDESFireCommand("DESLightResetAuth", txAPDU);
			   }));
		}

		#region Persistors
		public override void Serialize(Stream stream, System.Runtime.Serialization.IFormatter formatter)
		{
		}

		public override void Deserialize(Stream stream, IFormatter formatter)
		{
		}
		#endregion
	}
}
