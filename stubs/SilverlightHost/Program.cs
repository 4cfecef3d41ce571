// Stands in for the Silverlight plug-in's start: runs App and prints the page.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MultiTouch.Behaviors.Silverlight4.TouchPPT;

namespace SilverlightHost;

public static class Program
{
    public static void Main()
    {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Host.Run(new App(), new Size(1280, 800));
        Print(Application.Current.RootVisual, "");
    }

    private static object Text(object value) => value is PresentationFrameworkCollection<object> items ? "[" + string.Join(", ", items.Select(Text)) + "]" : (value as BitmapImage)?.UriSource ?? (value as FrameworkElement)?.Name ?? value;

    private static void Print(object item, string indent)
    {
        if (item is FrameworkElement e)
        {
            string line = $"{indent}{e.GetType().Name} {e.Name} Width={e.Width} Height={e.Height} ZIndex={Canvas.GetZIndex(e)}";
            if (e.RenderTransform is CompositeTransform t)
            {
                line += $" centre=({Canvas.GetLeft(e) + t.CenterX:0.#}, {Canvas.GetTop(e) + t.CenterY:0.#}) angle={t.Rotation:0.#} scale={t.ScaleX}";
            }
            foreach (string property in new[] { "Source", "CurrentState", "IsMuted", "Items", "SelectedIndex", "Content" })
            {
                object value = e.GetType().GetProperty(property)?.GetValue(e);
                if (value != null && !(value is UIElement))
                {
                    line += $" {property}={Text(value)}";
                }
            }
            Console.WriteLine(line);
            foreach (object child in (e as Panel)?.Children ?? (IEnumerable)(e as ItemsControl)?.Items ?? new[] { (e as ContentControl)?.Content })
            {
                Print(child, indent + "  ");
            }
        }
    }
}
