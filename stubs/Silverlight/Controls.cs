// Stand-in for Silverlight 4's System.Windows.Controls, with the SDK's TabControl, TabItem and Label.
using System.Collections;
using System.Windows.Data;
using System.Windows.Media;

namespace System.Windows.Controls;

public enum Orientation
{
    Vertical,
    Horizontal
}

public enum MediaElementState
{
    Closed,
    Playing,
    Paused,
    Stopped
}

public class Panel : FrameworkElement
{
    public Panel() => Children = new() { Owner = this };

    public PresentationFrameworkCollection<UIElement> Children { get; }
    public Brush Background { get; set; }
}

public class StackPanel : Panel
{
    public Orientation Orientation { get; set; }
}

public class Canvas : Panel
{
    public static readonly DependencyProperty LeftProperty = new("Left", 0.0);
    public static readonly DependencyProperty TopProperty = new("Top", 0.0);
    public static readonly DependencyProperty ZIndexProperty = new("ZIndex", 0);

    public static double GetLeft(UIElement element) => (double)element.GetValue(LeftProperty);
    public static void SetLeft(UIElement element, double length) => element.SetValue(LeftProperty, length);
    public static double GetTop(UIElement element) => (double)element.GetValue(TopProperty);
    public static void SetTop(UIElement element, double length) => element.SetValue(TopProperty, length);
    public static int GetZIndex(UIElement element) => (int)element.GetValue(ZIndexProperty);
    public static void SetZIndex(UIElement element, int value) => element.SetValue(ZIndexProperty, value);
}

public class Control : FrameworkElement;

public class ContentControl : Control
{
    private object content;

    public object Content
    {
        get { return content; }
        set
        {
            content = value;
            (value as FrameworkElement)?.SetParent(this);
        }
    }
}

// Silverlight's is a Control whose Content is a UIElement.
public class UserControl : ContentControl;

public class TabItem : ContentControl
{
    public object Header { get; set; }
}

public class Label : ContentControl;

public class CheckBox : ContentControl
{
    public bool? IsChecked { get; set; } = false;
}

public class ItemsControl : Control
{
    public static readonly DependencyProperty ItemsSourceProperty = new("ItemsSource");
    private IEnumerable itemsSource;

    public ItemsControl() => Items = new() { Owner = this };

    public PresentationFrameworkCollection<object> Items { get; }
    public DataTemplate ItemTemplate { get; set; }

    public IEnumerable ItemsSource
    {
        get { return itemsSource; }
        set
        {
            itemsSource = value;
            Items.Clear();
            foreach (object item in value ?? new object[0])
            {
                Items.Add(item);
            }
            (this as ListBox)?.Select(-1);
        }
    }
}

public class TabControl : ItemsControl;

public class ListBox : ItemsControl
{
    public static readonly DependencyProperty SelectedItemProperty = new("SelectedItem");
    private int selectedIndex = -1;

    public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

    public int SelectedIndex
    {
        get { return selectedIndex; }
        set { Select(value); }
    }

    public object SelectedItem
    {
        get { return selectedIndex < 0 ? null : Items[selectedIndex]; }
        set { Select(Items.IndexOf(value)); }
    }

    internal void Select(int index)
    {
        if (index != selectedIndex)
        {
            selectedIndex = index;
            BindingExpression.WriteBack(this, "SelectedItem");
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
        }
    }
}

/// <summary>
/// Carries no AddedItems or RemovedItems in this stub, unlike Silverlight's, which lists the items
/// that changed.
/// </summary>
public class SelectionChangedEventArgs : RoutedEventArgs;

public class Image : FrameworkElement
{
    public static readonly DependencyProperty SourceProperty = new("Source");

    public ImageSource Source { get; set; }
}

// The host sets NaturalDuration, the opened media's length.
public class MediaElement : FrameworkElement
{
    private TimeSpan position;

    public Uri Source { get; set; }
    /// <summary>
    /// Any Source makes CanSeek true here, where Silverlight takes it from the opened media.
    /// </summary>
    public bool CanSeek => Source != null;
    /// <summary>
    /// Volume starts at 0 here; Silverlight's MediaElement starts at 0.5.
    /// </summary>
    public double Volume { get; set; }
    public bool IsMuted { get; set; }
    public Duration NaturalDuration { get; set; } = Duration.Automatic;
    public MediaElementState CurrentState { get; private set; }

    public TimeSpan Position
    {
        get { return position; }
        set { position = value < TimeSpan.Zero ? TimeSpan.Zero : NaturalDuration.HasTimeSpan && value > NaturalDuration.TimeSpan ? NaturalDuration.TimeSpan : value; }
    }

    /// <summary>
    /// Play and Pause only set CurrentState at once, and Position never advances; in Silverlight
    /// the state changes as the media opens and plays.
    /// </summary>
    public void Play() => CurrentState = MediaElementState.Playing;
    public void Pause() => CurrentState = MediaElementState.Paused;

    public void Stop()
    {
        CurrentState = MediaElementState.Stopped;
        position = TimeSpan.Zero;
    }
}
