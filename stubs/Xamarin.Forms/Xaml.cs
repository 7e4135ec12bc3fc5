// Stands in for Xamarin.Forms.Xaml: the run-time XAML loader (LoadFromXaml) and the XAML attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    [Flags]
    public enum XamlCompilationOptions
    {
        Skip = 1,
        Compile = 2
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XamlFilePathAttribute : Attribute
    {
        public XamlFilePathAttribute(string filePath = "") { FilePath = filePath; }
        public string FilePath { get; }
    }

    /// <summary>
    /// Carries only a message in this stub. Xamarin.Forms also gives the line and position in the
    /// XAML, so errors raised here do not point at the failing element.
    /// </summary>
    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
        public XamlParseException(string message, Exception innerException) : base(message, innerException) { }
    }

    public static class Extensions
    {
        static readonly Dictionary<Assembly, Dictionary<string, string>> Cache = new Dictionary<Assembly, Dictionary<string, string>>();

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            string xaml;
            lock (Cache)
            {
                var asm = callingType.Assembly;
                if (!Cache.TryGetValue(asm, out var map))
                {
                    Cache[asm] = map = new Dictionary<string, string>();
                    foreach (var res in asm.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.OrdinalIgnoreCase)))
                    {
                        using (var r = new StreamReader(asm.GetManifestResourceStream(res)))
                        {
                            var text = r.ReadToEnd();
                            var cls = XDocument.Parse(text).Root.Attribute(XamlLoader.X + "Class")?.Value;
                            if (cls != null)
                                map[cls] = text;
                        }
                    }
                }
                // A XAML without x:Class is found by the file path its class names, as Xamarin's resource lookup does.
                var path = callingType.GetCustomAttribute<XamlFilePathAttribute>()?.FilePath.Replace('\\', '.').Replace('/', '.');
                var byPath = path == null ? null : asm.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("." + path, StringComparison.OrdinalIgnoreCase));
                if (byPath != null)
                    using (var r = new StreamReader(asm.GetManifestResourceStream(byPath)))
                        xaml = r.ReadToEnd();
                else if (!map.TryGetValue(callingType.FullName, out xaml))
                    throw new XamlParseException($"No embeddded XAML resource found for {callingType.FullName}");
            }
            return LoadFromXaml(view, xaml);
        }

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            new XamlLoader(view, new NameScope(), new List<object>()).Fill(view, XDocument.Parse(xaml).Root);
            return view;
        }
    }

    sealed class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        static readonly XNamespace X2006 = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly XNamespace Forms = "http://xamarin.com/schemas/2014/forms";
        static readonly object NotSet = new object();

        readonly object _root;
        readonly NameScope _scope;
        readonly List<object> _stack;

        public XamlLoader(object root, NameScope scope, List<object> stack)
        {
            _root = root;
            _scope = scope;
            _stack = stack;
            if (root is Element e && e.Scope == null)
                e.Scope = scope;
        }

        static bool IsX(XNamespace ns) => ns == X || ns == X2006;

        // ---- types ----

        static Type Primitive(string name)
        {
            // Only these six x: primitives resolve here. Xamarin.Forms XAML 2009 also knows
            // others, such as Byte, Int16, Int64, Decimal, Char, TimeSpan, DateTime and Array, so
            // those raise "Type not found" in this stub.
            switch (name)
            {
                case "String": return typeof(string);
                case "Double": return typeof(double);
                case "Single": return typeof(float);
                case "Int32": return typeof(int);
                case "Boolean": return typeof(bool);
                case "Object": return typeof(object);
                default: return null;
            }
        }

        internal static Type FindType(string ns, string name)
        {
            var full = ns + "." + name;
            var t = typeof(Element).Assembly.GetType(full);
            if (t != null)
                return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                if ((t = a.GetType(full)) != null)
                    return t;
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies().ToList())
                foreach (var r in a.GetReferencedAssemblies())
                {
                    try
                    {
                        if ((t = Assembly.Load(r).GetType(full)) != null)
                            return t;
                    }
                    catch (IOException)
                    {
                    }
                }
            return null;
        }

        static Type ResolveType(XNamespace ns, string name, XElement ctx, string typeArgs = null)
        {
            Type t;
            if (IsX(ns))
                t = Primitive(name);
            else if (ns.NamespaceName.StartsWith("clr-namespace:"))
                t = FindType(ns.NamespaceName.Substring(14).Split(';')[0].Trim(), name);
            else if (ns == Forms)
                t = FindType("Xamarin.Forms", name) ?? FindType("Xamarin.Forms.Xaml", name);
            else
                t = null;
            if (typeArgs != null && t == null)
            {
                var args = typeArgs.Split(',').Select(a => TypeName(a.Trim(), ctx)).ToArray();
                var g = ResolveType(ns, name + "`" + args.Length, ctx);
                t = g?.MakeGenericType(args);
            }
            return t ?? throw new XamlParseException($"Type {name} not found in xmlns {ns.NamespaceName}");
        }

        // "Label", "zxing:ZXingScannerView", "x:Double"
        internal static Type TypeName(string s, XElement ctx)
        {
            var i = s.IndexOf(':');
            var ns = i < 0 ? ctx.GetDefaultNamespace() : ctx.GetNamespaceOfPrefix(s.Substring(0, i));
            return ResolveType(ns, s.Substring(i + 1), ctx);
        }

        static PropertyInfo Prop(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var p = t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetIndexParameters().Length == 0);
                if (p != null)
                    return p;
            }
            return null;
        }

        internal static BindableProperty Bp(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
                if (t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)?.GetValue(null) is BindableProperty bp)
                    return bp;
            return null;
        }

        // ---- objects ----

        object Create(XElement e)
        {
            var type = ResolveType(e.Name.Namespace, e.Name.LocalName, e, e.Attribute(X + "TypeArguments")?.Value);
            if (typeof(DataTemplate).IsAssignableFrom(type))
            {
                var template = (DataTemplate)Activator.CreateInstance(type);
                var content = e.Elements().FirstOrDefault(c => !c.Name.LocalName.Contains("."));
                if (content != null)
                {
                    var stack = _stack.ToList();
                    var root = _root;
                    var outer = _scope;
                    template.LoadTemplate = () =>
                    {
                        var scope = new NameScope { Parent = outer };
                        var loader = new XamlLoader(root, scope, stack.ToList());
                        var o = loader.Create(content);
                        if (o is Element el)
                            el.Scope = scope;
                        return o;
                    };
                }
                return template;
            }
            if ((Primitive(type.Name) == type && IsX(e.Name.Namespace))
                || (!e.HasElements && !string.IsNullOrWhiteSpace(e.Value) && !type.IsDefined(typeof(ContentPropertyAttribute), true)))
                return ConvertString(e.Value.Trim(), type, null, null, e);
            var obj = type == typeof(Style)
                ? new Style(TypeName(e.Attribute("TargetType")?.Value ?? throw new XamlParseException("Style without TargetType"), e))
                : Activator.CreateInstance(type);
            Fill(obj, e);
            return obj;
        }

        internal void Fill(object obj, XElement e)
        {
            var name = e.Attribute(X + "Name")?.Value ?? e.Attribute(X2006 + "Name")?.Value;
            if (name != null)
            {
                _scope.RegisterName(name, obj);
                if (obj is Element el && el.StyleId == null)
                    el.StyleId = name;
            }
            _stack.Add(obj);
            try
            {
                var props = e.Elements().Where(c => c.Name.LocalName.Contains(".")).ToList();
                foreach (var pe in props.Where(c => c.Name.LocalName.EndsWith(".Resources")))
                    PropertyElement(obj, pe);
                var attrs = e.Attributes().Where(a => !a.IsNamespaceDeclaration).OrderBy(a => a.Name.LocalName == "Property" ? 0 : 1);
                foreach (var a in attrs)
                {
                    var ns = a.Name.Namespace;
                    if (IsX(ns) || (ns != XNamespace.None && ns != Forms && !ns.NamespaceName.StartsWith("clr-namespace:")))
                        continue;
                    if (obj is Style && a.Name.LocalName == "TargetType")
                        continue;
                    Member(obj, e, ns == XNamespace.None ? e.GetDefaultNamespace() : ns, a.Name.LocalName, a.Value);
                }
                foreach (var c in e.Elements())
                {
                    if (c.Name.LocalName.Contains("."))
                    {
                        if (!c.Name.LocalName.EndsWith(".Resources"))
                            PropertyElement(obj, c);
                    }
                    else if (!IsX(c.Name.Namespace) || Primitive(c.Name.LocalName) != null)
                        AddContent(obj, c, Create(c));
                }
                if (!e.HasElements && !string.IsNullOrWhiteSpace(e.Value) && !(obj is string))
                    AddContent(obj, e, e.Value.Trim());
            }
            finally
            {
                _stack.RemoveAt(_stack.Count - 1);
            }
        }

        // An attribute: attached property ("Grid.Row"), event, or property.
        void Member(object obj, XElement e, XNamespace ns, string local, string value)
        {
            var type = obj.GetType();
            var dot = local.IndexOf('.');
            if (dot > 0)
            {
                var owner = ResolveType(ns, local.Substring(0, dot), e);
                local = local.Substring(dot + 1);
                if (!owner.IsInstanceOfType(obj))
                {
                    Assign(obj, local, null, Bp(owner, local) ?? throw NoProperty(local, owner), value, e);
                    return;
                }
            }
            var ev = type.GetEvent(local);
            if (ev != null)
            {
                Wire(obj, ev, value);
                return;
            }
            if (obj is Setter setter && local == "Property")
            {
                setter.Property = SetterProperty(value, e);
                return;
            }
            Assign(obj, local, Prop(type, local), Bp(type, local), value, e);
        }

        static Exception NoProperty(string name, Type t) => new XamlParseException($"Cannot assign property \"{name}\": Property does not exist on {t.FullName}, or is not assignable");

        BindableProperty SetterProperty(string value, XElement e)
        {
            var style = _stack.OfType<Style>().LastOrDefault() ?? throw new XamlParseException("Setter outside a Style");
            var dot = value.IndexOf('.');
            var owner = dot > 0 ? TypeName(value.Substring(0, dot), e) : style.TargetType;
            var name = value.Substring(dot + 1);
            return Bp(owner, name) ?? throw NoProperty(name, owner);
        }

        void Wire(object obj, EventInfo ev, string handler)
        {
            for (var t = _root.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(m => m.Name == handler))
                {
                    var d = Delegate.CreateDelegate(ev.EventHandlerType, _root, m, false);
                    if (d != null)
                    {
                        ev.AddEventHandler(obj, d);
                        return;
                    }
                }
            throw new XamlParseException($"No method {handler} with correct signature found on type {_root.GetType()}");
        }

        void PropertyElement(object obj, XElement pe)
        {
            var local = pe.Name.LocalName;
            var dot = local.IndexOf('.');
            var owner = ResolveType(pe.Name.Namespace, local.Substring(0, dot), pe);
            var name = local.Substring(dot + 1);
            var values = pe.Elements().Select(c => (c, Create(c))).ToList();
            PropertyInfo pi = null;
            var bp = Bp(owner, name);
            if (owner.IsInstanceOfType(obj))
                pi = Prop(obj.GetType(), name);
            if (pi == null && bp == null)
                throw NoProperty(name, owner);
            var type = pi?.PropertyType ?? bp.ReturnType;
            if (values.Count == 1 && (type.IsInstanceOfType(values[0].Item2) || obj is Setter) && (pi == null || pi.CanWrite))
            {
                Assign(obj, name, pi, bp, values[0].Item2, pe);
                return;
            }
            var current = pi != null ? pi.GetValue(obj) : ((BindableObject)obj).GetValue(bp);
            foreach (var (c, v) in values)
                Add(current, c, v);
        }

        void AddContent(object obj, XElement c, object value)
        {
            if (obj is ResourceDictionary || (obj is IList && !(obj is Layout)))
            {
                Add(obj, c, value);
                return;
            }
            var cp = obj.GetType().GetCustomAttributes(typeof(ContentPropertyAttribute), true).OfType<ContentPropertyAttribute>().FirstOrDefault()
                ?? throw new XamlParseException($"Can not set the content of {c.Parent?.Name.LocalName} as it doesn't have a ContentPropertyAttribute");
            var pi = Prop(obj.GetType(), cp.Name);
            if (pi != null && !pi.PropertyType.IsInstanceOfType(value) && !(value is string) && pi.GetValue(obj) is object coll && (coll is IList || coll is ResourceDictionary))
                Add(coll, c, value);
            else
                Assign(obj, cp.Name, pi, Bp(obj.GetType(), cp.Name), value, c);
        }

        static void Add(object collection, XElement c, object value)
        {
            switch (collection)
            {
                case ResourceDictionary rd:
                    var key = c.Attribute(X + "Key")?.Value;
                    if (key != null)
                        rd.Add(key, value);
                    else if (value is Style s)
                        rd.Add(s);
                    else
                        throw new XamlParseException("Resources in ResourceDictionary require a x:Key attribute");
                    break;
                case IList list:
                    list.Add(value);
                    break;
                default:
                    var add = collection?.GetType().GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1)
                        ?? throw new XamlParseException($"Cannot add {value} to {collection}");
                    add.Invoke(collection, new[] { value });
                    break;
            }
        }

        // Sets a property from an attribute string (maybe a markup extension) or a created object.
        void Assign(object obj, string name, PropertyInfo pi, BindableProperty bp, object raw, XElement ctx)
        {
            if (pi == null && bp == null)
                throw NoProperty(name, obj.GetType());
            var type = obj is Setter st && name == "Value" ? st.Property?.ReturnType ?? typeof(object) : bp?.ReturnType ?? pi.PropertyType;
            var value = raw;
            if (raw is string s && s.StartsWith("{"))
                value = s.StartsWith("{}") ? s.Substring(2) : Markup(s, ctx);
            if (value is Binding b && !typeof(BindingBase).IsAssignableFrom(type))
            {
                if (!(obj is BindableObject bo) || bp == null)
                    throw new XamlParseException($"Cannot bind property \"{name}\": not a BindableProperty");
                bo.SetBinding(bp, b);
                return;
            }
            if (value == NotSet)
            {
                if (!(obj is Setter))
                    return;
                value = ((Setter)obj).Property?.DefaultValue;
            }
            else if (value is string str)
                value = ConvertString(str, type, name, obj.GetType(), ctx);
            else if (value != null && !type.IsInstanceOfType(value))
                value = BindingExpression.Convert(value, type, null);
            if (pi != null && pi.CanWrite)
                pi.SetValue(obj, value);
            else if (obj is BindableObject bo && bp != null)
                bo.SetValue(bp, value);
            else
                throw NoProperty(name, obj.GetType());
        }

        // ---- markup extensions ----

        static List<string> SplitArgs(string s)
        {
            var list = new List<string>();
            var depth = 0;
            char quote = '\0';
            var sb = new StringBuilder();
            foreach (var ch in s)
            {
                if (quote != '\0')
                {
                    if (ch == quote)
                        quote = '\0';
                }
                else if (ch == '\'' || ch == '"')
                    quote = ch;
                else if (ch == '{')
                    depth++;
                else if (ch == '}')
                    depth--;
                else if (ch == ',' && depth == 0)
                {
                    list.Add(sb.ToString().Trim());
                    sb.Clear();
                    continue;
                }
                sb.Append(ch);
            }
            if (sb.ToString().Trim().Length > 0)
                list.Add(sb.ToString().Trim());
            return list;
        }

        object ArgValue(string v, XElement ctx)
        {
            v = v.Trim();
            if (v.Length >= 2 && (v[0] == '\'' || v[0] == '"') && v[v.Length - 1] == v[0])
                return v.Substring(1, v.Length - 2);
            return v.StartsWith("{") ? Markup(v, ctx) : v;
        }

        object Markup(string text, XElement ctx)
        {
            text = text.Trim();
            if (!text.EndsWith("}"))
                throw new XamlParseException($"Markup extension not closed: {text}");
            text = text.Substring(1, text.Length - 2).Trim();
            var sp = text.IndexOfAny(new[] { ' ', ',' });
            var ext = sp < 0 ? text : text.Substring(0, sp);
            var positional = new List<object>();
            var named = new Dictionary<string, object>();
            foreach (var arg in SplitArgs(sp < 0 ? "" : text.Substring(sp + 1)))
            {
                var eq = arg.IndexOf('=');
                var brace = arg.IndexOfAny(new[] { '{', '\'', '"' });
                if (eq > 0 && (brace < 0 || eq < brace))
                    named[arg.Substring(0, eq).Trim()] = ArgValue(arg.Substring(eq + 1), ctx);
                else
                    positional.Add(ArgValue(arg, ctx));
            }
            object Get(string key) => named.TryGetValue(key, out var v) ? v : positional.Count > 0 && key == "_" ? positional[0] : null;
            var colon = ext.IndexOf(':');
            var ns = colon < 0 ? ctx.GetDefaultNamespace() : ctx.GetNamespaceOfPrefix(ext.Substring(0, colon));
            var local = ext.Substring(colon + 1);
            if (IsX(ns))
            {
                switch (local)
                {
                    case "Reference":
                        var n = (string)(Get("Name") ?? Get("_"));
                        return _scope.FindByName(n) ?? throw new XamlParseException($"Can not find the object referenced by `{n}`");
                    case "Static":
                        var member = (string)(Get("Member") ?? Get("_"));
                        var dot = member.LastIndexOf('.');
                        var t = TypeName(member.Substring(0, dot), ctx);
                        var mn = member.Substring(dot + 1);
                        var f = t.GetField(mn, BindingFlags.Public | BindingFlags.Static);
                        if (f != null)
                            return f.GetValue(null);
                        return t.GetProperty(mn, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) ?? throw new XamlParseException($"No static member {member}");
                    case "Null":
                        return null;
                    case "Type":
                        return TypeName((string)(Get("TypeName") ?? Get("_")), ctx);
                }
            }
            else if (ns == Forms)
            {
                switch (local)
                {
                    case "Binding":
                        var b = new Binding { Path = (string)(Get("Path") ?? Get("_")) ?? "." };
                        if (Get("Mode") is string mode)
                            b.Mode = (BindingMode)Enum.Parse(typeof(BindingMode), mode, true);
                        if (named.ContainsKey("Source"))
                            b.Source = Get("Source");
                        b.Converter = Get("Converter") as IValueConverter;
                        b.ConverterParameter = Get("ConverterParameter");
                        b.StringFormat = Get("StringFormat") as string;
                        b.FallbackValue = Get("FallbackValue");
                        b.TargetNullValue = Get("TargetNullValue");
                        return b;
                    case "StaticResource":
                    // DynamicResource is looked up once, like StaticResource. Xamarin.Forms keeps
                    // the property updated when the resource under that key is later replaced.
                    case "DynamicResource":
                        return Lookup((string)(Get("Key") ?? Get("_")));
                    case "OnPlatform":
                        // Always takes the Android value, then Default, whatever platform is
                        // running. Xamarin.Forms picks the value for Device.RuntimePlatform. With
                        // no match, NotSet leaves the property untouched, except on a Setter,
                        // which gets the property's default.
                        return Get(Device.Android) ?? Get("Default") ?? NotSet;
                    case "OnIdiom":
                        // Always takes the Phone value, then Default. Xamarin.Forms picks by
                        // Device.Idiom, so Tablet, Desktop, TV and Watch values are never used
                        // here.
                        return Get("Phone") ?? Get("Default") ?? NotSet;
                }
            }
            // Only the x: and Forms extensions listed above are known. Xamarin.Forms also creates
            // any type implementing IMarkupExtension or IMarkupExtension<T> named in the braces,
            // such as a local:MyExtension, which throws here instead.
            throw new XamlParseException($"Unknown markup extension {ext}");
        }

        object Lookup(string key)
        {
            for (var i = _stack.Count - 1; i >= 0; i--)
            {
                var rd = _stack[i] as ResourceDictionary ?? (_stack[i] as VisualElement)?.ResourcesOrNull ?? (_stack[i] as Application)?.Resources;
                if (rd != null && rd.TryGetValue(key, out var v))
                    return v;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var av))
                return av;
            throw new XamlParseException($"StaticResource not found for key {key}");
        }

        // ---- conversions ----

        internal static object Implicit(object value, Type target)
        {
            foreach (var t in new[] { value.GetType(), target })
                foreach (var m in t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    if (m.Name == "op_Implicit" && target.IsAssignableFrom(m.ReturnType) && m.GetParameters()[0].ParameterType.IsInstanceOfType(value))
                        return m.Invoke(null, new[] { value });
            return null;
        }

        static double D(string s) => double.Parse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);

        /// <summary>
        /// Conversion runs through this fixed chain of cases, not the TypeConverter attributes
        /// Xamarin.Forms reads. So a type with its own converter but no static field, implicit
        /// operator or Parse(string) cannot be set from an attribute here.
        /// </summary>
        internal static object ConvertString(string s, Type type, string member, Type owner, XElement ctx = null)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t == typeof(string) || t == typeof(object))
                return s;
            try
            {
                if (t.IsEnum)
                    return Enum.Parse(t, s.Replace('|', ','), true);
                if (t == typeof(bool))
                    return bool.Parse(s.Trim());
                if (t == typeof(double) && member == "FontSize" && !double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _))
                    return Device.GetNamedSize((NamedSize)Enum.Parse(typeof(NamedSize), s.Replace("NamedSize.", "").Trim(), true), owner);
                if (t.IsPrimitive || t == typeof(decimal))
                    return Convert.ChangeType(s.Trim(), t, CultureInfo.InvariantCulture);
                if (t == typeof(Color))
                    return Color.Parse(s);
                if (t == typeof(Thickness))
                {
                    var p = s.Split(',').Select(D).ToArray();
                    return p.Length == 1 ? new Thickness(p[0]) : p.Length == 2 ? new Thickness(p[0], p[1]) : new Thickness(p[0], p[1], p[2], p[3]);
                }
                if (t == typeof(GridLength))
                    return GridLength.Parse(s);
                // Every image string becomes a FileImageSource. Xamarin.Forms turns an absolute
                // non-file URI, such as an https address, into a UriImageSource instead.
                if (typeof(ImageSource).IsAssignableFrom(t))
                    return new FileImageSource { File = s.Trim() };
                if (t == typeof(WebViewSource))
                    return new UrlWebViewSource { Url = s };
                if (t == typeof(Type))
                    return ctx == null ? Type.GetType(s) : TypeName(s, ctx);
                var name = s.Trim();
                if (name.StartsWith(t.Name + "."))
                    name = name.Substring(t.Name.Length + 1);
                var f = t.GetField(name, BindingFlags.Public | BindingFlags.Static);
                if (f != null && t.IsAssignableFrom(f.FieldType))
                    return f.GetValue(null);
                var sp = t.GetProperty(name, BindingFlags.Public | BindingFlags.Static);
                if (sp != null && t.IsAssignableFrom(sp.PropertyType))
                    return sp.GetValue(null);
                if (t == typeof(DateTime))
                    return DateTime.Parse(s, CultureInfo.InvariantCulture);
                var imp = Implicit(s, t);
                if (imp != null)
                    return imp;
                var parse = t.GetMethod("Parse", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string) }, null);
                if (parse != null)
                    return parse.Invoke(null, new object[] { s });
            }
            catch (Exception ex) when (!(ex is XamlParseException))
            {
                throw new XamlParseException($"Cannot convert \"{s}\" into {t}", ex);
            }
            throw new XamlParseException($"Cannot convert \"{s}\" into {t}");
        }
    }
}
