// Stand-in for Xamarin.Forms: the element tree, views and layouts that the app builds. Values are kept, not laid out or drawn.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public class Element : BindableObject
    {
        Element parent;

        public Element Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                if (value != null)
                {
                    SetInheritedBindingContext(value.BindingContext);
                }
            }
        }

        // The children the element holds: the host walks them, and the binding context flows down them.
        public virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var child in LogicalChildren.ToList())
            {
                child.SetInheritedBindingContext(BindingContext);
            }
        }

        protected void Adopt(Element child)
        {
            if (child != null)
            {
                child.Parent = this;
            }
        }
    }

    public class ElementCollection<T> : Collection<T> where T : Element
    {
        readonly Element owner;

        public ElementCollection(Element owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            item.Parent = owner;
        }
    }

    public class VisualElement : Element
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1.0);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1.0);
        Style style;

        public Color BackgroundColor { get { return (Color)GetValue(BackgroundColorProperty); } set { SetValue(BackgroundColorProperty, value); } }
        public bool IsVisible { get { return (bool)GetValue(IsVisibleProperty); } set { SetValue(IsVisibleProperty, value); } }
        public bool IsEnabled { get { return (bool)GetValue(IsEnabledProperty); } set { SetValue(IsEnabledProperty, value); } }
        public double HeightRequest { get { return (double)GetValue(HeightRequestProperty); } set { SetValue(HeightRequestProperty, value); } }
        public double WidthRequest { get { return (double)GetValue(WidthRequestProperty); } set { SetValue(WidthRequestProperty, value); } }
        public double Width { get; protected set; } = -1;
        public double Height { get; protected set; } = -1;
        public double Scale { get; set; } = 1;
        public double Rotation { get; set; }
        public bool IsFocused { get; private set; }

        public Style Style
        {
            get { return style; }
            set
            {
                style = value;
                if (value != null)
                {
                    value.Apply(this);
                }
            }
        }

        public event EventHandler<FocusEventArgs> Focused;

        /// <summary>
        /// Unlike Xamarin.Forms, which asks the platform for focus and returns whether it was
        /// taken, this always sets IsFocused, raises Focused and returns true.
        /// </summary>
        public bool Focus()
        {
            IsFocused = true;
            Focused?.Invoke(this, new FocusEventArgs(this, true));
            return true;
        }

        /// <summary>
        /// Unlike Xamarin.Forms, which animates over length milliseconds with the easing curve,
        /// this sets Scale at once, ignores length and easing, and returns an already completed
        /// task.
        /// </summary>
        public Task<bool> ScaleTo(double scale, uint length = 250, Easing easing = null)
        {
            Scale = scale;
            return Task.FromResult(true);
        }

        /// <summary>
        /// Like ScaleTo, this sets Rotation at once and ignores length and easing, where
        /// Xamarin.Forms animates the rotation over time.
        /// </summary>
        public Task<bool> RotateTo(double rotation, uint length = 250, Easing easing = null)
        {
            Rotation = rotation;
            return Task.FromResult(true);
        }
    }

    public interface IGestureRecognizer
    {
    }

    public class TapGestureRecognizer : Element, IGestureRecognizer
    {
        public event EventHandler Tapped;

        /// <summary>
        /// Only Tapped is raised here, and no tap count or command is checked as Xamarin.Forms
        /// does.
        /// </summary>
        public void SendTapped(View sender)
        {
            Tapped?.Invoke(sender, EventArgs.Empty);
        }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        public Thickness Margin { get { return (Thickness)GetValue(MarginProperty); } set { SetValue(MarginProperty, value); } }
        public LayoutOptions HorizontalOptions { get { return (LayoutOptions)GetValue(HorizontalOptionsProperty); } set { SetValue(HorizontalOptionsProperty, value); } }
        public LayoutOptions VerticalOptions { get { return (LayoutOptions)GetValue(VerticalOptionsProperty); } set { SetValue(VerticalOptionsProperty, value); } }
        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    public abstract class Layout : View
    {
        public Thickness Padding { get; set; }
    }

    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout()
        {
            Children = new ElementCollection<T>(this);
        }

        public IList<T> Children { get; protected set; }

        public override IEnumerable<Element> LogicalChildren => Children;
    }

    public class StackLayout : Layout<View>
    {
        public StackOrientation Orientation { get; set; }
        public double Spacing { get; set; } = 6;
    }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.Create("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.Create("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.Create("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.Create("ColumnSpan", typeof(int), typeof(Grid), 1);

        public Grid()
        {
            Children = new GridChildren(this);
        }

        public new GridChildren Children { get { return (GridChildren)base.Children; } private set { base.Children = value; } }
        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();
        public double RowSpacing { get; set; } = 6;
        public double ColumnSpacing { get; set; } = 6;

        public static void SetRow(BindableObject bindable, int value) { bindable.SetValue(RowProperty, value); }
        public static void SetColumn(BindableObject bindable, int value) { bindable.SetValue(ColumnProperty, value); }
        public static void SetRowSpan(BindableObject bindable, int value) { bindable.SetValue(RowSpanProperty, value); }
        public static void SetColumnSpan(BindableObject bindable, int value) { bindable.SetValue(ColumnSpanProperty, value); }

        public class GridChildren : ElementCollection<View>
        {
            public GridChildren(Element owner) : base(owner)
            {
            }

            public void Add(View view, int left, int top)
            {
                SetColumn(view, left);
                SetRow(view, top);
                base.Add(view);
            }
        }
    }

    public class ScrollView : Layout
    {
        View content;

        public View Content { get { return content; } set { content = value; Adopt(value); } }
        public ScrollOrientation Orientation { get; set; }

        public override IEnumerable<Element> LogicalChildren => content == null ? Enumerable.Empty<Element>() : new Element[] { content };
    }

    public class Constraint
    {
        public Func<RelativeLayout, double> Measure { get; private set; }

        public static Constraint Constant(double size)
        {
            return new Constraint { Measure = p => size };
        }

        public static Constraint RelativeToParent(Func<RelativeLayout, double> measure)
        {
            return new Constraint { Measure = measure };
        }
    }

    // Constraints are kept, not evaluated.
    public class RelativeLayout : Layout<View>
    {
        public RelativeLayout()
        {
            Children = new RelativeChildren(this);
        }

        public new RelativeChildren Children { get { return (RelativeChildren)base.Children; } private set { base.Children = value; } }

        public class RelativeChildren : ElementCollection<View>
        {
            public RelativeChildren(Element owner) : base(owner)
            {
            }

            public IDictionary<View, Constraint[]> Constraints { get; } = new Dictionary<View, Constraint[]>();

            public void Add(View view, Constraint xConstraint = null, Constraint yConstraint = null, Constraint widthConstraint = null, Constraint heightConstraint = null)
            {
                Constraints[view] = new[] { xConstraint, yConstraint, widthConstraint, heightConstraint };
                base.Add(view);
            }
        }
    }
}
