// Stand-in for Silverlight 4's System.Windows.Media, .Imaging, .Animation and .Shapes.
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace System.Windows.Media
{
    public record struct Color(byte A, byte R, byte G, byte B)
    {
        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color(a, r, g, b);
    }

    public abstract class Brush : DependencyObject;

    public class SolidColorBrush(Color color) : Brush
    {
        public Color Color { get; set; } = color;
    }

    public abstract class ImageSource : DependencyObject;

    public abstract class Transform : DependencyObject;

    public class CompositeTransform : Transform
    {
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double Rotation { get; set; }
        public double ScaleX { get; set; } = 1;
        public double ScaleY { get; set; } = 1;
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage(Uri uriSource) : ImageSource
    {
        public Uri UriSource { get; set; } = uriSource;
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        internal DependencyObject Target;
        internal PropertyPath TargetProperty;

        public Duration Duration { get; set; }
    }

    public class TimelineCollection : Collection<Timeline>;

    public class DoubleAnimation : Timeline
    {
        public double? By { get; set; }
    }

    public class Storyboard : Timeline
    {
        public TimelineCollection Children { get; } = new();

        public static void SetTarget(Timeline timeline, DependencyObject target) => timeline.Target = target;
        public static void SetTargetProperty(Timeline element, PropertyPath path) => element.TargetProperty = path;

        // Applies each animation's end state at once.
        public void Begin()
        {
            // Only By is applied, added to the current value; Silverlight also honours From and
            // To, which this DoubleAnimation lacks.
            foreach (DoubleAnimation animation in Children.OfType<DoubleAnimation>())
            {
                string path = animation.TargetProperty.Path.Trim('(', ')');
                PropertyInfo property = animation.Target.GetType().GetProperty(path.Substring(path.IndexOf('.') + 1));
                property.SetValue(animation.Target, (double)property.GetValue(animation.Target) + animation.By.GetValueOrDefault());
            }
        }
    }
}

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public Media.Brush Fill { get; set; }
    }

    public class Ellipse : Shape;
}
