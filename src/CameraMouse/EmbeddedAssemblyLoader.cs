/*
 * Serves assemblies from this assembly's embedded resources. Calling Initialize runs the static
 * constructor, which registers two resolvers and then loads the assembly named by GetKey.
 * ManagedAssemblyResolver decodes the matching resource stream and loads the bytes.
 * ResourceAssemblyResolver returns that loaded assembly for any resource name it contains.
 */
using System;
using System.Reflection;

namespace CameraMouse
{
	internal class EmbeddedAssemblyLoader
	{
		static EmbeddedAssemblyLoader()
		{
			AppDomain.CurrentDomain.ResourceResolve += ResourceAssemblyResolver;
			// Both handlers are registered before the load below, so ManagedAssemblyResolver can
			// answer that request.
			AppDomain.CurrentDomain.AssemblyResolve += ManagedAssemblyResolver;

			var current = Assembly.GetExecutingAssembly();
			var key = GetKey(current);
			resourceAssembly = Assembly.Load(key);
		}

		internal static void Initialize()
		{
			// This empty method is required to execute the static constructor, when we want.
		}

		private static Assembly ManagedAssemblyResolver(object sender, ResolveEventArgs args)
		{
			var current = Assembly.GetExecutingAssembly();
			var key = GetKey(current);

			// args.Name is a full name, so "App&, Version=..." matches the key "App&".
			if (args.Name.StartsWith(key))
			{
				var stream = current.GetManifestResourceStream(key);
				var data = global::A.ResourceDecoder.Decode(97L, stream);
				return Assembly.Load(data);
			}

			return null;
		}

		private static string GetKey(Assembly assembly)
		{
			var key = assembly.FullName;
			var cut = key.IndexOf(',');
			if (cut >= 0) key = key.Substring(0, cut);
			return key + '&';
		}

		private static Assembly ResourceAssemblyResolver(object sender, ResolveEventArgs args)
		{
			// Returns null when the loaded assembly is absent so other resolvers can try.
			if (resourceAssembly == null) return null;

			foreach (var name in resourceAssembly.GetManifestResourceNames())
				if (name == args.Name) return resourceAssembly;

			return null;
		}

		static readonly Assembly resourceAssembly;
	}

}
