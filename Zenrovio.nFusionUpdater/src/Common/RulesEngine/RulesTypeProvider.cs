/*
 * Type provider for rule validation that exposes only a fixed set of types, so an expression can
 * refer to nothing beyond them. Lookups compare full names exactly. LocalAssembly is the executing
 * assembly, and ReferencedAssemblies loads each of its references again on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Workflow.ComponentModel.Compiler;

namespace Zenrovio.nFusionUpdater.Common.RulesEngine
{
    public class RulesTypeProvider : ITypeProvider
    {
        public event EventHandler TypeLoadErrorsChanged;
        public event EventHandler TypesChanged;

        public RulesTypeProvider()
        {
            // The six types that rule expressions may use; GetTypes returns a copy of this list.
            _types = new List<Type>();
            _types.Add(typeof(ITarget));
            _types.Add(typeof(Guid));
            _types.Add(typeof(string));
            _types.Add(typeof(Version));
            _types.Add(typeof(IProperty));
            _types.Add(typeof(IApplicationProperty));
        }

        public Type GetType(string name, bool throwOnError)
        {
            foreach (var type in _types)
            {
                // Ordinal match on FullName, so "System.String" is found but "string" or a name in
                // the wrong case is not.
                if (type.FullName == name) return type;
            }

            if (throwOnError) throw new TypeLoadException(name);

            return null;
        }

        public Type GetType(string name)
        {
            return GetType(name, false);
        }

        public Type[] GetTypes()
        {
            return _types.ToArray();
        }

        public Assembly LocalAssembly
        {
            get => Assembly.GetExecutingAssembly();
        }

        public System.Collections.Generic.ICollection<Assembly> ReferencedAssemblies
        {
            get
            {
                var rv = new List<Assembly>();
                foreach (var itmName in LocalAssembly.GetReferencedAssemblies())
                {
                    rv.Add(Assembly.Load(itmName));
                }
                return rv;
            }
        }

        /// <summary>
        /// Returns a new empty dictionary on every read, so no load errors are ever reported.
        /// </summary>
        public IDictionary<object, Exception> TypeLoadErrors { get { return new Dictionary<object, Exception>(); } }

        private IList<Type> _types;
    }
}
