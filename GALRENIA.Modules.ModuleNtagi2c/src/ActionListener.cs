/*
 * Forwards each update notification to the macro recorder by resolving the recorder control from
 * the container and handing it the sending model's command name and the model.
 */
using System;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleNtagi2c.MacroRecorder;

namespace GALRENIA.Modules.ModuleNtagi2c
{
    public class ActionListener : IActionListener
    {
        readonly IUnityContainer m_container;

        public ActionListener(IUnityContainer container)
        {
            m_container = container;
        }

        public void Update(object sender, EventArgs e)
        {
            var r = m_container.Resolve<IMacroRecorderControl>();
            // The sender must be a BaseModel, or the direct cast throws.
            r.SetCommand(((BaseModel)sender).CommandName, (sender as BaseModel));
        }
    }
}
