/*
 * An attached WPF property that binds a command to a Selector: setting it hooks SelectionChanged,
 * and each later selection change executes the bound command with the new SelectedItem as its
 * parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Dalvirix.Download.ZTH.Tool.View
{
  class SelectionChangedBehaviour
  {
    public static readonly DependencyProperty CommandProperty = DependencyProperty.RegisterAttached(
      "Command", typeof(ICommand), typeof(SelectionChangedBehaviour), new PropertyMetadata(PropertyChangedCallback));

    public static void PropertyChangedCallback(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
    {
      // The direct cast throws InvalidCastException if the property is attached to something that
      // is not a Selector.
      var selector = (Selector)depObj;
      if(selector!=null)
      {
        // Removing the handler before adding it keeps exactly one subscription when the command is
        // set repeatedly, so one selection change never runs the command twice.
        selector.SelectionChanged -= SelectionChanged;
        selector.SelectionChanged += SelectionChanged;
      }
    }

    public static ICommand GetCommand(UIElement element)
    {
      return (ICommand)element.GetValue(CommandProperty);
    }

    public static void SetCommand(UIElement element, ICommand command)
    {
      element.SetValue(CommandProperty, command);
    }

    private static void SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var element = sender as Selector;

      if (element != null)
      {
        var command = element.GetValue(CommandProperty) as ICommand;
        if (command != null)
        {
          command.Execute(element.SelectedItem);
        }
      }
    }

  }
}
