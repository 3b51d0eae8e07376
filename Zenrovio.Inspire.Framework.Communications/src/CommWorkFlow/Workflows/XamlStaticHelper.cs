// The schema-context helper of the workflow XAML compiler, which the InitializeComponent code of the *.xaml.cs files
// uses.
namespace XamlStaticHelperNamespace
{
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xaml;

    internal class _XamlStaticHelper
    {
        /// <summary>
        /// Held weakly so the schema context can be collected when nothing else uses it;
        /// SchemaContext then builds a new one on its next read.
        /// </summary>
        private static System.WeakReference schemaContextField;

        private static IList<Assembly> assemblyListField;

        internal static XamlSchemaContext SchemaContext
        {
            get
            {
                XamlSchemaContext xsc = null;
                if (schemaContextField != null)
                {
                    xsc = (XamlSchemaContext)schemaContextField.Target;
                }
                // A null Target means no context was built yet or the last one was collected, so a
                // new one is made from AssemblyList and cached weakly again.
                if (xsc == null)
                {
                    xsc = new XamlSchemaContext(AssemblyList);
                    schemaContextField = new System.WeakReference(xsc);
                }
                return xsc;
            }
        }

        internal static IList<Assembly> AssemblyList
        {
            get
            {
                // The assembly list is loaded on first read and kept strongly, so later reads
                // return the same list.
                if (assemblyListField == null)
                {
                    assemblyListField = LoadAssemblies();
                }
                return assemblyListField;
            }
        }

        private static IList<Assembly> LoadAssemblies()
        {
            // The helper's own assembly comes first, followed by each referenced assembly that
            // loads.
            Assembly local = typeof(_XamlStaticHelper).Assembly;
            List<Assembly> assemblyList = new List<Assembly> { local };
            foreach (AssemblyName name in local.GetReferencedAssemblies())
            {
                // A referenced assembly whose file is not found is skipped, so the schema context
                // is built from the rest; any other load error propagates to the caller.
                try
                {
                    assemblyList.Add(Assembly.Load(name));
                }
                catch (System.IO.FileNotFoundException)
                {
                }
            }
            return assemblyList;
        }
    }
}
