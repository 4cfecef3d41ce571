// Stand-in for Silverlight 4's System.Windows.Input; Touch.Report is the touch screen.
using System.Collections.Generic;

namespace System.Windows.Input;

public class MouseButtonEventArgs : RoutedEventArgs;

public class MouseWheelEventArgs(int delta) : RoutedEventArgs
{
    public int Delta { get; } = delta;
}

public enum TouchAction
{
    Down = 1,
    Move,
    Up
}

public class TouchDevice(int id, UIElement directlyOver)
{
    public int Id { get; } = id;
    public UIElement DirectlyOver { get; } = directlyOver;
}

public class TouchPoint(TouchDevice touchDevice, Point position, TouchAction action)
{
    public TouchDevice TouchDevice { get; } = touchDevice;
    public Point Position { get; } = position;
    public TouchAction Action { get; } = action;
}

public class TouchFrameEventArgs(TouchPoint[] points) : EventArgs
{
    // With no layout, every position is the page's.
    public IList<TouchPoint> GetTouchPoints(UIElement relativeTo) => points;
}

public static class Touch
{
    public static event EventHandler<TouchFrameEventArgs> FrameReported;

    public static void Report(params TouchPoint[] points) => FrameReported?.Invoke(null, new TouchFrameEventArgs(points));
}
