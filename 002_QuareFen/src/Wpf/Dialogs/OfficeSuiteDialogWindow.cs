/*
 * Base window for dialogs whose buttons raise routed commands. For each executed command that is
 * Close or one of the three dialog button commands, it reads the source's MessageBoxResult through
 * DialogButtonBehavior into Result, then calls OnDialogButtonClicked for subclasses. It also marks
 * those commands executable. Result starts as Cancel, and the handlers are removed once the window
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuareFen.Wpf.Windows;

namespace QuareFen.Wpf.Dialogs
{
	public abstract class OfficeSuiteDialogWindow: OfficeSuiteWindow
	{
		public static readonly DependencyProperty ButtonsTemplateProperty 
        = DependencyProperty.Register("ButtonsTemplate", typeof (DataTemplate), typeof(OfficeSuiteDialogWindow));
		public static readonly DependencyProperty ButtonsProperty = DependencyProperty.Register("Buttons", typeof (object),
			   typeof (OfficeSuiteDialogWindow));

		public static RoutedCommand DialogOkButtonClicked;
		public static RoutedCommand DialogYesButtonClicked;
		public static RoutedCommand DialogNoButtonClicked;
	
		static HashSet<RoutedCommand> dialogButtonCommands;

		ExecutedRoutedEventHandler commandManagerExecuteEventHandler;
		CanExecuteRoutedEventHandler commandManagerCanExecuteEventHandler;

		/// <summary>
		/// The commands are created once for all dialogs and kept in a set, which the handlers use
		/// for their membership test.
		/// </summary>
		static OfficeSuiteDialogWindow()
		{
            dialogButtonCommands = new HashSet<RoutedCommand>(
                new[] { ApplicationCommands.Close, new RoutedCommand("DialogOkButtonClicked", typeof(OfficeSuiteDialogWindow)), 
                    new RoutedCommand("DialogYesButtonClicked", typeof(OfficeSuiteDialogWindow)), new RoutedCommand("DialogNoButtonClicked", typeof(OfficeSuiteDialogWindow)) });
            DialogOkButtonClicked = dialogButtonCommands.ElementAt(1);
            DialogYesButtonClicked = dialogButtonCommands.ElementAt(2);
            DialogNoButtonClicked = dialogButtonCommands.ElementAt(3);
        }

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeSuiteDialogWindow"/> class.
		/// </summary>
		public OfficeSuiteDialogWindow()
		{
			commandManagerExecuteEventHandler = OnCommandManagerExecuteEvent;
			commandManagerCanExecuteEventHandler = OnCommandManagerCanExecuteEvent;
			// handledEventsToo is true, so commands already marked handled elsewhere still reach
			// this window.
			AddHandler(CommandManager.ExecutedEvent, commandManagerExecuteEventHandler, true);
			AddHandler(CommandManager.PreviewCanExecuteEvent, commandManagerCanExecuteEventHandler, true);
			Closed += OfficeSuiteDialogWindow_Closed;
			// A dialog closed without any result-setting button reports Cancel.
			Result = MessageBoxResult.Cancel;
		}

		public DataTemplate ButtonsTemplate {
			get { return (DataTemplate) GetValue(ButtonsTemplateProperty); }
			set { SetValue(ButtonsTemplateProperty, value); }
		}

		public object Buttons {
			get { return GetValue(ButtonsProperty); }
			set { SetValue(ButtonsProperty, value); }
		}

		protected object Result { get; set; }

		/// <summary>
		/// Subclasses override this to bundle Result with extra data.
		/// </summary>
		public virtual object GetResult()
		{
			return Result;
		}

		protected virtual void OnDialogButtonClicked()
		{
		}

		private void OfficeSuiteDialogWindow_Closed(object sender, EventArgs e)
		{
			RemoveHandler(CommandManager.ExecutedEvent, commandManagerExecuteEventHandler);
			RemoveHandler(CommandManager.PreviewCanExecuteEvent, commandManagerCanExecuteEventHandler);
		}

		private void OnDialogCommandExecuted(DependencyObject source)
		{
			// Only a source carrying a non-null MessageBoxResult overwrites Result; otherwise the
			// previous value, initially Cancel, stays.
			var messageBoxResult = DialogButtonBehavior.GetMessageBoxResult(source);
			if (messageBoxResult != null)
			{
				Result = DialogButtonBehavior.GetMessageBoxResult(source);
			}
			OnDialogButtonClicked();
		}

		private void OnCommandManagerExecuteEvent(object sender, ExecutedRoutedEventArgs e)
		{
			if (dialogButtonCommands.Contains(e.Command))
			{
				// OriginalSource is the element where the command started, which is where the
				// attached result is looked up.
				OnDialogCommandExecuted((DependencyObject) e.OriginalSource);
			}
		}

		private void OnCommandManagerCanExecuteEvent(object sender, CanExecuteRoutedEventArgs e)
		{
			// Forces CanExecute to true for the dialog commands whenever their query routes
			// through this window.
			if (dialogButtonCommands.Contains(e.Command))
			{
				e.CanExecute = true;
			}
		}
	}
}
