// Stand-in for the Xceed WPF toolkit's DropDownButton (only the members the XAML uses): a button whose
// click toggles a popup showing DropDownContent.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class DropDownButton : ContentControl
    {
        public static readonly DependencyProperty DropDownContentProperty =
            DependencyProperty.Register(nameof(DropDownContent), typeof(object), typeof(DropDownButton));
        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(DropDownButton));

        /// <summary>
        /// Click is a plain CLR event here, raised with the inner Button's event args; Xceed's
        /// DropDownButton exposes Click as a bubbling routed event, so handlers on ancestors get
        /// nothing from this stub.
        /// </summary>
        public event RoutedEventHandler Click;

        public object DropDownContent { get => GetValue(DropDownContentProperty); set => SetValue(DropDownContentProperty, value); }
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

        static DropDownButton()
        {
            var botao = new FrameworkElementFactory(typeof(Button));
            botao.SetValue(ContentProperty, new TemplateBindingExtension(ContentProperty));
            botao.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                var dropDown = (DropDownButton)((Button)s).TemplatedParent;
                dropDown.IsOpen = !dropDown.IsOpen;
                dropDown.Click?.Invoke(dropDown, e);
            }));
            var conteudo = new FrameworkElementFactory(typeof(ContentPresenter));
            conteudo.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(DropDownContentProperty));
            var popup = new FrameworkElementFactory(typeof(Popup));
            popup.SetValue(Popup.StaysOpenProperty, false);
            popup.SetBinding(Popup.IsOpenProperty, new Binding(nameof(IsOpen)) { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            popup.AppendChild(conteudo);
            var grade = new FrameworkElementFactory(typeof(Grid));
            grade.AppendChild(botao);
            grade.AppendChild(popup);
            TemplateProperty.OverrideMetadata(typeof(DropDownButton), new FrameworkPropertyMetadata(new ControlTemplate(typeof(DropDownButton)) { VisualTree = grade }));
        }
    }
}
