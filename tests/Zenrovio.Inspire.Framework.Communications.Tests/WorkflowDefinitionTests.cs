/*
 * Each test names one workflow and the bookmark names its model resumes, which are read from a
 * constants class; CheckDefinition then loads that workflow's embedded XAML and walks it. Every
 * element passes through CheckElement, which resolves element, attribute and type-argument names
 * to Cecil types through ResolveType and Candidates, then checks members, content and required
 * arguments along the base-type chain. The resolver and the assembly under test are static, loaded
 * once and shared by all tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Mono.Cecil;
using Xunit;

namespace Zenrovio.Inspire.Framework.Communications.Tests
{
    /// <summary>
    /// Windows Workflow does not run under Mono, so the four workflow definitions are read as data
    /// from the built assembly's metadata and resources: each is found by its workflow's own
    /// FindResource rule, names only types of that assembly, System.Activities or the assemblies it
    /// references, binds only the arguments its code-behind declares, and creates every bookmark
    /// that its model resumes.
    /// </summary>
    public class WorkflowDefinitionTests
    {
        private const string WorkflowsNamespace = "Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows";
        private const string ActivitiesNamespace = WorkflowsNamespace + ".Activities";
        /// <summary>
        /// XAML namespace of the workflow activities; Candidates maps it to CLR namespaces through
        /// System.Activities' XmlnsDefinition attributes.
        /// </summary>
        private const string ActivitiesXmlns = "http://schemas.microsoft.com/netfx/2009/xaml/activities";
        /// <summary>
        /// The x: language namespace: its element names resolve to System types of mscorlib, and
        /// its attributes are not checked as members.
        /// </summary>
        private const string XamlXmlns = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>
        /// Declared before Communications because static fields initialize in textual order and
        /// Communications uses this resolver.
        /// </summary>
        private static readonly DefaultAssemblyResolver Resolver = CreateResolver();
        /// <summary>
        /// The assembly under test, read by Mono.Cecil as metadata, so none of its code runs.
        /// </summary>
        private static readonly AssemblyDefinition Communications =
            Resolver.Resolve(AssemblyNameReference.Parse("Zenrovio.Inspire.Framework.Communications"));

        [Fact]
        public void ProgrammerStatusWorkflowCreatesTheBookmarksItsModelResumes()
        {
            // ConstantValues yields every constant of the named class, so a bookmark name added
            // there is checked without changing this test.
            CheckDefinition("ProgrammerStatusWorkflow", ConstantValues("ProgrammerStatusBookmarkNames"));
        }

        [Fact]
        public void StartFittingWorkflowCreatesEveryStartFittingBookmark()
        {
            CheckDefinition("StartFittingWorkflow", ConstantValues("StartFittingBookmarkNames"));
        }

        [Fact]
        public void InstrumentStatusWorkflowCreatesTheBookmarksItsModelResumes()
        {
            // The recovery-succeeded notice and the connection time-out resume nothing; the
            // reconnect and live-fitting questions are resumed under the names the workflow gives.
            var names = ConstantValues("InstrumentStatusBookmarkNames")
                .Where(n => n != "DisplayWirelessRecoverySucceededBookmark" && n != "DisplayInitiateWirelessConnectionTimeOutBookmark");
            XDocument definition = CheckDefinition("InstrumentStatusWorkflow", names);

            foreach (string activity in new[] { "HandleReconnect", "GetIsInLiveFitting" })
            {
                // These activities only need a non-empty BookmarkName, not a particular value.
                Assert.Contains(Activities(definition), e => e.Name.LocalName == activity && !string.IsNullOrEmpty((string)e.Attribute("BookmarkName")));
            }
        }

        [Fact]
        public void ProgrammerRecoveryWorkflowCreatesTheBookmarksItsModelResumes()
        {
            CheckDefinition("ProgrammerRecoveryWorkflow", ConstantValues("ProgrammerRecoveryBookmarkNames"));
        }

        /// <summary>
        /// Asserts in order that the resource exists, the root is the code-behind class, every
        /// element checks out, every Arg name is declared and each resumed bookmark is created;
        /// returns the parsed document.
        /// </summary>
        private static XDocument CheckDefinition(string workflowName, IEnumerable<string> resumedBookmarks)
        {
            TypeDefinition workflow = Communications.MainModule.GetType(WorkflowsNamespace, workflowName);

            // FindResource's rule: the first resource whose name holds ".<Name>.g.xaml" or is "<Name>.g.xaml".
            var resource = Communications.MainModule.Resources.OfType<EmbeddedResource>()
                .FirstOrDefault(r => r.Name.Contains("." + workflowName + ".g.xaml") || r.Name == workflowName + ".g.xaml");
            // The message names the workflow, and the assertion stops the test before a null
            // resource is used.
            Assert.True(resource != null, workflowName + ": resource not found");
            XDocument definition;
            using (Stream stream = resource.GetResourceStream())
            {
                definition = XDocument.Load(stream);
            }

            // The root is the workflow class itself, which sets its Implementation.
            XElement root = definition.Root;
            // Arity 0: the root element must name the non-generic code-behind type itself,
            // compared by full name.
            Assert.Equal(workflow.FullName, ResolveType(root.Name, 0).FullName);
            Assert.Contains(root.Elements(), e => e.Name.LocalName == workflowName + ".Implementation");

            foreach (XElement element in definition.Descendants())
            {
                CheckElement(element);
            }

            // Every Arg... that an expression names is an argument the code-behind declares.
            var declared = new HashSet<string>(workflow.Properties.Select(p => p.Name));
            // A value starting with "[" is taken as an expression; in "[ArgDevice.Side]" the
            // pattern matches "ArgDevice", since the dot ends the word.
            foreach (XAttribute attribute in definition.Descendants().Attributes().Where(a => a.Value.StartsWith("[")))
            {
                foreach (Match match in Regex.Matches(attribute.Value, @"\bArg\w+"))
                {
                    Assert.True(declared.Contains(match.Value), workflowName + " binds " + match.Value + ", which its code-behind does not declare");
                }
            }

            // Only BookmarkName given as an attribute counts; activities without it give null and
            // are dropped.
            var created = new HashSet<string>(Activities(definition).Select(e => (string)e.Attribute("BookmarkName")).Where(n => n != null));
            foreach (string name in resumedBookmarks)
            {
                Assert.True(created.Contains(name), workflowName + " creates no bookmark " + name);
            }
            return definition;
        }

        private static IEnumerable<XElement> Activities(XDocument definition)
        {
            // The trailing ";" keeps out deeper namespaces such as ".Activities.Something" while
            // matching this namespace in any assembly.
            return definition.Descendants().Where(e => e.Name.NamespaceName.StartsWith("clr-namespace:" + ActivitiesNamespace + ";"));
        }

        /// <summary>
        /// An object element names a type (its x:TypeArguments too) whose plain attributes are its
        /// members; a property element names a member of its owner type.
        /// </summary>
        private static void CheckElement(XElement element)
        {
            string localName = element.Name.LocalName;
            // A dot marks a property element such as "Sequence.Activities"; an object element's
            // name has none.
            int dot = localName.IndexOf('.');
            if (dot > 0)
            {
                // The owner is resolved with any arity (-1), since a property element carries no
                // type arguments; the member may sit on any candidate.
                var owners = Candidates(element.Name.Namespace + localName.Substring(0, dot), -1);
                Assert.True(owners.Any(o => HasMember(o, localName.Substring(dot + 1))), localName + " is no member");
                return;
            }

            string typeArguments = (string)element.Attribute(XName.Get("TypeArguments", XamlXmlns));
            // "x:String, local:Item" splits to "x:String" and "local:Item"; without
            // x:TypeArguments the list is empty, and its length is the arity used below.
            string[] arguments = typeArguments == null ? new string[0] : typeArguments.Split(',').Select(a => a.Trim()).ToArray();
            foreach (string argument in arguments)
            {
                string[] parts = argument.Split(':');
                // The prefix is looked up among the namespaces in scope here; each argument must
                // resolve as a non-generic type.
                ResolveType(element.GetNamespaceOfPrefix(parts[0]) + parts[1], 0);
            }

            // Two type arguments, for example, select the type whose name ends in "`2".
            TypeDefinition type = ResolveType(element.Name, arguments.Length);
            // Child objects written straight inside an object go to its content property.
            if (element.Elements().Any(e => !e.Name.LocalName.Contains(".")))
            {
                Assert.True(HasPublicContentProperty(type), type.Name + " takes no content");
            }
            // Windows Workflow refuses an activity whose required argument is left unbound.
            foreach (PropertyDefinition required in Properties(type).Where(p => p.CustomAttributes.Any(a => a.AttributeType.Name == "RequiredArgumentAttribute")))
            {
                // Bound either by an attribute of the same name or by a property element whose
                // name ends with "." and the property name.
                Assert.True(element.Attribute(required.Name) != null || element.Elements().Any(e => e.Name.LocalName.EndsWith("." + required.Name)),
                    type.Name + " leaves its required " + required.Name + " unbound");
            }
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name.Namespace == XNamespace.None)
                {
                    // Only properties, own or inherited, count as members here.
                    Assert.True(HasMember(type, attribute.Name.LocalName), type.Name + " has no member " + attribute.Name.LocalName);
                }
                else if (attribute.Name.NamespaceName != XamlXmlns)
                {
                    // An attached member, as the owner's static Set method.
                    string[] parts = attribute.Name.LocalName.Split('.');
                    // "p:Owner.Member" resolves Owner as a non-generic type; SetMember must be a
                    // static method declared on Owner itself, as its base types are not searched.
                    TypeDefinition owner = ResolveType(attribute.Name.Namespace + parts[0], 0);
                    Assert.Contains(owner.Methods, m => m.IsStatic && m.Name == "Set" + parts[1]);
                }
            }
        }

        private static bool HasPublicContentProperty(TypeDefinition type)
        {
            // The nearest ContentPropertyAttribute in the chain decides; if no type has one, the
            // answer is false.
            for (TypeDefinition t = type; t != null; t = t.BaseType == null ? null : t.BaseType.Resolve())
            {
                CustomAttribute content = t.CustomAttributes.FirstOrDefault(a => a.AttributeType.Name == "ContentPropertyAttribute");
                if (content != null)
                {
                    string name = (string)content.ConstructorArguments[0].Value;
                    // The named property needs a public getter and may be declared anywhere in the
                    // chain.
                    return Properties(type).Any(p => p.Name == name && p.GetMethod != null && p.GetMethod.IsPublic);
                }
            }
            return false;
        }

        private static IEnumerable<PropertyDefinition> Properties(TypeDefinition type)
        {
            // Most-derived type first; a property redeclared in a base type can appear more than
            // once, which the Any callers tolerate.
            for (TypeDefinition t = type; t != null; t = t.BaseType == null ? null : t.BaseType.Resolve())
            {
                foreach (PropertyDefinition property in t.Properties)
                {
                    yield return property;
                }
            }
        }

        private static bool HasMember(TypeDefinition type, string name)
        {
            // Fields, events and methods are not considered members here.
            return Properties(type).Any(p => p.Name == name);
        }

        /// <summary>
        /// Resolves an element name to a type with the given number of type arguments (-1: any):
        /// the x: language types are System's, the activities namespace is what System.Activities
        /// declares for it, and a clr-namespace names this assembly or one that it references.
        /// </summary>
        private static TypeDefinition ResolveType(XName name, int arity)
        {
            TypeDefinition type = Candidates(name, arity).FirstOrDefault();
            Assert.True(type != null, name + " resolves to no type");
            return type;
        }

        private static IEnumerable<TypeDefinition> Candidates(XName name, int arity)
        {
            IEnumerable<TypeDefinition> candidates;
            if (name.NamespaceName == XamlXmlns)
            {
                candidates = Resolver.Resolve(AssemblyNameReference.Parse("mscorlib")).MainModule.Types.Where(t => t.Namespace == "System");
            }
            else if (name.NamespaceName == ActivitiesXmlns)
            {
                AssemblyDefinition activities = Resolver.Resolve(AssemblyNameReference.Parse("System.Activities"));
                // Each XmlnsDefinition attribute pairs an XML namespace (first argument) with a
                // CLR namespace (second); those for the activities namespace give the CLR
                // namespaces to search.
                var namespaces = new HashSet<string>(activities.CustomAttributes
                    .Where(a => a.AttributeType.Name == "XmlnsDefinitionAttribute" && (string)a.ConstructorArguments[0].Value == ActivitiesXmlns)
                    .Select(a => (string)a.ConstructorArguments[1].Value));
                candidates = activities.MainModule.Types.Where(t => namespaces.Contains(t.Namespace));
            }
            else
            {
                // "clr-namespace:A.B;assembly=C" gives group 1 "A.B" and group 2 "C"; a
                // clr-namespace without an assembly part fails the assertion.
                Match clr = Regex.Match(name.NamespaceName, "^clr-namespace:([^;]+);assembly=(.+)$");
                Assert.True(clr.Success, name + " is in no namespace the workflow may use");
                string assemblyName = clr.Groups[2].Value;
                // The assembly must be Communications itself or one it references directly.
                Assert.True(assemblyName == Communications.Name.Name || Communications.MainModule.AssemblyReferences.Any(r => r.Name == assemblyName),
                    name + ": " + assemblyName + " is not used by " + Communications.Name.Name);
                candidates = Resolver.Resolve(AssemblyNameReference.Parse(assemblyName)).MainModule.Types.Where(t => t.Namespace == clr.Groups[1].Value);
            }
            // Only public top-level types qualify. With name "InArgument", arity 0 matches
            // "InArgument" only, arity 1 matches "InArgument`1" only, and -1 matches the plain
            // name or any generic arity.
            return candidates.Where(t => t.IsPublic && (t.Name == name.LocalName && arity <= 0 ||
                                                        t.Name.StartsWith(name.LocalName + "`") && (arity < 0 || t.Name == name.LocalName + "`" + arity))).ToList();
        }

        private static IEnumerable<string> ConstantValues(string className)
        {
            // Reads the constant values straight from metadata; a field without a constant is
            // skipped.
            return Communications.MainModule.GetType(WorkflowsNamespace, className).Fields.Where(f => f.HasConstant).Select(f => (string)f.Constant);
        }

        private static DefaultAssemblyResolver CreateResolver()
        {
            var resolver = new DefaultAssemblyResolver();
            resolver.AddSearchDirectory(AppDomain.CurrentDomain.BaseDirectory);
            return resolver;
        }
    }
}
