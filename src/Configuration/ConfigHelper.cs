/*
 * Loads the "telerik/events" configuration section once and shares it with every caller through a
 * static read-only property.
 */
using System.Configuration;

namespace Telerik.Events.Configuration
{
	/// <summary>
	/// Summary description for ConfigHelper.
	/// </summary>
	public class ConfigHelper
	{

		/// <summary>
		/// Read once, when the class is first used; a missing section leaves this null.
		/// </summary>
		private static SectionHandler handler = (SectionHandler)ConfigurationManager.GetSection("telerik/events");
		
		public static SectionHandler Handler
		{
			get
			{
				return handler;
			}
		}
	}
}
