using System;
using System.Collections.Generic;
using log4net;
using System.Reflection;


namespace PrinoVex.ISearch
{
    /// <summary>
    /// SearchFactory class implementation seach
    /// </summary>
    public class SearchFactory
    {
        /// <summary>
        /// Set the search type for further use
        /// </summary>
        /// <param name="AssemblyPath">The full path of the assembly folder.<paramref name="string" /> AssemblyPath</param>
        /// <param name="IndexFolderPath">The full path of the IndexFolderPath folder.<paramref name="string" /> IndexFolderPath</param>
        /// <returns>ISearch object with respective search type <paramref name="ISearch" /> object</returns>
        public ISearch GetSearcher(string AssemblyPath, string IndexFolderPath)
        {
            // Any exception below is logged and swallowed, so the caller gets whatever instance is
            // cached, which may still be null.
            try
            {
                // The instance is cached per factory object; later calls return it unchanged and
                // ignore both arguments, including a different IndexFolderPath.
                if (ObjSearch == null)
                {

                    if (string.IsNullOrEmpty(AssemblyPath))
                    {
                        ObjLogger.Error("GetSearcher Class -> GetLogger :: AssemblyPath is null ");
                        return null;
                    }

                    Assembly f_asmbSearcher = null;
                    // Reuses an assembly already loaded from the same exact path, so a second load
                    // does not produce duplicate, incompatible type identities.
                    foreach (Assembly f_objAssembly in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        // Location can throw for dynamic assemblies; such assemblies are skipped.
                        try
                        {
                            if (f_objAssembly.Location == AssemblyPath)
                            {
                                f_asmbSearcher = f_objAssembly;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    if (f_asmbSearcher == null)
                    {
                        f_asmbSearcher = Assembly.LoadFrom(AssemblyPath);
                    }

                    // GetTypes throws ReflectionTypeLoadException if any type fails to load; the
                    // outer catch then returns null.
                    Type[] SearcherTypes = f_asmbSearcher.GetTypes();

                    Type TypeISearch = null;
                    foreach (Type type in SearcherTypes)
                    {
                        // Only direct subclasses match, compared by simple name, so a class
                        // deriving through an intermediate base is not found.
                        if (type.BaseType != null)
                        {
                            if (type.BaseType.Name == "ISearch")
                            {
                                TypeISearch = type;
                                break;
                            }
                        }
                    }

                    lock (lockObject)
                    {
                        // If no subclass was found, TypeISearch is null and CreateInstance throws,
                        // which the outer catch logs. A call that waited here keeps the instance
                        // the first one made.
                        if (ObjSearch == null)
                        {
                            ObjSearch = (ISearch)Activator.CreateInstance(TypeISearch);
                            ObjSearch.IndexPath = IndexFolderPath;
                        }
                    }
                    // Activator.CreateInstance does not return null for a class type, so in
                    // practice this branch is reached only through the exception path above.
                    if (ObjSearch == null)
                    {
                        ObjLogger.Error("ExportFactory Class -> GetSearcher :: Unable to instantiate IExporter class ");
                        return null;
                    }
                }
            }
            catch (Exception f_objEx)
            {
                ObjLogger.Error("SearchFactory Class -> GetSearcher :: " + f_objEx.Message);
                ObjLogger.Error("Stack Strace :: " + f_objEx.StackTrace);

            }
            return ObjSearch;
        }



        /// <summary>
        /// object of ISearch 
        /// </summary>
        private ISearch ObjSearch = null;

        /// <summary>
        /// Static, so the lock is shared across all factory instances even though each caches its
        /// own searcher.
        /// </summary>
        private static object lockObject = new object();
        /// <summary>
        /// Logger object for logging
        /// </summary>
        private static ILog ObjLogger = LogManager.GetLogger("");
    }

    /// <summary>
    /// Serializable so search results can cross process or remoting boundaries.
    /// </summary>
    [Serializable]
    public class SearchReturnTypeParams
    {
        public List<ISearch.Result> Results;
        /// <summary>
        /// TotalHits can exceed Results.Count when paging limits how many results are materialised.
        /// </summary>
        public int TotalHits;
    }


}
