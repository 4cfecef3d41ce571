/*
 * Starts the App in the stub host at 1280 by 800 before each test, then drives it with touch
 * frames, clicks, wheel turns and selection changes. Each test then checks positions, transforms,
 * z-order, pictures and clip state. xUnit builds a new instance per test, so the constructor's
 * Host.Run gives each test a fresh App and Application.Current. Helpers read an element's centre
 * as its Canvas left or top plus its transform centre, the same point that MultiTouchBehavior.Move
 * places.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MultiTouch.Behaviors.Silverlight4;
using MultiTouch.Behaviors.Silverlight4.TouchPPT;
using Xunit;

namespace TouchPPT.Tests;

// One class: the tests share the current directory and Application.Current.
public class AppTests
{
    private readonly ListBox listBox1, pictures;
    private readonly MediaElement media3, media4;

    public AppTests()
    {
        Directory.SetCurrentDirectory(AppContext.BaseDirectory);
        Host.Run(new App(), new Size(1280, 800));
        (listBox1, pictures, media3, media4) = (Find<ListBox>("listBox1"), Find<ListBox>("imageListBox"), Find<MediaElement>("media3"), Find<MediaElement>("media4"));
    }

    private static T Find<T>(string name) where T : FrameworkElement
    {
        var page = (UserControl)Application.Current.RootVisual;
        // Elements with no x:Name in the XAML are looked up by Name among the layout canvas's
        // children; Single throws if none or several match.
        return (T)(page.FindName(name) ?? ((Canvas)page.Content).Children.Cast<FrameworkElement>().Single(e => e.Name == name));
    }

    private static string Picture(int group) => ((BitmapImage)Find<Image>("image" + group).Source).UriSource.Segments.Last();
    private static CompositeTransform Transform(string name) => (CompositeTransform)Find<FrameworkElement>(name).RenderTransform;
    private static double X(string name) => Canvas.GetLeft(Find<FrameworkElement>(name)) + Transform(name).CenterX;
    /// <summary>
    /// The squared, summed offsets from the ellipse about (900, 500) with radii 400 and 200; 1
    /// means the centre lies on it, e.g. a centre at (1300, 500) gives 1.
    /// </summary>
    private static double Ring(string name) => Math.Round(Math.Pow((X(name) - 900) / 400, 2) + Math.Pow((Canvas.GetTop(Find<FrameworkElement>(name)) + Transform(name).CenterY - 500) / 200, 2), 6);
    private static void Click(string name) => Host.Click(Find<FrameworkElement>(name));

    // Fingers 1 and 2 go down on image0, finger 3 on image1.
    private static void Fingers(TouchAction action, params (int Id, double X, double Y)[] fingers)
    {
        Touch.Report(fingers.Select(f => new TouchPoint(new TouchDevice(f.Id, Find<FrameworkElement>("image" + f.Id / 3)), new Point(f.X, f.Y), action)).ToArray());
    }

    [Fact]
    public void StartShowsEachGroupsFirstPictureAndEachClipOnTheRingBesideAPanelAsHighAsThePageLess150()
    {
        Assert.Equal(("harbour1.jpg", "mountains1.jpg", "city1.jpg", false, true, 650.0), (Picture(0), Picture(1), Picture(2), media3.IsMuted, media4.IsMuted, Find<TabControl>("tabControl1").Height));
        string[] names = { "image0", "image1", "image2", "media3", "media4" };
        for (int i = 0; i < 5; i++)
        {
            // Expects each element on the ring at scale 1.5, turned one fifth of a turn more than
            // the element before it.
            Assert.Equal((1, 1.5, Transform("image0").Rotation + 72 * i), (Ring(names[i]), Transform(names[i]).ScaleX, Transform(names[i]).Rotation));
        }
    }

    [Fact]
    public void UnhandledExceptionGoesToTheBrowser()
    {
        var error = new StringWriter();
        Console.SetError(error);
        // A fresh empty directory leaves catalogue.xml missing; the next test's constructor sets
        // the directory back.
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        Host.Run(new App(), new Size(1280, 800));
        // The stub's HtmlWindow.Eval writes its script to standard error, which was captured
        // above.
        Assert.Matches("^throw new Error\\(\"Unhandled Error in Silverlight 2 Application Could not find file .*catalogue.xml", error.ToString());
    }

    [Fact]
    public void FingersMoveTurnAndScaleTheirOwnElementAndTheRingButtonPutsItBack()
    {
        double x0 = X("image0"), angle = Transform("image0").Rotation;
        var children = Find<Canvas>("LayoutRoot").Children;
        // Adding a behaviour gives image1 a fresh RenderTransform at scale 1, which stays 1.0
        // because finger 3 never moves.
        Interaction.GetBehaviors(Find<Image>("image1")).Add(new MultiTouchBehavior());
        Fingers(TouchAction.Down, (1, 100, 100), (3, 500, 500));
        Fingers(TouchAction.Move, (1, 130, 60), (3, 500, 500));
        Fingers(TouchAction.Down, (2, 230, 60));
        Fingers(TouchAction.Move, (2, 130, 170));
        // Finger 1 moved x by 30, then finger 2's move turns the line from (100, 0) to (0, 110):
        // shift -50 in x, so -20 in all, plus 90 degrees, 1.5 × 1.1 = 1.65, and one circle per
        // finger, making 9 children.
        Assert.Equal((x0 - 20, angle + 90, 1.65, 9, 1.0), (X("image0"), Transform("image0").Rotation, Transform("image0").ScaleX, children.Count, Transform("image1").ScaleX));
        // The line grows from 110 to 440, so 1.65 × 4 = 6.6, which the expected 2 shows clamped.
        Fingers(TouchAction.Move, (2, 130, 500));
        Fingers(TouchAction.Up, (1, 0, 0), (2, 0, 0), (3, 0, 0));
        Assert.Equal((2, 6, false), (Transform("image0").ScaleX, children.Count, Ring("image0") == 1));
        Click("image_ring");
        Assert.Equal(1, Ring("image0"));
    }

    [Fact]
    public void CatalogueBringsTheChosenElementToTheTopAndWidensIt()
    {
        listBox1.SelectedIndex = 3;
        listBox1.SelectedIndex = 0;
        Assert.Equal((1, 440.0, 2), (Canvas.GetZIndex(media3), media3.Width, Canvas.GetZIndex(Find<Image>("image0"))));
    }

    [Fact]
    public void ClickingAPictureGroupSelectsItAndMutesOrPausesTheClips()
    {
        media3.Play();
        Find<CheckBox>("checkBox1").IsChecked = true;
        pictures.SelectedIndex = 2;
        Click("image1");
        Assert.Equal((1, "Image 1", 2, 0, true, MediaElementState.Paused), (listBox1.SelectedIndex, Find<Label>("label1").Content, pictures.Items.Count, pictures.SelectedIndex, media3.IsMuted, media3.CurrentState));
        Click("image0");
        Assert.Equal(("harbour1.jpg", 0), (Picture(0), pictures.SelectedIndex));
    }

    [Fact]
    public void ArrowsStepPicturesWithWrappingOrSeekTheClip()
    {
        Click("image_left");
        // Left from the first picture wraps to harbour3.jpg and leaves the other groups alone.
        Assert.Equal(("harbour3.jpg", "mountains1.jpg"), (Picture(0), Picture(1)));
        Click("image_right");
        Assert.Equal("harbour1.jpg", Picture(0));
        Click("media4");
        media4.Pause();
        Click("image_right");
        // After media4 is clicked, the arrows seek it: right lands at 20 s and plays although it
        // was paused.
        Assert.Equal((20, MediaElementState.Playing), (media4.Position.Seconds, media4.CurrentState));
        Click("image_left");
        Click("image_left");
        Assert.Equal(0, media4.Position.Seconds);
    }

    [Fact]
    public void ClickingAClipUnmutesAndPlaysItFromTheStartOnceEnded()
    {
        media4.NaturalDuration = TimeSpan.FromSeconds(30);
        media4.Position = TimeSpan.FromSeconds(30);
        Click("media4");
        Assert.Equal((false, true, MediaElementState.Playing, 0), (media4.IsMuted, media3.IsMuted, media4.CurrentState, media4.Position.Seconds));
    }

    [Fact]
    public void WheelWidensAndNarrowsButNeverPastTheWidth()
    {
        Host.Wheel(media3, 10);
        Host.Wheel(media3, -120);
        Assert.Equal(220, media3.Width);
        Host.Wheel(media3, -50);
        Assert.Equal(120, media3.Width);
    }
}
