// A stand-in for the Silverlight plug-in: the host, doing the plug-in's part for an application. It
// draws nothing: `show` prints what the page holds instead.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Silverlight
{
    /// <summary>
    /// Starts an application as the plug-in does, then passes the user's input on to its root
    /// visual one command at a time: click NAME, type NAME TEXT, select NAME INDEX, keydown KEY,
    /// keyup KEY, tick N and show.
    /// </summary>
    public sealed class PluginHost
    {
        private readonly Application _application;

        /// <summary>
        /// Raises Startup, lays out the root visual and raises its Loaded.
        /// </summary>
        public PluginHost(Application application)
        {
            _application = application;
            DispatcherTimer.Started.Clear();
            Guard(delegate
            {
                _application.RaiseStartup();
                RootVisual.UpdateLayout();
                RootVisual.RaiseLoaded();
                RootVisual.UpdateLayout();
            });
        }

        public FrameworkElement RootVisual
        {
            get { return (FrameworkElement)_application.RootVisual; }
        }

        /// <summary>
        /// The first element of that name in the tree, inside user controls too; null if none.
        /// </summary>
        public T Find<T>(string name) where T : FrameworkElement
        {
            return Descendants(RootVisual).OfType<T>().FirstOrDefault(element => element.Name == name);
        }

        /// <summary>
        /// The element, if it and all above it are visible: a user can reach only those.
        /// </summary>
        private T FindShown<T>(string name) where T : FrameworkElement
        {
            T element = Find<T>(name);
            for (UIElement above = element; above != null; above = above.VisualParent)
                if (above.Visibility != Visibility.Visible)
                    return null;
            return element;
        }

        /// <summary>
        /// Runs one command line and returns what it prints. An unknown command or name prints
        /// one error line.
        /// </summary>
        public string Execute(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3);
            string name = words.Length > 1 ? words[1] : "";
            string rest = words.Length > 2 ? words[2] : "";
            int number;
            Key key;

            switch (words[0])
            {
                case "":
                    return "";
                case "click":
                    Button button = FindShown<Button>(name);
                    if (button == null)
                        return Error("no button named " + name + " is shown");
                    Guard(button.RaiseClick);
                    return "";
                case "type":
                    FrameworkElement named = FindShown<FrameworkElement>(name);
                    TextBox textBox = named == null ? null : Descendants(named).OfType<TextBox>().FirstOrDefault();
                    if (textBox == null)
                        return Error("no text box named " + name + " is shown");
                    textBox.Text = rest;
                    return "";
                case "select":
                    ListBox listBox = FindShown<ListBox>(name);
                    if (listBox == null)
                        return Error("no list named " + name + " is shown");
                    if (!int.TryParse(rest, out number) || number < -1 || number >= listBox.Items.Count)
                        return Error("no item " + rest + " in " + name);
                    Guard(() => listBox.SelectedIndex = number);
                    return "";
                case "keydown":
                case "keyup":
                    if (!Enum.TryParse(name, true, out key) || !Enum.IsDefined(typeof(Key), key))
                        return Error("no key " + name);
                    if (words[0] == "keydown")
                        Guard(() => RootVisual.RaiseKeyDown(key));
                    else
                        Guard(() => RootVisual.RaiseKeyUp(key));
                    return "";
                case "tick":
                    if (!int.TryParse(name.Length == 0 ? "1" : name, out number) || number < 0)
                        return Error("tick takes a number of rounds");
                    for (int i = 0; i < number; i++)
                        Guard(() => DispatcherTimer.Started.ToList().ForEach(timer => timer.RaiseTick()));
                    return "";
                case "show":
                    StringBuilder text = new StringBuilder();
                    Show(RootVisual, 0, text);
                    return text.ToString();
                default:
                    return Error("unknown command " + words[0]);
            }
        }

        /// <summary>
        /// The plug-in raises Exit when the page goes.
        /// </summary>
        public void Exit()
        {
            _application.RaiseExit();
        }

        private static string Error(string message)
        {
            return "error: " + message + Environment.NewLine;
        }

        /// <summary>
        /// Runs the user's input, then lays the page out again as the plug-in does before each
        /// frame. An exception goes to the application's UnhandledException and, unless handled
        /// there, on to the host.
        /// </summary>
        private void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                if (!_application.RaiseUnhandledException(ex))
                    throw;
            }
            if (RootVisual != null)
                RootVisual.UpdateLayout();
        }

        private static IEnumerable<UIElement> Descendants(UIElement element)
        {
            yield return element;
            foreach (UIElement child in element.VisualChildren)
                foreach (UIElement descendant in Descendants(child))
                    yield return descendant;
        }

        /// <summary>
        /// Each visible element one a line, indented by depth: type, x:Name, position and size on
        /// the page, and its text.
        /// </summary>
        private static void Show(UIElement element, int depth, StringBuilder text)
        {
            if (element.Visibility != Visibility.Visible)
                return;

            string indent = new string(' ', 2 * depth);
            string name = ((FrameworkElement)element).Name;
            Point position = element.PagePosition;
            text.Append(indent).Append(element.GetType().Name);
            if (!string.IsNullOrEmpty(name))
                text.Append(' ').Append(name);
            text.AppendFormat(CultureInfo.InvariantCulture, " ({0:0.##},{1:0.##} {2:0.##}x{3:0.##})",
                position.X, position.Y, element.RenderSize.Width, element.RenderSize.Height);

            string shown = TextOf(element);
            if (shown != null)
                text.Append(" \"").Append(shown.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", "\n" + indent + "   ")).Append('"');
            text.AppendLine();

            foreach (UIElement child in element.VisualChildren)
                Show(child, depth + 1, text);
        }

        private static string TextOf(UIElement element)
        {
            if (element is TextBlock)
                return ((TextBlock)element).Text;
            if (element is TextBox)
                return ((TextBox)element).Text;
            if (element is Button && ((Button)element).Content is string)
                return (string)((Button)element).Content;

            ListBox listBox = element as ListBox;
            if (listBox == null)
                return null;
            return "[" + string.Join(", ", listBox.Items.Select(listBox.DisplayText)) + "] selected " + listBox.SelectedIndex;
        }
    }
}
