// Stand-in for Silverlight 4's System.Windows core, with no rendering and no layout.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows;

public class Application
{
    public Application() => Current = this;

    public static Application Current { get; private set; }
    public UIElement RootVisual { get; set; }
    public event EventHandler<StartupEventArgs> Startup;
    public event EventHandler Exit;
    public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

    public static void LoadComponent(object component, Uri resourceLocator) => XamlLoader.Load(component, resourceLocator);
    internal void RaiseStartup() => Startup?.Invoke(this, new StartupEventArgs());
    internal void RaiseUnhandledException(ApplicationUnhandledExceptionEventArgs e) => UnhandledException?.Invoke(this, e);
}

public class StartupEventArgs : EventArgs;

public class ApplicationUnhandledExceptionEventArgs(Exception exceptionObject) : EventArgs
{
    public Exception ExceptionObject { get; } = exceptionObject;
    public bool Handled { get; set; }
}

public class Deployment : DependencyObject
{
    public static Deployment Current { get; } = new();
    public Dispatcher Dispatcher { get; } = new();
}

/// <summary>
/// Built with a public constructor here, while Silverlight makes these only through Register and
/// RegisterAttached.
/// </summary>
public class DependencyProperty(string name, object defaultValue = null)
{
    internal readonly string Name = name;
    internal readonly object DefaultValue = defaultValue;
}

public class DependencyObject
{
    private readonly Dictionary<DependencyProperty, object> values = new();

    public object GetValue(DependencyProperty dp) => values.TryGetValue(dp, out object value) ? value : dp.DefaultValue;
    /// <summary>
    /// Stores any value with no type check or change callback; Silverlight rejects a value of the
    /// wrong type.
    /// </summary>
    public void SetValue(DependencyProperty dp, object value) => values[dp] = value;
}

public class PresentationFrameworkCollection<T> : Collection<T>
{
    internal FrameworkElement Owner;

    protected override void InsertItem(int index, T item)
    {
        base.InsertItem(index, item);
        (item as FrameworkElement)?.SetParent(Owner);
    }
}

public class UIElement : DependencyObject
{
    public Transform RenderTransform { get; set; }
    public event EventHandler<MouseButtonEventArgs> MouseLeftButtonDown;
    public event EventHandler<MouseWheelEventArgs> MouseWheel;

    internal void RaiseMouseLeftButtonDown() => MouseLeftButtonDown?.Invoke(this, new MouseButtonEventArgs());
    internal void RaiseMouseWheel(int delta) => MouseWheel?.Invoke(this, new MouseWheelEventArgs(delta));
}

public class FrameworkElement : UIElement
{
    internal readonly Dictionary<string, object> Names = new();
    private object dataContext;

    public string Name { get; set; }
    public double Width { get; set; } = double.NaN;
    public double Height { get; set; } = double.NaN;
    /// <summary>
    /// With no layout, ActualWidth and ActualHeight are Width and Height, or 0 when unset;
    /// Silverlight measures them in layout.
    /// </summary>
    public double ActualWidth => double.IsNaN(Width) ? 0 : Width;
    public double ActualHeight => double.IsNaN(Height) ? 0 : Height;
    public object Tag { get; set; }
    public ResourceDictionary Resources { get; } = new();
    public DependencyObject Parent { get; private set; }
    public event EventHandler<RoutedEventArgs> Loaded;
    public event EventHandler<SizeChangedEventArgs> SizeChanged;

    public object DataContext
    {
        get { return dataContext ?? (Parent as FrameworkElement)?.DataContext; }
        set
        {
            dataContext = value;
            BindingExpression.Refresh();
        }
    }

    public object FindName(string name) => Names.GetValueOrDefault(name);
    public void SetBinding(DependencyProperty dp, Binding binding) => new BindingExpression(this, GetType().GetProperty(dp.Name), binding);
    internal void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
    internal void RaiseSizeChanged(Size size) => SizeChanged?.Invoke(this, new SizeChangedEventArgs { NewSize = size });

    internal void SetParent(DependencyObject parent)
    {
        Parent = parent;
        BindingExpression.Refresh();
    }
}

public class ResourceDictionary : Dictionary<object, object>;

public class DataTemplate : DependencyObject;

public class RoutedEventArgs : EventArgs;

public class SizeChangedEventArgs : RoutedEventArgs
{
    public Size NewSize { get; internal set; }
}

public record PropertyPath(string Path);

public record struct Point(double X, double Y);

public record struct Size(double Width, double Height);

public record struct Duration
{
    private readonly TimeSpan? timeSpan;

    public Duration(TimeSpan timeSpan) => this.timeSpan = timeSpan;

    public static Duration Automatic => new Duration();
    public bool HasTimeSpan => timeSpan.HasValue;
    public TimeSpan TimeSpan => timeSpan.Value;

    public static implicit operator Duration(TimeSpan timeSpan) => new Duration(timeSpan);
}
