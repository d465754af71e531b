/*
 * Builds the protocol command tree: a "Protocol" root with a relative resource image and three
 * child commands named after protocol layers.
 */
using System;


namespace GALRENIA.Modules.ModuleISOlayers
{
	public static class ISOlayersCommandsDatabase
	{
		public static ISOlayersCommand GetISOlayersCommands()
		{
			// A new tree is built on each call, so callers never share node instances. The
			// Children initializer adds to a collection the node must already have created.
			return new ISOlayersCommand
			{
				Name = "Protocol",
				Image = new Uri("/GALRENIA.Resources;component/Images/sam-root.png", UriKind.Relative),
				Children =
                {
					new ISOlayersCommand {Name = "ISO14443A Layer 3"},
					new ISOlayersCommand {Name = "ISO14443A Layer 4" },
					new ISOlayersCommand {Name = "ISO15693" }
				}
			};
		}

	}

}
