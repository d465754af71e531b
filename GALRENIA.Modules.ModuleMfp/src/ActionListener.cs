/*
 * Forwards every update to the macro recorder, which is resolved from the Unity container on each
 * call, passing the sender's command name and the sender itself; a sender that is not a BaseModel
 * makes the cast fail.
 */
using System;
using Microsoft.Practices.Unity;
using ActionService;
namespace GALRENIA.Modules.ModuleMfp
{
	/// <summary>
	/// Passes executed commands to the macro recorder.
	/// </summary>
	public class ActionListener: IActionListener
	{
		private  readonly IUnityContainer m_container;
		public ActionListener(IUnityContainer container)
		{
			m_container = container;
		}
		public void Update(Object sender, EventArgs e)
		{
			GALRENIA.Modules.ModuleMfp.MacroRecorder.IMacroRecorderControl macroRecorder = m_container.Resolve<GALRENIA.Modules.ModuleMfp.MacroRecorder.IMacroRecorderControl>();
            macroRecorder.SetCommand(((BaseModel)sender).CommandName, sender as BaseModel);
		}

	}
}
