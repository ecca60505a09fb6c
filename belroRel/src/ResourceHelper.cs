using System.IO;
using System.Reflection;

namespace belroRel
{
	/// <summary>
	/// Files embedded in the app, found by name under a resource namespace.
	/// </summary>
	public static class ResourceHelper
	{
		public static Stream GetStream(string name, string resourceNamespace)
		{
			return typeof(ResourceHelper).GetTypeInfo().Assembly.GetManifestResourceStream(resourceNamespace + "." + name);
		}
	}
}
