// Stand-in for Xamarin.Forms: the value types, enums and services that the app calls. No layout, no drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public enum FontAttributes { None, Bold, Italic }
    public enum TextAlignment { Start, Center, End }
    public enum LineBreakMode { NoWrap, WordWrap, CharacterWrap, HeadTruncation, TailTruncation, MiddleTruncation }
    public enum StackOrientation { Vertical, Horizontal }
    public enum ScrollOrientation { Vertical, Horizontal, Both }
    public enum NamedSize { Default, Micro, Small, Medium, Large }
    public enum Aspect { AspectFit, AspectFill, Fill }
    public enum ListViewCachingStrategy { RetainElement, RecycleElement }
    public enum SeparatorVisibility { Default, None }
    public enum ScrollToPosition { MakeVisible, Start, Center, End }
    public enum GridUnitType { Absolute, Star, Auto }

    public struct Color
    {
        readonly bool isSet;

        public Color(double r, double g, double b, double a = 1)
        {
            R = r;
            G = g;
            B = b;
            A = a;
            isSet = true;
        }

        public double R { get; }
        public double G { get; }
        public double B { get; }
        public double A { get; }
        public bool IsDefault => !isSet;

        public static Color Default => default(Color);
        public static Color Transparent => new Color(1, 1, 1, 0);
        public static Color White => FromRgb(255, 255, 255);
        public static Color Black => FromRgb(0, 0, 0);
        public static Color Gray => FromRgb(128, 128, 128);
        public static Color Pink => FromRgb(255, 102, 255);
        public static Color Blue => FromRgb(0, 0, 255);

        public static Color FromRgb(int r, int g, int b)
        {
            return new Color(r / 255.0, g / 255.0, b / 255.0);
        }

        public override string ToString()
        {
            if (IsDefault)
            {
                return "Default";
            }
            // Unlike Xamarin.Forms, whose ToString lists the alpha, red, green and blue
            // components, this gives "Default", "Transparent" for any zero alpha, or a hex string
            // of red, green and blue.
            return A == 0 ? "Transparent" : string.Format("#{0:X2}{1:X2}{2:X2}", (int)Math.Round(R * 255), (int)Math.Round(G * 255), (int)Math.Round(B * 255));
        }
    }

    public struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }
    }

    public enum LayoutAlignment { Start, Center, End, Fill }

    public struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }

        public static readonly LayoutOptions Start = new LayoutOptions(LayoutAlignment.Start, false);
        public static readonly LayoutOptions Center = new LayoutOptions(LayoutAlignment.Center, false);
        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    public struct GridLength
    {
        public GridLength(double value) : this(value, GridUnitType.Absolute)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }

        public static GridLength Auto => new GridLength(1, GridUnitType.Auto);
        public static GridLength Star => new GridLength(1, GridUnitType.Star);
    }

    public class RowDefinition
    {
        public GridLength Height { get; set; } = GridLength.Star;
    }

    public class ColumnDefinition
    {
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public class RowDefinitionCollection : List<RowDefinition>
    {
    }

    public class ColumnDefinitionCollection : List<ColumnDefinition>
    {
    }

    public class Keyboard
    {
        public static Keyboard Numeric { get; } = new Keyboard();
    }

    /// <summary>
    /// These instances carry no curve here, whereas in Xamarin.Forms each easing wraps a function
    /// of animation progress.
    /// </summary>
    public class Easing
    {
        public static readonly Easing Linear = new Easing();
        public static readonly Easing CubicIn = new Easing();
        public static readonly Easing CubicOut = new Easing();
    }

    public class Span
    {
        public string Text { get; set; }
        public double FontSize { get; set; }
        public FontAttributes FontAttributes { get; set; }
        public Color TextColor { get; set; }
    }

    public class FormattedString
    {
        public IList<Span> Spans { get; } = new List<Span>();

        public static implicit operator FormattedString(string text)
        {
            return new FormattedString { Spans = { new Span { Text = text } } };
        }

        public override string ToString()
        {
            return string.Concat(Spans.Select(s => s.Text));
        }
    }

    public abstract class ImageSource
    {
        public static ImageSource FromFile(string file)
        {
            return new FileImageSource { File = file };
        }

        public static ImageSource FromUri(Uri uri)
        {
            return new UriImageSource { Uri = uri };
        }

        public static implicit operator ImageSource(string source)
        {
            Uri uri;
            return Uri.TryCreate(source, UriKind.Absolute, out uri) && uri.Scheme != "file" ? FromUri(uri) : FromFile(source);
        }
    }

    public sealed class FileImageSource : ImageSource
    {
        public string File { get; set; }

        public override string ToString()
        {
            return File;
        }
    }

    public sealed class UriImageSource : ImageSource
    {
        public Uri Uri { get; set; }

        public override string ToString()
        {
            return Uri.ToString();
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue)
        {
            OldTextValue = oldTextValue;
            NewTextValue = newTextValue;
        }

        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public class FocusEventArgs : EventArgs
    {
        public FocusEventArgs(VisualElement visualElement, bool isFocused)
        {
            VisualElement = visualElement;
            IsFocused = isFocused;
        }

        public VisualElement VisualElement { get; }
        public bool IsFocused { get; }
    }

    public static class Device
    {
        public const string iOS = "iOS";
        public const string Android = "Android";

        // Set by the platform's Forms.Init.
        public static string RuntimePlatform { get; set; }

        /// <summary>
        /// Fixed sizes are returned whatever the platform or element type, where Xamarin.Forms asks
        /// the platform for them, so Small and Default both give 14 here.
        /// </summary>
        public static double GetNamedSize(NamedSize size, Type targetElementType)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Medium:
                    return 17;
                case NamedSize.Large:
                    return 22;
                default:
                    return 14;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType)
        {
            Implementor = implementorType;
        }

        public Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static T Get<T>() where T : class
        {
            object instance;
            if (!instances.TryGetValue(typeof(T), out instance))
            {
                var implementor = AppDomain.CurrentDomain.GetAssemblies()
                    .SelectMany(a => a.GetCustomAttributes<DependencyAttribute>())
                    .Select(d => d.Implementor)
                    .FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
                if (implementor == null)
                {
                    return null;
                }
                instance = Activator.CreateInstance(implementor);
                instances[typeof(T)] = instance;
            }
            return (T)instance;
        }
    }
}
