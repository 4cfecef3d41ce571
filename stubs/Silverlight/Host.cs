// Stands in for the Silverlight plug-in and the mouse.
using System.Windows.Controls;

namespace System.Windows;

public static class Host
{
    public static void Run(Application app, Size size)
    {
        Handle(app.RaiseStartup);
        if (app.RootVisual is UserControl root)
        {
            Handle(root.RaiseLoaded);
            Handle(() =>
            {
                root.RaiseSizeChanged(size);
                ((FrameworkElement)root.Content).RaiseSizeChanged(size);
            });
        }
    }

    public static void Click(UIElement element) => Handle(element.RaiseMouseLeftButtonDown);
    public static void Wheel(UIElement element, int delta) => Handle(() => element.RaiseMouseWheel(delta));

    private static void Handle(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(e);
            Application.Current.RaiseUnhandledException(args);
            if (!args.Handled)
            {
                throw;
            }
        }
    }
}
