using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Drawing;

namespace Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					resourceMan = new ResourceManager("Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static Bitmap edb_recovery
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("edb-recovery", resourceCulture);
			}
		}

		internal static Bitmap NoPreviewAvailable
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("NoPreviewAvailable", resourceCulture);
			}
		}

		internal static Bitmap splash_exchange_recovery
		{
			get
			{
				return (Bitmap)ResourceManager.GetObject("splash-exchange-recovery", resourceCulture);
			}
		}
	}
}
