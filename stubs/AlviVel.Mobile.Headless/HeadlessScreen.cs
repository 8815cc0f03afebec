// Stand-in for the Xamarin.Forms Android renderers: shows the current page as text and turns commands into taps, typing and back presses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using IGestureAwareControl = MR.Gestures.IGestureAwareControl;
using AlviVel.Mobile.UI.Controls;
using Xamarin.Forms.Maps;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace AlviVel.Mobile.Headless
{
    /// <summary>
    /// Everything here runs on the main thread. On each idle moment it does what renderers do when pages
    /// come and go: enables the platform on what is shown, sends appearing and disappearing, lays the
    /// root page out on the screen size.
    /// </summary>
    public sealed class HeadlessScreen
    {
        /// <summary>
        /// Whether a flyout page shows its flyout and its detail at once: split mode, or pages whose
        /// Android renderer draws both (set by the start for such pages).
        /// </summary>
        public static Func<FlyoutPage, bool> ShowsFlyoutWithDetail { get; set; } = f => f.ShouldShowSplitMode;

        private readonly List<object> _dialogs = new List<object>();
        private readonly Dictionary<PromptArguments, string> _promptTexts = new Dictionary<PromptArguments, string>();
        private readonly ConditionalWeakTable<ItemsView, Dictionary<object, View>> _itemViews = new ConditionalWeakTable<ItemsView, Dictionary<object, View>>();
        private List<Page> _appeared = new List<Page>();

        public HeadlessScreen(MainThreadDispatcher main)
        {
            main.Idle += Sync;
            // Alerts, action sheets and prompts are not drawn as native dialogs. Each is only
            // queued here and waits in the dialog list until a tap or a back press answers it.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (_, a) => OpenDialog(a));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (_, a) => OpenDialog(a));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (_, a) =>
            {
                _promptTexts[a] = a.InitialValue ?? "";
                OpenDialog(a);
            });
        }

        private sealed class Shown
        {
            public string Line;
            public string Text;
            public string[] Keys;
            public Action Tap;
            public Action<string> Type;
        }

        public string Show()
        {
            var text = new StringBuilder();
            foreach (var shown in Collect())
                if (shown.Line != null)
                    text.AppendLine(shown.Line);
            return text.ToString().TrimEnd();
        }

        public string Tap(string target)
        {
            var shown = Collect();
            var hit = Find(shown, target, s => s.Tap != null);
            if (hit == null)
                return Find(shown, target, s => true) == null
                    ? $"[tap] nothing shown matches '{target}'"
                    : $"[tap] '{target}' does nothing when tapped";

            hit.Tap();
            return null;
        }

        /// <summary>
        /// "&lt;placeholder or AutomationId&gt; &lt;text&gt;": the longest leading part that names an input
        /// is the target (or a "quoted" target), the rest is the text.
        /// </summary>
        public string Type(string rest)
        {
            var inputs = Collect().Where(s => s.Type != null).ToList();
            if (rest.StartsWith("\"") && rest.IndexOf('"', 1) > 0)
            {
                var end = rest.IndexOf('"', 1);
                var hit = Find(inputs, rest.Substring(1, end - 1), s => true);
                if (hit == null)
                    return $"[type] no input '{rest.Substring(1, end - 1)}'";
                hit.Type(rest.Substring(end + 1).TrimStart());
                return null;
            }

            for (var split = rest.Length; split > 0; split = rest.LastIndexOf(' ', split - 1))
            {
                var hit = Find(inputs, rest.Substring(0, split), s => true);
                if (hit != null)
                {
                    hit.Type(split < rest.Length ? rest.Substring(split + 1) : "");
                    return null;
                }
            }

            return $"[type] no input named at the start of '{rest}'";
        }

        /// <summary>
        /// The Android back button: closes a dialog, else offers the press to the top page (navigation
        /// pages pop, presented flyouts close), else pops a modal page.
        /// </summary>
        public string Back()
        {
            var dialog = _dialogs.LastOrDefault();
            if (dialog != null)
            {
                switch (dialog)
                {
                    case AlertArguments a: CloseDialog(a, () => a.SetResult(false)); break;
                    case ActionSheetArguments s: CloseDialog(s, () => s.SetResult(s.Cancel)); break;
                    case PromptArguments p: CloseDialog(p, () => p.SetResult(null)); break;
                    case Picker p: CloseDialog(p, () => { }); break;
                }

                return null;
            }

            var root = Root();
            if (root == null || root.SendBackButtonPressed())
                return null;
            if (Application.Current.NavigationProxy.ModalStack.Count > 0)
            {
                Application.Current.MainPage.Navigation.PopModalAsync();
                return null;
            }

            return "[back] nothing to go back to (the app would close)";
        }

        /// <summary>
        /// The user swiping to the end of what is shown: each visible vertical scroll view of the pages on screen
        /// reports the position at the end of its content, as its renderer does when the native view is scrolled.
        /// </summary>
        public string Scroll()
        {
            var pages = new List<Page>();
            Chain(Root(), pages, false);
            var scrolls = pages.Where(p => !IsContainer(p)).SelectMany(p => Visible<ScrollView>(p)).Where(v => v.Orientation != ScrollOrientation.Horizontal).ToList();
            foreach (var scroll in scrolls)
                ((IScrollViewController)scroll).SetScrolledPosition(scroll.ScrollX, Math.Max(0, scroll.ContentSize.Height - scroll.Height));
            return scrolls.Count == 0 ? "[scroll] nothing shown scrolls" : null;
        }

        /// <summary>The user pulling down what is shown: each visible pull-to-refresh area does what its completed pull does.</summary>
        public string Pull()
        {
            var pages = new List<Page>();
            Chain(Root(), pages, false);
            var areas = pages.Where(p => !IsContainer(p)).SelectMany(p => Visible<PullToRefreshLayout>(p)).ToList();
            foreach (var area in areas)
                area.Refresh();
            return areas.Count == 0 ? "[pull] nothing shown refreshes when pulled" : null;
        }

        /// <summary>
        /// The user swiping a finger left or right across what is shown: each visible gesture area (MR.Gestures'
        /// ContentView, as the dogs header's) reports the pan, as its renderer does, and each card carousel (PanCardView's,
        /// as the pack leaderboards') moves to its next card (left) or previous one, round from the end when cyclical.
        /// </summary>
        public string Swipe(string direction)
        {
            if (direction != "left" && direction != "right")
                return "[swipe] give left or right, e.g. swipe right";
            var pages = new List<Page>();
            Chain(Root(), pages, false);
            var areas = pages.Where(p => !IsContainer(p)).SelectMany(p => Visible<MR.Gestures.ContentView>(p)).ToList();
            foreach (var area in areas)
                area.Pan(Point.Zero, new Point(direction == "right" ? 30 : -30, 0), true);
            var carousels = pages.Where(p => !IsContainer(p)).SelectMany(p => Visible<PanCardView.CarouselView>(p)).Where(c => c.ItemsCount > 0).ToList();
            foreach (var cards in carousels)
            {
                var next = cards.SelectedIndex + (direction == "left" ? 1 : -1);
                cards.SelectedIndex = cards.IsCyclical ? (next + cards.ItemsCount) % cards.ItemsCount : Math.Clamp(next, 0, cards.ItemsCount - 1);
            }
            return areas.Count + carousels.Count == 0 ? "[swipe] nothing shown takes a swipe" : null;
        }

        /// <summary>The visible elements of type T within the element, not looking into other pages.</summary>
        private static IEnumerable<T> Visible<T>(Element element) where T : Element
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is Page || (child is VisualElement visual && !visual.IsVisible))
                    continue;
                if (child is T found)
                    yield return found;
                foreach (var inner in Visible<T>(child))
                    yield return inner;
            }
        }

        private static Page Root()
        {
            var app = Application.Current;
            if (app?.MainPage == null)
                return null;
            var modals = app.NavigationProxy.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
        }

        /// <summary>
        /// The pages on screen, outermost first. For the lifecycle a flyout page holds both its pages
        /// (the drawer is attached with it); for what is shown, the flyout only when presented.
        /// </summary>
        private static void Chain(Page page, List<Page> into, bool lifecycle)
        {
            if (page == null)
                return;
            into.Add(page);
            switch (page)
            {
                case NavigationPage navigation:
                    Chain(navigation.CurrentPage, into, lifecycle);
                    break;
                case FlyoutPage flyout:
                    var both = lifecycle || ShowsFlyoutWithDetail(flyout);
                    if (both || flyout.IsPresented)
                        Chain(flyout.Flyout, into, lifecycle);
                    if (both || !flyout.IsPresented)
                        Chain(flyout.Detail, into, lifecycle);
                    break;
                case IPageContainer<Page> container:
                    Chain(container.CurrentPage, into, lifecycle);
                    break;
            }
        }

        private static bool IsContainer(Page page) => page is NavigationPage || page is FlyoutPage || page is IPageContainer<Page>;

        private void Sync()
        {
            // Pages get no native lifecycle here. Appearing and disappearing are sent in rounds,
            // at most 10 per idle moment, until the set of pages stops changing. Only in a round
            // with no change is the root laid out on the fixed screen size, and only if its bounds
            // differ.
            for (var round = 0; round < 10; round++)
            {
                var root = Root();
                if (root == null)
                    return;

                var live = new List<Page>();
                Chain(root, live, true);
                foreach (var page in live)
                {
                    // The platform is marked enabled without any renderer being created for the
                    // page.
                    page.IsPlatformEnabled = true;
                    // The drawer renderer's part: a back press closes a presented flyout drawn over its detail.
                    if (page is FlyoutPage flyout)
                    {
                        flyout.BackButtonPressed -= CloseFlyout;
                        flyout.BackButtonPressed += CloseFlyout;
                    }
                }
                CollectPages(new List<Shown>());

                var gone = _appeared.Where(p => !live.Contains(p)).Reverse().ToList();
                var come = live.Where(p => !_appeared.Contains(p)).ToList();
                _appeared = live;
                if (gone.Count == 0 && come.Count == 0)
                {
                    var screen = new Rectangle(Point.Zero, Device.Info.ScaledScreenSize);
                    if (root.Bounds != screen)
                        root.Layout(screen);
                    return;
                }

                foreach (var page in gone)
                    page.SendDisappearing();
                foreach (var page in come)
                    page.SendAppearing();
            }
        }

        private static void CloseFlyout(object sender, BackButtonPressedEventArgs e)
        {
            var flyout = (FlyoutPage)sender;
            if (!flyout.IsPresented || ShowsFlyoutWithDetail(flyout))
                return;
            flyout.IsPresented = false;
            e.Handled = true;
        }

        private void OpenDialog(object dialog)
        {
            _dialogs.Add(dialog);
        }

        /// <summary>The picker renderer's part: a picker given focus, shown or hidden, opens its dialog.</summary>
        private void OpenPicker(object sender, VisualElement.FocusRequestArgs e)
        {
            e.Result = true;
            if (e.Focus)
                OpenDialog(sender);
        }

        private void CloseDialog(object dialog, Action answer)
        {
            _dialogs.Remove(dialog);
            answer();
        }

        private List<Shown> Collect()
        {
            var into = new List<Shown>();
            var dialog = _dialogs.LastOrDefault();
            if (dialog != null)
                CollectDialog(dialog, into);
            else
                CollectPages(into);
            return into;
        }

        private void CollectDialog(object dialog, List<Shown> into)
        {
            void Button(string text, Action answer)
            {
                if (text != null)
                    into.Add(new Shown { Line = "button: " + text, Text = text, Keys = new[] { text }, Tap = () => CloseDialog(dialog, answer) });
            }

            switch (dialog)
            {
                case AlertArguments a:
                    into.Add(new Shown { Line = "== alert: " + a.Title });
                    Add(into, "label", a.Message, null);
                    Button(a.Cancel, () => a.SetResult(false));
                    Button(a.Accept, () => a.SetResult(true));
                    break;
                case ActionSheetArguments s:
                    into.Add(new Shown { Line = "== action sheet: " + s.Title });
                    foreach (var choice in s.Buttons ?? Enumerable.Empty<string>())
                        Button(choice, () => s.SetResult(choice));
                    Button(s.Destruction, () => s.SetResult(s.Destruction));
                    Button(s.Cancel, () => s.SetResult(s.Cancel));
                    break;
                case PromptArguments p:
                    into.Add(new Shown { Line = "== prompt: " + p.Title });
                    Add(into, "label", p.Message, null);
                    into.Add(new Shown
                    {
                        Line = $"entry [{p.Placeholder}]: {_promptTexts[p]}",
                        Keys = new[] { p.Placeholder, "prompt" },
                        Type = t => _promptTexts[p] = t
                    });
                    Button(p.Cancel, () => p.SetResult(null));
                    Button(p.Accept, () => p.SetResult(_promptTexts[p]));
                    break;
                case Picker p:
                    // Its items on one line, the selected one in brackets, as the tabs are; a tapped item is picked.
                    into.Add(new Shown { Line = "== picker: " + (p.Title ?? p.AutomationId) });
                    into.Add(new Shown { Line = "items: " + string.Join(" | ", p.Items.Select((item, i) => i == p.SelectedIndex ? $"[{item}]" : item)) });
                    foreach (var choice in p.Items.ToList())
                        into.Add(new Shown { Keys = new[] { choice }, Tap = () => CloseDialog(p, () => p.SetValueFromRenderer(Picker.SelectedIndexProperty, p.Items.IndexOf(choice))) });
                    break;
            }
        }

        private void CollectPages(List<Shown> into)
        {
            var root = Root();
            if (root == null)
            {
                into.Add(new Shown { Line = "== (no page)" });
                return;
            }

            var pages = new List<Page>();
            Chain(root, pages, false);
            var top = pages.Last();
            into.Add(new Shown { Line = string.IsNullOrEmpty(top.Title) ? $"== ({top.GetType().Name})" : $"== {top.Title} ({top.GetType().Name})" });

            foreach (var page in pages.Where(p => !IsContainer(p)))
                foreach (var child in ((IElementController)page).LogicalChildren)
                    Walk(child, into, false);

            foreach (var item in pages.SelectMany(p => p.ToolbarItems))
                into.Add(new Shown
                {
                    Line = "toolbar: " + (item.Text ?? item.AutomationId),
                    Keys = new[] { item.Text, item.AutomationId },
                    Tap = ((IMenuItemController)item).Activate
                });

            foreach (var tabs in pages.OfType<TabbedPage>())
            {
                into.Add(new Shown { Line = "tabs: " + string.Join(" | ", tabs.Children.Select(t => t == tabs.CurrentPage ? $"[{TabTitle(t)}]" : TabTitle(t))) });
                foreach (var tab in tabs.Children)
                    into.Add(new Shown { Keys = new[] { TabTitle(tab), tab.AutomationId }, Tap = () => tabs.CurrentPage = tab });
            }

            foreach (var flyout in pages.OfType<FlyoutPage>().Where(f => !f.IsPresented && !ShowsFlyoutWithDetail(f)))
                into.Add(new Shown
                {
                    Line = "menu: " + (string.IsNullOrEmpty(flyout.Flyout?.Title) ? "menu" : flyout.Flyout.Title),
                    Keys = new[] { flyout.Flyout?.Title, "menu" },
                    Tap = () => flyout.IsPresented = true
                });
        }

        private static string TabTitle(Page tab)
            => string.IsNullOrEmpty(tab.Title) && tab is NavigationPage n ? n.RootPage?.Title : tab.Title;

        /// <summary>
        /// Adds what an element shows and what can be done to it, then its children. Inside list items
        /// (<paramref name="quiet"/>) nothing prints a line of its own: the item line holds the texts.
        /// </summary>
        private void Walk(Element element, List<Shown> into, bool quiet)
        {
            if (element is Page)
                return;
            if (element is Picker focusable)
            {
                focusable.FocusChangeRequested -= OpenPicker;
                focusable.FocusChangeRequested += OpenPicker;
            }
            if (element is VisualElement visual)
            {
                if (!visual.IsVisible)
                    return;
                visual.IsPlatformEnabled = true;
            }

            var kind = quiet ? null : "label";
            switch (element)
            {
                case Label label:
                    Add(into, kind, label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text, label);
                    // A span with its own tap gesture (a link inside the text) is tapped by its text, as the renderer finds the span under the touch.
                    foreach (var span in label.FormattedText?.Spans ?? Enumerable.Empty<Span>())
                        if (label.IsEnabled && span.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is TapGestureRecognizer spanTap)
                            into.Add(new Shown { Keys = new[] { span.Text }, Tap = () => spanTap.SendTapped(label) });
                    break;
                case Button button:
                    Add(into, quiet ? null : button.IsEnabled ? "button" : "button (disabled)", button.Text, button,
                        () => ((IButtonController)button).SendClicked());
                    break;
                case ImageButton imageButton:
                    Add(into, quiet ? null : "button", imageButton.AutomationId, imageButton, () => ((IButtonController)imageButton).SendClicked());
                    break;
                case Entry entry:
                    AddInput(into, quiet ? null : "entry", entry, entry.Placeholder, entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text, Entry.TextProperty);
                    break;
                case Editor editor:
                    AddInput(into, quiet ? null : "editor", editor, editor.Placeholder, editor.Text, Editor.TextProperty);
                    break;
                case SearchBar search:
                    AddInput(into, quiet ? null : "search", search, search.Placeholder, search.Text, SearchBar.TextProperty);
                    break;
                case Picker picker:
                    // Typing an item's text selects it at once without opening the picker's
                    // dialog, which a native picker does not allow. Text that matches no item
                    // changes nothing.
                    into.Add(new Shown
                    {
                        Line = quiet ? null : $"picker [{picker.Title ?? picker.AutomationId}]: {(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")}",
                        Keys = new[] { picker.Title, picker.AutomationId },
                        Type = t => { if (picker.Items.IndexOf(t) >= 0) picker.SelectedIndex = picker.Items.IndexOf(t); }
                    });
                    break;
                case ListView list:
                    WalkList(list, into);
                    return;
                case ItemsView items:
                    WalkItems(items, into);
                    return;
                case Map map:
                    // Its pins, the centre of what it shows and its route; a tap on it reaches the view holding it.
                    var route = map.MapElements.OfType<Polyline>().Sum(line => line.Geopath.Count);
                    // No map is drawn. Its pins, the centre of its visible region (both to four
                    // decimals) and the number of route points are printed as one line of text.
                    into.Add(new Shown
                    {
                        Line = quiet ? null : FormattableString.Invariant($"map [{map.MapType}]: ") + string.Join(", ", map.Pins.Select(p => FormattableString.Invariant($"{p.Label} ({p.Position.Latitude:0.0000}, {p.Position.Longitude:0.0000})").TrimStart()))
                            + (map.VisibleRegion == null ? "" : FormattableString.Invariant($" | centre ({map.VisibleRegion.Center.Latitude:0.0000}, {map.VisibleRegion.Center.Longitude:0.0000})"))
                            + (route == 0 ? "" : $" | route of {route} points"),
                        Keys = new[] { "map" },
                        Tap = GestureTap(map.Parent)
                    });
                    return;
                default:
                    // An element a screen reader names (a dog's image in the dogs header) is tapped by that name too, as TalkBack
                    // activates it; a picture the user can tap (a map button) is shown and tapped by its file's name.
                    var spoken = AutomationProperties.GetIsInAccessibleTree(element) == true ? AutomationProperties.GetName(element) : null;
                    var tap = GestureTap(element);
                    var picture = tap != null && element is Image image && image.Source is FileImageSource file ? System.IO.Path.GetFileNameWithoutExtension(file.File) : null;
                    if (!string.IsNullOrEmpty(element.AutomationId) || !string.IsNullOrEmpty(spoken) || picture != null)
                        into.Add(new Shown { Line = quiet || picture == null ? null : "image: " + picture, Keys = new[] { element.AutomationId, spoken, picture }, Tap = tap });
                    break;
            }

            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child, into, quiet);
        }

        private static void Add(List<Shown> into, string kind, string text, Element element, Action tap = null)
        {
            if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(element?.AutomationId))
                return;
            into.Add(new Shown
            {
                Line = kind == null || string.IsNullOrEmpty(text) ? null : $"{kind}: {text}",
                Text = string.IsNullOrEmpty(text) ? null : text,
                Keys = new[] { text, element?.AutomationId },
                Tap = tap ?? (element == null ? null : GestureTap(element))
            });
        }

        private static void AddInput(List<Shown> into, string kind, VisualElement input, string placeholder, string text, BindableProperty textProperty)
        {
            // Typed text replaces the whole value in one SetValueFromRenderer call, so a change
            // handler sees only the final text, whereas a keyboard changes it one character at a
            // time.
            into.Add(new Shown
            {
                Line = kind == null ? null : $"{kind} [{placeholder ?? input.AutomationId}]: {text}",
                Text = string.IsNullOrEmpty(text) ? null : text,
                Keys = new[] { placeholder, input.AutomationId },
                Tap = GestureTap(input),
                Type = t => input.SetValueFromRenderer(textProperty, t)
            });
        }

        /// <summary>
        /// The tap gesture nearest to the element, on it or its ancestors, within its list item or page; none while it or an ancestor is disabled.
        /// </summary>
        private static Action GestureTap(Element element)
        {
            for (var e = element; e != null && !(e is Page); e = e.Parent)
            {
                if (e is VisualElement visual && !visual.IsEnabled)
                    return null;
                if (e is View view)
                {
                    var gesture = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                    if (gesture != null)
                        return () => gesture.SendTapped(view);
                    if (view is IGestureAwareControl aware)
                        return () => aware.Tap(Point.Zero);
                }

                if (e.Parent is Cell || e.Parent is ItemsView || e.Parent is ListView)
                    break;
            }

            return null;
        }

        private void WalkList(ListView list, List<Shown> into)
        {
            if (list.Header is View header)
                Walk(header, into, false);

            ITemplatedItemsList<Cell> cells = list.TemplatedItems;
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < cells.Count; g++)
                {
                    var group = cells.GetGroup(g);
                    Row(into, "group", group.HeaderContent, null);
                    for (var i = 0; i < group.Count; i++)
                    {
                        int groupIndex = g, itemIndex = i;
                        var cell = group[i];
                        Row(into, "item", cell, () => ((IListViewController)list).NotifyRowTapped(groupIndex, itemIndex, cell));
                    }
                }
            }
            else
            {
                for (var i = 0; i < cells.Count; i++)
                {
                    int itemIndex = i;
                    var cell = cells[i];
                    Row(into, "item", cell, () => ((IListViewController)list).NotifyRowTapped(itemIndex, cell));
                }
            }

            if (list.Footer is View footer)
                Walk(footer, into, false);
        }

        /// <summary>One list row: its inner targets first (a button in a row wins over the row), then the row.</summary>
        private void Row(List<Shown> into, string kind, Element row, Action select)
        {
            if (row == null)
                return;

            var inner = new List<Shown>();
            switch (row)
            {
                case TextCell text:
                    Add(inner, null, text.Text, null);
                    Add(inner, null, text.Detail, null);
                    break;
                case EntryCell entry:
                    Add(inner, null, entry.Label, null);
                    inner.Add(new Shown
                    {
                        Text = string.IsNullOrEmpty(entry.Text) ? null : entry.Text,
                        Keys = new[] { entry.Placeholder, entry.Label, entry.AutomationId },
                        Type = t => entry.SetValueFromRenderer(EntryCell.TextProperty, t)
                    });
                    break;
                case SwitchCell toggle:
                    Add(inner, null, toggle.Text, null);
                    break;
                case ViewCell viewCell when viewCell.View != null:
                    Walk(viewCell.View, inner, true);
                    break;
                case View view:
                    Walk(view, inner, true);
                    break;
            }

            var texts = string.Join(" | ", inner.Where(s => s.Text != null).Select(s => s.Text));
            into.AddRange(inner);
            into.Add(new Shown
            {
                Line = $"{kind}: {texts}",
                Keys = inner.Where(s => s.Text != null).Select(s => s.Text).Append(row.AutomationId).Append(texts).ToArray(),
                Tap = select
            });
        }

        private void WalkItems(ItemsView items, List<Shown> into)
        {
            var structured = items as StructuredItemsView;
            if (structured?.Header is View header)
                Walk(header, into, false);

            // Views are made for every item in the source, not only for those on screen as the
            // native recycler does, and each is kept until its item leaves the source. A
            // CarouselView is reduced to the single item at its Position.
            var source = items.ItemsSource?.Cast<object>().Where(i => i != null).ToList() ?? new List<object>();
            if (items is CarouselView carousel)
                source = source.Skip(Math.Max(carousel.Position, 0)).Take(1).ToList();

            var views = _itemViews.GetValue(items, _ => new Dictionary<object, View>());
            var seen = new HashSet<object>();
            if (items is GroupableItemsView groupable && groupable.IsGrouped)
            {
                foreach (var group in source)
                {
                    if (groupable.GroupHeaderTemplate != null)
                        Row(into, "group", ItemView(items, views, seen, group, groupable.GroupHeaderTemplate), null);
                    foreach (var item in (group as IEnumerable)?.Cast<object>().Where(i => i != null) ?? Enumerable.Empty<object>())
                        Row(into, "item", ItemView(items, views, seen, item, items.ItemTemplate), Select(items, item));
                }
            }
            else
            {
                foreach (var item in source)
                    Row(into, "item", ItemView(items, views, seen, item, items.ItemTemplate), Select(items, item));
            }

            foreach (var gone in views.Keys.Where(k => !seen.Contains(k)).ToList())
            {
                items.RemoveLogicalChild(views[gone]);
                views.Remove(gone);
            }

            if (source.Count == 0 && items.EmptyView is string empty)
                Add(into, "label", empty, null);
            else if (source.Count == 0 && items.EmptyView is View emptyView)
                Walk(emptyView, into, false);

            if (structured?.Footer is View footer)
                Walk(footer, into, false);
        }

        /// <summary>The view made from the item's template, kept while the item stays in the list.</summary>
        private static View ItemView(ItemsView items, Dictionary<object, View> views, HashSet<object> seen, object item, DataTemplate template)
        {
            seen.Add(item);
            if (views.TryGetValue(item, out var view))
                return view;

            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, items);
            view = template?.CreateContent() as View ?? new Label { Text = item.ToString() };
            view.BindingContext = item;
            items.AddLogicalChild(view);
            views[item] = view;
            return view;
        }

        private static Action Select(ItemsView items, object item)
        {
            if (!(items is SelectableItemsView selectable))
                return null;
            switch (selectable.SelectionMode)
            {
                case SelectionMode.Single:
                    return () => selectable.SelectedItem = item;
                case SelectionMode.Multiple:
                    return () =>
                    {
                        var selected = selectable.SelectedItems.ToList();
                        if (!selected.Remove(item))
                            selected.Add(item);
                        selectable.UpdateSelectedItems(selected);
                    };
                default:
                    return null;
            }
        }

        private static Shown Find(List<Shown> shown, string target, Func<Shown, bool> usable)
        {
            // A touch on Android hits by position, but here a target is found by its keys: exact
            // match first, then ignoring case. So "OK" prefers an element keyed "OK" over one
            // keyed "ok", and the first such element in shown order wins.
            target = target.Trim();
            foreach (var comparison in new[] { StringComparison.Ordinal, StringComparison.OrdinalIgnoreCase })
            {
                var hit = shown.FirstOrDefault(s => usable(s) && s.Keys != null
                    && s.Keys.Any(k => !string.IsNullOrEmpty(k) && string.Equals(k.Trim(), target, comparison)));
                if (hit != null)
                    return hit;
            }

            return null;
        }
    }
}
