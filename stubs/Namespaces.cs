// Stand-in for the host content-management system that loads the module: namespaces of the host
// that the module's files import but whose types they do not use. Each holds one internal marker,
// so that the namespace exists. Not the host's code.

namespace Telerik.Cms.Common.Settings
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Data.Xml
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Engine.Tools
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Engine.Web
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Templates
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Web
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Web.UI.Backend.Security
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Web.UI.Design
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Web.UI.Dialogs
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Web.UI.Localization
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Web.UI.WebControls
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Web.UI.WebControls.Design
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Web.UI.WebControls.Design.Selectors
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Engine.WebControls.Design.Selectors
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Controls
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Design
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Framework
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Framework.Configuration
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Framework.Data
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Framework.Data.DynamicProperties
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Framework.Localization
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Framework.Templates
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Framework.Web
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Framework.Web.DataSources
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Framework.Web.Templates
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Framework.Web.ToolboxItems
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Framework.Web.UI.WebControls
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Framework.Web.Utilities.Picker
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Rss.WebControls
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Security.WebControls
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Security.WebControls.Admin
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Services
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Services.Web
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Utilities
{
	internal static class NamespaceMarker
	{
	}
}

namespace Telerik.Cms.Engine.Security
{
	internal static class NamespaceMarker
	{
	}
}
