/*
 * Resolves assemblies the runtime cannot find by loading them from resources embedded in the
 * executing assembly. Attach hooks ResolveAssembly onto the current AppDomain's AssemblyResolve
 * event. Each request first checks a cache of names already known to be unresolvable, then reuses
 * an assembly already loaded with the same simple name and culture, and only then looks the name
 * up in the static tables filled by the type constructor. A resource whose name ends in
 * .compressed is inflated with Deflate into memory before Assembly.Load, and a symbols resource
 * registered under the same key is loaded with it.
 */
namespace Costura
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Reflection;
    using System.Threading;

    internal static class AssemblyLoader
    {
        /// <summary>
        /// Guards nullCache, because AssemblyResolve can be raised on several threads at once; the
        /// other dictionaries are not written outside the type constructor.
        /// </summary>
        private static readonly object nullCacheLock = new object();
        /// <summary>
        /// Full requested names that neither loaded assemblies nor embedded resources could supply.
        /// A hit makes ResolveAssembly return null at once without searching again, and entries are
        /// never removed.
        /// </summary>
        private static readonly Dictionary<string, bool> nullCache = new Dictionary<string, bool>();
        /// <summary>
        /// Maps a lowercased simple name, prefixed with the culture name and a dot for satellite
        /// assemblies, to its manifest resource name. For example, "fr.system.spatial.resources"
        /// maps to "costura.fr.system.spatial.resources.dll.compressed". Keys use the default
        /// case-sensitive comparison, so the key built in ReadFromEmbeddedResources must match
        /// exactly.
        /// </summary>
        private static readonly Dictionary<string, string> assemblyNames = new Dictionary<string, string>();
        /// <summary>
        /// Uses the same key scheme as assemblyNames but points at symbol resources; a missing key
        /// just means the assembly loads without symbols.
        /// </summary>
        private static readonly Dictionary<string, string> symbolNames = new Dictionary<string, string>();
        /// <summary>
        /// Holds 0 until the first Attach call and 1 afterwards; it is swapped atomically so the
        /// handler is subscribed only once.
        /// </summary>
        private static int isAttached;

        /// <summary>
        /// Gives a null culture and the invariant culture the same empty name, so the two compare
        /// equal in ReadExistingAssembly.
        /// </summary>
        private static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }

            return culture.Name;
        }

        /// <summary>
        /// Scans every assembly already in the current domain, matching on simple name and culture
        /// name without regard to case. Version and public key token are not compared, so any
        /// loaded version satisfies the request. Returns null when nothing matches.
        /// </summary>
        private static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var assembly in assemblies)
            {
                var assemblyName = assembly.GetName();

                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) && string.Equals(CultureToString(assemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }

            }

            return null;
        }

        /// <summary>
        /// Copies until Read returns 0, reusing one 81920-byte buffer and writing only the count
        /// actually read each time.
        /// </summary>
        private static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;

            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Opens a manifest resource of the executing assembly by its full name. For names ending
        /// in .compressed, the whole Deflate stream is inflated into a MemoryStream rewound to
        /// position 0. That gives callers a seekable stream whose Length is the inflated size; the
        /// resource and deflate streams are disposed before it is returned. Any other name returns
        /// the raw resource stream.
        /// </summary>
        private static Stream LoadStream(string fullname)
        {
            var executingAssembly = Assembly.GetExecutingAssembly();

            if (fullname.EndsWith(".compressed"))
            {
                using (var resourceStream = executingAssembly.GetManifestResourceStream(fullname))
                using (var deflateStream = new DeflateStream(resourceStream, CompressionMode.Decompress))
                {
                    var memoryStream = new MemoryStream();
                    CopyTo(deflateStream, memoryStream);
                    memoryStream.Position = 0;

                    return memoryStream;
                }
            }

            return executingAssembly.GetManifestResourceStream(fullname);
        }

        /// <summary>
        /// Returns null when the key has no registered resource, which callers treat as "not
        /// embedded".
        /// </summary>
        private static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            string resourceName;
            if (resourceNames.TryGetValue(name, out resourceName))
            {
                return LoadStream(resourceName);
            }
            return null;
        }

        /// <summary>
        /// Sizes the buffer from stream.Length, so the stream must be seekable, as the MemoryStream
        /// from the compressed branch is.
        /// </summary>
        private static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        /// <summary>
        /// Builds the lookup key from the lowercased simple name, prefixed with the culture name
        /// and a dot when the culture is non-empty. For example, Microsoft.Data.Edm.resources with
        /// culture de gives "de.microsoft.data.edm.resources". The assembly bytes are read first,
        /// and without them the method returns null before looking for symbols. When symbols also
        /// exist, both arrays go to Assembly.Load together.
        /// </summary>
        private static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            var name = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                name = string.Format("{0}.{1}", requestedAssemblyName.CultureInfo.Name, name);
            }

            byte[] assemblyBytes;
            // The using block disposes the stream on the early return too, and it accepts a null
            // stream.
            using (var assemblyStream = LoadStream(assemblyNames, name))
            {
                if (assemblyStream == null)
                {
                    return null;
                }
                assemblyBytes = ReadStream(assemblyStream);
            }

            using (var symbolsStream = LoadStream(symbolNames, name))
            {
                if (symbolsStream != null)
                {
                    var symbolsBytes = ReadStream(symbolsStream);
                    return Assembly.Load(assemblyBytes, symbolsBytes);
                }
            }

            return Assembly.Load(assemblyBytes);
        }

        /// <summary>
        /// AssemblyResolve handler that checks, in order, the negative cache, the loaded assemblies
        /// and the embedded resources. A failed embedded lookup is cached under e.Name, the full
        /// display name, so that exact request string later returns null immediately.
        /// </summary>
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            lock (nullCacheLock)
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }
            AssemblyName assemblyName = new AssemblyName(e.Name);
            Assembly assembly = ReadExistingAssembly(assemblyName);
            if (assembly != null)
            {
                return assembly;
            }
            assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, assemblyName);
            if (assembly == null)
            {
                lock (nullCacheLock)
                {
                    nullCache[e.Name] = true;
                }
                // When the requested flags are Retargetable, falls back to Assembly.Load with the
                // parsed name. The name is already cached as missing, so a repeat request returns
                // null without reaching this fallback.
                if (assemblyName.Flags == AssemblyNameFlags.Retargetable)
                {
                    assembly = Assembly.Load(assemblyName);
                }
            }
            return assembly;
        }

        /// <summary>
        /// Subscribes ResolveAssembly to the current domain's AssemblyResolve event. Later or
        /// concurrent calls see 1 returned by Interlocked.Exchange and return, so the handler is
        /// added only once.
        /// </summary>
        public static void Attach()
        {
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }

        /// <summary>
        /// Fills assemblyNames before any static member is first used, so the table is complete
        /// before Attach can subscribe the handler. Keys are lowercase except the zh-Hans and
        /// zh-Hant prefixes, which keep the casing CultureInfo.Name yields, matching the key
        /// ReadFromEmbeddedResources builds. Add throws on a duplicate key, which would make the
        /// type constructor fail.
        /// </summary>
        static AssemblyLoader()
        {
            assemblyNames.Add("atlasadapter", "costura.atlasadapter.dll.compressed");
            assemblyNames.Add("atlasdatabase", "costura.atlasdatabase.dll.compressed");
            assemblyNames.Add("atlasinterface", "costura.atlasinterface.dll.compressed");
            assemblyNames.Add("commondb", "costura.commondb.dll.compressed");
            assemblyNames.Add("de.microsoft.data.edm.resources", "costura.de.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("de.microsoft.data.odata.resources", "costura.de.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("de.microsoft.data.services.client.resources", "costura.de.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("de.system.spatial.resources", "costura.de.system.spatial.resources.dll.compressed");
            assemblyNames.Add("es.microsoft.data.edm.resources", "costura.es.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("es.microsoft.data.odata.resources", "costura.es.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("es.microsoft.data.services.client.resources", "costura.es.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("es.system.spatial.resources", "costura.es.system.spatial.resources.dll.compressed");
            assemblyNames.Add("fr.microsoft.data.edm.resources", "costura.fr.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("fr.microsoft.data.odata.resources", "costura.fr.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("fr.microsoft.data.services.client.resources", "costura.fr.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("fr.system.spatial.resources", "costura.fr.system.spatial.resources.dll.compressed");
            assemblyNames.Add("zenmeto2commondb", "costura.zenmeto2commondb.dll.compressed");
            assemblyNames.Add("it.microsoft.data.edm.resources", "costura.it.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("it.microsoft.data.odata.resources", "costura.it.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("it.microsoft.data.services.client.resources", "costura.it.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("it.system.spatial.resources", "costura.it.system.spatial.resources.dll.compressed");
            assemblyNames.Add("ja.microsoft.data.edm.resources", "costura.ja.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("ja.microsoft.data.odata.resources", "costura.ja.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("ja.microsoft.data.services.client.resources", "costura.ja.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("ja.system.spatial.resources", "costura.ja.system.spatial.resources.dll.compressed");
            assemblyNames.Add("ko.microsoft.data.edm.resources", "costura.ko.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("ko.microsoft.data.odata.resources", "costura.ko.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("ko.microsoft.data.services.client.resources", "costura.ko.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("ko.system.spatial.resources", "costura.ko.system.spatial.resources.dll.compressed");
            assemblyNames.Add("microsoft.data.edm", "costura.microsoft.data.edm.dll.compressed");
            assemblyNames.Add("microsoft.data.odata", "costura.microsoft.data.odata.dll.compressed");
            assemblyNames.Add("microsoft.data.services.client", "costura.microsoft.data.services.client.dll.compressed");
            assemblyNames.Add("ru.microsoft.data.edm.resources", "costura.ru.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("ru.microsoft.data.odata.resources", "costura.ru.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("ru.microsoft.data.services.client.resources", "costura.ru.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("ru.system.spatial.resources", "costura.ru.system.spatial.resources.dll.compressed");
            assemblyNames.Add("system.spatial", "costura.system.spatial.dll.compressed");
            assemblyNames.Add("zh-Hans.microsoft.data.edm.resources", "costura.zh-Hans.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("zh-Hans.microsoft.data.odata.resources", "costura.zh-Hans.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("zh-Hans.microsoft.data.services.client.resources", "costura.zh-Hans.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("zh-Hans.system.spatial.resources", "costura.zh-Hans.system.spatial.resources.dll.compressed");
            assemblyNames.Add("zh-Hant.microsoft.data.edm.resources", "costura.zh-Hant.microsoft.data.edm.resources.dll.compressed");
            assemblyNames.Add("zh-Hant.microsoft.data.odata.resources", "costura.zh-Hant.microsoft.data.odata.resources.dll.compressed");
            assemblyNames.Add("zh-Hant.microsoft.data.services.client.resources", "costura.zh-Hant.microsoft.data.services.client.resources.dll.compressed");
            assemblyNames.Add("zh-Hant.system.spatial.resources", "costura.zh-Hant.system.spatial.resources.dll.compressed");
        }
    }
}
