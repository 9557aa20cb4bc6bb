/*
 * Static locator holding one view model instance per type and wiring it to pages and user
 * controls. BindToViewModel fetches the registered instance at call time; on the view's first
 * Loaded event it gives that instance a fresh Dialog, navigation delegates and key or visual-state
 * hooks, then sets it as the DataContext of the given root. ActivatePage and DeactivatePage
 * forward lifecycle calls to view models that implement ITombstoneFriendly. ExecuteOnUI and
 * RunBackgroundWorker route work through the dispatcher captured from Deployment.Current.
 */
using Microsoft.Phone.Controls;
using ProjectCore.mvvm.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media;

namespace ProjectCore.mvvm
{
    public static class UltraLightLocator
    {
        #region Static fields

        /// <summary>
        /// One instance per view model type; UnRegister leaves the key mapped to null.
        /// </summary>
        private static readonly Dictionary<Type, IViewModel> _viewModels = new Dictionary<Type, IViewModel>();
        private static readonly Dispatcher _dispatcher = Deployment.Current.Dispatcher;
        private static IEventAggregator _eventAggregator;

        #endregion Static fields

        #region Fluent API

        public static IEventAggregator EventAggregator
        {
            // Created on first access and reused afterward.
            get { return _eventAggregator ?? (_eventAggregator = new EventAggregatorService()); }
        }
        
        /// <summary>
        /// Does nothing when T is unregistered or does not implement ITombstoneFriendly.
        /// </summary>
        public static void DeactivatePage<T>(this PhoneApplicationPage phonePage) where T : IViewModel
        {
            var vm = GetViewModel<T>();
            if (vm is ITombstoneFriendly)
                ((ITombstoneFriendly)vm).Deactivate();
        }

        public static void ActivatePage<T>(this FrameworkElement element) where T : IViewModel
        {
            var viewModel = GetViewModel<T>();
            RoutedEventHandler loaded = null;
            // Removes itself on first run, so Activate is queued once even if the element loads
            // again; BeginInvoke defers it past the current Loaded handling.
            loaded = (o, e) =>
                         {
                             ((FrameworkElement)o).Loaded -= loaded;
                             if (viewModel is ITombstoneFriendly)
                             {
                                 Deployment.Current.Dispatcher.BeginInvoke(() => ((ITombstoneFriendly)viewModel).Activate());
                             }
                         };
            element.Loaded += loaded;
        }

        public static void BindToViewModel<T>(this PhoneApplicationPage phonePage, FrameworkElement root) where T : IViewModel
        {
            if (DesignerProperties.IsInDesignTool)
                return;

            RoutedEventHandler loaded = null;

            // Resolved now, not at load time, so a view model registered or replaced after this
            // call is not used by this page.
            T vm = GetViewModel<T>();
            if (vm == null)
                return;

            loaded = (o, e) =>
            {
                // Only a page sender is wired; any other sender leaves the handler attached for a
                // later Loaded.
                if (!(o is PhoneApplicationPage))
                    return;
                var page = o as PhoneApplicationPage;
                page.Loaded -= loaded;
                //Create a new dialog for each page, but one dialog for all VMs on 1 page 
                vm.Dialog = new Dialog();
                vm.GoBack = page.NavigationService.GoBack;
                // Every key press on the page is forwarded to the view model.
                page.KeyDown += (sender, args) => vm.HandleKeyDown(sender, args);
                root.DataContext = vm;
            };

            phonePage.Loaded += loaded;
        }

        public static void BindToViewModel<T>(this UserControl userControl, FrameworkElement root) where T : IViewModel
        {
            if (DesignerProperties.IsInDesignTool)
                return;

            RoutedEventHandler loaded = null;

            T vm = GetViewModel<T>();
            // An unregistered type leaves the control unbound, as for a page.
            if (vm == null)
                return;

            loaded = (o, e) =>
            {
                if (!(o is UserControl))
                    return;

                var control = o as UserControl;
                control.Loaded -= loaded;
                //Create a new dialog for each page, but one dialog for all VMs on 1 page 
                vm.Dialog = new Dialog();
                // Visual state changes go through ExecuteOnUI, so the view model can call this
                // from a non-UI thread.
                vm.GoToVisualState = (state, useTransitions) => ExecuteOnUI(() => VisualStateManager.GoToState(userControl, state, useTransitions));
                // Walks up the visual tree to the nearest PhoneApplicationPage; if none is found,
                // RequestNavigation and GoBack are left as they were.
                var parent = VisualTreeHelper.GetParent(control);
                while (parent != null)
                {
                    if (parent is PhoneApplicationPage)
                    {
                        // newPage is a relative URI string, e.g. "/Views/Detail.xaml".
                        vm.RequestNavigation = (newPage) => ((PhoneApplicationPage)parent).NavigationService.Navigate(new System.Uri(newPage, UriKind.Relative));
                        vm.GoBack = ((PhoneApplicationPage)parent).NavigationService.GoBack;
                        ((PhoneApplicationPage)parent).BackKeyPress += (sender, args) => { };
                        break;
                    }
                    parent = VisualTreeHelper.GetParent(parent);
                }
                root.DataContext = vm;
            };

            userControl.Loaded += loaded;
        }

        #endregion Fluent API

        #region Register and Resolve

        /// <summary>
        /// Replaces any instance already registered for T, so the last registration wins.
        /// </summary>
        public static void Register<T>(T viewModel) where T : IViewModel
        {
            if (!_viewModels.ContainsKey(typeof(T)))
                _viewModels.Add(typeof(T), viewModel);
            else
                _viewModels[typeof(T)] = viewModel;
        }

        /// <summary>
        /// Keeps the key but maps it to null, so GetViewModel then returns null and the bind
        /// methods return early.
        /// </summary>
        public static void UnRegister(Type viewModel)
        {
            if (_viewModels.ContainsKey(viewModel))
                _viewModels[viewModel] = null;
        }

        /// <summary>
        /// Looks up by the exact static type T; an instance registered under a different type
        /// argument is not found.
        /// </summary>
        public static T GetViewModel<T>() where T : IViewModel
        {
            return _viewModels.ContainsKey(typeof(T)) ? (T)_viewModels[typeof(T)] : default(T);
        }

        #endregion Register and Resolve

        #region Working off the main thread

        /// <summary>
        /// Runs inline on the UI thread; from any other thread it only queues the action and
        /// returns before it runs.
        /// </summary>
        public static void ExecuteOnUI(Action action)
        {
            if (_dispatcher.CheckAccess())
            {
                action.Invoke();
                return;
            }
            _dispatcher.BeginInvoke(action);
        }

        public static void RunBackgroundWorker(Action action)
        {
            var worker = new BackgroundWorker();
            // DoWork runs off the UI thread, so ExecuteOnUI queues the action to the dispatcher;
            // the action itself runs on the UI thread and the worker only schedules it.
            worker.DoWork += (s, args) => ExecuteOnUI(() => action.Invoke());
            worker.RunWorkerAsync();
        }

        #endregion Working off the main thread
    }
}
