/*
 * An Image that acts as a WPF command source. A left mouse press runs the bound Command, and
 * IsEnabled follows the command's CanExecute result. Assigning Command through its dependency
 * property fires CommandChanged, which moves the CanExecuteChanged subscription from the old
 * command to the new one. RoutedCommand instances get the overloads that take CommandTarget, while
 * any other ICommand gets only CommandParameter.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;

namespace SchoolbagControl.Common
{
    internal class ImageIComm : Image, ICommandSource
    {

        /// <summary>
        /// Setting this, in code or through a binding, goes through CommandProperty, whose metadata
        /// calls CommandChanged to resubscribe.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        

        //
        // 摘要:
        //     使用依赖项属性作为 Command 的基础存储。
        //
        // 返回结果:
        //     Command 的标识符。
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ImageIComm), new PropertyMetadata((ICommand)null, new PropertyChangedCallback(ImageIComm.CommandChanged)));
        //
        // 摘要:
        //     使用依赖项属性作为 CommandParameter 的基础存储。
        //
        // 返回结果:
        //     CommandParameter 的标识符。
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(ImageIComm), new PropertyMetadata((object)null));
        //
        // 摘要:
        //     使用依赖项属性作为 CommandTarget 的基础存储。
        //
        // 返回结果:
        //     CommandTarget 的标识符。
        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(ImageIComm), new PropertyMetadata((PropertyChangedCallback)null));
        
        /// <summary>
        /// Used only when Command is a RoutedCommand; plain ICommand calls ignore it.
        /// </summary>
        public IInputElement CommandTarget
        {
            get { return (IInputElement)GetValue(CommandTargetProperty); }
            set { SetValue(CommandTargetProperty, value); }
        }

        public Object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        /// <summary>
        /// Static callback from the dependency property system; either value may be null, for
        /// example on the first assignment or when the binding clears it.
        /// </summary>
        private static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var Image = (ImageIComm)d;
            Image.HookUpCommand((ICommand)e.OldValue, (ICommand)e.NewValue); 
        }

        private EventHandler canExecuteChangedHandler;
        /// <summary>
        /// A null old command skips the removal step; AddCommand always runs but subscribes only
        /// when the new command is not null.
        /// </summary>
        private void HookUpCommand(ICommand oldCommand, ICommand newCommand)
        {
            if (oldCommand != null) {
                RemoveCommand(oldCommand, newCommand);
            }
            AddCommand(oldCommand, newCommand);
        }

        private void RemoveCommand(ICommand oldCommand, ICommand newCommand)
        {
            // A fresh delegate over the same method and instance compares equal to the one added
            // earlier, so -= detaches it.
            EventHandler handler = new EventHandler(CanExecuteChanged);

            oldCommand.CanExecuteChanged -= handler;
        }

        private void AddCommand(ICommand oldCommand, ICommand newCommand)
        {

            EventHandler handler = new EventHandler(CanExecuteChanged);

            // Keeps a reference to the subscribed delegate for as long as this element is attached
            // to the command.
            canExecuteChangedHandler = handler;
            if (newCommand != null) {
                newCommand.CanExecuteChanged += canExecuteChangedHandler;
            }

        }

        /// <summary>
        /// IsEnabled is recalculated only when the command raises CanExecuteChanged, not when
        /// Command is first assigned; with Command null, IsEnabled is left as it is.
        /// </summary>
        private void CanExecuteChanged(object sender, EventArgs e)
        {
            if(Command != null) {
                var command = Command as RoutedCommand;
                if(command != null) {
                    if (command.CanExecute(CommandParameter, CommandTarget)) {
                        IsEnabled = true;
                    } else {
                        IsEnabled = false;
                    }
                } else {
                    if (Command.CanExecute(CommandParameter)) {
                        IsEnabled = true;

                    } else {
                        IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Fires on the press, not on the release; base handling runs first, then the command is
        /// executed with the current parameter and target.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (Command != null) {
                RoutedCommand command = Command as RoutedCommand;
                if (command != null) {

                    command.Execute(CommandParameter, CommandTarget);
                } else {
                    Command.Execute(CommandParameter);
                }
            }
        }
    }
}
