// Stand-in for Xamarin.Forms.Xaml: LoadFromXaml builds a page's tree from its embedded XAML at run time.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions
    {
        Skip = 1,
        Compile = 2
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Module | AttributeTargets.Assembly)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
            XamlCompilationOptions = xamlCompilationOptions;
        }

        public XamlCompilationOptions XamlCompilationOptions { get; set; }
    }

    public static class Extensions
    {
        const string FormsNamespace = "http://xamarin.com/schemas/2014/forms";
        const string XamlNamespace = "http://schemas.microsoft.com/winfx/2009/xaml";

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var assembly = callingType.Assembly;
            foreach (var name in assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml", StringComparison.Ordinal)))
            {
                XDocument document;
                using (var stream = assembly.GetManifestResourceStream(name))
                {
                    document = XDocument.Load(stream);
                }
                if ((string)document.Root.Attribute(XName.Get("Class", XamlNamespace)) == callingType.FullName)
                {
                    new Loader(view, callingType).Fill(view, document.Root);
                    return view;
                }
            }
            throw new InvalidOperationException("No XAML resource for " + callingType.FullName);
        }

        sealed class Loader
        {
            readonly object root;
            readonly Type rootType;

            public Loader(object root, Type rootType)
            {
                this.root = root;
                this.rootType = rootType;
            }

            Type ResolveType(XName name)
            {
                var ns = name.NamespaceName;
                if (ns == FormsNamespace)
                {
                    return typeof(Element).Assembly.GetType("Xamarin.Forms." + name.LocalName, true);
                }
                var parts = ns.Substring("clr-namespace:".Length).Split(';');
                var assembly = parts.Length > 1 ? Assembly.Load(parts[1].Substring("assembly=".Length)) : rootType.Assembly;
                return assembly.GetType(parts[0] + "." + name.LocalName, true);
            }

            object Create(XElement element)
            {
                if (element.Name.LocalName == "OnPlatform")
                {
                    // Here OnPlatform yields the Value text of the first On child whose Platform
                    // list names the current platform, to be converted later by the receiving
                    // property; with no match, First throws, whereas Xamarin.Forms falls back to
                    // the default value.
                    var on = element.Elements().First(e => ((string)e.Attribute("Platform")).Split(',').Select(p => p.Trim()).Contains(Device.RuntimePlatform));
                    return (string)on.Attribute("Value");
                }
                var instance = Activator.CreateInstance(ResolveType(element.Name));
                Fill(instance, element);
                return instance;
            }

            public void Fill(object target, XElement element)
            {
                var type = target.GetType();
                foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
                {
                    if (attribute.Name.NamespaceName == XamlNamespace)
                    {
                        if (attribute.Name.LocalName == "Name")
                        {
                            // In this stub, x:Name only writes the element into the root's field
                            // of that name, unlike Xamarin.Forms, which registers the name in a
                            // name scope; every other x: attribute is ignored here.
                            rootType.GetField(attribute.Value, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(root, target);
                        }
                        continue;
                    }
                    SetAttribute(target, type, attribute.Name.LocalName, attribute.Value);
                }
                foreach (var child in element.Elements())
                {
                    var dot = child.Name.LocalName.IndexOf('.');
                    if (dot >= 0)
                    {
                        var property = type.GetProperty(child.Name.LocalName.Substring(dot + 1));
                        var current = property.GetValue(target);
                        if (current is System.Collections.IList list && !(current is string))
                        {
                            foreach (var item in child.Elements())
                            {
                                list.Add(Create(item));
                            }
                        }
                        else
                        {
                            property.SetValue(target, Convert(Create(child.Elements().Single()), property.PropertyType));
                        }
                    }
                    else
                    {
                        AddContent(target, Create(child));
                    }
                }
            }

            static void AddContent(object target, object child)
            {
                if (target is Layout<View> layout)
                {
                    layout.Children.Add((View)child);
                }
                else
                {
                    target.GetType().GetProperty("Content").SetValue(target, child);
                }
            }

            void SetAttribute(object target, Type type, string name, string value)
            {
                var dot = name.IndexOf('.');
                if (dot >= 0)
                {
                    var owner = typeof(Element).Assembly.GetType("Xamarin.Forms." + name.Substring(0, dot), true);
                    var setter = owner.GetMethod("Set" + name.Substring(dot + 1), BindingFlags.Public | BindingFlags.Static);
                    setter.Invoke(null, new[] { target, Convert(value, setter.GetParameters()[1].ParameterType) });
                    return;
                }
                var eventInfo = type.GetEvent(name);
                if (eventInfo != null)
                {
                    var handler = rootType.GetMethod(value, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                    eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, root, handler));
                    return;
                }
                // Only a value starting with "{Binding " is treated as a markup extension, and
                // everything after it is passed on as the binding path; unlike Xamarin.Forms,
                // "{Binding Path=Name}" keeps "Path=Name" as the path, options such as Mode are
                // not parsed, and other extensions like StaticResource are not recognised.
                if (value.StartsWith("{Binding ", StringComparison.Ordinal))
                {
                    var field = type.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
                    ((BindableObject)target).SetBinding((BindableProperty)field.GetValue(null), value.Substring(9).TrimEnd('}').Trim());
                    return;
                }
                var property = type.GetProperty(name);
                property.SetValue(target, Convert(value, property.PropertyType));
            }

            // Simple converters from attribute text: enums, numbers, bools, named values (colours, layout options), grid lengths, thicknesses, named sizes.
            static object Convert(object value, Type type)
            {
                var text = value as string;
                if (text == null || type == typeof(string) || type == typeof(object))
                {
                    return value;
                }
                if (type.IsEnum)
                {
                    return Enum.Parse(type, text);
                }
                if (type == typeof(double))
                {
                    double number;
                    if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        return number;
                    }
                    // A named font size is always resolved for Label here, whereas Xamarin.Forms
                    // resolves it for the type of the element being set.
                    return Device.GetNamedSize((NamedSize)Enum.Parse(typeof(NamedSize), text), typeof(Label));
                }
                if (type == typeof(int) || type == typeof(bool))
                {
                    return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
                if (type == typeof(GridLength))
                {
                    if (text == "Auto")
                    {
                        return GridLength.Auto;
                    }
                    if (text.EndsWith("*", StringComparison.Ordinal))
                    {
                        var stars = text.TrimEnd('*');
                        return new GridLength(stars.Length == 0 ? 1 : double.Parse(stars, CultureInfo.InvariantCulture), GridUnitType.Star);
                    }
                    return new GridLength(double.Parse(text, CultureInfo.InvariantCulture));
                }
                if (type == typeof(Thickness))
                {
                    var v = text.Split(',').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
                    return v.Length == 1 ? new Thickness(v[0]) : v.Length == 2 ? new Thickness(v[0], v[1]) : new Thickness(v[0], v[1], v[2], v[3]);
                }
                var named = (MemberInfo)type.GetProperty(text, BindingFlags.Public | BindingFlags.Static) ?? type.GetField(text, BindingFlags.Public | BindingFlags.Static);
                if (named != null)
                {
                    return named is PropertyInfo p ? p.GetValue(null) : ((FieldInfo)named).GetValue(null);
                }
                var implicitOperator = type.GetMethod("op_Implicit", new[] { typeof(string) });
                return implicitOperator.Invoke(null, new object[] { text });
            }
        }
    }
}
