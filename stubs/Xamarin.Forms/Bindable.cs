// Stands in for Xamarin.Forms: bindable properties, bindings, elements and name scopes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource,
        OneTime
    }

    public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
    public delegate object CoerceValueDelegate(BindableObject bindable, object value);
    public delegate object CreateDefaultValueDelegate(BindableObject bindable);

    public sealed class BindableProperty
    {
        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }
        public BindingMode DefaultBindingMode { get; }
        public bool IsReadOnly { get; internal set; }
        internal ValidateValueDelegate Validate;
        internal BindingPropertyChangedDelegate Changed;
        internal BindingPropertyChangingDelegate Changing;
        internal CoerceValueDelegate Coerce;
        internal CreateDefaultValueDelegate Creator;

        /// <summary>
        /// Neither a null name or type nor a default value of the wrong return type is rejected
        /// here; Xamarin.Forms throws ArgumentNullException or ArgumentException for these.
        /// </summary>
        BindableProperty(string name, Type returnType, Type declaringType, object defaultValue, BindingMode mode)
        {
            PropertyName = name;
            ReturnType = returnType;
            DeclaringType = declaringType;
            DefaultBindingMode = mode == BindingMode.Default ? BindingMode.OneWay : mode;
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null)
                defaultValue = Activator.CreateInstance(returnType);
            DefaultValue = defaultValue;
        }

        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null, BindingMode defaultBindingMode = BindingMode.OneWay,
            ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return new BindableProperty(propertyName, returnType, declaringType, defaultValue, defaultBindingMode)
            {
                Validate = validateValue, Changed = propertyChanged, Changing = propertyChanging, Coerce = coerceValue, Creator = defaultValueCreator
            };
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue, BindingMode defaultBindingMode = BindingMode.OneWay,
            ValidateValueDelegate validateValue = null, BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            return Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
        }

        internal static BindableProperty P<TOwner, T>(string name, object def = null, BindingPropertyChangedDelegate changed = null, BindingMode mode = BindingMode.OneWay)
        {
            return Create(name, typeof(T), typeof(TOwner), def, mode, propertyChanged: changed);
        }

        public override string ToString() => PropertyName;
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<BindableProperty, object> _values = new Dictionary<BindableProperty, object>();
        readonly Dictionary<BindableProperty, BindingExpression> _bindings = new Dictionary<BindableProperty, BindingExpression>();
        internal readonly HashSet<BindableProperty> FromStyle = new HashSet<BindableProperty>();
        internal bool ContextSetLocally;

        public static readonly BindableProperty BindingContextProperty = BindableProperty.P<BindableObject, object>("BindingContext",
            changed: (b, o, n) => b.BindingContextChangedCore());

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler BindingContextChanged;

        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set { ContextSetLocally = true; SetValue(BindingContextProperty, value); }
        }

        public object GetValue(BindableProperty property)
        {
            if (property == null)
                throw new ArgumentNullException(nameof(property));
            if (_values.TryGetValue(property, out var v))
                return v;
            if (property.Creator != null)
                return _values[property] = property.Creator(this);
            return property.DefaultValue;
        }

        public bool IsSet(BindableProperty property) => _values.ContainsKey(property);

        /// <summary>
        /// A null property fails at the IsReadOnly read with a NullReferenceException, where
        /// Xamarin.Forms throws ArgumentNullException.
        /// </summary>
        public void SetValue(BindableProperty property, object value)
        {
            if (property.IsReadOnly)
                throw new InvalidOperationException($"The BindableProperty \"{property.PropertyName}\" is readonly.");
            SetValueCore(property, value, false);
        }

        internal void SetValueCore(BindableProperty property, object value, bool fromBinding, bool fromStyle = false)
        {
            if (fromStyle && IsSet(property) && !FromStyle.Contains(property))
                return;
            if (fromStyle)
                FromStyle.Add(property);
            else
                FromStyle.Remove(property);
            if (!fromBinding && !fromStyle && _bindings.TryGetValue(property, out var be) && be.RealMode == BindingMode.OneWay)
                RemoveBinding(property);
            // A value that cannot convert makes Convert throw here; Xamarin.Forms instead logs a
            // warning and leaves the property as it was.
            if (value != null && !property.ReturnType.IsInstanceOfType(value))
                value = BindingExpression.Convert(value, property.ReturnType, property.DefaultValue);
            if (property.Validate != null && !property.Validate(this, value))
                throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            if (property.Coerce != null)
                value = property.Coerce(this, value);
            var old = GetValue(property);
            if (Equals(old, value))
            {
                _values[property] = value;
                return;
            }
            property.Changing?.Invoke(this, old, value);
            _values[property] = value;
            property.Changed?.Invoke(this, old, value);
            OnPropertyChanged(property.PropertyName);
            if (!fromBinding && _bindings.TryGetValue(property, out be))
                be.PushBack(value);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (binding == null)
                throw new ArgumentNullException(nameof(binding));
            RemoveBinding(targetProperty);
            // Only Binding is supported: any other BindingBase subclass fails this cast with
            // InvalidCastException, while Xamarin.Forms accepts its other binding kinds.
            var be = new BindingExpression(this, targetProperty, (Binding)binding);
            _bindings[targetProperty] = be;
            be.Apply();
        }

        public void RemoveBinding(BindableProperty property)
        {
            if (_bindings.TryGetValue(property, out var be))
            {
                be.Detach();
                _bindings.Remove(property);
            }
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable.ContextSetLocally)
                return;
            bindable.SetValueCore(BindingContextProperty, value, true);
        }

        void BindingContextChangedCore()
        {
            foreach (var be in _bindings.Values.ToList())
                if (be.Binding.Source == null)
                    be.Apply();
            OnBindingContextChanged();
        }

        protected virtual void OnBindingContextChanged()
        {
            BindingContextChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public Binding() { }

        /// <summary>
        /// A null or blank path is accepted here, and a blank one binds to the source itself,
        /// whereas the Xamarin.Forms constructor throws for both.
        /// </summary>
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; set; }
        public object Source { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }

        internal object Evaluate(object source)
        {
            return BindingExpression.Walk(source, BindingExpression.Parse(Path), null, out var v) ? v : null;
        }
    }

    // A binding applied to one target property: follows the path, listens to INotifyPropertyChanged along it.
    sealed class BindingExpression
    {
        internal struct Part
        {
            public string Name;
            public string Index;
        }

        readonly BindableObject _target;
        readonly BindableProperty _property;
        internal readonly Binding Binding;
        readonly Part[] _parts;
        readonly List<(INotifyPropertyChanged, PropertyChangedEventHandler)> _subs = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        bool _pushing;

        public BindingExpression(BindableObject target, BindableProperty property, Binding binding)
        {
            _target = target;
            _property = property;
            Binding = binding;
            _parts = Parse(binding.Path);
        }

        internal BindingMode RealMode => Binding.Mode == BindingMode.Default ? _property.DefaultBindingMode : Binding.Mode;

        internal static Part[] Parse(string path)
        {
            var parts = new List<Part>();
            if (string.IsNullOrWhiteSpace(path) || path.Trim() == ".")
                return parts.ToArray();
            foreach (var raw in path.Trim().Split('.'))
            {
                var s = raw.Trim();
                var b = s.IndexOf('[');
                if (b < 0)
                {
                    parts.Add(new Part { Name = s });
                    continue;
                }
                if (b > 0)
                    parts.Add(new Part { Name = s.Substring(0, b) });
                while (b >= 0)
                {
                    var e = s.IndexOf(']', b);
                    parts.Add(new Part { Index = s.Substring(b + 1, e - b - 1).Trim() });
                    b = s.IndexOf('[', e);
                }
            }
            return parts.ToArray();
        }

        object Source => Binding.Source ?? _target.BindingContext;

        public void Apply()
        {
            Detach();
            var mode = RealMode;
            if (mode == BindingMode.OneWayToSource)
            {
                PushBack(_target.GetValue(_property));
                return;
            }
            var ok = Walk(Source, _parts, mode == BindingMode.OneTime ? null : (Action<object, string>)Listen, out var value);
            if (!ok)
                value = Binding.FallbackValue ?? _property.DefaultValue;
            else
            {
                if (Binding.Converter != null)
                    value = Binding.Converter.Convert(value, _property.ReturnType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
                if (Binding.StringFormat != null && value != null)
                    value = string.Format(Binding.StringFormat, value);
                if (value == null && Binding.TargetNullValue != null)
                    value = Binding.TargetNullValue;
            }
            if (value == null && _property.ReturnType.IsValueType && Nullable.GetUnderlyingType(_property.ReturnType) == null)
                value = _property.DefaultValue;
            try
            {
                if (value != null && !_property.ReturnType.IsInstanceOfType(value))
                    value = Convert(value, _property.ReturnType, _property.DefaultValue);
            }
            catch (Exception)
            {
                return; // as Xamarin.Forms: a value that does not convert leaves the target as it is
            }
            _pushing = true;
            try
            {
                _target.SetValueCore(_property, value, true);
            }
            finally
            {
                _pushing = false;
            }
        }

        void Listen(object obj, string name)
        {
            if (!(obj is INotifyPropertyChanged npc))
                return;
            PropertyChangedEventHandler h = (s, e) =>
            {
                var n = e.PropertyName;
                if (string.IsNullOrEmpty(n) || n == name || (name.StartsWith("Item[") && (n == "Item" || n == "Item[]")))
                    FormsPlatform.OnUi(Apply);
            };
            // The handler is held strongly until Detach, so a long-lived source keeps this
            // expression and its target reachable; Xamarin.Forms subscribes through weak proxies
            // instead.
            npc.PropertyChanged += h;
            _subs.Add((npc, h));
        }

        public void Detach()
        {
            foreach (var (npc, h) in _subs)
                npc.PropertyChanged -= h;
            _subs.Clear();
        }

        internal static bool Walk(object obj, Part[] parts, Action<object, string> listen, out object value)
        {
            value = obj;
            for (var i = 0; i < parts.Length; i++)
            {
                if (obj == null)
                    return false;
                var p = parts[i];
                listen?.Invoke(obj, p.Name ?? $"Item[{p.Index}]");
                if (!TryGet(obj, p, out obj))
                    return false;
            }
            value = obj;
            return obj != null || parts.Length > 0;
        }

        static PropertyInfo Indexer(Type t, out object[] args, string index)
        {
            foreach (var pi in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var ps = pi.GetIndexParameters();
                if (ps.Length != 1)
                    continue;
                var pt = ps[0].ParameterType;
                if (pt == typeof(string) || pt == typeof(object))
                {
                    args = new object[] { index };
                    return pi;
                }
                if (pt == typeof(int) && int.TryParse(index, out var n))
                {
                    args = new object[] { n };
                    return pi;
                }
            }
            args = null;
            return null;
        }

        static bool TryGet(object obj, Part p, out object value)
        {
            value = null;
            var t = obj.GetType();
            if (p.Name != null)
            {
                var pi = t.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.FlattenHierarchy, null, null, Type.EmptyTypes, null);
                if (pi == null)
                {
                    var fi = t.GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
                    if (fi == null)
                        return false;
                    value = fi.GetValue(obj);
                    return true;
                }
                value = pi.GetValue(obj);
                return true;
            }
            if (obj is Array arr && int.TryParse(p.Index, out var ai))
            {
                if (ai >= arr.Length)
                    return false;
                value = arr.GetValue(ai);
                return true;
            }
            var ip = Indexer(t, out var args, p.Index);
            if (ip == null)
                return false;
            try
            {
                value = ip.GetValue(obj, args);
            }
            catch (TargetInvocationException)
            {
                return false;
            }
            return true;
        }

        public void PushBack(object value)
        {
            var mode = RealMode;
            if (_pushing || _parts.Length == 0 || !(mode == BindingMode.TwoWay || mode == BindingMode.OneWayToSource))
                return;
            var head = new Part[_parts.Length - 1];
            Array.Copy(_parts, head, head.Length);
            if (!Walk(Source, head, null, out var obj) || obj == null)
                return;
            var last = _parts[_parts.Length - 1];
            if (Binding.Converter != null)
                value = Binding.Converter.ConvertBack(value, typeof(object), Binding.ConverterParameter, CultureInfo.CurrentUICulture);
            object[] args = null;
            var pi = last.Name != null ? obj.GetType().GetProperty(last.Name, BindingFlags.Public | BindingFlags.Instance) : Indexer(obj.GetType(), out args, last.Index);
            if (pi == null || !pi.CanWrite)
                return;
            try
            {
                value = Convert(value, pi.PropertyType, null);
            }
            catch (Exception)
            {
                return;
            }
            _pushing = true;
            try
            {
                pi.SetValue(obj, value, args);
            }
            finally
            {
                _pushing = false;
            }
        }

        internal static object Convert(object value, Type type, object fallback)
        {
            if (value == null)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? (fallback ?? Activator.CreateInstance(type)) : null;
            var u = Nullable.GetUnderlyingType(type) ?? type;
            if (u.IsInstanceOfType(value))
                return value;
            if (u == typeof(string))
                return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            var imp = Xaml.XamlLoader.Implicit(value, u);
            if (imp != null)
                return imp;
            if (value is string s)
                return Xaml.XamlLoader.ConvertString(s, u, null, null);
            if (u.IsEnum && value is IConvertible)
                return Enum.ToObject(u, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(u))
                return System.Convert.ChangeType(value, u, CultureInfo.CurrentCulture);
            throw new InvalidCastException($"Cannot convert {value.GetType()} to {type}");
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, string stringFormat = null)
        {
            self.SetBinding(targetProperty, new Binding(path, mode, converter, stringFormat: stringFormat));
        }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name) { Name = name; }
        public string Name { get; }
    }

    public sealed class NameScope
    {
        readonly Dictionary<string, object> _names = new Dictionary<string, object>();
        internal NameScope Parent;

        public object FindByName(string name)
        {
            for (var s = this; s != null; s = s.Parent)
                if (s._names.TryGetValue(name, out var o))
                    return o;
            return null;
        }

        public void RegisterName(string name, object scopedElement)
        {
            if (_names.ContainsKey(name))
                throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope", nameof(name));
            _names[name] = scopedElement;
        }
    }

    public static class NameScopeExtensions
    {
        public static T FindByName<T>(this Element element, string name)
        {
            for (var e = element; e != null; e = e.Parent)
                if (e.Scope != null)
                    return (T)e.Scope.FindByName(name);
            // With no name scope on the element or any ancestor this returns default(T), where
            // Xamarin.Forms throws InvalidOperationException.
            return default(T);
        }
    }

    public abstract class Element : BindableObject
    {
        Element _parent;
        internal NameScope Scope;

        public static readonly BindableProperty AutomationIdProperty = BindableProperty.P<Element, string>("AutomationId");
        public static readonly BindableProperty ClassIdProperty = BindableProperty.P<Element, string>("ClassId");

        /// <summary>
        /// AutomationId can be set again here; Xamarin.Forms throws InvalidOperationException when
        /// it already has a value.
        /// </summary>
        public string AutomationId { get => (string)GetValue(AutomationIdProperty); set => SetValue(AutomationIdProperty, value); }
        public string ClassId { get => (string)GetValue(ClassIdProperty); set => SetValue(ClassIdProperty, value); }
        public string StyleId { get; set; }

        public Element Parent
        {
            get => _parent;
            set
            {
                if (_parent == value)
                    return;
                _parent = value;
                if (value != null)
                    SetInheritedBindingContext(this, value.BindingContext);
                OnParentSet();
                OnPropertyChanged();
            }
        }

        public Element RealParent => _parent;

        public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        protected virtual void OnParentSet()
        {
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in LogicalChildren.ToList())
                SetInheritedBindingContext(child, BindingContext);
            base.OnBindingContextChanged();
        }

        internal void Adopt(object oldChild, object newChild)
        {
            if (oldChild is Element o && o.Parent == this)
                o.Parent = null;
            if (newChild is Element n)
                n.Parent = this;
        }

        internal static BindingPropertyChangedDelegate Child => (b, o, n) => ((Element)b).Adopt(o, n);
    }

    // A collection whose items get the owner as parent.
    public class ElementCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
        readonly Element _owner;

        internal ElementCollection(Element owner) { _owner = owner; }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _owner?.Adopt(null, item);
        }

        protected override void SetItem(int index, T item)
        {
            _owner?.Adopt(this[index], item);
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            _owner?.Adopt(this[index], null);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var i in this)
                _owner?.Adopt(i, null);
            base.ClearItems();
        }
    }
}
