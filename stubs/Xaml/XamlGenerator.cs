// Stands in for MAUI's XAML compiler: for each .xaml with an x:Class it emits the partial class (base type, x:Name fields,
// InitializeComponent loading the root's keyed resources, the root's literal Title/IconImageSource/BackgroundColor and the
// events of named elements) and makes every event handler the XAML names a compile-time reference into the code-behind.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.Text;

namespace StudyPlanner.Xaml;

[Generator(LanguageNames.CSharp)]
public sealed class XamlGenerator : IIncrementalGenerator
{
    const string MauiNs = "http://schemas.microsoft.com/dotnet/2021/maui";
    const string XNs = "http://schemas.microsoft.com/winfx/2009/xaml";
    const string ToolkitNs = "http://schemas.microsoft.com/dotnet/2022/maui/toolkit";

    // The events that the app's XAML files wire.
    static readonly HashSet<string> EventNames = new() { "Clicked", "Tapped", "ItemSelected", "SelectionChanged", "RemainingItemsThresholdReached" };

    // The root attributes that the code-behinds read back.
    static readonly string[] RootProperties = { "Title", "IconImageSource", "BackgroundColor" };

    // The CLR namespaces behind MAUI's default xmlns, in lookup order.
    static readonly string[] MauiClrNamespaces = { "Microsoft.Maui.Controls", "Microsoft.Maui.Controls.Shapes", "Microsoft.Maui.Graphics", "Microsoft.Maui" };

    static readonly DiagnosticDescriptor InvalidXaml = new(
        "XAML0001", "Invalid XAML", "{0}", "XAML", DiagnosticSeverity.Error, isEnabledByDefault: true);

    public void Initialize(IncrementalGeneratorInitializationContext context)
    {
        var files = context.AdditionalTextsProvider
            .Where(t => t.Path.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase))
            .Select((t, ct) => (t.Path, Text: t.GetText(ct)?.ToString()));

        context.RegisterSourceOutput(files.Collect().Combine(context.CompilationProvider), (spc, input) =>
        {
            var hintNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var (path, text) in input.Left.OrderBy(f => f.Path, StringComparer.Ordinal))
            {
                if (text is null)
                    continue;
                try
                {
                    var unit = new XamlFile(path, text, input.Right);
                    if (unit.ClassName is null)
                        continue;
                    var hint = unit.ClassName + ".xaml.g.cs";
                    for (int i = 2; !hintNames.Add(hint); i++)
                        hint = unit.ClassName + "." + i + ".xaml.g.cs";
                    spc.AddSource(hint, unit.Generate());
                }
                catch (XamlException e)
                {
                    spc.ReportDiagnostic(Diagnostic.Create(InvalidXaml, Where(path, text, e.Line, e.Column), e.Message));
                }
                catch (XmlException e)
                {
                    spc.ReportDiagnostic(Diagnostic.Create(InvalidXaml, Where(path, text, e.LineNumber, e.LinePosition), e.Message));
                }
            }
        });
    }

    static Location Where(string path, string text, int line, int column)
    {
        var pos = new LinePosition(Math.Max(line - 1, 0), Math.Max(column - 1, 0));
        return Location.Create(path, new TextSpan(0, 0), new LinePositionSpan(pos, pos));
    }

    sealed class XamlException : Exception
    {
        public int Line { get; }
        public int Column { get; }

        public XamlException(XObject at, string message) : base(message)
        {
            var info = (IXmlLineInfo)at;
            Line = info.LineNumber;
            Column = info.LinePosition;
        }
    }

    sealed class XamlFile
    {
        readonly string path;
        readonly Compilation compilation;
        readonly XElement root;

        public string? ClassName { get; }

        public XamlFile(string path, string text, Compilation compilation)
        {
            this.path = path;
            this.compilation = compilation;
            root = XDocument.Parse(text, LoadOptions.SetLineInfo).Root!;
            ClassName = root.Attribute(XName.Get("Class", XNs))?.Value.Trim();
        }

        public string Generate()
        {
            var className = ClassName!;
            var dot = className.LastIndexOf('.');
            var ns = dot < 0 ? null : className.Substring(0, dot);
            var name = className.Substring(dot + 1);
            var classType = "global::" + className;
            var baseType = ResolveType(root.Name, root) ?? throw new XamlException(root, "Unknown type " + root.Name);

            var fields = new List<string>();
            var body = new List<string>();
            var checks = new List<string>();

            // Keyed resources of the root's <X.Resources>.
            var resources = root.Elements().FirstOrDefault(e => e.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal));
            if (resources != null)
            {
                var items = resources.Elements().ToList();
                if (items.Count == 1 && items[0].Name == XName.Get("ResourceDictionary", MauiNs))
                    items = items[0].Elements().ToList();
                foreach (var item in items)
                {
                    var key = item.Attribute(XName.Get("Key", XNs))?.Value;
                    if (key is null || item.Name.LocalName.Contains('.'))
                        continue;
                    var value = ResourceValue(item);
                    if (value != null)
                        body.Add($"this.Resources.Add({Literal(key)}, {value});");
                }
            }

            // The root attributes the code-behind reads back.
            var rootSymbol = compilation.GetTypeByMetadataName(baseType.Substring("global::".Length));
            foreach (var property in RootProperties)
            {
                var attr = root.Attribute(property);
                if (attr is null || IsMarkup(attr.Value))
                    continue;
                var type = FindProperty(rootSymbol, property)?.Type;
                var value = type != null ? Convert(attr.Value, type) : property switch
                {
                    "BackgroundColor" => ColorExpression(attr.Value.Trim()),
                    _ => Literal(Unescape(attr.Value)),
                };
                if (value != null)
                    body.Add($"this.{property} = {value};");
            }

            var rootName = root.Attribute(XName.Get("Name", XNs))?.Value;
            if (rootName != null)
            {
                fields.Add($"private {classType} {rootName} = default!;");
                body.Add($"{rootName} = this;");
            }
            WireEvents(root, "this", body);

            // Named elements, their events; the handlers of every other element are checked against the code-behind.
            foreach (var element in root.Descendants())
            {
                if (element.Name.LocalName.Contains('.'))
                    continue;
                var inTemplate = element.Ancestors().Any(a => a.Name.LocalName is "DataTemplate" or "ControlTemplate" or "Style"
                    || (a.Parent == root && a.Name.LocalName.EndsWith(".Resources", StringComparison.Ordinal)));
                var elementName = element.Attribute(XName.Get("Name", XNs))?.Value;
                if (elementName != null && !inTemplate)
                {
                    var type = ResolveType(element.Name, element) ?? throw new XamlException(element, "Unknown type " + element.Name);
                    fields.Add($"private {type} {elementName} = default!;");
                    body.Add($"{elementName} = new {type}();");
                    WireEvents(element, elementName, body);
                }
                else
                {
                    foreach (var (attr, handler) in Events(element))
                    {
                        checks.Add(LineDirective(attr));
                        checks.Add($"_ = nameof({handler});");
                        checks.Add("#line default");
                    }
                }
            }

            var sb = new StringBuilder();
            sb.AppendLine("// <auto-generated/>");
            sb.AppendLine("#nullable enable");
            // A code-behind of the app's nullable-annotations context may declare a handler's sender as `object`.
            sb.AppendLine("#pragma warning disable CS8622");
            var indent = "";
            if (ns != null)
            {
                sb.AppendLine($"namespace {ns}");
                sb.AppendLine("{");
                indent = "    ";
            }
            sb.AppendLine($"{indent}partial class {name} : {baseType}");
            sb.AppendLine($"{indent}{{");
            foreach (var field in fields)
                sb.AppendLine($"{indent}    {field}");
            if (fields.Count > 0)
                sb.AppendLine();
            sb.AppendLine($"{indent}    private void InitializeComponent()");
            sb.AppendLine($"{indent}    {{");
            foreach (var line in body)
                sb.AppendLine(line.StartsWith("#", StringComparison.Ordinal) ? line : $"{indent}        {line}");
            sb.AppendLine($"{indent}    }}");
            if (checks.Count > 0)
            {
                sb.AppendLine();
                sb.AppendLine($"{indent}    // The handlers this XAML names on elements it does not create.");
                sb.AppendLine($"{indent}    private void __XamlEventHandlers()");
                sb.AppendLine($"{indent}    {{");
                foreach (var line in checks)
                    sb.AppendLine(line.StartsWith("#", StringComparison.Ordinal) ? line : $"{indent}        {line}");
                sb.AppendLine($"{indent}    }}");
            }
            sb.AppendLine($"{indent}}}");
            if (ns != null)
                sb.AppendLine("}");
            return sb.ToString();
        }

        IEnumerable<(XAttribute Attribute, string Handler)> Events(XElement element) =>
            element.Attributes()
                .Where(a => a.Name.Namespace == XNamespace.None && EventNames.Contains(a.Name.LocalName) && !IsMarkup(a.Value))
                .Select(a => (a, a.Value.Trim()));

        void WireEvents(XElement element, string target, List<string> body)
        {
            foreach (var (attr, handler) in Events(element))
            {
                body.Add(LineDirective(attr));
                body.Add($"{target}.{attr.Name.LocalName} += {handler};");
                body.Add("#line default");
            }
        }

        string LineDirective(XObject at) =>
            $"#line {((IXmlLineInfo)at).LineNumber} \"{path.Replace("\\", "\\\\")}\"";

        // The value a keyed resource stands for, or null when it is not built (templates, OnPlatform).
        string? ResourceValue(XElement item)
        {
            if (item.Name == XName.Get("String", XNs))
                return Literal(item.Value);
            if (item.Name == XName.Get("Double", XNs))
                return DoubleLiteral(item, item.Value);
            if (item.Name.NamespaceName == MauiNs)
            {
                switch (item.Name.LocalName)
                {
                    case "Color":
                        return ColorExpression(item.Value.Trim());
                    case "Style":
                        var target = item.Attribute("TargetType")?.Value.Trim();
                        if (target is null)
                            throw new XamlException(item, "Style without TargetType");
                        if (target.StartsWith("{x:Type ", StringComparison.Ordinal))
                            target = target.Substring(8).TrimEnd('}').Trim();
                        var type = ResolveType(TypeName(target, item), item) ?? throw new XamlException(item, "Unknown type " + target);
                        return $"new global::Microsoft.Maui.Controls.Style(typeof({type}))";
                    case "OnPlatform":
                    case "OnIdiom":
                    case "DataTemplate":
                    case "ControlTemplate":
                        return null;
                }
            }

            var typeName = ResolveType(item.Name, item) ?? throw new XamlException(item, "Unknown type " + item.Name);
            var symbol = compilation.GetTypeByMetadataName(typeName.Substring("global::".Length));
            var sets = new List<string>();
            foreach (var attr in item.Attributes())
            {
                if (attr.IsNamespaceDeclaration || attr.Name.Namespace != XNamespace.None || attr.Name.LocalName.Contains('.') || IsMarkup(attr.Value))
                    continue;
                var property = FindProperty(symbol, attr.Name.LocalName);
                var value = property is null ? null : Convert(attr.Value, property.Type);
                if (value != null)
                    sets.Add($"{attr.Name.LocalName} = {value}");
            }
            return sets.Count == 0 ? $"new {typeName}()" : $"new {typeName} {{ {string.Join(", ", sets)} }}";
        }

        static IPropertySymbol? FindProperty(INamedTypeSymbol? type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetMembers(name).OfType<IPropertySymbol>().FirstOrDefault(p => p.SetMethod != null && !p.IsStatic);
                if (property != null)
                    return property;
            }
            return null;
        }

        // A literal attribute value as C# for a property of the given type; null when it is not a plain literal of it.
        string? Convert(string value, ITypeSymbol type)
        {
            if (type is INamedTypeSymbol { OriginalDefinition.SpecialType: SpecialType.System_Nullable_T } nullable)
                type = nullable.TypeArguments[0];
            value = Unescape(value);
            var text = value.Trim();
            var inv = CultureInfo.InvariantCulture;
            switch (type.SpecialType)
            {
                case SpecialType.System_String:
                case SpecialType.System_Object:
                    return Literal(value);
                case SpecialType.System_Boolean:
                    return bool.TryParse(text, out var b) ? (b ? "true" : "false") : null;
                case SpecialType.System_Int32:
                    return int.TryParse(text, NumberStyles.Integer, inv, out var i) ? i.ToString(inv) : null;
                case SpecialType.System_Int64:
                    return long.TryParse(text, NumberStyles.Integer, inv, out var l) ? l.ToString(inv) + "L" : null;
                case SpecialType.System_Double:
                    return double.TryParse(text, NumberStyles.Float, inv, out var d) ? d.ToString("R", inv) + "d" : null;
                case SpecialType.System_Single:
                    return float.TryParse(text, NumberStyles.Float, inv, out var f) ? f.ToString("R", inv) + "f" : null;
            }
            if (type.TypeKind == TypeKind.Enum)
            {
                var member = type.GetMembers().OfType<IFieldSymbol>()
                    .FirstOrDefault(m => m.IsConst && string.Equals(m.Name, text, StringComparison.OrdinalIgnoreCase));
                return member is null ? null : $"{Global(type)}.{member.Name}";
            }
            if (type.ToDisplayString() == "Microsoft.Maui.Graphics.Color")
                return ColorExpression(text);
            var fromString = type.GetMembers("op_Implicit").OfType<IMethodSymbol>()
                .Any(m => m.Parameters.Length == 1 && m.Parameters[0].Type.SpecialType == SpecialType.System_String
                       && SymbolEqualityComparer.Default.Equals(m.ReturnType, type));
            return fromString ? Literal(value) : null;
        }

        string ColorExpression(string value)
        {
            if (value.StartsWith("#", StringComparison.Ordinal))
                return $"global::Microsoft.Maui.Graphics.Color.FromArgb({Literal(value)})";
            var colors = compilation.GetTypeByMetadataName("Microsoft.Maui.Graphics.Colors");
            var named = colors?.GetMembers().FirstOrDefault(m => m.IsStatic && string.Equals(m.Name, value, StringComparison.OrdinalIgnoreCase))?.Name
                ?? (value.Length > 0 ? char.ToUpperInvariant(value[0]) + value.Substring(1) : value);
            return $"global::Microsoft.Maui.Graphics.Colors.{named}";
        }

        static string DoubleLiteral(XObject at, string value) =>
            double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d)
                ? d.ToString("R", CultureInfo.InvariantCulture) + "d"
                : throw new XamlException(at, $"'{value}' is not a double");

        static XName TypeName(string prefixed, XElement scope)
        {
            var colon = prefixed.IndexOf(':');
            var ns = colon < 0 ? scope.GetDefaultNamespace() : scope.GetNamespaceOfPrefix(prefixed.Substring(0, colon));
            if (ns is null)
                throw new XamlException(scope, "Undeclared prefix in " + prefixed);
            return ns + prefixed.Substring(colon + 1);
        }

        // The C# type (global::...) a XAML element name stands for.
        string? ResolveType(XName name, XObject at)
        {
            var local = name.LocalName;
            var ns = name.NamespaceName;
            if (ns == MauiNs)
            {
                foreach (var clr in MauiClrNamespaces)
                    if (compilation.GetTypeByMetadataName(clr + "." + local) != null)
                        return $"global::{clr}.{local}";
                return "global::Microsoft.Maui.Controls." + local;
            }
            if (ns == ToolkitNs)
                return local.EndsWith("Converter", StringComparison.Ordinal)
                    ? "global::CommunityToolkit.Maui.Converters." + local
                    : "global::CommunityToolkit.Maui.Behaviors." + local;
            if (ns == XNs)
                return local switch { "String" => "string", "Double" => "double", "Object" => "object", _ => null };
            if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                var clr = ns.Substring("clr-namespace:".Length).Split(';')[0].Trim();
                return $"global::{clr}.{local}";
            }
            throw new XamlException(at, $"Unknown xmlns '{ns}' for {local}");
        }

        static bool IsMarkup(string value)
        {
            var v = value.TrimStart();
            return v.StartsWith("{", StringComparison.Ordinal) && !v.StartsWith("{}", StringComparison.Ordinal);
        }

        static string Literal(string value) => SymbolDisplay.FormatLiteral(value, true);

        // An attribute value with its "{}" escape removed.
        static string Unescape(string value) => value.StartsWith("{}", StringComparison.Ordinal) ? value.Substring(2) : value;

        static string Global(ITypeSymbol type) => type.ToDisplayString(SymbolDisplayFormat.FullyQualifiedFormat);
    }
}
