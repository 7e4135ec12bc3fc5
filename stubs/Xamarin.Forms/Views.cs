// Stands in for Xamarin.Forms: visual elements, views and gesture recognizers (no drawing).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class VisualElement : Element
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.P<VisualElement, bool>("IsVisible", true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.P<VisualElement, bool>("IsEnabled", true);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.P<VisualElement, double>("WidthRequest", -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.P<VisualElement, double>("HeightRequest", -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.P<VisualElement, double>("MinimumHeightRequest", -1d);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.P<VisualElement, Color>("BackgroundColor", Color.Default);
        public static readonly BindableProperty OpacityProperty = BindableProperty.P<VisualElement, double>("Opacity", 1d);
        public static readonly BindableProperty ScaleProperty = BindableProperty.P<VisualElement, double>("Scale", 1d);
        public static readonly BindableProperty AnchorXProperty = BindableProperty.P<VisualElement, double>("AnchorX", .5d);
        public static readonly BindableProperty AnchorYProperty = BindableProperty.P<VisualElement, double>("AnchorY", .5d);
        public static readonly BindableProperty InputTransparentProperty = BindableProperty.P<VisualElement, bool>("InputTransparent");
        public static readonly BindableProperty FlowDirectionProperty = BindableProperty.P<VisualElement, FlowDirection>("FlowDirection");
        public static readonly BindableProperty StyleProperty = BindableProperty.P<VisualElement, Style>("Style", changed: (b, o, n) => ((Style)n)?.ApplyTo(b));

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public double Scale { get => (double)GetValue(ScaleProperty); set => SetValue(ScaleProperty, value); }
        public double AnchorX { get => (double)GetValue(AnchorXProperty); set => SetValue(AnchorXProperty, value); }
        public double AnchorY { get => (double)GetValue(AnchorYProperty); set => SetValue(AnchorYProperty, value); }
        public bool InputTransparent { get => (bool)GetValue(InputTransparentProperty); set => SetValue(InputTransparentProperty, value); }
        public FlowDirection FlowDirection { get => (FlowDirection)GetValue(FlowDirectionProperty); set => SetValue(FlowDirectionProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        public bool IsFocused { get; private set; }

        ResourceDictionary _resources;
        internal ResourceDictionary ResourcesOrNull => _resources;

        public ResourceDictionary Resources
        {
            get => _resources ?? (_resources = new ResourceDictionary());
            set => _resources = value;
        }

        public Rectangle Bounds { get; private set; } = new Rectangle(0, 0, -1, -1);
        public double X => Bounds.X;
        public double Y => Bounds.Y;
        public double Width => Bounds.Width;
        public double Height => Bounds.Height;

        public INavigation Navigation => new NavigationProxy(this);

        public event EventHandler<FocusEventArgs> Focused;
        public event EventHandler<FocusEventArgs> Unfocused;
        public event EventHandler SizeChanged;

        internal void SetFocused(bool focused)
        {
            IsFocused = focused;
            (focused ? Focused : Unfocused)?.Invoke(this, new FocusEventArgs(this, focused));
        }

        public void Layout(Rectangle bounds)
        {
            var old = Bounds;
            Bounds = bounds;
            if (old.Width != bounds.Width || old.Height != bounds.Height)
            {
                OnSizeAllocated(bounds.Width, bounds.Height);
                SizeChanged?.Invoke(this, EventArgs.Empty);
            }
            LayoutChildren(bounds);
        }

        internal virtual void LayoutChildren(Rectangle bounds)
        {
        }

        protected virtual void OnSizeAllocated(double width, double height)
        {
        }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.P<View, Thickness>("Margin");
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.P<View, LayoutOptions>("HorizontalOptions", LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.P<View, LayoutOptions>("VerticalOptions", LayoutOptions.Fill);

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }

        public View()
        {
            GestureRecognizers = new ElementCollection<IGestureRecognizer>(this);
        }

        public IList<IGestureRecognizer> GestureRecognizers { get; }

        public override IEnumerable<Element> LogicalChildren => GestureRecognizers.OfType<Element>();
    }

    public interface IGestureRecognizer
    {
    }

    public class GestureRecognizer : Element, IGestureRecognizer
    {
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.P<TapGestureRecognizer, ICommand>("Command");
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.P<TapGestureRecognizer, object>("CommandParameter");

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }

        public event EventHandler Tapped;

        public void SendTapped(View sender)
        {
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter))
                cmd.Execute(CommandParameter);
            Tapped?.Invoke(sender, new TappedEventArgs(CommandParameter));
        }
    }

    [ContentProperty("Text")]
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.P<Label, string>("Text");
        public static readonly BindableProperty TextColorProperty = BindableProperty.P<Label, Color>("TextColor", Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.P<Label, double>("FontSize", 14d);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.P<Label, FontAttributes>("FontAttributes");
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.P<Label, TextAlignment>("HorizontalTextAlignment");
        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.P<Label, TextAlignment>("VerticalTextAlignment");
        public static readonly BindableProperty LineBreakModeProperty = BindableProperty.P<Label, LineBreakMode>("LineBreakMode", LineBreakMode.WordWrap);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public TextAlignment HorizontalTextAlignment { get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty); set => SetValue(HorizontalTextAlignmentProperty, value); }
        public TextAlignment VerticalTextAlignment { get => (TextAlignment)GetValue(VerticalTextAlignmentProperty); set => SetValue(VerticalTextAlignmentProperty, value); }
        public LineBreakMode LineBreakMode { get => (LineBreakMode)GetValue(LineBreakModeProperty); set => SetValue(LineBreakModeProperty, value); }
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.P<Button, string>("Text");
        public static readonly BindableProperty TextColorProperty = BindableProperty.P<Button, Color>("TextColor", Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.P<Button, double>("FontSize", 14d);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.P<Button, FontAttributes>("FontAttributes");
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.P<Button, string>("FontFamily");
        public static readonly BindableProperty BorderColorProperty = BindableProperty.P<Button, Color>("BorderColor", Color.Default);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.P<Button, double>("BorderWidth", -1d);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.P<Button, int>("CornerRadius", -1);
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.P<Button, ImageSource>("ImageSource");
        public static readonly BindableProperty PaddingProperty = BindableProperty.P<Button, Thickness>("Padding");
        public static readonly BindableProperty CommandProperty = BindableProperty.P<Button, ICommand>("Command");
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.P<Button, object>("CommandParameter");
        public static readonly BindableProperty ContentLayoutProperty = BindableProperty.P<Button, ButtonContentLayout>("ContentLayout");

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public Color BorderColor { get => (Color)GetValue(BorderColorProperty); set => SetValue(BorderColorProperty, value); }
        public double BorderWidth { get => (double)GetValue(BorderWidthProperty); set => SetValue(BorderWidthProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        [Obsolete("BorderRadius is obsolete as of 2.5.0. Please use CornerRadius instead.")]
        public int BorderRadius { get => CornerRadius; set => CornerRadius = value; }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        [Obsolete("Image is obsolete as of 4.0.0. Please use ImageSource instead.")]
        public FileImageSource Image { get => ImageSource as FileImageSource; set => ImageSource = value; }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public ButtonContentLayout ContentLayout { get => (ButtonContentLayout)GetValue(ContentLayoutProperty); set => SetValue(ContentLayoutProperty, value); }

        public event EventHandler Clicked;

        public void SendClicked()
        {
            if (!IsEnabled)
                return;
            var cmd = Command;
            if (cmd != null && cmd.CanExecute(CommandParameter))
                cmd.Execute(CommandParameter);
            Clicked?.Invoke(this, EventArgs.Empty);
        }

        public sealed class ButtonContentLayout
        {
            public enum ImagePosition { Left, Top, Right, Bottom }

            public ButtonContentLayout(ImagePosition position, double spacing)
            {
                Position = position;
                Spacing = spacing;
            }

            public ImagePosition Position { get; }
            public double Spacing { get; }
        }
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.P<Image, ImageSource>("Source", changed: Child);
        public static readonly BindableProperty AspectProperty = BindableProperty.P<Image, Aspect>("Aspect");

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public Aspect Aspect { get => (Aspect)GetValue(AspectProperty); set => SetValue(AspectProperty, value); }
    }

    public class BoxView : View
    {
        public static readonly BindableProperty ColorProperty = BindableProperty.P<BoxView, Color>("Color", Color.Default);
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BindableProperty.P<ActivityIndicator, bool>("IsRunning");
        public static readonly BindableProperty ColorProperty = BindableProperty.P<ActivityIndicator, Color>("Color", Color.Default);
        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    public class InputView : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.P<InputView, string>("Text", null,
            (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)), BindingMode.TwoWay);
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.P<InputView, string>("Placeholder");
        public static readonly BindableProperty TextColorProperty = BindableProperty.P<InputView, Color>("TextColor", Color.Default);
        public static readonly BindableProperty KeyboardProperty = BindableProperty.P<InputView, Keyboard>("Keyboard", Keyboard.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.P<InputView, double>("FontSize", 14d);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Keyboard Keyboard { get => (Keyboard)GetValue(KeyboardProperty); set => SetValue(KeyboardProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler Completed;

        public void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class Entry : InputView
    {
        public static readonly BindableProperty IsPasswordProperty = BindableProperty.P<Entry, bool>("IsPassword");
        public bool IsPassword { get => (bool)GetValue(IsPasswordProperty); set => SetValue(IsPasswordProperty, value); }
    }

    public class Editor : InputView
    {
    }

    public class CheckBox : View
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.P<CheckBox, bool>("IsChecked", false,
            (b, o, n) => ((CheckBox)b).CheckedChanged?.Invoke(b, new CheckedChangedEventArgs((bool)n)), BindingMode.TwoWay);

        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }

        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;
    }

    public class DatePicker : View
    {
        /// <summary>
        /// Only the time of day is dropped here. Xamarin.Forms also keeps Date between MinimumDate
        /// and MaximumDate, which this stub does not have.
        /// </summary>
        public static readonly BindableProperty DateProperty = BindableProperty.Create("Date", typeof(DateTime), typeof(DatePicker), DateTime.Today, BindingMode.TwoWay,
            coerceValue: (b, v) => ((DateTime)v).Date, propertyChanged: (b, o, n) => ((DatePicker)b).DateSelected?.Invoke(b, new DateChangedEventArgs((DateTime)o, (DateTime)n)));

        public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }

        public event EventHandler<DateChangedEventArgs> DateSelected;
    }

    public class WebView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.P<WebView, WebViewSource>("Source");

        public WebViewSource Source { get => (WebViewSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }

        public event EventHandler<WebNavigatingEventArgs> Navigating;
        public event EventHandler<WebNavigatedEventArgs> Navigated;

        public void SendNavigating(WebNavigatingEventArgs args) => Navigating?.Invoke(this, args);
        public void SendNavigated(WebNavigatedEventArgs args) => Navigated?.Invoke(this, args);
    }

    public class Easing
    {
        /// <summary>
        /// The easing function is dropped in this stub. Xamarin.Forms keeps it and applies it
        /// through Ease, so any Easing built here, Linear included, maps nothing.
        /// </summary>
        public Easing(Func<double, double> easingFunc) { }
        public static readonly Easing Linear = new Easing(x => x);
    }

    public static class ViewExtensions
    {
        // Ends at once: nothing is drawn.
        public static Task<bool> LayoutTo(this VisualElement view, Rectangle bounds, uint length = 250, Easing easing = null)
        {
            // The length and easing arguments are ignored and the final bounds are applied in one
            // step. The task's true result is what Xamarin.Forms gives only when the animation is
            // cancelled.
            view.Layout(bounds);
            return Task.FromResult(true);
        }
    }
}
