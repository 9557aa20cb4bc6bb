/*
 * Abstract base for view models, built on BaseNotify. It adds settable delegates for visual
 * states, going back and navigation requests, a dialog service, overridable back-key and key-down
 * handling, and a static helper that runs validation rules. Subclasses must supply their command
 * list through ApplicationBindings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using ProjectCore.Controls;
using Microsoft.Phone.Controls;

using ProjectCore.mvvm.Contracts;

namespace ProjectCore.mvvm
{
    public abstract class BaseViewModel :BaseNotify, IViewModel
    {

        protected bool InDesigner
        {
            // True when running inside a design tool rather than on the device.
            get { return DesignerProperties.IsInDesignTool; }
        }

        public virtual Action<string, bool> GoToVisualState { get; set; } 

        /// <summary>
        /// 取消返回键的操作
        /// </summary>
        /// <returns></returns>
        public virtual bool CancelBackRequest() {
            // The base never cancels back navigation; according to its summary, an override
            // returns true to cancel it.
            return false;
        }

        /// <summary>
        /// 处理键盘按下的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void HandleKeyDown(object sender, KeyEventArgs e) {
            // Pressing Enter moves focus to the page currently shown in the root frame, which
            // takes it off the focused input; other keys are ignored.
            if (e.Key == Key.Enter) {
                PhoneApplicationFrame rootFrame = Application.Current.RootVisual as PhoneApplicationFrame;

                if (rootFrame != null) {
                    PhoneApplicationPage page = rootFrame.Content as PhoneApplicationPage;
                    if (page != null) {
                        page.Focus();                        
                    }
                }
            }
        }

        /// <summary>
        /// 后退操作
        /// </summary>
        public Action GoBack { get; set; }


        public IDialog Dialog { get; set; }

        /// <summary>
        /// 请求跳转
        /// </summary>
        public Action<string> RequestNavigation { get; set; }

        public abstract IEnumerable<IActionCommand<object>> ApplicationBindings { get; }

        /// <summary>
        /// 验证输入项，如果不成功返回第一个出错的信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="validations"></param>
        /// <returns></returns>
        public static T Validate<T>(params DMValidation[] validations) where T : ErrorViewData, new() {
            // Rules are checked in order and the first whose expression returns true wins, e.g.
            // rules A (false) and B (true) yield B's message; a true result means failure, and
            // with no failing rule the result is null.
            foreach (var validation in validations) {
                // Each expression is compiled again on every call before it is invoked.
                var condition = validation.Expression.Compile();
                var failed = condition();


                if (failed) {
                    var data = Activator.CreateInstance<T>();
                    data.ErrorMessage = validation.ErrorMessage;
                    return data;
                }
            }

            return null;
        }
    }
}
