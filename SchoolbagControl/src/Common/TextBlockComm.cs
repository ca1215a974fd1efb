using System;
using System.Windows; 
using System.Windows.Controls;
using System.Windows.Input;

namespace SchoolbagControl.Common
{
    /// <summary>
    /// A TextBlock that acts as a command source. A left mouse press executes Command, and
    /// IsEnabled follows the command's CanExecute.
    /// </summary>
    class TextBlockComm:TextBlock, ICommandSource
    {
        /// <summary>
        /// Setting Command calls CommandChanged, which moves the CanExecuteChanged subscription
        /// from the old command to the new one.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
                    DependencyProperty.Register("Command", typeof(ICommand),
                    typeof(TextBlockComm), new PropertyMetadata(null, CommandChanged));

        public static readonly DependencyProperty CommandTargetProperty =
                    DependencyProperty.Register("CommandTarget", typeof(IInputElement),
                    typeof(TextBlockComm), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty =
                    DependencyProperty.Register("CommandParameter", typeof(object),
                    typeof(TextBlockComm), new PropertyMetadata(null));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        public object CommandParameter
        {
            get { return (object)GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        /// <summary>
        /// When the command is changed, hook up the canExecute method
        /// </summary>
        private static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = (TextBlockComm)d;
            button.HookUpCommand((ICommand)e.OldValue, (ICommand)e.NewValue);
        }

        /// <summary>
        /// Remove the event handler if the command is removed from this button
        /// and add a handler to the new command if needed
        /// </summary>
        private void HookUpCommand(ICommand oldCommand, ICommand newCommand)
        {
            if (oldCommand != null)
            {
                RemoveCommand(oldCommand, newCommand);
            }

            // This runs even when there was no old command; it subscribes only when the new
            // command is not null.
            AddCommand(oldCommand, newCommand);
        }

        /// <summary>
        /// Remove the event handler from the old command's can execute event
        /// </summary>
        private void RemoveCommand(ICommand oldCommand, ICommand newCommand)
        {
            // This removes the earlier subscription because delegates for the same instance method
            // on the same object compare equal.
            EventHandler handler = CanExecuteChanged;
            oldCommand.CanExecuteChanged -= handler;
        }
        EventHandler canExecuteChangedHandler;
        /// <summary>
        /// Add an event handler to the new command's can execute event
        /// </summary>
        private void AddCommand(ICommand oldCommand, ICommand newCommand)
        {
            EventHandler handler = new EventHandler(CanExecuteChanged);
            canExecuteChangedHandler = handler;

            if (newCommand != null)
            {

                newCommand.CanExecuteChanged += canExecuteChangedHandler;
            }
        }

        /// <summary>
        /// Ask the command whether it can execute (through the RoutedCommand
        /// overload when it is one) and set IsEnabled accordingly
        /// </summary>
        private void CanExecuteChanged(object sender, EventArgs e)
        {
            // With no command set, IsEnabled is left as it is.
            if (this.Command != null)
            {
                // A RoutedCommand is asked through the overload that takes CommandTarget. A null
                // target means the element with keyboard focus.
                RoutedCommand command = this.Command as RoutedCommand;
                if (command != null)
                {
                    if (command.CanExecute(CommandParameter, CommandTarget))
                        this.IsEnabled = true;
                    else
                        this.IsEnabled = false;
                }
                else
                {
                    if (Command.CanExecute(CommandParameter))
                        this.IsEnabled = true;
                    else
                        this.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// If the command is of type RoutedCommand then call
        /// routedCommand.Execute, otherwise call command.Execute
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // CanExecute is not checked here. A disabled element receives no mouse input, so the
            // IsEnabled value kept by CanExecuteChanged gates execution.
            base.OnMouseLeftButtonDown(e);

            if (this.Command != null)
            {

                RoutedCommand command = this.Command as RoutedCommand;
                if (command != null)
                    command.Execute(CommandParameter, CommandTarget);
                else
                    Command.Execute(CommandParameter);
            }
        }

    }
}
