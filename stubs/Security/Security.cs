// Stand-in for the host content-management system that loads the module: its security part
// (secured objects, global permissions and the rights of the current user). Not the host's code.
using System;
using System.Configuration;

namespace Telerik.Security.Permissions
{
	/// <summary>An object that carries permissions.</summary>
	public interface ISecured
	{
		/// <summary>Name of the secured object.</summary>
		string Name { get; }
	}

	/// <summary>The global permissions of one content provider.</summary>
	public class GlobalPermissions : ISecured
	{
		public GlobalPermissions(string name)
		{
			this.Name = name;
		}

		public string Name { get; private set; }
	}

	/// <summary>
	/// A request for rights on a secured object. The rights that the current user holds come from
	/// the host's configuration (<c>userRights</c>), all four by default, unless the host's
	/// current-user hook (<see cref="CurrentUserRightsOverride"/>) sets them.
	/// </summary>
	public class GlobalPermission
	{
		private readonly ISecured secured;
		private readonly int requestRights;

		public GlobalPermission(ISecured secured, int requestRights)
		{
			this.secured = secured;
			this.requestRights = requestRights;
		}

		public ISecured Secured
		{
			get { return this.secured; }
		}

		/// <summary>Whether the current user holds the requested rights.</summary>
		public bool CheckDemand()
		{
			return this.CheckDemand(this.requestRights);
		}

		/// <summary>Whether the current user holds the given rights.</summary>
		public bool CheckDemand(int rights)
		{
			return (CurrentUserRights & rights) == rights;
		}

		/// <summary>Throws when the current user does not hold the requested rights.</summary>
		public void Demand()
		{
			if (!this.CheckDemand())
				throw new System.Security.SecurityException("The current user does not hold the requested rights.");
		}

		/// <summary>
		/// The host's current-user hook: the rights of the user whom the host has signed in, for
		/// this application domain. Null (the default) leaves the configured rights in force.
		/// </summary>
		public static int? CurrentUserRightsOverride { get; set; }

		/// <summary>The rights of the current user: the hook's when set, else the host's configuration's.</summary>
		public static int CurrentUserRights
		{
			get
			{
				if (CurrentUserRightsOverride.HasValue)
					return CurrentUserRightsOverride.Value;
				var section = Telerik.Cms.Engine.Configuration.ContentSection.Current;
				return section == null ? CrudRights.All : section.UserRights;
			}
		}
	}
}

namespace Telerik.Security.Permissions
{
	/// <summary>The rights on content.</summary>
	public static class CrudRights
	{
		public const int View = 1;
		public const int Create = 2;
		public const int Modify = 4;
		public const int Delete = 8;
		public const int All = View | Create | Modify | Delete;

		/// <summary>Parses a comma separated list of right names.</summary>
		public static int Parse(string names)
		{
			int rights = 0;
			foreach (string name in (names ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				switch (name.Trim())
				{
					case "View": rights |= View; break;
					case "Create": rights |= Create; break;
					case "Modify": rights |= Modify; break;
					case "Delete": rights |= Delete; break;
					default: throw new ConfigurationErrorsException("Unknown right: " + name);
				}
			}
			return rights;
		}
	}
}
