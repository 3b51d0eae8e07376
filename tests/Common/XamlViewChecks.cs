/*
 * Checks a part's XAML views against view model metadata read through Mono.Cecil, collecting text
 * problems in one shared list. Pair, PairByName, Lookup and Binds only record settings, and
 * Problems does all the work. Problems walks each paired view first, and that walk fills the
 * bound, boundInView and templated sets. The later checks need those sets: required binds read
 * boundInView, and CheckCommands reads bound and templated, so it must run last. While a view is
 * walked, rootViewModel and rootName describe it, and lastProperty carries the final property of
 * the latest checked binding from CheckBinding to Walk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Mono.Cecil;
using Mono.Cecil.Cil;

namespace Zenrovio.Tests.Common
{
    /// <summary>
    /// Reads a part's views as data (WPF does not run under Mono) and finds what keeps a view from working with the
    /// view model that the code pairs it with:
    /// - a {Binding} path that names no public property of the object it is evaluated on;
    /// - a command of a paired view model, or of a type that a template or data context of a paired view shows, that
    ///   no checked view binds and no C# executes (or asks CanExecute of), hands to a control, passes on as an argument
    ///   or keeps in a local to execute;
    /// - an element that the code looks up by name or Uid and the view does not hold;
    /// - a member that the test names (.Binds) and the view does not bind;
    /// - a command bound with no CommandParameter whose execute handler unboxes its parameter or keeps it as state;
    /// - a {Translate InspireStringKeys_X} whose X names no member of InspireStringKeys.
    ///
    /// Use (a test project imports ../Common/XamlViewChecks.props, which links this file and gives it the .NET
    /// Framework reference assemblies and Mono.Cecil, which reads the view models' metadata without loading them):
    ///
    ///     var problems = new XamlViewChecks("Zenrovio.Inspire.GlobalViews.WPF", "Zenrovio.Inspire.GlobalViews.WPF")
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
    /// are not checked (but for DataContext.X through ElementName of the view's named root, which is the paired view
    /// model's X), nor are path steps past a type that resolves members at run time (object, data rows, dictionaries,
    /// indexers, attached properties). A command is bound when a binding names it on the view model, on an interface
    /// the view model implements, or as DataContext.Name of the view's own view model through another element.
    /// </summary>
    public sealed class XamlViewChecks
    {
        /// <summary>
        /// Compared with the FullName of a type or of any interface it implements, so an ICommand
        /// subtype also counts as a command.
        /// </summary>
        private const string CommandInterface = "System.Windows.Input.ICommand";
        /// <summary>
        /// The open generic IEnumerable&lt;T&gt; as Cecil names it, with arity after the backtick;
        /// ElementType matches it against GenericInstanceType.ElementType.
        /// </summary>
        private const string GenericEnumerable = "System.Collections.Generic.IEnumerable`1";

        /// <summary>
        /// The x: namespace, used to read x:Name and to keep an element named Binding in that
        /// namespace from being taken for a binding.
        /// </summary>
        private static readonly XNamespace XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// Property elements whose content is evaluated against the item type of the same control's
        /// ItemsSource binding, not against the control's own data context.
        /// </summary>
        private static readonly string[] ItemContextProperties =
        {
            "ItemTemplate", "ItemContainerStyle", "ItemTemplateSelector", "Columns", "View", "CellTemplate", "RowStyle"
        };

        /// <summary>
        /// Once a path step reaches one of these types, or a type implementing one of them, the
        /// rest of the path is not checked. A collection that implements the non-generic
        /// IEnumerable therefore counts as late bound too.
        /// </summary>
        private static readonly string[] LateBound =
        {
            "System.Object", "System.Collections.IEnumerable", "System.ComponentModel.ICustomTypeDescriptor",
            "System.Collections.IDictionary", "System.Dynamic.IDynamicMetaObjectProvider", "System.ComponentModel.ITypedList"
        };

        /// <summary>
        /// Folder holding Zenrovio.sln; CheckCommands scans the src folder of each folder directly
        /// under it.
        /// </summary>
        private readonly string root;
        private readonly string part;
        /// <summary>
        /// Test output folder: the resolver searches it, and FindType tries every assembly in it.
        /// </summary>
        private readonly string output;
        /// <summary>
        /// Reference assembly folder of .NET Framework 4.8; Reads also uses it to skip methods of
        /// framework assemblies.
        /// </summary>
        private readonly string framework;
        private readonly DefaultAssemblyResolver resolver = new DefaultAssemblyResolver();
        private readonly ModuleDefinition module;
        /// <summary>
        /// View path relative to the part folder, mapped to a view model full name with '+' before
        /// nested types.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> lookups = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Keys "DeclaringType.Property" for every property that a checked binding reached;
        /// CheckCommands treats a command with such a key as bound.
        /// </summary>
        private readonly HashSet<string> bound = new HashSet<string>();
        /// <summary>
        /// Keys "view:member" for every path step bound in a view, whichever step it was; the Binds
        /// requirements are checked against these.
        /// </summary>
        private readonly HashSet<string> boundInView = new HashSet<string>();
        /// <summary>
        /// Types given by DataType or DataContext bindings; CheckCommands checks their commands as
        /// well as those of the paired view models.
        /// </summary>
        private readonly List<TypeReference> templated = new List<TypeReference>();
        private readonly List<KeyValuePair<string, string>> binds = new List<KeyValuePair<string, string>>();
        private TypeReference rootViewModel;
        private string rootName;
        /// <summary>
        /// Set by CheckBinding only when a whole path resolved, and read by Walk right after a
        /// Command binding.
        /// </summary>
        private PropertyDefinition lastProperty;
        private readonly List<string> problems = new List<string>();

        public XamlViewChecks(string partFolder, string assemblyName)
        {
            // Throws DirectoryNotFoundException when no folder above the output folder holds
            // Zenrovio.sln.
            root = FindRoot();
            part = Path.Combine(root, partFolder);
            output = AppDomain.CurrentDomain.BaseDirectory;
            // First throws when the test assembly carries no FrameworkReferenceAssemblies
            // metadata, which the props import provides.
            framework = typeof(XamlViewChecks).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .First(a => a.Key == "FrameworkReferenceAssemblies").Value;
            framework = Path.Combine(framework, ".NETFramework", "v4.8");
            resolver.AddSearchDirectory(output);
            resolver.AddSearchDirectory(framework);
            resolver.AddSearchDirectory(Path.Combine(framework, "Facades"));
            // The part's own assembly; view models are looked up here before any other assembly of
            // the output folder.
            module = resolver.Resolve(AssemblyNameReference.Parse(assemblyName)).MainModule;
        }

        /// <summary>Pairs each view of the part with the view model of its name, where the assembly has one.</summary>
        public XamlViewChecks PairByName()
        {
            // Grouped by simple name, so types with the same name in different namespaces or outer
            // types are all candidates, and the first one found wins.
            var types = module.GetTypes().ToLookup(t => t.Name);
            foreach (string file in Directory.GetFiles(Path.Combine(part, "src"), "*.xaml", SearchOption.AllDirectories))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                // Example: "MainView.xaml" gives stem "Main" and candidates MainViewModel, MainVM
                // and MainViewViewModel, tried in that order; "Toast.xaml" gives ToastViewModel,
                // ToastVM and ToastViewModel again.
                string stem = name.EndsWith("View") ? name.Substring(0, name.Length - 4) : name;
                TypeDefinition viewModel = new[] { stem + "ViewModel", stem + "VM", name + "ViewModel" }
                    .SelectMany(n => types[n]).FirstOrDefault();
                if (viewModel != null)
                {
                    // Cecil separates a nested type from its outer type with '/'; it is stored
                    // with '+' to match the names Pair takes, and FindType turns it back.
                    pairs.Add(new KeyValuePair<string, string>(Relative(file), viewModel.FullName.Replace('/', '+')));
                }
            }

            return this;
        }

        /// <summary>Pairs a view with the view model that the code sets as its data context.</summary>
        public XamlViewChecks Pair(string view, string viewModel)
        {
            // Replaces any earlier pairing of the same view, so a Pair after PairByName overrides
            // the pairing made by name.
            pairs.RemoveAll(p => p.Key == view);
            pairs.Add(new KeyValuePair<string, string>(view, viewModel));
            return this;
        }

        /// <summary>Names or Uids that code outside the view's own code-behind looks up in it.</summary>
        public XamlViewChecks Lookup(string view, params string[] names)
        {
            // Duplicates are kept here; Problems removes them with Distinct.
            lookups.AddRange(names.Select(n => new KeyValuePair<string, string>(view, n)));
            return this;
        }

        /// <summary>Members that a view must bind (on whatever data context it binds them).</summary>
        public XamlViewChecks Binds(string view, params string[] members)
        {
            // Binds is only met by paths checked in a view that Walk visits, so the view must be
            // paired.
            binds.AddRange(members.Select(m => new KeyValuePair<string, string>(view, m)));
            return this;
        }

        public IList<string> Problems()
        {
            var viewModels = new List<TypeReference>();
            foreach (var pair in pairs)
            {
                // A view model type that cannot be found is reported, and its view is skipped
                // entirely.
                TypeReference viewModel = FindType(pair.Value);
                if (viewModel == null)
                {
                    problems.Add(pair.Key + ": no type " + pair.Value);
                    continue;
                }

                viewModels.Add(viewModel);
                XDocument view = XDocument.Load(Path.Combine(part, pair.Key));
                // Both values must describe the view being walked, because CheckBinding rewrites
                // DataContext.X bindings through them; rootName is null when the root element has
                // no x:Name.
                rootViewModel = viewModel;
                rootName = (string)view.Root.Attribute(XamlNamespace + "Name");
                Walk(pair.Key, view.Root, viewModel);
            }

            // Every XAML file of the part is checked for lookups, whether it is paired or not.
            foreach (string file in Directory.GetFiles(Path.Combine(part, "src"), "*.xaml", SearchOption.AllDirectories))
            {
                string view = Relative(file);
                string xaml = File.ReadAllText(file);
                var names = CodeBehindLookups(file).Concat(lookups.Where(l => l.Key == view).Select(l => l.Value));
                foreach (string name in names.Distinct())
                {
                    // A plain text search for a Name, Uid or Key attribute, with or without x:,
                    // whose value is exactly the name. A resource key therefore also satisfies a
                    // lookup. Example: "SessionConnectButton" matches
                    // x:Name="SessionConnectButton".
                    if (!Regex.IsMatch(xaml, @"\b(?:x:)?(?:Name|Uid|Key)\s*=\s*""" + Regex.Escape(name) + @""""))
                    {
                        problems.Add(view + ": holds no element named " + name);
                    }
                }
            }

            // Matches "Translate InspireStringKeys_Foo" or "Translate Key=InspireStringKeys_Foo";
            // group 1 captures "Foo".
            var keys = new Regex(@"\bTranslate\s+(?:Key\s*=\s*)?InspireStringKeys_(\w+)");
            HashSet<string> members = null;
            foreach (string file in Directory.GetFiles(Path.Combine(part, "src"), "*.xaml", SearchOption.AllDirectories))
            {
                foreach (Match match in keys.Matches(File.ReadAllText(file)))
                {
                    // Loaded only at the first match, from the type's static fields, which include
                    // enum members. If the type cannot be found the set stays empty, and every key
                    // is reported.
                    members = members ?? new HashSet<string>(Resolve(FindType("InspireStringEnums.InspireStringKeys"))?.Fields
                        .Where(f => f.IsStatic).Select(f => f.Name) ?? Enumerable.Empty<string>());
                    if (!members.Contains(match.Groups[1].Value))
                    {
                        problems.Add(Relative(file) + ": InspireStringKeys has no member " + match.Groups[1].Value);
                    }
                }
            }

            foreach (var member in binds.Where(b => !boundInView.Contains(b.Key + ":" + b.Value)))
            {
                problems.Add(member.Key + ": binds no " + member.Value);
            }

            // A Lookup naming a view path with no file behind it is reported here, since the
            // earlier loop only visits existing files.
            foreach (string missing in lookups.Select(l => l.Key).Distinct().Where(v => !File.Exists(Path.Combine(part, v))))
            {
                problems.Add(missing + ": no such view");
            }

            // Types reached both by pairing and by templates are checked once, grouped by
            // FullName.
            CheckCommands(viewModels.Concat(templated).GroupBy(v => v.FullName).Select(g => g.First()));
            return problems;
        }

        private void Walk(string view, XElement element, TypeReference data)
        {
            string local = element.Name.LocalName;
            // Bindings inside a control template are evaluated on the templated control, which is
            // not known here, so a null context makes CheckBinding skip them.
            if (local == "ControlTemplate")
            {
                data = null;
            }
            else if (local == "DataTemplate" || local == "HierarchicalDataTemplate")
            {
                XAttribute dataType = element.Attribute("DataType");
                if (dataType != null)
                {
                    // An unresolvable DataType also sets data to null, so nothing below that
                    // template is checked.
                    data = ResolveXamlType(element, dataType.Value);
                    if (data != null)
                    {
                        templated.Add(data);
                    }
                }
            }

            // Element syntax such as <Binding Path="X"/> inside a MultiBinding or a property
            // element.
            if (local == "Binding" && element.Name.Namespace != XamlNamespace)
            {
                CheckBinding(view, BindingOf(element), data);
            }

            // DataContext is evaluated first, against the parent's context, because its result is
            // the context for the element's other attributes and for its children. An unchecked or
            // broken DataContext binding leaves null, which stops checks below.
            XAttribute dataContext = element.Attribute("DataContext");
            if (dataContext != null && IsBinding(dataContext.Value))
            {
                data = CheckBinding(view, ParseBinding(dataContext.Value), data);
                if (data != null)
                {
                    templated.Add(data);
                }
            }

            foreach (XAttribute attribute in element.Attributes().Where(a => a.Name.LocalName != "DataContext"))
            {
                if (IsBinding(attribute.Value))
                {
                    CheckBinding(view, ParseBinding(attribute.Value), data);
                    // lastProperty still holds the command property from the CheckBinding just
                    // above. The parameter counts as given either by a CommandParameter attribute
                    // or by a property element ending in ".CommandParameter".
                    if (attribute.Name.LocalName == "Command" && lastProperty != null && ReadsParameter(lastProperty)
                        && element.Attribute("CommandParameter") == null
                        && !element.Elements().Any(e => e.Name.LocalName.EndsWith(".CommandParameter")))
                    {
                        problems.Add(view + ": " + attribute.Value + ": " + lastProperty.DeclaringType.FullName + "." + lastProperty.Name
                            + " needs a parameter that no CommandParameter gives");
                    }
                }
            }

            TypeReference items = null;
            XAttribute itemsSource = element.Attribute("ItemsSource");
            if (itemsSource != null && IsBinding(itemsSource.Value))
            {
                // The attribute loop above already reported problems of this ItemsSource binding,
                // so ResolveBinding is used to get the type without adding them a second time.
                items = ElementType(ResolveBinding(ParseBinding(itemsSource.Value), data));
                // These paths are evaluated on the items. Example: ItemsSource="{Binding People}"
                // with People a List<Person> makes items Person, so DisplayMemberPath="Name" is
                // checked on Person.
                foreach (string memberPath in new[] { "DisplayMemberPath", "SelectedValuePath" })
                {
                    XAttribute path = element.Attribute(memberPath);
                    if (path != null && items != null)
                    {
                        CheckBinding(view, new Dictionary<string, string> { { "Path", path.Value } }, items);
                    }
                }
            }

            TypeReference content = null;
            XAttribute contentAttribute = element.Attribute("Content");
            if (contentAttribute != null && IsBinding(contentAttribute.Value))
            {
                // Only used for a ContentTemplate property element, whose template shows the
                // content.
                content = ResolveBinding(ParseBinding(contentAttribute.Value), data);
            }

            foreach (XElement child in element.Elements())
            {
                TypeReference childData = data;
                string name = child.Name.LocalName;
                // A dot in the element name marks a property element, such as
                // "ListBox.ItemTemplate"; the text after the dot selects the child's context.
                int dot = name.IndexOf('.');
                if (dot > 0)
                {
                    string property = name.Substring(dot + 1);
                    if (property == "Resources" || property == "Template")
                    {
                        // Resource and template content has no known context. A DataTemplate with
                        // a DataType inside Resources still sets its own context again in the
                        // nested Walk.
                        childData = null;
                    }
                    else if (ItemContextProperties.Contains(property))
                    {
                        // Null when the control has no ItemsSource binding or its item type is
                        // unknown, which stops checks inside.
                        childData = items;
                    }
                    else if (property == "ContentTemplate")
                    {
                        childData = content;
                    }
                }

                Walk(view, child, childData);
            }
        }

        private TypeReference CheckBinding(string view, Dictionary<string, string> binding, TypeReference data)
        {
            // Reset so that Walk never sees the property of an earlier binding when this one stops
            // early.
            lastProperty = null;
            // A binding through another element whose path is DataContext.X. When ElementName
            // names the view's root, it is rewritten as Path=X on the paired view model and
            // checked in full. Any other ElementName or RelativeSource only marks the first step X
            // of the paired view model as bound, and reports nothing.
            if (binding != null && (binding.ContainsKey("ElementName") || binding.ContainsKey("RelativeSource"))
                && binding.TryGetValue("Path", out string outer) && outer.StartsWith("DataContext."))
            {
                string inner = outer.Substring("DataContext.".Length);
                if (binding.TryGetValue("ElementName", out string element) && element == rootName)
                {
                    binding = new Dictionary<string, string> { { "Path", inner } };
                    data = rootViewModel;
                }
                else
                {
                    // Example: Path=DataContext.SaveCommand.CanRun records only SaveCommand.
                    var property = FindProperty(rootViewModel, inner.Split('.')[0]);
                    if (property.Key != null)
                    {
                        bound.Add(property.Value.DeclaringType.FullName + "." + property.Value.Name);
                    }
                }
            }

            // A rewritten binding no longer has ElementName, so it goes on to the path check.
            if (binding == null || data == null || binding.ContainsKey("ElementName") || binding.ContainsKey("RelativeSource")
                || binding.ContainsKey("Source"))
            {
                return null;
            }

            // A missing Path gives no steps, so the binding's type is the context itself and
            // lastProperty stays null.
            string path = binding.TryGetValue("Path", out string given) ? given : string.Empty;
            TypeReference current = data;
            PropertyDefinition last = null;
            foreach (string step in Steps(path))
            {
                // Attached properties "(Grid.Row)", bare indexers "[0]" and steps on late-bound
                // types end the check without a problem.
                if (step.StartsWith("(") || step.StartsWith("[") || IsLateBound(current))
                {
                    return null;
                }

                string name = step;
                bool indexed = false;
                // Example: "Lines[0]" looks up Lines and then takes its element type.
                int bracket = step.IndexOf('[');
                if (bracket > 0)
                {
                    name = step.Substring(0, bracket);
                    indexed = true;
                }

                var property = FindProperty(current, name);
                if (property.Key == null)
                {
                    problems.Add(view + ": {Binding " + path + "}: " + current.FullName + " has no public property " + name);
                    return null;
                }

                // The key uses the type that declares the property, which may be a base class or
                // an interface, the same way CheckCommands builds its keys.
                bound.Add(property.Value.DeclaringType.FullName + "." + name);
                boundInView.Add(view + ":" + name);
                last = property.Value;
                // Puts in the generic arguments of the type the property was found on. Example: a
                // property of type T found on Box<Person> gives Person.
                current = Substitute(property.Value.PropertyType, property.Key);
                if (indexed)
                {
                    current = ElementType(current);
                }

                // Null when an indexed step's type has no IEnumerable<T>, so later steps cannot be
                // typed.
                if (current == null)
                {
                    return null;
                }
            }

            lastProperty = last;
            return current;
        }

        private TypeReference ResolveBinding(Dictionary<string, string> binding, TypeReference data)
        {
            // Runs the check only for the resulting type; problems it adds are removed, but the
            // bound sets it updates are kept.
            int before = problems.Count;
            TypeReference type = CheckBinding("", binding, data);
            problems.RemoveRange(before, problems.Count - before);
            return type;
        }

        private void CheckCommands(IEnumerable<TypeReference> viewModels)
        {
            // Each unbound command with the names of the view model types that offer it: C# that executes it, or
            // hands it to a control, must name one of them in the same file.
            var unbound = new Dictionary<string, HashSet<string>>();
            foreach (TypeReference viewModel in viewModels)
            {
                var owners = new HashSet<string>();
                // Owners grow on the way up the base chain. A command declared on a base class
                // therefore lists that base and every more derived type above it. Names lose their
                // arity, for example "ViewModelBase`1" becomes "ViewModelBase".
                foreach (TypeReference type in SelfAndBases(viewModel))
                {
                    TypeDefinition definition = Resolve(type);
                    owners.Add(definition.Name.Split('`')[0]);
                    foreach (PropertyDefinition property in definition.Properties.Where(p => IsPublic(p) && !IsStatic(p)))
                    {
                        string key = definition.FullName + "." + property.Name;
                        // A command counts as bound when its own key is in bound, or when a
                        // binding reached a property of the same name on any interface the view
                        // model implements.
                        if (IsCommand(Substitute(property.PropertyType, type)) && !bound.Contains(key)
                            && !Interfaces(viewModel).Any(i => bound.Contains(Resolve(i)?.FullName + "." + property.Name)))
                        {
                            if (!unbound.ContainsKey(key))
                            {
                                unbound[key] = new HashSet<string>();
                            }

                            // The same base command can be reached from several view models, so
                            // the owner names are merged.
                            unbound[key].UnionWith(owners);
                        }
                    }
                }
            }

            if (unbound.Count == 0)
            {
                return;
            }

            // The key's last segment is the property name, for example
            // "Ns.OrderViewModel.SaveCommand" gives "SaveCommand".
            Func<string, string> nameOf = key => key.Substring(key.LastIndexOf('.') + 1);
            string names = string.Join("|", unbound.Keys.Select(nameOf).Distinct().Select(Regex.Escape));
            // Four patterns, each capturing the name in its own group: Name.Execute( or
            // Name?.CanExecute(; Command = ... Name; Name as a whole argument between '(' or ','
            // and ',' or ')'; and var or ICommand x = ... Name;.
            var used = new Regex(@"\b(" + names + @")\s*\??\s*\.\s*(?:Can)?Execute\s*\(|\bCommand\s*=\s*[\w.()]*?\b(" + names + @")\b"
                + @"|[(,]\s*(?:this\.)?(" + names + @")\s*[,)]|\b(?:var|ICommand)\s+\w+\s*=\s*[\w.()]*?\b(" + names + @")\s*;");
            var found = new HashSet<string>();
            // The search covers the src folder of every folder directly under the solution root,
            // not only this part.
            foreach (string folder in Directory.GetDirectories(root).Where(d => Directory.Exists(Path.Combine(d, "src"))))
            {
                foreach (string file in Directory.EnumerateFiles(Path.Combine(folder, "src"), "*.cs", SearchOption.AllDirectories))
                {
                    string code = File.ReadAllText(file);
                    foreach (Match match in used.Matches(code))
                    {
                        string name = match.Groups.Cast<Group>().Skip(1).First(g => g.Success).Value;
                        foreach (var entry in unbound.Where(e => nameOf(e.Key) == name && !found.Contains(e.Key)))
                        {
                            // A name match only counts when the same file also names an owner type
                            // as a whole word. Example: "vm.SaveCommand.Execute(null)" in a file
                            // that mentions OrderViewModel.
                            if (entry.Value.Any(owner => Regex.IsMatch(code, @"\b" + Regex.Escape(owner) + @"\b")))
                            {
                                found.Add(entry.Key);
                            }
                        }
                    }
                }
            }

            foreach (string key in unbound.Keys.Where(k => !found.Contains(k)))
            {
                problems.Add(key.Replace('/', '+') + ": bound by no view, executed by no code");
            }
        }

        /// <summary>
        /// Whether the execute handler of the command that the property gives reads its parameter: the first method
        /// handed to the command's constructor where the type stores the command in the field the getter reads (or
        /// through the setter).
        /// </summary>
        private bool ReadsParameter(PropertyDefinition property)
        {
            // False for a missing getter or one without a body.
            if (property.GetMethod?.HasBody != true)
            {
                return false;
            }

            // Fields are matched by name only. Example: a getter returning saveCommand gives
            // {"saveCommand"}.
            var fields = new HashSet<string>(property.GetMethod.Body.Instructions
                .Where(i => i.OpCode.Code == Code.Ldfld).Select(i => ((FieldReference)i.Operand).Name));
            // Every method of the type with a body may assign the command, constructors and lazy
            // getters included.
            foreach (MethodDefinition method in property.DeclaringType.Methods.Where(m => m.HasBody))
            {
                var code = method.Body.Instructions;
                int start = 0;
                // Instructions from start up to a store form the expression whose value that store
                // assigns.
                for (int i = 0; i < code.Count; i++)
                {
                    bool store = (code[i].OpCode.Code == Code.Stfld && fields.Contains(((FieldReference)code[i].Operand).Name))
                        || ((code[i].OpCode.Code == Code.Call || code[i].OpCode.Code == Code.Callvirt)
                            && ((MethodReference)code[i].Operand).Name == "set_" + property.Name);
                    if (!store)
                    {
                        // Any other store, pop or setter call ends an expression, so the next one
                        // begins after it.
                        if (code[i].OpCode.Code == Code.Stfld || code[i].OpCode.Code == Code.Pop
                            || ((code[i].OpCode.Code == Code.Call || code[i].OpCode.Code == Code.Callvirt)
                                && ((MethodReference)code[i].Operand).Name.StartsWith("set_")))
                        {
                            start = i + 1;
                        }

                        continue;
                    }

                    var made = code.Skip(start).Take(i - start).ToList();
                    // The expression must create an ICommand. The first method whose address it
                    // loads is taken as the execute handler. Example: saveCommand = new
                    // RelayCommand(Save, CanSave) gives Save.
                    MethodDefinition handler = made.Any(c => c.OpCode.Code == Code.Newobj
                            && IsCommand(((MethodReference)c.Operand).DeclaringType))
                        ? made.Where(c => c.OpCode.Code == Code.Ldftn || c.OpCode.Code == Code.Ldvirtftn)
                            .Select(c => Resolve((MethodReference)c.Operand)).FirstOrDefault()
                        : null;
                    // A handler without parameters cannot read one, so the scan goes on to later
                    // stores.
                    if (handler != null && handler.Parameters.Count > 0)
                    {
                        return Reads(handler, handler.Parameters[0], 0);
                    }

                    start = i + 1;
                }
            }

            return false;
        }

        /// <summary>
        /// Whether the method needs the parameter: unboxes it, or keeps it (cast or not) as state of its object, itself
        /// or through a method of the program (not of the framework) that it hands the parameter on to.
        /// </summary>
        private bool Reads(MethodDefinition method, ParameterDefinition parameter, int depth)
        {
            // The depth limit bounds the search through called methods, including cycles.
            if (!method.HasBody || depth > 4)
            {
                return false;
            }

            var code = method.Body.Instructions;
            // IL argument slots count this as slot 0 in an instance method. Example: the instance
            // handler Execute(object p) loads p with ldarg.1.
            int slot = parameter.Index + (method.HasThis ? 1 : 0);
            // Ldarg_0 to Ldarg_3 are consecutive values of Code, so adding the slot picks the
            // short form.
            Code first = slot <= 3 ? Code.Ldarg_0 + slot : Code.Ldarg;
            for (int i = 0; i < code.Count; i++)
            {
                bool load = (slot <= 3 && code[i].OpCode.Code == first) || (code[i].Operand == parameter && (code[i].OpCode.Code == Code.Ldarg_S
                    || code[i].OpCode.Code == Code.Ldarg || code[i].OpCode.Code == Code.Ldarga_S || code[i].OpCode.Code == Code.Ldarga));
                if (!load)
                {
                    continue;
                }

                // A single castclass or isinst after the load is skipped, so that a cast parameter
                // counts as well.
                int after = i + 1 < code.Count && (code[i + 1].OpCode.Code == Code.Castclass || code[i + 1].OpCode.Code == Code.Isinst) ? i + 2 : i + 1;
                // Unboxing, storing the parameter into a field (but not a field of a type whose
                // name starts with '<') or passing it to a setter all count as reading it.
                if (after < code.Count && (code[after].OpCode.Code == Code.Unbox || code[after].OpCode.Code == Code.Unbox_Any
                    || (code[after].OpCode.Code == Code.Stfld && !((FieldReference)code[after].Operand).DeclaringType.Name.StartsWith("<"))
                    || ((code[after].OpCode.Code == Code.Call || code[after].OpCode.Code == Code.Callvirt)
                        && ((MethodReference)code[after].Operand).Name.StartsWith("set_"))))
                {
                    return true;
                }

                // The argument that the load gives: the constants pushed after it fill the later parameters.
                int next = i + 1;
                while (next < code.Count && (code[next].OpCode.Code == Code.Ldnull || code[next].OpCode.Code == Code.Ldstr
                    || code[next].OpCode.Name.StartsWith("ldc.")))
                {
                    next++;
                }

                MethodDefinition callee = next < code.Count && (code[next].OpCode.Code == Code.Call || code[next].OpCode.Code == Code.Callvirt)
                    ? Resolve((MethodReference)code[next].Operand)
                    : null;
                // The parameter fills the slot before those constants. Example: ldarg.1; ldc.i4.0;
                // ldnull; call Foo(object, int, string) leaves two constants, so position is 3 − 1
                // − 2 = 0.
                int position = callee == null ? -1 : callee.Parameters.Count - 1 - (next - i - 1);
                // Methods loaded from the framework reference folder are not followed.
                if (callee != null && position >= 0 && !Path.GetFullPath(callee.Module.FileName).StartsWith(framework)
                    && Reads(callee, callee.Parameters[position], depth + 1))
                {
                    return true;
                }
            }

            return false;
        }

        private static MethodDefinition Resolve(MethodReference method)
        {
            try
            {
                // Null when the declaring assembly cannot be found, so the callers stop following
                // that method.
                return method.Resolve();
            }
            catch (AssemblyResolutionException)
            {
                return null;
            }
        }

        private IEnumerable<string> CodeBehindLookups(string xamlFile)
        {
            string folder = Path.GetDirectoryName(xamlFile);
            string stem = Path.GetFileNameWithoutExtension(xamlFile);
            var lookup = new Regex(@"\b(?:FindName|GetTemplateChild)\s*\(\s*""(\w+)""");
            // Only the view's own code-behind, for example WPFToast.xaml.cs next to WPFToast.xaml,
            // is searched.
            foreach (string file in Directory.GetFiles(folder, stem + ".*.cs"))
            {
                string name = Path.GetFileName(file);
                if (name.EndsWith(".xaml.cs"))
                {
                    // Only literal names of word characters are found. Template.FindName("X")
                    // matches too, because it contains FindName(.
                    foreach (Match match in lookup.Matches(File.ReadAllText(file)))
                    {
                        yield return match.Groups[1].Value;
                    }
                }
            }
        }

        private static bool IsBinding(string value)
        {
            // The value must start with {Binding, so {TemplateBinding ...}, {MultiBinding ...} and
            // other markup do not count.
            return Regex.IsMatch(value, @"^\s*\{\s*Binding\b");
        }

        private static Dictionary<string, string> BindingOf(XElement element)
        {
            // Keys are attribute local names, so x: and other namespace prefixes are dropped.
            var binding = element.Attributes().ToDictionary(a => a.Name.LocalName, a => a.Value);
            foreach (XElement property in element.Elements())
            {
                // A property element such as <Binding.RelativeSource> records its property name
                // with a placeholder value. That presence alone makes CheckBinding skip the
                // binding.
                binding[property.Name.LocalName.Substring(property.Name.LocalName.IndexOf('.') + 1)] = "element";
            }

            return binding;
        }
        /// <summary>Splits a {Binding ...} markup extension into its named arguments; the positional one is Path.</summary>
        private static Dictionary<string, string> ParseBinding(string markup)
        {
            // Example: "{Binding Items, Mode=OneWay, Converter={StaticResource C}}" yields
            // Path=Items, Mode=OneWay and Converter={StaticResource C}.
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

                // Only an '=' outside nested braces separates a name from its value, so
                // "ConverterParameter={x:Static a:B.C}" splits after ConverterParameter.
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

        /// <summary>
        /// Commas inside braces, brackets, parentheses or single quotes do not split. The last
        /// segment is always returned, so an empty text yields one empty piece, which ParseBinding
        /// skips.
        /// </summary>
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
            // Surrounding single quotes are removed; an empty path or "." means the context
            // itself, so no steps are returned.
            path = path.Trim().Trim('\'');
            if (path.Length == 0 || path == ".")
            {
                yield break;
            }

            // Example: "Order.Lines[0].Total" gives "Order", "Lines[0]" and "Total", while
            // "(Grid.Row)" stays one step.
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

        private bool IsLateBound(TypeReference type)
        {
            // A generic parameter that Substitute could not replace has no members to check, so it
            // counts as late bound.
            return type is GenericParameter || LateBound.Contains(type.FullName)
                || Interfaces(type).Any(i => LateBound.Contains(i.FullName));
        }

        private bool IsCommand(TypeReference type)
        {
            return type.FullName == CommandInterface || Interfaces(type).Any(i => i.FullName == CommandInterface);
        }

        private static bool IsPublic(PropertyDefinition property)
        {
            // A property counts as public when either accessor is public, even if the other
            // accessor is not.
            return (property.GetMethod != null && property.GetMethod.IsPublic) || (property.SetMethod != null && property.SetMethod.IsPublic);
        }

        private static bool IsStatic(PropertyDefinition property)
        {
            return !property.HasThis;
        }

        /// <summary>The public property of that name on the type, its bases or (for an interface) the interfaces it extends, with the type that declares it.</summary>
        private KeyValuePair<TypeReference, PropertyDefinition> FindProperty(TypeReference type, string name)
        {
            // For an interface, SelfAndBases returns just that interface, so the interfaces it
            // extends are added. The first type in this order that declares the name wins.
            var types = SelfAndBases(type).ToList();
            if (Resolve(type)?.IsInterface == true)
            {
                types.AddRange(Interfaces(type));
            }

            foreach (TypeReference candidate in types)
            {
                PropertyDefinition property = Resolve(candidate)?.Properties.FirstOrDefault(p => p.Name == name && IsPublic(p));
                if (property != null)
                {
                    return new KeyValuePair<TypeReference, PropertyDefinition>(candidate, property);
                }
            }

            // Callers test for a null Key, which is how this default reports that no type has the
            // property.
            return default(KeyValuePair<TypeReference, PropertyDefinition>);
        }

        private IEnumerable<TypeReference> SelfAndBases(TypeReference type)
        {
            for (TypeReference current = type; current != null;)
            {
                // Stops at the first type that cannot be resolved, for example when its assembly
                // is missing; members further up the chain are then not seen.
                TypeDefinition definition = Resolve(current);
                if (definition == null)
                {
                    yield break;
                }

                yield return current;
                // Passes the generic arguments down the chain. Example: Derived<Person> whose base
                // is Base<T> continues with Base<Person>.
                current = Substitute(definition.BaseType, current);
            }
        }

        private IEnumerable<TypeReference> Interfaces(TypeReference type)
        {
            foreach (TypeReference current in SelfAndBases(type))
            {
                // The same interface can be returned more than once; callers only use Any and
                // FirstOrDefault, so repeats do not matter.
                foreach (InterfaceImplementation implementation in Resolve(current).Interfaces)
                {
                    TypeReference face = Substitute(implementation.InterfaceType, current);
                    yield return face;
                    foreach (TypeReference inherited in Interfaces(face))
                    {
                        yield return inherited;
                    }
                }
            }
        }

        /// <summary>The type with the generic arguments of the instance that declares it put in for its parameters.</summary>
        private static TypeReference Substitute(TypeReference type, TypeReference owner)
        {
            var instance = owner as GenericInstanceType;
            if (instance == null || type == null)
            {
                return type;
            }

            if (type is GenericParameter parameter)
            {
                // Only type-level parameters are replaced. Method-level parameters, or positions
                // beyond the instance's arguments, are returned unchanged.
                return parameter.Type == GenericParameterType.Type && parameter.Position < instance.GenericArguments.Count
                    ? instance.GenericArguments[parameter.Position]
                    : type;
            }

            if (type is ArrayType array)
            {
                return new ArrayType(Substitute(array.ElementType, owner), array.Rank);
            }

            if (type is GenericInstanceType generic)
            {
                // A new instance is built rather than changing Cecil's shared reference. Example:
                // IEnumerable<T> on Box<Person> becomes IEnumerable<Person>.
                var result = new GenericInstanceType(generic.ElementType);
                foreach (TypeReference argument in generic.GenericArguments)
                {
                    result.GenericArguments.Add(Substitute(argument, owner));
                }

                return result;
            }

            return type;
        }

        private TypeReference ElementType(TypeReference type)
        {
            if (type == null)
            {
                return null;
            }

            if (type is ArrayType array)
            {
                return array.ElementType;
            }

            // Uses the type itself when it is IEnumerable<T>, otherwise the first IEnumerable<T>
            // among its interfaces. Example: ObservableCollection<Person> gives Person; a type
            // with no generic enumerable gives null.
            GenericInstanceType enumerable = (type as GenericInstanceType)?.ElementType.FullName == GenericEnumerable
                ? (GenericInstanceType)type
                : Interfaces(type).OfType<GenericInstanceType>().FirstOrDefault(i => i.ElementType.FullName == GenericEnumerable);
            return enumerable?.GenericArguments[0];
        }

        private static TypeDefinition Resolve(TypeReference type)
        {
            // Generic parameters and arrays have no definition of their own, so they resolve to
            // null without asking Cecil.
            if (type == null || type is GenericParameter || type is ArrayType)
            {
                return null;
            }

            try
            {
                return type.Resolve();
            }
            catch (AssemblyResolutionException)
            {
                return null;
            }
        }

        private TypeReference ResolveXamlType(XElement element, string value)
        {
            // Takes "{x:Type local:Person}" or "local:Person". A name without a prefix gives no
            // type, which leaves the template's context unknown.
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
            // Example: xmlns:local="clr-namespace:App.Models" with DataType="local:Person" looks
            // up App.Models.Person in the part's module; an assembly= part selects that assembly
            // instead.
            Match clr = Regex.Match(ns?.NamespaceName ?? "", @"^clr-namespace:([\w.]+)(?:;assembly=([\w.]+))?");
            if (!clr.Success)
            {
                return null;
            }

            ModuleDefinition home = clr.Groups[2].Success && clr.Groups[2].Value.Length > 0
                ? resolver.Resolve(AssemblyNameReference.Parse(clr.Groups[2].Value)).MainModule
                : module;
            return home.GetType(clr.Groups[1].Value + "." + match.Groups[2].Value);
        }

        private TypeReference FindType(string fullName)
        {
            // Cecil expects '/' between an outer and a nested type name.
            string name = fullName.Replace('+', '/');
            TypeReference type = module.GetType(name);
            if (type != null)
            {
                return type;
            }

            // Each file name is resolved as an assembly name. Files that are not assemblies, or
            // that cannot be resolved, are skipped.
            foreach (string file in Directory.GetFiles(output, "*.dll").Concat(Directory.GetFiles(output, "*.exe")))
            {
                try
                {
                    type = resolver.Resolve(AssemblyNameReference.Parse(Path.GetFileNameWithoutExtension(file))).MainModule.GetType(name);
                }
                catch (Exception e) when (e is BadImageFormatException || e is AssemblyResolutionException)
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
            // Drops the part folder and its separator and uses forward slashes, matching the paths
            // given to Pair and Lookup. Example: part C:\r\P and file
            // C:\r\P\src\Toast\WPFToast.xaml give src/Toast/WPFToast.xaml.
            return file.Substring(part.Length + 1).Replace('\\', '/');
        }

        private static string FindRoot()
        {
            // Walks up from the test output folder until a folder holds Zenrovio.sln.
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
