/*
 * Lazily opens the embedded resource set named after this class in its own assembly and hands out
 * two entries from it, an Icon and a Bitmap, whose keys come from StringLookup.StringTable. Both
 * getters pass the Culture value, so setting Culture beforehand changes which localized entry is
 * returned.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Resources;

namespace NnvlUldn5cAYlQJQsl
{
	[DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	internal class sE1yZEeneNxvD3EGus
	{
		private static ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal sE1yZEeneNxvD3EGus()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceStore
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// The manager is built on first access, and later accesses reuse the same
				// instance.
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager resourceManager = new ResourceManager("NnvlUldn5cAYlQJQsl.sE1yZEeneNxvD3EGus", typeof(sE1yZEeneNxvD3EGus).Assembly);
					resourceMan = resourceManager;
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return resourceCulture;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				resourceCulture = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Icon GetIcon()
		{
			// A null resourceCulture makes ResourceManager fall back to the current UI culture.
			// The cast throws if the stored object is not an Icon.
			object @object = ResourceStore.GetObject(StringLookup.StringTable.GetString(1024), resourceCulture);
			return (Icon)@object;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static Bitmap GetBitmap()
		{
			object @object = ResourceStore.GetObject(StringLookup.StringTable.GetString(1038), resourceCulture);
			return (Bitmap)@object;
		}
	}
}
