// The phone's stand-in: starts App as a phone would and hands it the user's taps, typing, scans and
// answers; after each it prints what the app's pages hold. It decides nothing the app shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlvoNix.Host
{
    public class Phone : IDisposable
    {
        static readonly TimeSpan IdleBound = TimeSpan.FromSeconds(15);
        static Dictionary<FieldInfo, object> processStart;

        readonly List<Question> questions = new List<Question>();
        readonly HashSet<Page> watched = new HashSet<Page>();

        public MainLoop Loop { get; }
        public PlatformServices Platform { get; }
        public SettingService Settings { get; }
        public NetworkService Network { get; } = new NetworkService();
        public App App { get; private set; }

        /// <summary>
        /// Starts App on a phone whose settings and files are kept in dataFolder; a new folder is a
        /// fresh install. The app's static state starts as a new process would have it.
        /// </summary>
        public Phone(string dataFolder, string runtimePlatform = Device.Android)
        {
            Directory.CreateDirectory(dataFolder);
            RestoreProcessStart();
            Loop = new MainLoop();
            Platform = new PlatformServices(runtimePlatform, Loop);
            Device.PlatformServices = Platform;
            // The idiom is fixed to phone, whereas a device reports its own kind, such as tablet.
            Device.SetIdiom(TargetIdiom.Phone);
            Settings = new SettingService(dataFolder);
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResourcesProvider());
            DependencyService.RegisterSingleton<ISettingService>(Settings);
            DependencyService.RegisterSingleton<IProgressService>(new ProgressService());
            DependencyService.RegisterSingleton<INetworkService>(Network);
            DependencyService.RegisterSingleton<IArchiver>(new Archiver(dataFolder));
            // Xamarin.Forms platforms answer these two messages by drawing native dialogs. Here
            // each alert or action sheet is only queued and printed, and its caller stays waiting
            // until an answer command resolves it.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => Ask(new Question(alert)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => Ask(new Question(sheet)));
            // The screen is fixed at 360 by 640 whatever machine runs this. On a device these
            // values come from its display.
            Configuration.ScreenWidth = 360;
            Configuration.ScreenHeight = 640;
            Loop.Invoke(() =>
            {
                App = new App();
                Watch(App.MainPage);
                App.SendStart();
                App.MainPage.SendAppearing();
            });
            Loop.WaitIdle(IdleBound);
        }

        /// <summary>
        /// The page on top; for the tabbed main page, its current tab.
        /// </summary>
        public Page TopPage => Loop.Invoke(() => ShownPage(App.MainPage));

        public string Alert => Loop.Invoke(() => questions.FirstOrDefault()?.ToString());

        /// <summary>
        /// The page on top of the navigation stack; the tabbed main page itself, not its tab.
        /// </summary>
        Page StackTop => App.MainPage.Navigation.NavigationStack.LastOrDefault();

        #region Commands
        /// <summary>
        /// Runs one typed command, waits until the app is idle and returns the screen.
        /// </summary>
        public string Run(string line)
        {
            var words = (line ?? string.Empty).TrimStart().Split(new[] { ' ' }, 2);
            var rest = words.Length > 1 ? words[1] : string.Empty;
            string answer;
            try
            {
                answer = Loop.Invoke(() => Do(words[0], rest));
            }
            catch (Exception ex)
            {
                answer = "error: " + ex.Message;
            }
            if (answer != null)
            {
                Console.WriteLine(answer);
            }
            Loop.WaitIdle(IdleBound);
            return Screen();
        }

        string Do(string verb, string rest)
        {
            switch (verb)
            {
                case "show":
                case "":
                    return null;
                case "tap":
                    return Tap(rest.Trim());
                case "type":
                    var parts = rest.TrimStart().Split(new[] { ' ' }, 2);
                    var entry = Shown(ShownPage(App.MainPage)).OfType<InputView>().FirstOrDefault(e => e.StyleId == parts[0] || Placeholder(e) == parts[0]);
                    if (entry == null)
                    {
                        return "no entry " + parts[0];
                    }
                    entry.Text = parts.Length > 1 ? parts[1] : string.Empty;
                    return null;
                case "answer":
                    if (questions.Count == 0)
                    {
                        return "no alert is open";
                    }
                    var question = questions[0];
                    if (!question.Answer(rest.Trim()))
                    {
                        return "the alert has no button " + rest.Trim();
                    }
                    questions.Remove(question);
                    return null;
                case "tab":
                    return Tab(rest.Trim());
                case "scan":
                    var scan = rest.Trim().Split(' ');
                    var picker = FindScanner();
                    if (picker == null || !picker.IsScanning)
                    {
                        return "camera: not scanning";
                    }
                    // When no symbology is typed, datamatrix is reported, whereas a device scanner
                    // reports the symbology it actually read.
                    picker.Delegate.DidScan(scan.Length > 1 ? scan[1] : "datamatrix", scan[0]);
                    return null;
                case "back":
                    if (!App.MainPage.SendBackButtonPressed())
                    {
                        // On Android, a back press that the app does not handle closes the app.
                        // Here the app keeps running and only this message is printed.
                        return "back: nothing to go back to; the phone leaves the app";
                    }
                    return null;
                case "network":
                    Network.IsConnected = rest.Trim() != "off";
                    return "network: " + (Network.IsConnected ? "on" : "off");
                default:
                    return "commands: show, tap TARGET, type TARGET TEXT, answer BUTTON, tab TARGET, scan CODE [SYMBOLOGY], back, network on|off, quit";
            }
        }

        /// <summary>
        /// Finds the target by x:Name, shown text, image file or list row, and fires what a finger
        /// would: a button's click, a row's tap, or the nearest tap gesture.
        /// </summary>
        string Tap(string target)
        {
            var page = ShownPage(App.MainPage);
            var shown = Shown(page).ToList();
            var element = shown.FirstOrDefault(e => e.StyleId == target)
                ?? shown.FirstOrDefault(e => Text(e)?.Trim() == target)
                ?? shown.FirstOrDefault(e => e is Image image && FileOf(image.Source) == target);
            if (element == null)
            {
                foreach (var list in shown.OfType<ListView>())
                {
                    foreach (var (group, index, cell) in Rows(list))
                    {
                        if (RowText(cell).Contains(target))
                        {
                            var controller = (IListViewController)list;
                            if (list.IsGroupingEnabled)
                            {
                                controller.NotifyRowTapped(group, index, cell);
                            }
                            else
                            {
                                controller.NotifyRowTapped(index, cell);
                            }
                            return null;
                        }
                    }
                }
                return "nothing shown is " + target;
            }
            if (element is Button button)
            {
                button.SendClicked();
                return null;
            }
            for (var view = element as View; view != null; view = view.Parent as View)
            {
                var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    tap.SendTapped(view);
                    return null;
                }
            }
            return target + " does nothing when tapped";
        }

        string Tab(string target)
        {
            var tabs = StackTop as MultiPage<Page>;
            if (tabs == null)
            {
                return "no tabs are shown";
            }
            int index;
            var child = int.TryParse(target, out index) && index >= 0 && index < tabs.Children.Count
                ? tabs.Children[index]
                : tabs.Children.FirstOrDefault(c => FileOf(c.IconImageSource) == target || c.GetType().Name == target);
            if (child == null)
            {
                return "no tab " + target;
            }
            tabs.CurrentPage = child;
            return null;
        }
        #endregion

        #region The phone's part of navigation
        /// <summary>
        /// Marks pages as shown on a platform, so their alerts reach the phone, and sends Appearing
        /// and Disappearing as a phone does when the page on top changes (push, pop, removal) and
        /// on tab change.
        /// </summary>
        void Watch(Page page)
        {
            if (!watched.Add(page))
            {
                return;
            }
            // On a device the platform's renderer sets this flag when it creates the page's native
            // view. Here it is set by hand, and only for pages that Watch reaches.
            page.IsPlatformEnabled = true;
            if (page is NavigationPage navigation)
            {
                var shownTop = navigation.CurrentPage;
                navigation.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName != NavigationPage.CurrentPageProperty.PropertyName || navigation.CurrentPage == shownTop)
                    {
                        return;
                    }
                    var previous = shownTop;
                    shownTop = navigation.CurrentPage;
                    Watch(shownTop);
                    previous?.SendDisappearing();
                    shownTop.SendAppearing();
                };
                foreach (var child in navigation.Pages)
                {
                    Watch(child);
                }
            }
            if (page is MultiPage<Page> tabs)
            {
                var shownTab = tabs.CurrentPage;
                tabs.CurrentPageChanged += (sender, e) =>
                {
                    var previous = shownTab;
                    shownTab = tabs.CurrentPage;
                    if (StackTop == tabs)
                    {
                        previous?.SendDisappearing();
                        tabs.CurrentPage?.SendAppearing();
                    }
                };
                foreach (var child in tabs.Children)
                {
                    Watch(child);
                }
            }
        }

        void Ask(Question question)
        {
            questions.Add(question);
            Console.WriteLine("alert: " + question);
        }

        /// <summary>
        /// The scanner tab's camera view; call it on the main loop.
        /// </summary>
        public PickerView FindScanner()
        {
            return App.MainPage.Navigation.NavigationStack.OfType<MultiPage<Page>>()
                .SelectMany(tabs => tabs.Children).OfType<ScannerView>()
                .Select(scanner => scanner.FindByName<PickerView>("PickerView")).FirstOrDefault();
        }
        #endregion

        #region Screen
        /// <summary>
        /// The page on top and what it shows: texts, entries, images, web page addresses and list
        /// rows; the tabs; and an open alert with its buttons.
        /// </summary>
        public string Screen()
        {
            return Loop.Invoke(() =>
            {
                var text = new StringBuilder();
                var top = StackTop;
                var page = ShownPage(App.MainPage);
                text.AppendLine("[" + (top == page ? page.GetType().Name : top.GetType().Name + " > " + page.GetType().Name) + "]"
                    + (page.FlowDirection == FlowDirection.RightToLeft ? " right to left" : string.Empty));
                foreach (var element in Shown(page))
                {
                    var line = Describe(element);
                    if (line != null)
                    {
                        text.AppendLine("  " + line);
                    }
                }
                if (top is MultiPage<Page> tabs)
                {
                    text.AppendLine("  tabs: " + string.Join(" | ", tabs.Children.Select(c =>
                        (c == tabs.CurrentPage ? "*" : "") + FileOf(c.IconImageSource) + " " + c.GetType().Name)));
                }
                foreach (var question in questions)
                {
                    text.AppendLine("  alert: " + question);
                }
                return text.ToString().TrimEnd();
            });
        }

        static Page ShownPage(Page page)
        {
            if (page is NavigationPage navigation)
            {
                return ShownPage(navigation.CurrentPage);
            }
            if (page is MultiPage<Page> tabs && tabs.CurrentPage != null)
            {
                return ShownPage(tabs.CurrentPage);
            }
            return page;
        }

        static IEnumerable<Element> Shown(Element element)
        {
            if (element is VisualElement visual && (!visual.IsVisible || visual.HeightRequest == 0))
            {
                yield break;
            }
            yield return element;
            if (element is ListView)
            {
                yield break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                foreach (var shown in Shown(child))
                {
                    yield return shown;
                }
            }
        }

        static string Describe(Element element)
        {
            switch (element)
            {
                case Label label:
                    return string.IsNullOrWhiteSpace(label.Text) || label.TextColor == Color.Transparent ? null : "label: " + label.Text;
                case Button button:
                    return "button: " + button.Text;
                case InputView input:
                    var typed = (input as Entry)?.IsPassword == true ? new string('*', input.Text?.Length ?? 0) : input.Text;
                    return "entry " + input.StyleId + ": " + (string.IsNullOrEmpty(typed) ? "(" + Placeholder(input) + ")" : typed);
                case Image image:
                    var file = FileOf(image.Source);
                    return string.IsNullOrEmpty(file) ? null : "image: " + file;
                case WebView web:
                    return web.Source is UrlWebViewSource url ? "web: " + url.Url : null;
                case ListView list:
                    var rows = Rows(list).Select(row => "row: " + RowText(row.Item3)).ToList();
                    return rows.Count == 0 ? null : string.Join(Environment.NewLine + "  ", rows);
                default:
                    return null;
            }
        }

        static string Text(Element element)
        {
            return (element as Label)?.Text ?? (element as Button)?.Text;
        }

        static string Placeholder(InputView input)
        {
            return (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder;
        }

        static string FileOf(ImageSource source)
        {
            return (source as FileImageSource)?.File;
        }

        static IEnumerable<(int, int, Cell)> Rows(ListView list)
        {
            ITemplatedItemsList<Cell> items = list.TemplatedItems;
            if (!list.IsGroupingEnabled)
            {
                for (var index = 0; index < items.Count; index++)
                {
                    yield return (0, index, items[index]);
                }
                yield break;
            }
            for (var group = 0; group < items.Count; group++)
            {
                var groupItems = items.GetGroup(group);
                for (var index = 0; index < groupItems.Count; index++)
                {
                    yield return (group, index, groupItems[index]);
                }
            }
        }

        static string RowText(Cell cell)
        {
            var view = (cell as ViewCell)?.View;
            return view == null ? (cell as TextCell)?.Text : string.Join(" ", Shown(view).Select(Text).Where(t => !string.IsNullOrWhiteSpace(t)));
        }
        #endregion

        /// <summary>
        /// Puts the app's static fields back as they were when the first phone started, as a new
        /// process would have them.
        /// </summary>
        static void RestoreProcessStart()
        {
            var fields = typeof(App).Assembly.GetTypes()
                .Where(t => !t.IsGenericTypeDefinition)
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly);
            if (processStart == null)
            {
                processStart = fields.ToDictionary(f => f, f => Copy(f.GetValue(null)));
                return;
            }
            foreach (var field in processStart)
            {
                field.Key.SetValue(null, Copy(field.Value));
            }
        }

        static object Copy(object value)
        {
            return value is IList list && value.GetType().IsGenericType ? Activator.CreateInstance(value.GetType(), list) : value;
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            Loop.Dispose();
        }

        /// <summary>
        /// An open alert or action sheet, waiting for one of its buttons.
        /// </summary>
        class Question
        {
            readonly string text;
            readonly List<string> buttons;
            readonly Action<string> answer;

            public Question(AlertArguments alert)
            {
                text = string.Join(" ", new[] { alert.Title, alert.Message }.Where(t => !string.IsNullOrEmpty(t)));
                buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null).ToList();
                answer = button => alert.SetResult(button == alert.Accept);
            }

            public Question(ActionSheetArguments sheet)
            {
                text = sheet.Title ?? string.Empty;
                buttons = sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null).ToList();
                answer = sheet.SetResult;
            }

            public bool Answer(string button)
            {
                if (!buttons.Contains(button))
                {
                    return false;
                }
                answer(button);
                return true;
            }

            public override string ToString()
            {
                return text + " [" + string.Join("] [", buttons) + "]";
            }
        }
    }
}
