using System;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleICode.MacroRecorder;

namespace GALRENIA.Modules.ModuleICode
{
    /// <summary>
    /// Forwards a model's click to the macro recorder, under the model's command name.
    /// </summary>
    public class ActionListener : IActionListener
    {
        private readonly IUnityContainer m_container;

        public ActionListener(IUnityContainer container)
        {
            m_container = container;
        }

        public void Update(object sender, EventArgs e)
        {
            IMacroRecorderControl macroRecorder = m_container.Resolve<IMacroRecorderControl>();
            macroRecorder.SetCommand(((BaseModel)sender).CommandName, sender as BaseModel);
        }
    }
}
