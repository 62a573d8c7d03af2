// Stand-in for Xamarin.Forms: the controls, cells and list that the app uses. The host raises their events through the Send methods.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label));
        public static readonly BindableProperty FormattedTextProperty = BindableProperty.Create(nameof(FormattedText), typeof(FormattedString), typeof(Label));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Label), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Label), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Label));
        public static readonly BindableProperty HorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(Label));
        public static readonly BindableProperty VerticalTextAlignmentProperty = BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(Label));

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public FormattedString FormattedText { get { return (FormattedString)GetValue(FormattedTextProperty); } set { SetValue(FormattedTextProperty, value); } }
        public Color TextColor { get { return (Color)GetValue(TextColorProperty); } set { SetValue(TextColorProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontAttributes FontAttributes { get { return (FontAttributes)GetValue(FontAttributesProperty); } set { SetValue(FontAttributesProperty, value); } }
        public TextAlignment HorizontalTextAlignment { get { return (TextAlignment)GetValue(HorizontalTextAlignmentProperty); } set { SetValue(HorizontalTextAlignmentProperty, value); } }
        public TextAlignment VerticalTextAlignment { get { return (TextAlignment)GetValue(VerticalTextAlignmentProperty); } set { SetValue(VerticalTextAlignmentProperty, value); } }
        public LineBreakMode LineBreakMode { get; set; }
        public Thickness Padding { get; set; }
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Button), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Button), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Button));

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public Color TextColor { get { return (Color)GetValue(TextColorProperty); } set { SetValue(TextColorProperty, value); } }
        public double FontSize { get { return (double)GetValue(FontSizeProperty); } set { SetValue(FontSizeProperty, value); } }
        public FontAttributes FontAttributes { get { return (FontAttributes)GetValue(FontAttributesProperty); } set { SetValue(FontAttributesProperty, value); } }

        public event EventHandler Clicked;

        /// <summary>
        /// Only Clicked is raised; Forms buttons also run their Command with its parameter, which
        /// this class does not have.
        /// </summary>
        public void SendClicked()
        {
            if (IsEnabled)
            {
                Clicked?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public class InputView : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(InputView),
            propertyChanged: (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(InputView), Color.Default);

        public string Text { get { return (string)GetValue(TextProperty); } set { SetValue(TextProperty, value); } }
        public Color TextColor { get { return (Color)GetValue(TextColorProperty); } set { SetValue(TextColorProperty, value); } }
        public string Placeholder { get; set; }
        public Keyboard Keyboard { get; set; }
        public double FontSize { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Entry : InputView
    {
    }

    public class SearchBar : InputView
    {
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image));

        public ImageSource Source { get { return (ImageSource)GetValue(SourceProperty); } set { SetValue(SourceProperty, value); } }
        public Aspect Aspect { get; set; }
    }

    public class ActivityIndicator : View
    {
        public bool IsRunning { get; set; }
    }

    public class ProgressBar : View
    {
        public double Progress { get; set; }

        /// <summary>
        /// Progress jumps to the value and the task completes at once, where Forms animates over
        /// length milliseconds with the easing.
        /// </summary>
        public Task<bool> ProgressTo(double value, uint length, Easing easing)
        {
            Progress = value;
            return Task.FromResult(true);
        }
    }

    public class Cell : Element
    {
    }

    public class ViewCell : Cell
    {
        View view;

        public View View { get { return view; } set { view = value; Adopt(value); } }

        public override IEnumerable<Element> LogicalChildren => view == null ? Enumerable.Empty<Element>() : new Element[] { view };
    }

    public class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object group, object item)
        {
            Group = group;
            Item = item;
        }

        public object Group { get; }
        public object Item { get; }
    }

    public class ScrollToRequestedEventArgs : EventArgs
    {
        public ScrollToRequestedEventArgs(object item, ScrollToPosition position, bool shouldAnimate)
        {
            Item = item;
            Position = position;
            ShouldAnimate = shouldAnimate;
        }

        public object Item { get; }
        public ScrollToPosition Position { get; }
        public bool ShouldAnimate { get; }
    }

    // One cell per item of ItemsSource, made from ItemTemplate with the item as its BindingContext.
    public class ListView : View
    {
        IEnumerable itemsSource;
        DataTemplate itemTemplate;

        public ListView()
        {
        }

        /// <summary>
        /// The caching strategy is ignored and every item gets its own cell, where Forms reuses
        /// cells under RecycleElement.
        /// </summary>
        public ListView(ListViewCachingStrategy cachingStrategy)
        {
        }

        public IList<Cell> Cells { get; } = new List<Cell>();
        /// <summary>
        /// Cells are remade only when ItemsSource or ItemTemplate is assigned; unlike Forms,
        /// changes raised by an ObservableCollection are not followed.
        /// </summary>
        public IEnumerable ItemsSource { get { return itemsSource; } set { itemsSource = value; MakeCells(); } }
        public DataTemplate ItemTemplate { get { return itemTemplate; } set { itemTemplate = value; MakeCells(); } }
        public object SelectedItem { get; set; }
        public object Header { get; set; }
        public bool IsPullToRefreshEnabled { get; set; }
        public bool IsRefreshing { get; set; }
        public bool HasUnevenRows { get; set; }
        public Color SeparatorColor { get; set; }
        public SeparatorVisibility SeparatorVisibility { get; set; }

        public override IEnumerable<Element> LogicalChildren => Cells;

        public event EventHandler<ItemTappedEventArgs> ItemTapped;
        public event EventHandler Refreshing;
        public event EventHandler<ScrollToRequestedEventArgs> ScrollToRequested;

        void MakeCells()
        {
            Cells.Clear();
            if (itemsSource == null || itemTemplate == null)
            {
                return;
            }
            foreach (var item in itemsSource)
            {
                var cell = (Cell)itemTemplate.CreateContent();
                cell.BindingContext = item;
                cell.Parent = this;
                Cells.Add(cell);
            }
        }

        public void BeginRefresh()
        {
            SendRefreshing();
        }

        public void EndRefresh()
        {
            IsRefreshing = false;
        }

        public void SendRefreshing()
        {
            // Forms also runs RefreshCommand here, which this list does not have.
            IsRefreshing = true;
            Refreshing?.Invoke(this, EventArgs.Empty);
        }

        // The platform's list scrolls on this request.
        public void ScrollTo(object item, ScrollToPosition position, bool animated)
        {
            ScrollToRequested?.Invoke(this, new ScrollToRequestedEventArgs(item, position, animated));
        }
    }
}
