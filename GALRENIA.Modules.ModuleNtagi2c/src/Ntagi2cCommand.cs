/*
 * A named tree node with an icon URI, for building nested command lists.
 */
using System;
using System.Collections.Generic;

namespace GALRENIA.Modules.ModuleNtagi2c
{
	public class Ntagi2cCommand
	{
		/// <summary>
		/// The list instance never changes, but callers can add or remove children through this
		/// reference.
		/// </summary>
		public List<Ntagi2cCommand> Children
		{
			get
			{
				return m_children;
			}
		}
		private readonly List<Ntagi2cCommand> m_children = new List<Ntagi2cCommand>();

		public string Name { get; set; }

		public Uri Image
		{
			get
			{
				return m_image;
			}
			set
			{
				m_image = value;
			}
		}

		/// <summary>
		/// The default is a relative pack URI into the resources assembly, and the setter can
		/// replace it.
		/// </summary>
		private Uri m_image = new Uri("/GALRENIA.Resources;component/Images/sam-cmd.png", System.UriKind.Relative);
	}
}
