using Microsoft.Practices.Composite.Presentation.Events;
using System.Windows;

namespace GALRENIA.Modules.ProfileManager.Core
{
	/// <summary>
	/// Payload is the key file path; subscribers receive the same string the publisher passes.
	/// </summary>
	public class SaveKeyFileEvent : CompositePresentationEvent<string>
	{

	}

	public class KeyFileSelectedEvent : CompositePresentationEvent<string>
	{

	}
	/// <summary>
	/// Payload type is object since closing needs no data; publishers may pass null.
	/// </summary>
	public class CloseProfileEvent : CompositePresentationEvent<object>
	{

	}
}
