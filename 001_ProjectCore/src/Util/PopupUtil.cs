/*
 * Shows one popup at a time over the current Windows Phone page, such as alerts, timed tips,
 * progress indicators and loading bars, all through Instance. Every show method calls Init first.
 * Init closes whatever is showing, ensures a fresh Popup, captures the root frame and current
 * page, and hooks the page's back key. _Hide, run through AppUtil.ExecuteOnUI, stops the timer,
 * unhooks the back key, closes and drops the popup, re-enables the application bar and forgets the
 * page and frame. Hide delays that teardown with a DispatcherTimer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ProjectBase.Util;
using ProjectCore.Controls;

namespace ProjectCore.Util
{
    public class PopupUtil
    {
        /// <summary>
        /// Current popup; _Hide sets it to null, so a reference kept from an earlier show points at
        /// a closed popup.
        /// </summary>
        public Popup popup = new Popup();

        /// <summary>
        /// One timer shared by every delayed hide; Hide starts it, and Timer_Tick and _Hide stop
        /// it.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();

        /// <summary>
        /// Frame and page are captured by Init and cleared by _Hide.
        /// </summary>
        private PhoneApplicationFrame _frame;

        private PhoneApplicationPage _page;

        private PopupUtil()
        {
        }

        private static PopupUtil _instance = new PopupUtil();

        public static PopupUtil Instance
        {
            get
            {
                if (_instance == null) //第一重检查
                {
                    lock (lockHelper)  //加锁，避免多件创建实例  
                    {
                        if (_instance == null)
                        {
                            _instance = new PopupUtil();
                        }
                    }
                }
                return _instance;
            }
        }


        private void Init()
        {
            // Any popup already showing is closed first, so a new show replaces it.
            Stop();
            if (popup == null)
            {
                popup = new Popup();
            }
            popup.HorizontalOffset = 0;
            popup.VerticalOffset = 0;
            _frame = Application.Current.RootVisual as PhoneApplicationFrame;
            if (_frame == null)
            {
                return;
            }
            _page = _frame.Content as PhoneApplicationPage;
            if (_page != null)
            {
                // The back key is hooked on every show; _Hide unhooks it so handlers do not pile
                // up on the page.
                _page.BackKeyPress += HandleBackKeyPress;
            }
        }


        public void Hide(double milliseconds = 5000)
        {
            if (popup != null)
            {
                // Zero or a negative delay closes at once. Otherwise the timer closes after the
                // delay, so 3000 closes three seconds later.
                if (milliseconds <= 0)
                {
                    _Hide();
                }
                else
                {
                    timer.Interval = TimeSpan.FromMilliseconds(milliseconds);

                    // Removed first, so repeated calls keep one Tick handler.
                    timer.Tick -= Timer_Tick;
                    timer.Tick += Timer_Tick;
                    timer.Start();
                }
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (timer != null)
            {
                // Stopping first makes each scheduled hide fire only once.
                timer.Stop();
            }

            _Hide();
        }

        /// <summary>
        /// 关闭浮动窗口应该用这个
        /// </summary>
        public void Stop()
        {
            _Hide();
        }

        private void _Hide()
        {
            AppUtil.ExecuteOnUI(() =>
            {
                timer.Stop();

                if (_page != null)
                {
                    _page.BackKeyPress -= HandleBackKeyPress;
                }
                if (popup != null)
                {
                    // The child is detached and the popup dropped, so a popup handed to Show also
                    // loses its content here.
                    popup.IsOpen = false;
                    popup.Child = null;
                    popup = null;
                }
                // Runs before _page is cleared, because the application bar is reached through
                // _page.
                SetApplicationBarEnabledState(true);
                _page = null;
                if (_frame != null)
                {
                    _frame.DataContext = null;
                }
                _frame = null;
            });
        }

        public void Alert(string msg)
        {
            Init();
            AlertPopupPage content = new AlertPopupPage("提示", msg, "确定");
            content.CloseEvent += (a, s) =>
            {
                _Hide();
            };
            popup.Child = content;
            popup.IsOpen = true;
            SetApplicationBarEnabledState(false);

        }

        public void Alert(string title, string msg, Action action)
        {
            Init();
            AlertPopupPage content = new AlertPopupPage(title, msg, "确定");
            content.CloseEvent += (a, s) =>
            {
                _Hide();
                // The action must not be null; it runs after the popup has been asked to close.
                action.Invoke();
            };
            popup.Child = content;
            popup.IsOpen = true;
            SetApplicationBarEnabledState(false);
        }

        /// <summary>
        /// 显示提示框
        /// </summary>
        /// <param name="msg">提示信息</param>
        /// <param name="opacity"></param>
        /// <param name="close">自动关闭时间 单位毫秒</param>
        public void ShowTip(string msg, double opacity = 0.9, int close = 3000)
        {
            AppUtil.RunBackgroundWorker(() =>
            {
                Init();
                // A null or empty msg still runs Init, closing any current popup, but shows
                // nothing.
                if (!String.IsNullOrEmpty(msg))
                {
                    //写死高度值
                    double height = 50;
                    //计算高度值 最小边宽480，像素，字符8个/行， 一行高度180
                    double raw = Math.Floor((msg.Length / 8.0)) * 180;
                    // floor(length/8)*180 exceeds 520 from 24 characters and 900 from 48, giving a
                    // height of 50 below 24, 70 from 24 to 47 and 100 from 48. For example, 30
                    // characters gives floor(3.75)=3, then 540, so the height is 70.
                    if (raw > 520)
                    {
                        if (raw > 900)
                        {
                            height = 100;
                        }
                        else
                        {
                            height = 70;
                        }
                    }
                    var tipPopup = new TipPopup(msg, height, opacity);
                    EventHandler mAnimationHander = null;
                    mAnimationHander = (s, a) =>
                    {
                        tipPopup.StartShowStrory(true);
                    };
                    popup.Child = tipPopup;
                    popup.IsOpen = true;  //必须先打开
                    // LayoutUpdated can fire many times; the handler is nulled after its first
                    // call, so the show animation starts once, after the tip has been laid out.
                    popup.LayoutUpdated += (s, a) =>
                    {
                        if (mAnimationHander != null)
                        {
                            mAnimationHander(s, null);
                            mAnimationHander = null;
                        }
                    };
                    Hide(close);
                }
            });
        }

        /// <summary>
        /// 显示进度条
        /// </summary>
        public void ShowProgress()
        {
            Init();
            ProgressTipPage content = new ProgressTipPage();
            popup.Child = content;
            // Fixed offsets place this small indicator; the application bar stays enabled, unlike
            // in ShowDialogProgress.
            popup.VerticalOffset = 650;
            popup.HorizontalOffset = 150;
            popup.IsOpen = true;
        }

        public void ShowDialogProgress()
        {
            Init();
            ProgressPopupPage content = new ProgressPopupPage();
            popup.Child = content;
            popup.IsOpen = true;
            SetApplicationBarEnabledState(false);
        }

        public void Show(Popup popup)
        {
            // Init's fresh Popup is replaced by the caller's, so the offsets Init reset apply to
            // the discarded one. The caller's popup is the one _Hide later closes.
            Stop();
            Init();
            this.popup = popup;
            popup.IsOpen = true;
        }
        /// <summary>
        /// 显示加载中
        /// </summary>
        public void ShowLoading(double verticalOffset = 500)
        {
            Init();
            // An indeterminate bar 480 wide, placed verticalOffset down the page (500 by default).
            PerformanceProgressBar progressBar = new PerformanceProgressBar();
            progressBar.Width = 480;
            progressBar.IsIndeterminate = true;
            StackPanel content = new StackPanel();
            content.Children.Add(progressBar);
            popup.Child = content;
            popup.VerticalOffset = verticalOffset;
            popup.IsOpen = true;
        }

        public void ShowMessageLoading(string message)
        {
            Init();
            ProgressMessage content = new ProgressMessage();
            content.Height = 70;
            content.Message = message;
            popup.Child = content;
            popup.VerticalOffset = 0;
            popup.IsOpen = true;
        }


        private void HandleBackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the page from navigating back, so the key closes the popup instead.
            e.Cancel = true;
            _Hide();
        }

        private static object lockHelper = new Object();

        /// <summary>
        /// 禁用（启用）菜单按钮和菜单
        /// </summary>
        /// <param name="IsEnabled"></param>
        private void SetApplicationBarEnabledState(bool IsEnabled)
        {
            if (_page != null)
            {
                // Only a visible application bar is touched; its menu and each icon button take
                // IsEnabled.
                if (_page.ApplicationBar != null && _page.ApplicationBar.IsVisible == true)
                {
                    _page.ApplicationBar.IsMenuEnabled = IsEnabled;
                    foreach (object button in _page.ApplicationBar.Buttons)
                    {
                        (button as ApplicationBarIconButton).IsEnabled = IsEnabled;
                    }
                }
            }
        }
    }
}
