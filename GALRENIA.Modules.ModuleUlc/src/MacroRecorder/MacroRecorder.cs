namespace GALRENIA.Modules.ModuleUlc.MacroRecorder {
    // Interface for all commands of the control device
    public interface ICommand {
        /// <summary>
        /// Inside this namespace this ICommand takes precedence over the WPF ICommand unless the
        /// other is fully qualified.
        /// </summary>
        void Execute(BaseModel ulcControl);
    }

    // Interface for the macro recorder model
    public interface IMacroRecorderControl {
        int Count { get; }
        /// <summary>
        /// Stores a command under its name for later replay by Play.
        /// </summary>
        void SetCommand(string ulcCommandName, BaseModel ulcControl);
        void Play();
    }
}
