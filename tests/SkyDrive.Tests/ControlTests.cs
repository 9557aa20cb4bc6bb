/*
 * Drives the app's controls and behaviours from the test thread, running each step on the UI
 * thread through AppHost.UI and then asserting what the controls show or which events they raise.
 * Tests that need a current page or navigation launch the app and wait for the Login page first.
 * The others build controls directly inside one UI call. The PopupUtil tests share
 * PopupUtil.Instance and expect its popup field to be null once a popup closes or Stop runs. The
 * command tests attach ActionCommand instances through attached-property setters and record each
 * run in a list, so the asserted order is the order of the raised events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ImageTools.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ProjectBase.Event;
using ProjectCore.Controls;
using ProjectCore.Controls.popup;
using ProjectCore.Menu;
using ProjectCore.Model;
using ProjectCore.mvvm;
using ProjectCore.Util;
using SkyDriveCore.Event;
using SkyDriveCore.ViewModel;
using Xunit;
using CorePasswordBox = ProjectCore.Controls.PasswordBox;

namespace SkyDrive.Tests
{
    /// <summary>The pages' parts on the stand-in: popups, emoticon text, input controls and command behaviours, driven by the events a page raises.</summary>
    public class ControlTests
    {
        /// <summary>
        /// Launches the app with the argument true and blocks until the current page key is Login.
        /// A WaitFor timeout fails the test here, before any step that needs the page's frame or
        /// PopupUtil.
        /// </summary>
        private static void LaunchAtLogin()
        {
            AppHost.Launch(true);
            Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.Login));
        }

        /// <summary>Each paragraph as its runs and [image uris], joined by " + ".</summary>
        private static string[] Blocks(RichTextBox rtb)
        {
            // Casts every block to Paragraph. Each inline becomes either its Run text or, in
            // brackets, the uri of the image in an InlineUIContainer: the AnimatedImage's source
            // for a GIF, otherwise the Image's BitmapImage source. Any other block or inline
            // throws. For example, a paragraph made of the run "hi", the laugh GIF and an empty
            // run reads "hi + [/PicSource/Emotion/laugh.gif] + ".
            return rtb.Blocks.Cast<Paragraph>().Select(p => string.Join(" + ", p.Inlines.Select(i => i is Run ? ((Run)i).Text
                : "[" + (((InlineUIContainer)i).Child is AnimatedImage gif ? gif.Source.UriSource : ((BitmapImage)((Image)((InlineUIContainer)i).Child).Source).UriSource) + "]"))).ToArray();
        }

        // ---- PopupUtil

        [Fact]
        public void TipClosesAfterItsTimeMessageLoadingStaysUntilStop()
        {
            LaunchAtLogin();
            var util = PopupUtil.Instance;
            // The last argument is the tip's lifetime: 800 here, well inside the 5000 ms wait
            // below.
            AppHost.UI(() => util.ShowTip("tip one", 0.9, 800));
            Assert.True(AppHost.WaitPopup("tip one"));
            Popup tip = null;
            AppHost.UI(() => { tip = util.popup; Assert.True(tip.IsOpen); Assert.IsType<TipPopup>(tip.Child); });
            // The tip must close by itself, and PopupUtil must also drop its reference, or the
            // next ShowTip would not start from an empty state.
            Assert.True(AppHost.WaitFor(() => !tip.IsOpen && util.popup == null, 5000));

            // A loading message replaces an open tip, and the tip's timer no longer closes anything.
            AppHost.UI(() => util.ShowTip("tip two", 0.9, 300));
            Assert.True(AppHost.WaitPopup("tip two"));
            // The tip is captured before the loading message replaces it, because after that
            // util.popup refers to the loading popup.
            AppHost.UI(() => { tip = util.popup; util.ShowMessageLoading("loading three"); });
            Assert.True(AppHost.WaitPopup("loading three"));
            // Sleeping 900 ms outlasts the tip's 300 ms timer, so the asserts below would catch a
            // stale timer that closed the current popup.
            Thread.Sleep(900);
            AppHost.UI(() =>
            {
                Assert.False(tip.IsOpen);
                Assert.True(util.popup.IsOpen);
                Assert.Equal("loading three", ((ProgressMessage)util.popup.Child).Message);
                // Stop closes the loading popup and clears the reference. Without Stop, the
                // loading popup would stay open.
                util.Stop();
                Assert.Null(util.popup);
            });
        }

        [Fact]
        public void AlertDisablesThePageBarUntilItsButtonClosesIt()
        {
            LaunchAtLogin();
            var util = PopupUtil.Instance;
            var button = new ApplicationBarIconButton { Text = "登录" };
            // The bar is set as the current page's ApplicationBar so that the alert has a button
            // and a menu to disable.
            var bar = new ApplicationBar { Buttons = { button } };
            Popup loading = null;
            AppHost.UI(() =>
            {
                ((PhoneApplicationPage)AppHost.Frame.Content).ApplicationBar = bar;
                util.ShowMessageLoading("loading");
                loading = util.popup;
                // The alert is raised while a loading popup is open, to check that the alert takes
                // its place.
                util.Alert("网络连接失败");
            });
            Assert.True(AppHost.WaitPopup("提示 网络连接失败"));
            AppHost.UI(() =>
            {
                // Any one of these still true fails the test: the loading popup still open, the
                // button enabled or the menu enabled.
                Assert.False(loading.IsOpen || button.IsEnabled || bar.IsMenuEnabled);
                ((AlertPopupPage)util.popup.Child).Ok.RaiseClick();
                Assert.Null(util.popup);
                Assert.True(button.IsEnabled && bar.IsMenuEnabled);
            });
        }

        [Fact]
        public void BackWithATipOpenOnAPageIsCancelledAndClosesIt()
        {
            LaunchAtLogin();
            var util = PopupUtil.Instance;
            // A 60000 lifetime keeps the tip open for the whole test, so only the back key can
            // close it.
            AppHost.UI(() => util.ShowTip("tip back", 0.9, 60000));
            Assert.True(AppHost.WaitPopup("tip back"));
            AppHost.UI(() =>
            {
                var page = (PhoneApplicationPage)AppHost.Frame.Content;
                var tip = util.popup;
                // True means the back press was cancelled. The same press closes the tip and
                // clears util.popup.
                Assert.True(page.RaiseBackKeyPress());
                Assert.False(tip.IsOpen);
                Assert.Null(util.popup);
                // With no popup left, a second back press is not cancelled, so the page would
                // navigate back as usual.
                Assert.False(page.RaiseBackKeyPress());
            });
        }

        // ---- Emoticon text and message bubbles

        [Fact]
        public void EmotionParseTurnsCodesIntoRunsAndImages()
        {
            AppHost.UI(() =>
            {
                var emotions = Emotion_Manager.Current;
                var rtb = new RichTextBox();
                // Each EmotionParse call appends one paragraph, so the five expected strings below
                // match the five calls in order.
                emotions.EmotionParse(rtb, "hi{/:笑}there");
                emotions.EmotionParse(rtb, "x{/:abc}y{/:吻}");
                emotions.EmotionParse(rtb, "see{/:图片}a.jpg");
                emotions.EmotionParse(rtb, "open {/:笑");
                emotions.InsertImage(rtb, new ObservableCollection<string> { "/pic/a.jpg" });
                // The second line shows that an unknown code stays as text, split into two runs at
                // its closing brace, while the known code after it becomes a GIF. Text after the
                // picture code leaves only "see". An unclosed code stays as literal text.
                // InsertImage adds a paragraph holding one Image per uri.
                Assert.Equal(new[]
                {
                    "hi + [/PicSource/Emotion/laugh.gif] + there",
                    "x{/:abc + }y + [/PicSource/Emotion/kiss.gif] + ",
                    "see",
                    "open {/:笑",
                    "[/pic/a.jpg]",
                }, Blocks(rtb));

                // Builds an item from the first emoticon in the list and checks that it shows that
                // entry's image uri and name.
                var item = new EmotionItem(emotions.EmotionList[0].ImageURL, emotions.EmotionList[0].ImageName);
                Assert.Equal("/PicSource/Emotion/hello.gif", item.imgEmotion.Source.UriSource.ToString());
                Assert.Equal("你好", item.em_name.Text);
            });
        }

        [Fact]
        public void BubblesShowTimeTextAndPicturesAndRaiseTheirTouches()
        {
            AppHost.UI(() =>
            {
                // The true argument builds the caller's own bubble. Only this bubble is given a
                // content picture, which makes the accessory area and the picture visible.
                var mine = new BubbleMsg("hi{/:笑}", "10:01", true);
                mine.setContentPic("http://127.0.0.1/p.jpg");
                Assert.Equal("10:01", mine.tb_time.Text);
                Assert.Equal(new[] { "hi + [/PicSource/Emotion/laugh.gif] + " }, Blocks(mine.rtb_content));
                Assert.Equal(Visibility.Visible, mine.g_Accessory.Visibility);
                Assert.Equal(Visibility.Visible, mine.i_ContentPic.Visibility);
                Assert.Equal("http://127.0.0.1/p.jpg", ((BitmapImage)mine.i_ContentPic.Source).UriSource.ToString());

                var other = new BubbleMsgOther("yo", "10:02");
                Assert.Equal("10:02", other.tb_time.Text);
                Assert.Equal(new[] { "yo" }, Blocks(other.rtb_content));
                // A bubble that was never given a picture keeps both the accessory area and the
                // picture collapsed.
                Assert.Equal(new[] { Visibility.Collapsed, Visibility.Collapsed }, new[] { other.g_Accessory.Visibility, other.i_ContentPic.Visibility });

                var touched = new List<object>();
                mine.button_Click += (s, e) => touched.Add(s);
                other.Image_Click += (s, e) => touched.Add(s);
                // A ManipulationStarted on the button or the picture raises the bubble's click
                // event, with the touched element as sender and in the order touched.
                mine.btn.RaiseManipulationStarted();
                other.i_ContentPic.RaiseManipulationStarted();
                Assert.Equal(new object[] { mine.btn, other.i_ContentPic }, touched);
            });
        }

        // ---- Input controls

        [Fact]
        public void UserNameShowsItsTipWhenEmptyAndSuggestsTheSavedNames()
        {
            AppHost.UI(() =>
            {
                // The tip is visible while the box is empty and unfocused.
                var box = new UserName { Tip = "邮箱", ItemsSource = new List<string> { "ann@a.com", "bob@b.com", "anna@a.com" } };
                Assert.Equal("邮箱", box.UserNameTip.Text);
                Assert.Equal(Visibility.Visible, box.UserNameTip.Visibility);

                box.Auto.RaiseGotFocus();
                Assert.Equal(Visibility.Collapsed, box.UserNameTip.Visibility);
                string changed = null;
                box.TextChanged += (s, e) => changed = box.Text;
                // Text set on the inner Auto box is raised as the outer box's TextChanged.
                box.Auto.Text = "ann";
                Assert.Equal("ann", changed);
                Assert.Equal(new[] { "ann@a.com", "anna@a.com" }, box.Auto.ItemsSource.Cast<string>().Where(n => box.Auto.ItemFilter(box.Auto.Text, n)));

                box.TriggerSource = new List<string> { "@a.com", "@b.com" };
                box.TriggerChar = Key.Space;
                box.RaiseKeyUp(Key.Space);
                Assert.Equal(new[] { "ann@a.com", "ann@b.com" }, box.Auto.ItemsSource.Cast<string>());
                bool entered = false;
                box.OnEnter += (s, e) => entered = true;
                box.RaiseKeyUp(Key.Enter);
                Assert.True(entered);
                box.MaxLenght = 3;
                // With MaxLenght set to 3 and the text "ann" three characters long, the next
                // key-down is reported as handled.
                Assert.True(box.RaiseKeyDown(Key.Space).Handled);

                box.Text = "";
                // The tip returns only when the box loses focus while its text is empty.
                box.Auto.RaiseLostFocus();
                Assert.Equal(Visibility.Visible, box.UserNameTip.Visibility);
            });
        }

        [Fact]
        public void PasswordBoxShowsItsTipWhileEmptyAndKeepsThePassword()
        {
            AppHost.UI(() =>
            {
                var box = new CorePasswordBox { Tip = "密码" };
                Assert.Equal("密码", box.PasswordTip.Text);
                Assert.Equal(Visibility.Visible, box.PasswordTip.Visibility);
                // Focusing the inner password field hides the tip.
                box.PasswordValue.RaiseGotFocus();
                Assert.Equal(Visibility.Collapsed, box.PasswordTip.Visibility);
                box.PasswordValue.Password = "abc";
                // Lost focus copies the inner field's password into Password. The tip stays hidden
                // because the password is not empty.
                box.PasswordValue.RaiseLostFocus();
                Assert.Equal("abc", box.Password);
                Assert.Equal(Visibility.Collapsed, box.PasswordTip.Visibility);

                // Setting Password from outside writes through to the inner field. An empty value
                // brings the tip back.
                box.Password = "";
                Assert.Equal("", box.PasswordValue.Password);
                Assert.Equal(Visibility.Visible, box.PasswordTip.Visibility);

                object entered = null;
                box.OnEnter += (s, e) => entered = s;
                // Enter on the inner field raises OnEnter with the outer box, not the inner field,
                // as sender.
                box.PasswordValue.RaiseKeyUp(Key.Enter);
                Assert.Same(box, entered);
                Assert.True(box.RaiseKeyDown(Key.Space).Handled);
            });
        }

        [Fact]
        public void DefaultTextEditSwapsPlaceholderOnFocusCusAutoBoxKeepsBoxEvents()
        {
            AppHost.UI(() =>
            {
                // Three separate Brush instances let the asserts tell the brushes apart by
                // reference.
                Brush grey = new Brush(), black = new Brush(), focus = new Brush();
                var edit = new DefaultTextEdit { DefaultText = "写点什么", DefaultForeground = grey, Foreground = black, FocusBorderBrush = focus };
                // On Loaded, an empty edit shows DefaultText in DefaultForeground in place of its
                // own Foreground.
                edit.RaiseLoaded();
                Assert.Equal("写点什么", edit.Text);
                Assert.Same(grey, edit.Foreground);
                // Focus clears the placeholder, restores the normal Foreground and switches the
                // border to FocusBorderBrush.
                edit.RaiseGotFocus();
                Assert.Equal("", edit.Text);
                Assert.Same(black, edit.Foreground);
                Assert.Same(focus, edit.BorderBrush);
                // Losing focus with nothing typed puts the placeholder back. Typed text such as
                // "hello" is kept, in the normal Foreground.
                edit.RaiseLostFocus();
                Assert.Equal("写点什么", edit.Text);
                edit.RaiseGotFocus();
                edit.Text = "hello";
                edit.RaiseLostFocus();
                Assert.Equal("hello", edit.Text);
                Assert.Same(black, edit.Foreground);
                int enters = 0;
                edit.OnEnter += () => enters++;
                // The Enter key-down raises OnEnter exactly once.
                edit.RaiseKeyDown(Key.Enter);
                Assert.Equal(1, enters);

                var auto = new CusAutoBox();
                var seen = new List<string>();
                auto.TextChanged += (s, e) => seen.Add(auto.Text);
                auto.DropDownClosed += (s, e) => seen.Add("closed");
                // Setting Text raises TextChanged. Opening the drop-down raises nothing recorded,
                // and closing it raises DropDownClosed, so exactly "a" then "closed" are seen.
                auto.Text = "a";
                auto.IsDropDownOpen = true;
                auto.IsDropDownOpen = false;
                Assert.Equal(new[] { "a", "closed" }, seen);
            });
        }

        [Fact]
        public void ContactControlsAndEditUserNamePopRaiseTheirEvents()
        {
            AppHost.UI(() =>
            {
                var contact = new InputContactControl("ann@a.com");
                object removed = null;
                contact.Image_Click += (s, e) => removed = s;
                // The picture's ManipulationStarted raises Image_Click with the contact's address
                // string as sender, not the image.
                contact.i_pic.RaiseManipulationStarted();
                Assert.Equal("ann@a.com", removed);
                // The name is shown with a ";" appended.
                Assert.Equal("ann;", new PersonNameControl("ann").tbl_content.Text);

                var pop = new EditUserNamePop("修改昵称");
                Assert.Equal("修改昵称", pop.title.Text);
                var clicks = new List<object>();
                pop.Confirm += (s, e) => clicks.Add("confirm");
                pop.Cancel += (s, e) => clicks.Add("cancel");
                // OK raises Confirm and Cancel raises Cancel, one event per click, in click order.
                pop.OKButton.RaiseClick();
                pop.CancelButton.RaiseClick();
                Assert.Equal(new object[] { "confirm", "cancel" }, clicks);
            });
        }

        [Fact]
        public void HtmlWebBroswerShowsEscapedTextScrollTextBlockScrollsTooLongText()
        {
            AppHost.UI(() =>
            {
                var web = new HtmlWebBroswer { HtmlContent = "<p>你好 ok</p>" };
                // Non-ASCII characters reach the browser as decimal numeric character references.
                // ASCII text and markup pass through unchanged.
                Assert.Equal("<p>&#20320;&#22909; ok</p>", web.WebBrowser.NavigatedString);
                // Setting the content to null does not navigate again, so the last page stays.
                web.HtmlContent = null;
                Assert.Equal("<p>&#20320;&#22909; ok</p>", web.WebBrowser.NavigatedString);

                // Scrolling (its timer) starts only when the text is wider than the block.
                var timerField = typeof(ScrollTextBlock).GetField("timer", BindingFlags.Instance | BindingFlags.NonPublic);
                // Reads the private timer field by reflection. At width 200 and font size 20,
                // "short" fits and no timer is created.
                Assert.Null(timerField.GetValue(new ScrollTextBlock { Width = 200, FontSize = 20, Text = "short" }));
                var timer = (Timer)timerField.GetValue(new ScrollTextBlock { Width = 200, FontSize = 20, Text = "a title far too long" });
                Assert.NotNull(timer);
                // The created timer is disposed so that it stops running after the test.
                timer.Dispose();
            });
        }

        [Fact]
        public void ScrollTextBlockShowsALongTextAndMovesIt()
        {
            ScrollTextBlock block = null;
            // The block is created on the UI thread and then read from the test thread while its
            // timer moves it.
            AppHost.UI(() => block = new ScrollTextBlock { Width = 200, FontSize = 20, Text = "a title far too long" });
            Assert.Equal("a title far too long", block.textBlock.Text);
            // Movement shows as a TranslateTransform whose X reaches at least 3 units to the left
            // within 3 seconds.
            Assert.True(AppHost.WaitFor(() => block.textBlock.RenderTransform is TranslateTransform move && move.X <= -3, 3000));
        }

        [Fact]
        public void RespondItemShowsTheReplyAndHandsItToCommentAndSelection()
        {
            AppHost.UI(() =>
            {
                // Content with spaces around it shows trimmed, as the expected paragraph below has
                // no leading space.
                var reply = new SubjectReplieInfo
                {
                    creator_name = "ann", create_time_s = "10:03", content = " hi{/:笑} ",
                    images = new ObservableCollection<string> { "/a.jpg" },
                    comments = new ObservableCollection<SubjectReplieInfo> { new SubjectReplieInfo { content = "c1" } },
                };
                var item = new RespondItem(reply);
                Assert.Equal("ann 10:03", item.username.Text + " " + item.time.Text);
                Assert.Equal(new[] { "hi + [/PicSource/Emotion/laugh.gif] + " }, Blocks(item.rtb_content));
                // A non-empty image list shows the picture, and a non-empty comment list shows the
                // comment panel, bound to the very same collection.
                Assert.Equal(Visibility.Visible, item.i_pic.Visibility);
                Assert.Equal(Visibility.Visible, item.sp_comment.Visibility);
                Assert.Same(reply.comments, item.CommentList.ItemsSource);

                var senders = new List<object>();
                item.CommentEvent += (s, e) => senders.Add(s);
                item.SeleteItem += (s, e) => senders.Add(s);
                // The comment menu click raises CommentEvent, and selecting a comment raises
                // SeleteItem. Both pass the reply itself, not the comment, as sender.
                item.CommentMenu.RaiseClick();
                item.CommentList.SelectedIndex = 0;
                item.CommentList.RaiseSelectionChanged(new object[0], new object[] { reply.comments[0] });
                Assert.Equal(new object[] { reply, reply }, senders);
                // After the selection is handled, the list's selection is reset to -1.
                Assert.Equal(-1, item.CommentList.SelectedIndex);

                // With no images and an empty comment list, both the picture and the comment panel
                // stay collapsed.
                var bare = new RespondItem(new SubjectReplieInfo { content = "x", comments = new ObservableCollection<SubjectReplieInfo>() });
                Assert.Equal(new[] { Visibility.Collapsed, Visibility.Collapsed }, new[] { bare.i_pic.Visibility, bare.sp_comment.Visibility });
            });
        }

        [Fact]
        public void ImageButtonsFallBackToTheirImageSource()
        {
            AppHost.UI(() =>
            {
                ImageSource front = new BitmapImage(), back = new BitmapImage();
                var metro = new MetroImageButton { ImageSource = front };
                var plain = new ImageButton { ImageSource = front };
                // While no back image is set, both buttons report the front image as their back
                // image.
                Assert.Equal(new[] { front, front }, new[] { metro.ImageBackSource, plain.ImageBackSource });
                // The same back image is set on both buttons. Their front images must stay as they
                // were.
                metro.ImageBackSource = plain.ImageBackSource = back;
                Assert.Equal(new[] { back, front, back, front }, new[] { metro.ImageBackSource, metro.ImageSource, plain.ImageBackSource, plain.ImageSource });
                // Clearing the back image leaves the front one.
                metro.ImageBackSource = plain.ImageBackSource = null;
                Assert.Equal(new[] { front, front, front, front }, new[] { metro.ImageBackSource, metro.ImageSource, plain.ImageBackSource, plain.ImageSource });
            });
        }

        // ---- Command behaviours

        [Fact]
        public void TapButtonAndToggleCommandsRunWithTheElementsParameter()
        {
            AppHost.UI(() =>
            {
                var got = new List<object>();
                var command = new ActionCommand<object>(p => got.Add(p));
                var image = new Image();
                var button = new Button();
                var toggle = new ToggleSwitch();
                // Each attached command runs on its element's own event: Tap for the image, Click
                // for the button and Click for the toggle. Each receives that element's attached
                // parameter.
                TapCommand.SetCommand(image, command);
                ButtonCommand.SetCommand(button, command);
                ToggleSwitchCommand.SetCommand(toggle, command);
                TapCommand.SetCommandParameter(image, "tap");
                ButtonCommand.SetCommandParameter(button, "click");
                ToggleSwitchCommand.SetCommandParameter(toggle, "toggle");
                image.RaiseTap();
                button.RaiseClick();
                toggle.RaiseClick();
                Assert.Equal(new object[] { "tap", "click", "toggle" }, got);
                // ActionCommand can run, so attaching it leaves both controls enabled.
                Assert.True(button.IsEnabled && toggle.IsEnabled);

                // A command set in place of another runs alone, and the old one no longer drives IsEnabled.
                var next = new ActionCommand<object>(p => got.Add("next " + p));
                TapCommand.SetCommand(image, next);
                ButtonCommand.SetCommand(button, next);
                ToggleSwitchCommand.SetCommand(toggle, next);
                got.Clear();
                image.RaiseTap();
                button.RaiseClick();
                toggle.RaiseClick();
                Assert.Equal(new object[] { "next tap", "next click", "next toggle" }, got);
                // Both controls are disabled first, so an old command still attached would show up
                // by enabling them again when it raises CanExecuteChanged.
                button.IsEnabled = toggle.IsEnabled = false;
                command.RaiseCanExecuteChanged();
                Assert.False(button.IsEnabled || toggle.IsEnabled);
            });
        }

        [Fact]
        public void ScrollViewerCommandRunsTopAndBottomCommands()
        {
            AppHost.UI(() =>
            {
                var got = new List<object>();
                // The scrollable height of 1000 and the viewport of 300 set where the bottom is
                // reached in the loop below.
                var scroll = new ScrollViewer { ScrollableHeight = 1000, ViewportHeight = 300 };
                ScrollViewerCommand.SetTopCommandParameter(scroll, "top");
                ScrollViewerCommand.SetBottomCommandParameter(scroll, "bottom");
                ScrollViewerCommand.SetTopCommand(scroll, new ActionCommand<object>(p => got.Add(p)));
                ScrollViewerCommand.SetBottomCommand(scroll, new ActionCommand<object>(p => got.Add(p)));
                // Each offset is followed by a mouse move, which is when the behaviour checks the
                // position. 0 runs the top command, 300 runs neither and 700 runs the bottom
                // command.
                foreach (var offset in new double[] { 0, 300, 700 })
                {
                    scroll.VerticalOffset = offset;
                    scroll.RaiseMouseMove();
                }
                Assert.Equal(new object[] { "top", "bottom" }, got);

                // On a control, the ScrollViewer inside it is found once it is loaded.
                var inner = new ScrollViewer { ScrollableHeight = 500, ViewportHeight = 300, VerticalOffset = 250 };
                var list = new UserControl { Content = new Grid { Children = { inner } } };
                ScrollViewerCommand.SetBottomCommand(list, new ActionCommand<object>(p => got.Add("more")));
                // Before the control is loaded, a move on the inner viewer runs nothing.
                inner.RaiseMouseMove();
                list.RaiseLoaded();
                // Loaded is raised twice. The single "more" below shows that the inner viewer is
                // hooked only once.
                list.RaiseLoaded();
                inner.RaiseMouseMove();
                Assert.Equal(new object[] { "top", "bottom", "more" }, got);
            });
        }

        [Fact]
        public void ExInvokeCommandActionHandsSenderArgsAndParameter()
        {
            // The app must be running for the folder view model to exist and for the tap to
            // navigate.
            LaunchAtLogin();
            var folders = AppHost.Model<FolderViewModel>();
            var file = new SdFileInfo { Name = "a.txt" };
            AppHost.UI(() =>
            {
                ExCommandParameter got = null;
                var list = new ListBox();
                var action = new ExInvokeCommandAction { Command = new ActionCommand<ExCommandParameter>(p => got = p), CommandParameter = "item" };
                // Attach makes the list the action's associated object, and the list is passed on
                // as Sender.
                action.Attach(list);
                var args = new SelectionChangedEventArgs(new object[0], new object[] { "a" });
                // CallInvoke wraps the list, the raised event args and CommandParameter in one
                // ExCommandParameter for the command.
                action.CallInvoke(args);
                Assert.Same(list, got.Sender);
                Assert.Same(args, got.EventArgs);
                Assert.Equal("item", got.Parameter);
                got = null;
                // TriggerCommand runs the command without an event and still passes the attached
                // list as Sender.
                action.TriggerCommand();
                Assert.Same(list, got.Sender);

                // A control bound to a view model type that is not registered stays unbound.
                var control = new UserControl();
                control.BindToViewModel<ProjectCore.mvvm.Contracts.IViewModel>(new Grid());
                control.RaiseLoaded();
                Assert.Null(control.DataContext);

                // A row of the file list: the folder view model's tap command reads the row's DataContext.
                var row = new Grid { DataContext = file };
                var tap = new ExInvokeCommandAction { Command = folders.ItemTap };
                tap.Attach(row);
                // The tap runs on the UI thread, while the navigation it causes is awaited
                // outside, on the test thread.
                tap.CallInvoke(new GestureEventArgs());
            });
            Assert.True(AppHost.WaitFor(() => AppHost.Page == NavigaitonEventKeys.FilePropertyView));
            // The tapped row's file is handed to the property page as its navigation parameter.
            Assert.Same(file, EventDispatcher.NavigationParameters[NavigaitonEventKeys.FilePropertyView]);
        }

        [Fact]
        public void AppBarItemAndQueryStringActionsNavigateTheFrame()
        {
            LaunchAtLogin();
            AppHost.UI(() =>
            {
                var page = (PhoneApplicationPage)AppHost.Frame.Content;
                var upload = new ApplicationBarIconButton { Text = "上传" };
                var back = new ApplicationBarMenuItem { Text = "返回" };
                page.ApplicationBar = new ApplicationBar { Buttons = { upload }, MenuItems = { back } };
                // The bar item is looked up by its text, given as Id, in Buttons or in MenuItems
                // depending on Type. Clicking it navigates to TargetPage.
                new AppBarItemNavigation { Type = AppBarItemType.Button, Id = "上传", TargetPage = "/Views/UploadView.xaml" }.Attach(page);
                new AppBarItemNavigation { Type = AppBarItemType.MenuItem, Id = "返回" }.Attach(page);
                upload.RaiseClick();
                Assert.Equal("/Views/UploadView.xaml", AppHost.Frame.CurrentSource.ToString());
                // The menu item has no TargetPage. After its click, the frame's content is the
                // original page again.
                back.RaiseClick();
                Assert.Same(page, AppHost.Frame.Content);

                var action = new NavigateWithQueryStringAction { TargetPage = "/Views/ContactView.xaml" };
                // Parameters go into the query string in the order they were added, as field=value
                // pairs joined by "&".
                action.Parameters.Add(new Parameter { Field = "id", Value = "5" });
                action.Parameters.Add(new Parameter { Field = "cid", Value = "3" });
                action.Attach(new Button());
                // CallInvoke(null) navigates without any event args.
                action.CallInvoke(null);
            });
            Assert.Equal("/Views/ContactView.xaml?id=5&cid=3", AppHost.Page);
        }
    }
}
