// Stands in for Xamarin.Forms: templates, cells, ListView and Picker.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Xamarin.Forms
{
    /// <summary>
    /// CreateContent returns null in this stub when LoadTemplate is not set, where Xamarin.Forms
    /// throws an InvalidOperationException.
    /// </summary>
    public class DataTemplate
    {
        public DataTemplate() { }
        public DataTemplate(Func<object> loadTemplate) { LoadTemplate = loadTemplate; }

        public Func<object> LoadTemplate { get; set; }

        public object CreateContent() => LoadTemplate?.Invoke();
    }

    public abstract class Cell : Element
    {
        public event EventHandler Tapped;

        public virtual void OnTapped() => Tapped?.Invoke(this, EventArgs.Empty);
    }

    [ContentProperty("View")]
    public class ViewCell : Cell
    {
        View _view;

        public View View
        {
            get => _view;
            set
            {
                Adopt(_view, value);
                _view = value;
            }
        }

        public override IEnumerable<Element> LogicalChildren => _view == null ? Enumerable.Empty<Element>() : new Element[] { _view };
    }

    // One cell per item of ItemsSource, made from ItemTemplate, with the item as its BindingContext.
    public class ListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.P<ListView, IEnumerable>("ItemsSource", changed: (b, o, n) => ((ListView)b).SourceChanged(o, n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.P<ListView, DataTemplate>("ItemTemplate", changed: (b, o, n) => ((ListView)b).Rebuild());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.P<ListView, object>("SelectedItem", null,
            (b, o, n) => ((ListView)b).ItemSelected?.Invoke(b, new SelectedItemChangedEventArgs(n, ((ListView)b)._items.IndexOf(n))), BindingMode.OneWayToSource);
        public static readonly BindableProperty HasUnevenRowsProperty = BindableProperty.P<ListView, bool>("HasUnevenRows");
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.P<ListView, SeparatorVisibility>("SeparatorVisibility");
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.P<ListView, bool>("IsRefreshing", false, null, BindingMode.TwoWay);

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }
        public SeparatorVisibility SeparatorVisibility { get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty); set => SetValue(SeparatorVisibilityProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }

        readonly List<Cell> _cells = new List<Cell>();
        readonly List<object> _items = new List<object>();

        public IReadOnlyList<Cell> Cells => _cells;

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        void SourceChanged(object o, object n)
        {
            if (o is INotifyCollectionChanged oc)
                oc.CollectionChanged -= OnCollectionChanged;
            if (n is INotifyCollectionChanged nc)
                nc.CollectionChanged += OnCollectionChanged;
            Rebuild();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => FormsPlatform.OnUi(Rebuild);

        void Rebuild()
        {
            foreach (var c in _cells)
                c.Parent = null;
            _cells.Clear();
            _items.Clear();
            if (ItemsSource == null)
                return;
            foreach (var item in ItemsSource)
            {
                // With no ItemTemplate, this stub wraps a Label of the item's ToString text in a
                // ViewCell, where Xamarin.Forms gives each item a TextCell. In this stub the cells
                // are all built at once, whenever the source or template changes, and each one's
                // BindingContext is set to its item.
                var content = ItemTemplate?.CreateContent() ?? new Label { Text = item?.ToString() };
                var cell = content as Cell ?? new ViewCell { View = (View)content };
                cell.BindingContext = item;
                cell.Parent = this;
                _items.Add(item);
                _cells.Add(cell);
            }
        }

        public override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(_cells);

        // A user's tap on row `index`: selects the item, then raises ItemTapped.
        public void NotifyRowTapped(int index)
        {
            var item = _items[index];
            SetValueCore(SelectedItemProperty, item, false);
            _cells[index].OnTapped();
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(null, item, index));
        }
    }

    public class Picker : View
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.P<Picker, string>("Title");
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.P<Picker, IList>("ItemsSource", changed: (b, o, n) => ((Picker)b).SourceChanged(o, n));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create("SelectedIndex", typeof(int), typeof(Picker), -1, BindingMode.TwoWay,
            coerceValue: (b, v) => ((Picker)b).Clamp((int)v), propertyChanged: (b, o, n) => ((Picker)b).IndexChanged());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.P<Picker, object>("SelectedItem", null,
            (b, o, n) => ((Picker)b).ItemChanged(n), BindingMode.TwoWay);

        readonly ObservableCollection<string> _items = new ObservableCollection<string>();
        BindingBase _display;

        public Picker()
        {
            _items.CollectionChanged += (s, e) =>
            {
                if (ItemsSource == null)
                    SelectedIndex = Clamp(SelectedIndex);
            };
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public IList<string> Items => _items;

        public BindingBase ItemDisplayBinding
        {
            get => _display;
            set
            {
                _display = value;
                ResetItems();
            }
        }

        public event EventHandler SelectedIndexChanged;

        int Clamp(int i) => i < -1 ? -1 : i >= _items.Count ? _items.Count - 1 : i;

        void SourceChanged(object o, object n)
        {
            if (o is INotifyCollectionChanged oc)
                oc.CollectionChanged -= OnSourceCollectionChanged;
            if (n is INotifyCollectionChanged nc)
                nc.CollectionChanged += OnSourceCollectionChanged;
            ResetItems();
        }

        void OnSourceCollectionChanged(object s, NotifyCollectionChangedEventArgs e) => FormsPlatform.OnUi(ResetItems);

        void ResetItems()
        {
            if (ItemsSource == null)
                return;
            _items.Clear();
            foreach (var item in ItemsSource)
                _items.Add(Display(item));
            SelectedIndex = Clamp(SelectedIndex);
            IndexChanged(false);
        }

        string Display(object item)
        {
            if (_display is Binding b)
                return b.Evaluate(item)?.ToString() ?? "";
            return item?.ToString() ?? "";
        }

        bool _syncing;

        void IndexChanged(bool raise = true)
        {
            if (_syncing)
                return;
            _syncing = true;
            var i = SelectedIndex;
            SelectedItem = i < 0 ? null : ItemsSource != null ? (i < ItemsSource.Count ? ItemsSource[i] : null) : _items[i];
            _syncing = false;
            if (raise)
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        void ItemChanged(object item)
        {
            if (_syncing)
                return;
            _syncing = true;
            SelectedIndex = ItemsSource != null ? ItemsSource.IndexOf(item) : _items.IndexOf(item as string);
            _syncing = false;
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
