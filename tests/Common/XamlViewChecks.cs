using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Zenrovio.Tests.Common
{
    /// <summary>
    /// Reads a part's views as data (WPF does not run under Mono) and finds what keeps a view from working with the
    /// view model that the code pairs it with:
    /// - a {Binding} path that names no public property of the object it is evaluated on;
    /// - a command of a paired view model that no checked view binds and no C# executes or hands to a control;
    /// - an element that the code looks up by name or Uid and the view does not hold.
    ///
    /// Use (a test project imports ../Common/XamlViewChecks.props, which links this file and gives it the .NET
    /// Framework reference assemblies and System.Reflection.MetadataLoadContext):
    ///
    ///     var problems = new XamlViewChecks("231_ZenrovioInspireGlobalViewsWPF", "Zenrovio.Inspire.GlobalViews.WPF")
    ///         .PairByName()                                  // X.xaml or XView.xaml with XViewModel, XVM, X + "ViewModel"
    ///         .Pair("src/Toast/WPFToast.xaml", "Zenrovio.Inspire.GlobalViews.WPF.Toast.SessionConnectViewModel")
    ///         .Lookup("src/Toast/WPFToast.xaml", "SessionConnectButton")   // looked up by other code
    ///         .Problems();
    ///     Assert.True(problems.Count == 0, string.Join("\n", problems));
    ///
    /// Paths are relative to the part's folder; a type name may be in any assembly of the test's output folder.
    /// A view's own code-behind lookups (FindName, GetTemplateChild, Template.FindName) are found by themselves.
    ///
    /// The data context of a binding: the paired view model at the root; the type a DataContext binding gives;
    /// a DataTemplate's DataType; the item type of an ItemsSource binding for the item templates, container styles,
    /// columns and DisplayMemberPath of that control; the Content binding's type for a ContentTemplate. Bindings with
    /// ElementName, RelativeSource or Source, and those in a control template or in resources without a known type,
    /// are not checked, nor are path steps past a type that resolves members at run time (object, data rows,
    /// dictionaries, indexers, attached properties). A command is bound when a binding names it on the view model,
    /// on an interface the view model implements, or as DataContext.Name of the view's own view model through another element.
    /// </summary>
    public sealed class XamlViewChecks
    {
        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly string[] ItemContextProperties =
        {
            "ItemTemplate", "ItemContainerStyle", "ItemTemplateSelector", "Columns", "View", "CellTemplate", "RowStyle"
        };

        private readonly string root;
        private readonly string part;
        private readonly MetadataLoadContext context;
        private readonly Assembly assembly;
        private readonly List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> lookups = new List<KeyValuePair<string, string>>();
        private readonly HashSet<string> bound = new HashSet<string>();
        private Type rootViewModel;
        private readonly List<string> problems = new List<string>();

        public XamlViewChecks(string partFolder, string assemblyName)
        {
            root = FindRoot();
            part = Path.Combine(root, partFolder);
            string output = AppDomain.CurrentDomain.BaseDirectory;
            string framework = typeof(XamlViewChecks).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .First(a => a.Key == "FrameworkReferenceAssemblies").Value;
            framework = Path.Combine(framework, ".NETFramework", "v4.8");
            var files = Directory.GetFiles(output, "*.dll")
                .Concat(Directory.GetFiles(output, "*.exe"))
                .Concat(Directory.GetFiles(framework, "*.dll"))
                .Concat(Directory.GetFiles(Path.Combine(framework, "Facades"), "*.dll"));
            context = new MetadataLoadContext(new PathAssemblyResolver(files), "mscorlib");
            assembly = context.LoadFromAssemblyName(assemblyName);
        }

        /// <summary>Pairs each view of the part with the view model of its name, where the assembly has one.</summary>
        public XamlViewChecks PairByName()
        {
            var types = assembly.GetTypes().ToLookup(t => t.Name);
            foreach (string file in Directory.GetFiles(Path.Combine(part, "src"), "*.xaml", SearchOption.AllDirectories))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                string stem = name.EndsWith("View") ? name.Substring(0, name.Length - 4) : name;
                Type viewModel = new[] { stem + "ViewModel", stem + "VM", name + "ViewModel" }
                    .SelectMany(n => types[n]).FirstOrDefault();
                if (viewModel != null)
                {
                    pairs.Add(new KeyValuePair<string, string>(Relative(file), viewModel.FullName));
                }
            }

            return this;
        }

        /// <summary>Pairs a view with the view model that the code sets as its data context.</summary>
        public XamlViewChecks Pair(string view, string viewModel)
        {
            pairs.RemoveAll(p => p.Key == view);
            pairs.Add(new KeyValuePair<string, string>(view, viewModel));
            return this;
        }

        /// <summary>Names or Uids that code outside the view's own code-behind looks up in it.</summary>
        public XamlViewChecks Lookup(string view, params string[] names)
        {
            lookups.AddRange(names.Select(n => new KeyValuePair<string, string>(view, n)));
            return this;
        }

        public IList<string> Problems()
        {
            var viewModels = new List<Type>();
            foreach (var pair in pairs)
            {
                Type viewModel = FindType(pair.Value);
                if (viewModel == null)
                {
                    problems.Add(pair.Key + ": no type " + pair.Value);
                    continue;
                }

                viewModels.Add(viewModel);
                rootViewModel = viewModel;
                XDocument view = XDocument.Load(Path.Combine(part, pair.Key));
                Walk(pair.Key, view.Root, viewModel, view.Root);
            }

            foreach (string file in Directory.GetFiles(Path.Combine(part, "src"), "*.xaml", SearchOption.AllDirectories))
            {
                string view = Relative(file);
                string xaml = File.ReadAllText(file);
                var names = CodeBehindLookups(file).Concat(lookups.Where(l => l.Key == view).Select(l => l.Value));
                foreach (string name in names.Distinct())
                {
                    if (!Regex.IsMatch(xaml, @"\b(?:x:)?(?:Name|Uid|Key)\s*=\s*""" + Regex.Escape(name) + @""""))
                    {
                        problems.Add(view + ": holds no element named " + name);
                    }
                }
            }

            foreach (string missing in lookups.Select(l => l.Key).Distinct().Where(v => !File.Exists(Path.Combine(part, v))))
            {
                problems.Add(missing + ": no such view");
            }

            CheckCommands(viewModels.Distinct());
            return problems;
        }

        private void Walk(string view, XElement element, Type data, XElement top)
        {
            string local = element.Name.LocalName;
            if (local == "ControlTemplate")
            {
                data = null;
            }
            else if (local == "DataTemplate" || local == "HierarchicalDataTemplate")
            {
                XAttribute dataType = element.Attribute("DataType");
                if (dataType != null)
                {
                    data = ResolveXamlType(element, dataType.Value);
                }
            }

            if (local == "Binding" && element.Name.Namespace != XamlNamespace)
            {
                CheckBinding(view, BindingOf(element), data);
            }

            XAttribute dataContext = element.Attribute("DataContext");
            if (dataContext != null && IsBinding(dataContext.Value))
            {
                data = CheckBinding(view, ParseBinding(dataContext.Value), data);
            }

            foreach (XAttribute attribute in element.Attributes().Where(a => a.Name.LocalName != "DataContext"))
            {
                if (IsBinding(attribute.Value))
                {
                    CheckBinding(view, ParseBinding(attribute.Value), data);
                }
            }

            Type items = null;
            XAttribute itemsSource = element.Attribute("ItemsSource");
            if (itemsSource != null && IsBinding(itemsSource.Value))
            {
                items = ElementType(ResolveBinding(ParseBinding(itemsSource.Value), data));
                foreach (string memberPath in new[] { "DisplayMemberPath", "SelectedValuePath" })
                {
                    XAttribute path = element.Attribute(memberPath);
                    if (path != null && items != null)
                    {
                        CheckBinding(view, new Dictionary<string, string> { { "Path", path.Value } }, items);
                    }
                }
            }

            Type content = null;
            XAttribute contentAttribute = element.Attribute("Content");
            if (contentAttribute != null && IsBinding(contentAttribute.Value))
            {
                content = ResolveBinding(ParseBinding(contentAttribute.Value), data);
            }

            foreach (XElement child in element.Elements())
            {
                Type childData = data;
                string name = child.Name.LocalName;
                int dot = name.IndexOf('.');
                if (dot > 0)
                {
                    string property = name.Substring(dot + 1);
                    if (property == "Resources")
                    {
                        childData = null;
                    }
                    else if (ItemContextProperties.Contains(property))
                    {
                        childData = items;
                    }
                    else if (property == "ContentTemplate")
                    {
                        childData = content;
                    }
                    else if (property == "Template")
                    {
                        childData = null;
                    }
                }

                Walk(view, child, childData, top);
            }
        }

        private Type CheckBinding(string view, Dictionary<string, string> binding, Type data)
        {
            if (binding != null && (binding.ContainsKey("ElementName") || binding.ContainsKey("RelativeSource"))
                && binding.TryGetValue("Path", out string outer) && outer.StartsWith("DataContext.") && rootViewModel != null)
            {
                PropertyInfo property = FindProperty(rootViewModel, outer.Substring("DataContext.".Length));
                if (property != null)
                {
                    bound.Add(property.DeclaringType.FullName + "." + property.Name);
                }
            }

            if (binding == null || data == null || binding.ContainsKey("ElementName") || binding.ContainsKey("RelativeSource")
                || binding.ContainsKey("Source"))
            {
                return null;
            }

            string path = binding.TryGetValue("Path", out string given) ? given : string.Empty;
            Type current = data;
            foreach (string step in Steps(path))
            {
                if (step.StartsWith("(") || step.StartsWith("[") || IsLateBound(current))
                {
                    return null;
                }

                string name = step;
                bool indexed = false;
                int bracket = step.IndexOf('[');
                if (bracket > 0)
                {
                    name = step.Substring(0, bracket);
                    indexed = true;
                }

                PropertyInfo property = FindProperty(current, name);
                if (property == null)
                {
                    problems.Add(view + ": {Binding " + path + "}: " + current.FullName + " has no public property " + name);
                    return null;
                }

                bound.Add(property.DeclaringType.FullName + "." + property.Name);
                current = SafePropertyType(property);
                if (current == null)
                {
                    return null;
                }

                if (indexed)
                {
                    current = ElementType(current);
                    if (current == null)
                    {
                        return null;
                    }
                }
            }

            return current;
        }

        private Type ResolveBinding(Dictionary<string, string> binding, Type data)
        {
            int before = problems.Count;
            Type type = CheckBinding("", binding, data);
            problems.RemoveRange(before, problems.Count - before);
            return type;
        }

        private void CheckCommands(IEnumerable<Type> viewModels)
        {
            Type command = context.LoadFromAssemblyName("System").GetType("System.Windows.Input.ICommand");
            var unbound = new List<PropertyInfo>();
            foreach (Type viewModel in viewModels)
            {
                foreach (PropertyInfo property in viewModel.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    Type type = SafePropertyType(property);
                    if (type != null && command.IsAssignableFrom(type)
                        && !bound.Contains(property.DeclaringType.FullName + "." + property.Name)
                        && !AllInterfaces(viewModel).Any(i => bound.Contains(i.FullName + "." + property.Name)))
                    {
                        unbound.Add(property);
                    }
                }
            }

            if (unbound.Count == 0)
            {
                return;
            }

            var names = unbound.Select(p => p.Name).Distinct().ToList();
            var used = new Regex(@"\b(" + string.Join("|", names.Select(Regex.Escape)) + @")\s*\??\s*\.\s*Execute\s*\("
                + @"|\bCommand\s*=\s*[\w.()]*?\b(" + string.Join("|", names.Select(Regex.Escape)) + @")\b");
            var found = new HashSet<string>();
            foreach (string folder in Directory.GetDirectories(root).Where(d => Regex.IsMatch(Path.GetFileName(d), @"^\d{3}_")))
            {
                foreach (string file in Directory.EnumerateFiles(Path.Combine(folder, "src"), "*.cs", SearchOption.AllDirectories))
                {
                    foreach (Match match in used.Matches(File.ReadAllText(file)))
                    {
                        found.Add(match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value);
                    }
                }
            }

            foreach (PropertyInfo property in unbound.Where(p => !found.Contains(p.Name)))
            {
                string problem = property.DeclaringType.FullName + "." + property.Name + ": bound by no view, executed by no code";
                if (!problems.Contains(problem))
                {
                    problems.Add(problem);
                }
            }
        }

        private IEnumerable<string> CodeBehindLookups(string xamlFile)
        {
            string folder = Path.GetDirectoryName(xamlFile);
            string stem = Path.GetFileNameWithoutExtension(xamlFile);
            var lookup = new Regex(@"\b(?:FindName|GetTemplateChild)\s*\(\s*""(\w+)""");
            foreach (string file in Directory.GetFiles(folder, stem + ".*cs").Where(f => f.EndsWith(".xaml.cs") || f.EndsWith(".cs")))
            {
                string name = Path.GetFileName(file);
                if (name == stem + ".xaml.cs" || (name.StartsWith(stem + ".") && name.EndsWith(".xaml.cs")))
                {
                    foreach (Match match in lookup.Matches(File.ReadAllText(file)))
                    {
                        yield return match.Groups[1].Value;
                    }
                }
            }
        }

        private static bool IsBinding(string value)
        {
            return Regex.IsMatch(value, @"^\s*\{\s*Binding\b");
        }

        private static Dictionary<string, string> BindingOf(XElement element)
        {
            var binding = element.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
            foreach (XElement property in element.Elements())
            {
                binding[property.Name.LocalName.Substring(property.Name.LocalName.IndexOf('.') + 1)] = "element";
            }

            return binding;
        }

        /// <summary>Splits a {Binding ...} markup extension into its named arguments; the positional one is Path.</summary>
        private static Dictionary<string, string> ParseBinding(string markup)
        {
            string body = markup.Trim();
            body = body.Substring(1, body.Length - 2).Trim();
            body = body.Substring("Binding".Length);
            var arguments = new Dictionary<string, string>();
            foreach (string argument in SplitTopLevel(body))
            {
                string text = argument.Trim();
                if (text.Length == 0)
                {
                    continue;
                }

                int equals = IndexOfTopLevel(text, '=');
                if (equals < 0)
                {
                    arguments["Path"] = text;
                }
                else
                {
                    arguments[text.Substring(0, equals).Trim()] = text.Substring(equals + 1).Trim();
                }
            }

            return arguments;
        }

        private static IEnumerable<string> SplitTopLevel(string text)
        {
            int depth = 0;
            int start = 0;
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\'')
                {
                    quoted = !quoted;
                }
                else if (!quoted && (c == '{' || c == '[' || c == '('))
                {
                    depth++;
                }
                else if (!quoted && (c == '}' || c == ']' || c == ')'))
                {
                    depth--;
                }
                else if (!quoted && depth == 0 && c == ',')
                {
                    yield return text.Substring(start, i - start);
                    start = i + 1;
                }
            }

            yield return text.Substring(start);
        }

        private static int IndexOfTopLevel(string text, char wanted)
        {
            int depth = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '{' || c == '[' || c == '(')
                {
                    depth++;
                }
                else if (c == '}' || c == ']' || c == ')')
                {
                    depth--;
                }
                else if (depth == 0 && c == wanted)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>The steps of a property path: dots outside brackets and parentheses separate them.</summary>
        private static IEnumerable<string> Steps(string path)
        {
            path = path.Trim().Trim('\'');
            if (path.Length == 0 || path == ".")
            {
                yield break;
            }

            int depth = 0;
            int start = 0;
            for (int i = 0; i < path.Length; i++)
            {
                char c = path[i];
                if (c == '(' || c == '[')
                {
                    depth++;
                }
                else if (c == ')' || c == ']')
                {
                    depth--;
                }
                else if (c == '.' && depth == 0)
                {
                    yield return path.Substring(start, i - start).Trim();
                    start = i + 1;
                }
            }

            yield return path.Substring(start).Trim();
        }

        private static bool IsLateBound(Type type)
        {
            if (type.FullName == "System.Object" || type.IsGenericParameter || type.IsInterface && type.FullName == "System.Collections.IEnumerable")
            {
                return true;
            }

            return AllInterfaces(type).Any(i => i.FullName == "System.ComponentModel.ICustomTypeDescriptor"
                || i.FullName == "System.Collections.IDictionary" || i.FullName == "System.Dynamic.IDynamicMetaObjectProvider"
                || i.FullName == "System.ComponentModel.ITypedList");
        }

        private static IEnumerable<Type> AllInterfaces(Type type)
        {
            try
            {
                return type.GetInterfaces();
            }
            catch (FileNotFoundException)
            {
                return Enumerable.Empty<Type>();
            }
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            var types = new List<Type> { type };
            if (type.IsInterface)
            {
                types.AddRange(AllInterfaces(type));
            }

            foreach (Type candidate in types)
            {
                PropertyInfo property = candidate.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                    .Where(p => p.Name == name).OrderBy(p => Depth(candidate, p.DeclaringType)).FirstOrDefault();
                if (property != null)
                {
                    return property;
                }
            }

            return null;
        }

        private static int Depth(Type type, Type declaring)
        {
            int depth = 0;
            for (Type t = type; t != null && t != declaring; t = t.BaseType)
            {
                depth++;
            }

            return depth;
        }

        private static Type SafePropertyType(PropertyInfo property)
        {
            try
            {
                return property.PropertyType;
            }
            catch (FileNotFoundException)
            {
                return null;
            }
        }

        private static Type ElementType(Type type)
        {
            if (type == null)
            {
                return null;
            }

            if (type.IsArray)
            {
                return type.GetElementType();
            }

            Type enumerable = (type.IsGenericType && type.GetGenericTypeDefinition().FullName == "System.Collections.Generic.IEnumerable`1")
                ? type
                : AllInterfaces(type).FirstOrDefault(i => i.IsGenericType
                    && i.GetGenericTypeDefinition().FullName == "System.Collections.Generic.IEnumerable`1");
            return enumerable?.GetGenericArguments()[0];
        }

        private Type ResolveXamlType(XElement element, string value)
        {
            Match match = Regex.Match(value, @"^\{\s*x:Type\s+(?:TypeName\s*=\s*)?(?:(\w+):)?([\w.]+)\s*\}$");
            if (!match.Success)
            {
                match = Regex.Match(value, @"^(?:(\w+):)?([\w.]+)$");
            }

            if (!match.Success || !match.Groups[1].Success)
            {
                return null;
            }

            XNamespace ns = element.GetNamespaceOfPrefix(match.Groups[1].Value);
            Match clr = Regex.Match(ns?.NamespaceName ?? "", @"^clr-namespace:([\w.]+)(?:;assembly=([\w.]+))?");
            if (!clr.Success)
            {
                return null;
            }

            Assembly home = clr.Groups[2].Success && clr.Groups[2].Value.Length > 0
                ? context.LoadFromAssemblyName(clr.Groups[2].Value)
                : assembly;
            return home.GetType(clr.Groups[1].Value + "." + match.Groups[2].Value);
        }

        private Type FindType(string fullName)
        {
            Type type = assembly.GetType(fullName);
            if (type != null)
            {
                return type;
            }

            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                try
                {
                    type = context.LoadFromAssemblyPath(file).GetType(fullName);
                }
                catch (BadImageFormatException)
                {
                    continue;
                }
                catch (FileLoadException)
                {
                    continue;
                }

                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }

        private string Relative(string file)
        {
            return file.Substring(part.Length + 1).Replace('\\', '/');
        }

        private static string FindRoot()
        {
            for (var folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); folder != null; folder = folder.Parent)
            {
                if (File.Exists(Path.Combine(folder.FullName, "Zenrovio.sln")))
                {
                    return folder.FullName;
                }
            }

            throw new DirectoryNotFoundException("Zenrovio.sln not found above " + AppDomain.CurrentDomain.BaseDirectory);
        }
    }
}
