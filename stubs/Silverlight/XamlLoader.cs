// Stand-in for Silverlight 4's XAML parser behind Application.LoadComponent.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows;

internal static class XamlLoader
{
    private static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";

    internal static void Load(object component, Uri resourceLocator)
    {
        using (IO.Stream stream = component.GetType().Assembly.GetManifestResourceStream(resourceLocator.OriginalString.Split(";component/")[1]))
        {
            Fill(component, XDocument.Load(stream).Root, component);
        }
    }

    /// <summary>
    /// Types are matched by local name in this assembly only, ignoring the XML namespace, where
    /// Silverlight maps each xmlns to its assemblies.
    /// </summary>
    private static Type FindType(string name) => typeof(XamlLoader).Assembly.GetExportedTypes().First(t => t.Name == name);

    // A DataTemplate is kept, not instantiated.
    private static object Create(XElement element, object root)
    {
        object instance = Activator.CreateInstance(FindType(element.Name.LocalName));
        if (!(instance is DataTemplate))
        {
            Fill(instance, element, root);
        }
        return instance;
    }

    private static void Fill(object instance, XElement element, object root)
    {
        Type type = instance.GetType();
        foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
        {
            string name = attribute.Name.LocalName, value = attribute.Value;
            EventInfo e = type.GetEvent(name);
            // Only {Binding} with a plain name and an optional Mode is recognised, not other
            // markup extensions that Silverlight reads, such as StaticResource.
            Match binding = Regex.Match(value, @"^{Binding ?(\w*)(?:, Mode=(\w+))?}$");
            if (attribute.Name == x + "Name")
            {
                ((FrameworkElement)root).Names[value] = instance;
                ((FrameworkElement)instance).Name = value;
            }
            else if (name.Contains('.'))
            {
                MethodInfo set = FindType(name.Split('.')[0]).GetMethod("Set" + name.Split('.')[1]);
                set.Invoke(null, new[] { instance, Convert(value, set.GetParameters()[1].ParameterType) });
            }
            else if (e != null)
            {
                e.AddEventHandler(instance, Delegate.CreateDelegate(e.EventHandlerType, root, value));
            }
            else if (binding.Success)
            {
                var dp = (DependencyProperty)type.GetField(name + "Property", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy).GetValue(null);
                ((FrameworkElement)instance).SetBinding(dp, new Binding { Path = new PropertyPath(binding.Groups[1].Value), Mode = binding.Groups[2].Value == "TwoWay" ? BindingMode.TwoWay : BindingMode.OneWay });
            }
            else if (attribute.Name.Namespace != x)
            {
                PropertyInfo property = type.GetProperty(name);
                property.SetValue(instance, Convert(value, property.PropertyType));
            }
        }
        foreach (XElement child in element.Elements())
        {
            string[] name = child.Name.LocalName.Split('.');
            if (name.Length > 1)
            {
                foreach (XElement value in child.Elements())
                {
                    type.GetProperty(name[1]).SetValue(instance, Create(value, root));
                }
            }
            else if ((type.GetProperty("Children") ?? type.GetProperty("Items"))?.GetValue(instance) is IList items)
            {
                items.Add(Create(child, root));
            }
            else
            {
                type.GetProperty("Content").SetValue(instance, Create(child, root));
            }
        }
    }

    private static object Convert(string value, Type type)
    {
        if (type.IsEnum)
        {
            return Enum.Parse(type, value);
        }
        if (type == typeof(Brush))
        {
            // Only colour names are read; a value such as #FF0000 gives a colour with every part
            // 0, where Silverlight's parser reads hex colours.
            Drawing.Color color = Drawing.Color.FromName(value);
            return new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
        }
        if (type == typeof(ImageSource))
        {
            return new BitmapImage(new Uri(value, UriKind.Relative));
        }
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
