/*
 * Follows every application-wide touch frame, tracks the fingers that went down directly over the
 * associated element, and after each frame moves, turns and scales that element. The frame handler
 * compares at most two fingers that are tracked both before and after the frame. The mean of their
 * moves shifts the centre, the turn of the line between them turns the element, and the ratio of
 * that line's lengths scales it, all through Move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MultiTouch.Behaviors.Silverlight4;

// Drags, turns and scales its element, on a Canvas, with the fingers that go down on it.
public class MultiTouchBehavior : Behavior<FrameworkElement>
{
    private const double FingerSize = 30;
    private readonly CompositeTransform transform = new();
    /// <summary>
    /// Last position of each tracked finger, by device id, as a complex number so that a difference
    /// gives both direction and length.
    /// </summary>
    private readonly Dictionary<int, Complex> fingers = new();
    private readonly Dictionary<int, Ellipse> circles = new();

    // Percent.
    public double MinimumScale { get; set; }
    public double MaximumScale { get; set; } = double.PositiveInfinity;
    public bool AreFingersVisible { get; set; }

    protected override void OnAttached()
    {
        AssociatedObject.RenderTransform = transform;
        Touch.FrameReported += Touch_FrameReported;
    }

    protected override void OnDetaching()
    {
        Touch.FrameReported -= Touch_FrameReported;
    }

    // Puts the element's centre at centre, turned to angle degrees and scaled to scale percent.
    public void Move(Point centre, double angle, double scale)
    {
        // Turning and scaling are about the middle, so a 200 by 100 element centred at (500, 300)
        // gets Left 400 and Top 250.
        transform.CenterX = AssociatedObject.ActualWidth / 2;
        transform.CenterY = AssociatedObject.ActualHeight / 2;
        Canvas.SetLeft(AssociatedObject, centre.X - transform.CenterX);
        Canvas.SetTop(AssociatedObject, centre.Y - transform.CenterY);
        transform.Rotation = angle;
        // The percent is clamped, then stored as a factor: 180 with MaximumScale 150 gives 1.5.
        transform.ScaleX = transform.ScaleY = Math.Max(MinimumScale, Math.Min(MaximumScale, scale)) / 100;
    }

    private void Touch_FrameReported(object sender, TouchFrameEventArgs e)
    {
        var canvas = AssociatedObject.Parent as Canvas;
        // Fingers that go down in this frame are not in this copy, so they move nothing until the
        // next frame.
        var before = new Dictionary<int, Complex>(fingers);
        foreach (TouchPoint point in e.GetTouchPoints(canvas))
        {
            int id = point.TouchDevice.Id;
            if (point.Action == TouchAction.Down && point.TouchDevice.DirectlyOver == AssociatedObject && AreFingersVisible)
            {
                circles[id] = new Ellipse { Width = FingerSize, Height = FingerSize, Fill = new SolidColorBrush(Color.FromArgb(128, 128, 128, 128)) };
                canvas.Children.Add(circles[id]);
            }
            // && binds before ||, so a finger that goes down elsewhere is never tracked.
            if (point.Action == TouchAction.Down && point.TouchDevice.DirectlyOver == AssociatedObject || fingers.ContainsKey(id))
            {
                fingers[id] = new Complex(point.Position.X, point.Position.Y);
            }
            if (circles.ContainsKey(id))
            {
                Canvas.SetLeft(circles[id], point.Position.X - FingerSize / 2);
                Canvas.SetTop(circles[id], point.Position.Y - FingerSize / 2);
            }
            if (point.Action == TouchAction.Up && fingers.Remove(id) && circles.Remove(id, out Ellipse circle))
            {
                canvas.Children.Remove(circle);
            }
        }

        List<int> moved = fingers.Keys.Where(before.ContainsKey).Take(2).ToList();
        if (moved.Count > 0)
        {
            Complex line0 = before[moved.Last()] - before[moved[0]], line1 = fingers[moved.Last()] - fingers[moved[0]];
            Complex shift = (fingers[moved[0]] + fingers[moved.Last()] - before[moved[0]] - before[moved.Last()]) / 2;
            bool two = moved.Count > 1;
            // Example: fingers at (130, 60) and (230, 60) move to (130, 60) and (130, 170), so the
            // line turns from (100, 0) to (0, 110); that adds 90 degrees, scales by 1.1 and shifts
            // the centre by (-50, 55).
            Move(new Point(Canvas.GetLeft(AssociatedObject) + transform.CenterX + shift.Real, Canvas.GetTop(AssociatedObject) + transform.CenterY + shift.Imaginary),
                 transform.Rotation + (two ? (line1.Phase - line0.Phase) * 180 / Math.PI : 0),
                 transform.ScaleX * 100 * (two ? line1.Magnitude / line0.Magnitude : 1));
        }
    }
}
