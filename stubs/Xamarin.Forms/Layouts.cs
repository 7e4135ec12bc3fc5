// Stands in for Xamarin.Forms: layouts and content views (children kept, nothing measured).
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    /// <summary>
    /// Each layout holds its children and bindable properties, with plain accessors over GetValue
    /// and SetValue. Layout&lt;T&gt; builds its Children through the overridable CreateChildren,
    /// and AbsoluteLayout overrides it with a list whose Add sets bounds and flags before adding.
    /// ContentView and ScrollView append their single Content to LogicalChildren only when it is
    /// set.
    /// </summary>
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.P<Layout, Thickness>("Padding");
        public static readonly BindableProperty IsClippedToBoundsProperty = BindableProperty.P<Layout, bool>("IsClippedToBounds");
        public static readonly BindableProperty CascadeInputTransparentProperty = BindableProperty.P<Layout, bool>("CascadeInputTransparent", true);

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public bool IsClippedToBounds { get => (bool)GetValue(IsClippedToBoundsProperty); set => SetValue(IsClippedToBoundsProperty, value); }
        public bool CascadeInputTransparent { get => (bool)GetValue(CascadeInputTransparentProperty); set => SetValue(CascadeInputTransparentProperty, value); }
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout() { Children = CreateChildren(); }

        internal virtual IList<T> CreateChildren() => new ElementCollection<T>(this);

        public IList<T> Children { get; }

        public override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(Children);
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.P<StackLayout, StackOrientation>("Orientation");
        public static readonly BindableProperty SpacingProperty = BindableProperty.P<StackLayout, double>("Spacing", 6d);

        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    public sealed class RowDefinition : BindableObject
    {
        public static readonly BindableProperty HeightProperty = BindableProperty.P<RowDefinition, GridLength>("Height", GridLength.Star);
        public RowDefinition() { }
        public RowDefinition(GridLength height) { Height = height; }
        public GridLength Height { get => (GridLength)GetValue(HeightProperty); set => SetValue(HeightProperty, value); }
    }

    public sealed class ColumnDefinition : BindableObject
    {
        public static readonly BindableProperty WidthProperty = BindableProperty.P<ColumnDefinition, GridLength>("Width", GridLength.Star);
        public ColumnDefinition() { }
        public ColumnDefinition(GridLength width) { Width = width; }
        public GridLength Width { get => (GridLength)GetValue(WidthProperty); set => SetValue(WidthProperty, value); }
    }

    public sealed class RowDefinitionCollection : List<RowDefinition>
    {
    }

    public sealed class ColumnDefinitionCollection : List<ColumnDefinition>
    {
    }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);

        /// <summary>
        /// Here RowDefinitions and ColumnDefinitions are plain settable lists, unlike
        /// Xamarin.Forms, where both are bindable properties whose changes invalidate the grid's
        /// layout.
        /// </summary>
        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();

        public static int GetRow(BindableObject bindable) => (int)bindable.GetValue(RowProperty);
        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
        public static int GetColumn(BindableObject bindable) => (int)bindable.GetValue(ColumnProperty);
        public static void SetColumn(BindableObject bindable, int value) => bindable.SetValue(ColumnProperty, value);
    }

    public interface IAbsoluteList<T> : IList<T> where T : View
    {
        void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None);
    }

    public class AbsoluteLayout : Layout<View>
    {
        public static readonly BindableProperty LayoutFlagsProperty = BindableProperty.CreateAttached("LayoutFlags", typeof(AbsoluteLayoutFlags), typeof(AbsoluteLayout), AbsoluteLayoutFlags.None);
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rectangle), typeof(AbsoluteLayout), new Rectangle(0, 0, AutoSize, AutoSize));
        public static double AutoSize = -1;

        sealed class AbsoluteList : ElementCollection<View>, IAbsoluteList<View>
        {
            internal AbsoluteList(Element owner) : base(owner) { }

            public void Add(View view, Rectangle bounds, AbsoluteLayoutFlags flags = AbsoluteLayoutFlags.None)
            {
                SetLayoutBounds(view, bounds);
                SetLayoutFlags(view, flags);
                Add(view);
            }
        }

        internal override IList<View> CreateChildren() => new AbsoluteList(this);

        public new IAbsoluteList<View> Children => (IAbsoluteList<View>)base.Children;

        public static AbsoluteLayoutFlags GetLayoutFlags(BindableObject bindable) => (AbsoluteLayoutFlags)bindable.GetValue(LayoutFlagsProperty);
        public static void SetLayoutFlags(BindableObject bindable, AbsoluteLayoutFlags flags) => bindable.SetValue(LayoutFlagsProperty, flags);
        public static Rectangle GetLayoutBounds(BindableObject bindable) => (Rectangle)bindable.GetValue(LayoutBoundsProperty);
        public static void SetLayoutBounds(BindableObject bindable, Rectangle bounds) => bindable.SetValue(LayoutBoundsProperty, bounds);
    }

    public class FlexLayout : Layout<View>
    {
        public static readonly BindableProperty DirectionProperty = BindableProperty.P<FlexLayout, FlexDirection>("Direction", FlexDirection.Row);
        public static readonly BindableProperty WrapProperty = BindableProperty.P<FlexLayout, FlexWrap>("Wrap");
        public static readonly BindableProperty JustifyContentProperty = BindableProperty.P<FlexLayout, FlexJustify>("JustifyContent", FlexJustify.Start);
        public static readonly BindableProperty AlignItemsProperty = BindableProperty.P<FlexLayout, FlexAlignItems>("AlignItems");
        public static readonly BindableProperty BasisProperty = BindableProperty.CreateAttached("Basis", typeof(FlexBasis), typeof(FlexLayout), FlexBasis.Auto);
        public static readonly BindableProperty GrowProperty = BindableProperty.CreateAttached("Grow", typeof(float), typeof(FlexLayout), 0f);

        public FlexDirection Direction { get => (FlexDirection)GetValue(DirectionProperty); set => SetValue(DirectionProperty, value); }
        public FlexWrap Wrap { get => (FlexWrap)GetValue(WrapProperty); set => SetValue(WrapProperty, value); }
        public FlexJustify JustifyContent { get => (FlexJustify)GetValue(JustifyContentProperty); set => SetValue(JustifyContentProperty, value); }
        public FlexAlignItems AlignItems { get => (FlexAlignItems)GetValue(AlignItemsProperty); set => SetValue(AlignItemsProperty, value); }

        public static FlexBasis GetBasis(BindableObject bindable) => (FlexBasis)bindable.GetValue(BasisProperty);
        public static void SetBasis(BindableObject bindable, FlexBasis value) => bindable.SetValue(BasisProperty, value);
        public static float GetGrow(BindableObject bindable) => (float)bindable.GetValue(GrowProperty);
        public static void SetGrow(BindableObject bindable, float value) => bindable.SetValue(GrowProperty, value);
    }

    /// <summary>
    /// ContentView here derives directly from Layout, unlike Xamarin.Forms, where it derives from
    /// TemplatedView and so supports ControlTemplate.
    /// </summary>
    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.P<ContentView, View>("Content", changed: Child);

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        public override IEnumerable<Element> LogicalChildren => Content == null ? base.LogicalChildren : base.LogicalChildren.Concat(new[] { Content });
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty BorderColorProperty = BindableProperty.P<Frame, Color>("BorderColor", Color.Default);
        public static readonly BindableProperty HasShadowProperty = BindableProperty.P<Frame, bool>("HasShadow", true);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.P<Frame, float>("CornerRadius", -1f);

        public Frame() { SetValueCore(PaddingProperty, new Thickness(20), false, true); }

        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public bool HasShadow { get => (bool)GetValue(HasShadowProperty); set => SetValue(HasShadowProperty, value); }
        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
    }

    [ContentProperty("Content")]
    public class ScrollView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.P<ScrollView, View>("Content", changed: Child);
        public static readonly BindableProperty OrientationProperty = BindableProperty.P<ScrollView, ScrollOrientation>("Orientation");
        public static readonly BindableProperty HorizontalScrollBarVisibilityProperty = BindableProperty.P<ScrollView, ScrollBarVisibility>("HorizontalScrollBarVisibility");
        public static readonly BindableProperty VerticalScrollBarVisibilityProperty = BindableProperty.P<ScrollView, ScrollBarVisibility>("VerticalScrollBarVisibility");

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ScrollOrientation Orientation { get => (ScrollOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public ScrollBarVisibility HorizontalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); set => SetValue(HorizontalScrollBarVisibilityProperty, value); }
        public ScrollBarVisibility VerticalScrollBarVisibility { get => (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); set => SetValue(VerticalScrollBarVisibilityProperty, value); }
        public double ScrollX { get; private set; }
        public double ScrollY { get; private set; }

        public event System.EventHandler<ScrolledEventArgs> Scrolled;

        public override IEnumerable<Element> LogicalChildren => Content == null ? base.LogicalChildren : base.LogicalChildren.Concat(new[] { Content });

        public void SetScrolledPosition(double x, double y)
        {
            ScrollX = x;
            ScrollY = y;
            Scrolled?.Invoke(this, new ScrolledEventArgs(x, y));
        }

        /// <summary>
        /// This stub ignores animated, sets the position at once, raises Scrolled synchronously and
        /// returns a completed task, unlike Xamarin.Forms, which hands the request to the platform
        /// renderer and completes the task only when the scroll ends.
        /// </summary>
        public Task ScrollToAsync(double x, double y, bool animated)
        {
            SetScrolledPosition(x, y);
            return Task.CompletedTask;
        }
    }
}
