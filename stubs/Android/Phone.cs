// The stand-in Android device: a console program given the app's assembly. It starts the activity marked MainLauncher on one
// UI loop, prints the screen as text once the app has settled after each command, and takes commands, one a line:
// tap N|TEXT, type TEXT, pull, back, wait TEXT, show, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using Xamarin.Forms;

namespace Android
{
    public static class Phone
    {
        static readonly UiLoop loop = new UiLoop();
        static readonly List<KeyValuePair<string, Action>> tappables = new List<KeyValuePair<string, Action>>();
        static Xamarin.Forms.Application app;

        public static int Main(string[] args)
        {
            var appPath = Path.GetFullPath(args[0]);
            AssemblyLoadContext.Default.Resolving += (context, name) =>
            {
                var path = Path.Combine(Path.GetDirectoryName(appPath), name.Name + ".dll");
                return File.Exists(path) ? context.LoadFromAssemblyPath(path) : null;
            };
            var assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(appPath);
            // Posted callbacks, such as awaited continuations from the UI thread, run only when
            // this thread calls RunOne, in place of Android's main looper.
            SynchronizationContext.SetSynchronizationContext(loop);
            StartActivity(assembly.GetTypes().First(t => t.GetCustomAttribute<App.ActivityAttribute>()?.MainLauncher == true));

            var commands = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    commands.Add(line);
                }
                commands.CompleteAdding();
            }) { IsBackground = true }.Start();

            Settle();
            Console.WriteLine(Render());
            while (!commands.IsCompleted)
            {
                string command;
                if (!commands.TryTake(out command, 10))
                {
                    loop.RunOne(0);
                    continue;
                }
                Console.WriteLine("> " + command);
                if (!Execute(command.Trim()))
                {
                    break;
                }
                Settle();
                Console.WriteLine(Render());
            }
            Console.Out.Flush();
            Environment.Exit(0);
            return 0;
        }

        internal static void StartActivity(Type type)
        {
            // Each start makes a new activity and calls only OnCreate, on the loop; Android would
            // also run OnStart and OnResume and keep the previous activity on its back stack.
            loop.Post(_ => ((App.Activity)Activator.CreateInstance(type)).Create(), null);
        }

        internal static void Load(Xamarin.Forms.Application application)
        {
            app = application;
            app.SendStart();
        }

        // Settled: the UI loop has been idle a while and the app's async work is done, or it waits on an alert.
        static void Settle()
        {
            var idle = Stopwatch.StartNew();
            while (true)
            {
                if (loop.RunOne(10))
                {
                    idle.Restart();
                }
                else if (idle.ElapsedMilliseconds >= 3000 || (idle.ElapsedMilliseconds >= 500 && (loop.Outstanding == 0 || (app != null && app.Alerts.Count > 0))))
                {
                    return;
                }
            }
        }

        static bool Execute(string command)
        {
            var space = command.IndexOf(' ');
            var verb = space < 0 ? command : command.Substring(0, space);
            var argument = space < 0 ? string.Empty : command.Substring(space + 1).Trim();
            try
            {
                switch (verb)
                {
                    case "tap":
                        Tap(argument);
                        break;
                    case "type":
                        var entries = Descendants(TopPage()).OfType<InputView>().Where(Shown).ToList();
                        var entry = entries.FirstOrDefault(e => e.IsFocused) ?? entries.FirstOrDefault();
                        if (entry == null)
                        {
                            Console.WriteLine("nothing to type into");
                        }
                        else
                        {
                            entry.Text = argument;
                        }
                        break;
                    case "pull":
                        var list = Descendants(TopPage()).OfType<ListView>().FirstOrDefault(l => l.IsPullToRefreshEnabled && Shown(l));
                        if (list == null)
                        {
                            Console.WriteLine("nothing to pull");
                        }
                        else
                        {
                            list.SendRefreshing();
                        }
                        break;
                    case "back":
                        return Back();
                    case "wait":
                        var clock = Stopwatch.StartNew();
                        while (!Render().Contains(argument))
                        {
                            if (clock.ElapsedMilliseconds > 15000)
                            {
                                Console.WriteLine("wait: timed out waiting for " + argument);
                                break;
                            }
                            loop.RunOne(10);
                        }
                        break;
                    case "show":
                        break;
                    case "quit":
                        return false;
                    default:
                        Console.WriteLine("unknown command: " + verb);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("[error] " + e.GetBaseException().Message);
            }
            return true;
        }

        static void Tap(string argument)
        {
            Render();
            int number;
            var target = int.TryParse(argument, out number) && number >= 1 && number <= tappables.Count
                ? tappables[number - 1]
                : tappables.FirstOrDefault(t => string.Equals(t.Key?.Trim(), argument, StringComparison.OrdinalIgnoreCase));
            if (target.Value == null)
            {
                Console.WriteLine("nothing to tap: " + argument);
            }
            else
            {
                target.Value();
            }
        }

        // Back cancels an alert; else the page may handle it; else the top modal page is popped, and from the main page the app is left.
        static bool Back()
        {
            if (app.Alerts.Count > 0)
            {
                app.Alerts.Last().SetResult(false);
                return true;
            }
            if (TopPage().SendBackButtonPressed())
            {
                return true;
            }
            if (app.Navigation.ModalStack.Count > 0)
            {
                app.Navigation.PopModalAsync();
                return true;
            }
            Console.WriteLine("[device] left the app");
            return false;
        }

        static Page TopPage()
        {
            var stack = app.Navigation.ModalStack;
            return stack.Count > 0 ? stack[stack.Count - 1] : app.MainPage;
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            foreach (var child in element.LogicalChildren)
            {
                foreach (var descendant in Descendants(child))
                {
                    yield return descendant;
                }
            }
        }

        static bool Shown(Element element)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                var visual = e as VisualElement;
                if (visual != null && (!visual.IsVisible || visual.HeightRequest == 0 || visual.WidthRequest == 0))
                {
                    return false;
                }
            }
            return true;
        }

        static string Render()
        {
            tappables.Clear();
            var screen = new StringBuilder();
            if (app == null)
            {
                return "(starting)";
            }
            var interactive = app.Alerts.Count == 0;
            RenderPage(TopPage(), screen, interactive);
            foreach (var alert in app.Alerts.ToList())
            {
                screen.AppendLine("** " + alert.Title + ": " + alert.Message);
                if (alert.Accept != null)
                {
                    Tappable(screen, 1, "[" + alert.Accept + "]", alert.Accept, () => alert.SetResult(true), true);
                }
                Tappable(screen, 1, "[" + alert.Cancel + "]", alert.Cancel, () => alert.SetResult(false), true);
            }
            return screen.ToString();
        }

        static void RenderPage(Page page, StringBuilder screen, bool interactive)
        {
            screen.AppendLine("== " + (page.Title ?? page.GetType().Name) + " ==");
            foreach (var child in page.LogicalChildren)
            {
                if (child is Page childPage)
                {
                    RenderPage(childPage, screen, interactive);
                }
                else
                {
                    RenderView(child, screen, 1, interactive);
                }
            }
        }

        static void RenderView(Element element, StringBuilder screen, int indent, bool interactive)
        {
            var view = element as View;
            if (!Shown(element))
            {
                return;
            }
            var taps = view == null ? new List<TapGestureRecognizer>() : view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            Action tap = () => taps.ForEach(t => t.SendTapped(view));
            if (element is Label label)
            {
                var text = label.Text ?? label.FormattedText?.ToString();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    Tappable(screen, indent, text, text, taps.Count > 0 ? tap : null, interactive);
                }
            }
            else if (element is Button button)
            {
                var shown = "[" + button.Text + "]" + (button.BackgroundColor.IsDefault ? string.Empty : " bg=" + button.BackgroundColor) + (button.IsEnabled ? string.Empty : " (disabled)");
                Tappable(screen, indent, shown, button.Text, button.IsEnabled ? button.SendClicked : (Action)null, interactive);
            }
            else if (element is InputView input)
            {
                Tappable(screen, indent, "<" + input.Text + ">", input.Text, input.IsEnabled ? () => input.Focus() : (Action)null, interactive);
            }
            else if (element is Image image)
            {
                var source = image.Source is UriImageSource uri ? uri.Uri.Segments.Last() : Convert.ToString(image.Source);
                Tappable(screen, indent, taps.Count > 0 ? source : "Image " + source, source, taps.Count > 0 ? tap : null, interactive);
            }
            else if (element is ListView list)
            {
                list.ScrollToRequested -= ShowScroll;
                list.ScrollToRequested += ShowScroll;
                var row = 0;
                foreach (var cell in list.Cells)
                {
                    screen.Append(' ', indent * 2).AppendLine("- row " + ++row);
                    RenderView(cell, screen, indent + 1, interactive);
                }
            }
            else if (element is Layout || element is Cell)
            {
                foreach (var child in element.LogicalChildren)
                {
                    RenderView(child, screen, indent, interactive);
                }
            }
            else
            {
                var adUnit = element.GetType().GetProperty("AdUnitId")?.GetValue(element);
                screen.Append(' ', indent * 2).AppendLine(element.GetType().Name + (adUnit == null ? string.Empty : " " + adUnit));
            }
        }

        // The list renderer's part: the device shows the list whole, so a scroll request is only reported.
        static void ShowScroll(object sender, ScrollToRequestedEventArgs e)
        {
            Console.WriteLine("[scroll] list to " + (e.Item == ((ListView)sender).Header ? "its top" : "an item, " + e.Position));
        }

        static void Tappable(StringBuilder screen, int indent, string shown, string name, Action action, bool interactive)
        {
            screen.Append(' ', indent * 2);
            if (action != null && interactive)
            {
                tappables.Add(new KeyValuePair<string, Action>(name, action));
                screen.Append("[" + tappables.Count + "] ");
            }
            screen.AppendLine(shown);
        }

        sealed class UiLoop : SynchronizationContext
        {
            readonly BlockingCollection<KeyValuePair<SendOrPostCallback, object>> queue = new BlockingCollection<KeyValuePair<SendOrPostCallback, object>>();
            int outstanding;

            public int Outstanding => Volatile.Read(ref outstanding);

            /// <summary>
            /// Callbacks join this queue, where the base SynchronizationContext hands them to the
            /// thread pool, so they run one at a time on the thread that calls RunOne.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state)
            {
                queue.Add(new KeyValuePair<SendOrPostCallback, object>(d, state));
            }

            /// <summary>
            /// The base class runs the callback on the calling thread; here a call from another
            /// thread waits until the loop has run it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state)
            {
                if (Current == this)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    Post(s => { try { d(s); } finally { done.Set(); } }, state);
                    done.Wait();
                }
            }

            /// <summary>
            /// The base class does nothing here; counting lets Settle see that async void methods,
            /// whose builder reports start and end to the captured context, are still running.
            /// </summary>
            public override void OperationStarted()
            {
                Interlocked.Increment(ref outstanding);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref outstanding);
            }

            /// <summary>
            /// The base class returns a new SynchronizationContext; returning this keeps copies
            /// posting to the same queue and counting into the same Outstanding.
            /// </summary>
            public override SynchronizationContext CreateCopy()
            {
                return this;
            }

            public bool RunOne(int timeout)
            {
                KeyValuePair<SendOrPostCallback, object> item;
                if (!queue.TryTake(out item, timeout))
                {
                    return false;
                }
                // A failing callback is printed and the loop carries on, where an unhandled
                // exception on Android's main thread ends the app.
                try
                {
                    item.Key(item.Value);
                }
                catch (Exception e)
                {
                    Console.WriteLine("[error] " + e.GetBaseException().Message);
                }
                return true;
            }
        }
    }
}
