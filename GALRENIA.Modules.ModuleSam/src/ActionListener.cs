/*
 * Relays a model's update event to the macro recorder. It resolves the recorder from the Unity
 * container on each call and passes it the sender's command name together with the sender itself.
 */
using System;
using Microsoft.Practices.Unity;
using GALRENIA.Modules.ModuleSam.MacroRecorder;

namespace GALRENIA.Modules.ModuleSam
{
    public class ActionListener : IActionListener
    {
        #region Data members

        private readonly IUnityContainer m_container;
        #endregion

        #region Constructor(s)
        public ActionListener(IUnityContainer container)
        {
            this.m_container = container;
        }
        #endregion

        #region Public member(s)        
        public void Update(object sender, EventArgs e)
        {
            IMacroRecorderControl macroRecorder = this.m_container.Resolve<IMacroRecorderControl>();
            // The sender must be a BaseModel, because the direct cast throws for any other type.
            macroRecorder.SetCommand(((BaseModel)sender).CommandName, sender as BaseModel);
        }
        #endregion
    }
}
