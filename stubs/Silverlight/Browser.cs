// Stand-in for Silverlight 4's browser bridge (standard error is the script console), Dispatcher, Ink and Documents.
namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new();
    }

    public class HtmlWindow
    {
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            return null;
        }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        /// <summary>
        /// Runs a at once; Silverlight queues it.
        /// </summary>
        public void BeginInvoke(Action a) => a();
    }
}

namespace System.Windows.Ink
{
    internal class Stroke;
}

namespace System.Windows.Documents
{
    internal class TextElement;
}
