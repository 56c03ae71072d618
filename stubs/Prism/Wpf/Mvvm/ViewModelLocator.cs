// Stand-in for Prism's ViewModelLocator: wires X.Views.YView to X.ViewModels.YViewModel, made by the
// container so the view model gets its constructor arguments.
using System;
using System.ComponentModel;
using System.Windows;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty = DependencyProperty.RegisterAttached(
            "AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator), new PropertyMetadata(null, OnAutoWireViewModelChanged));

        // Set by PrismApplication to resolve through its container.
        internal static Func<Type, object> ViewModelFactory = Activator.CreateInstance;

        public static bool? GetAutoWireViewModel(DependencyObject obj) => (bool?)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value) => obj.SetValue(AutoWireViewModelProperty, value);

        /// <summary>
        /// Wires a view the program creates (the shell, a region's view) when it has no DataContext
        /// and AutoWireViewModel is not set, as Prism 7.2 and later do.
        /// </summary>
        internal static void AutoWire(object view)
        {
            if (view is FrameworkElement element && element.DataContext == null && GetAutoWireViewModel(element) == null)
                SetAutoWireViewModel(element, true);
        }

        private static void OnAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool?)e.NewValue != true || DesignerProperties.GetIsInDesignMode(d) || !(d is FrameworkElement view))
                return;
            Type viewType = view.GetType();
            string viewModelName = viewType.FullName.Replace(".Views.", ".ViewModels.");
            viewModelName += viewModelName.EndsWith("View") ? "Model" : "ViewModel";
            Type viewModelType = viewType.Assembly.GetType(viewModelName);
            if (viewModelType != null)
                view.DataContext = ViewModelFactory(viewModelType);
        }
    }
}
