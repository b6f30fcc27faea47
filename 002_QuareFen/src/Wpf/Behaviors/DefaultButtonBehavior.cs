/*
 * Keeps a window's Enter-key default button in step with keyboard focus. When enabled on a Window,
 * it finds the visible button marked IsDefault. While another button has focus it clears that
 * flag, and it restores the flag when focus moves to something that is not a button. Per-window
 * state lives in a private attached context holding the default button and a button made default
 * for a while. Enabling creates the context and scans the buttons once, waiting for
 * SourceInitialized if the window has no handle yet. Every handler finds the context through the
 * window, so clearing it turns them all into no-ops.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using QuareFen.Wpf.Controls;

namespace QuareFen.Wpf.Behaviors
{
	public class DefaultButtonBehavior
	{
		#region Dependency properties

		/// <summary>
		/// Gets or sets a value indicating the state of the behavior.
		/// True if the behavior should be enabled, false otherwise.
		/// </summary>
		public static readonly DependencyProperty IsEnabledProperty = DependencyProperty.RegisterAttached(
		 "IsEnabled",
		 typeof(bool),
		 typeof(DefaultButtonBehavior),
		 new PropertyMetadata(false, OnIsEnabledPropertyChanged));
		
		/// <summary>
		/// Private attached slot for the per-window state; the handlers read a null value as the
		/// behavior being switched off.
		/// </summary>
		private static readonly DependencyProperty ContextProperty = DependencyProperty.RegisterAttached(
			   "Context",
			   typeof(ManageDefaultButtonContext),
			   typeof(DefaultButtonBehavior));

		#endregion

		public static bool GetIsEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsEnabledProperty);
		}

		public static void SetIsEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsEnabledProperty, value);
		}

		private static ManageDefaultButtonContext GetContext(DependencyObject obj)
		{
			return (ManageDefaultButtonContext)obj.GetValue(ContextProperty);
		}

		private static void SetContext(DependencyObject obj, ManageDefaultButtonContext value)
		{
			obj.SetValue(ContextProperty, value);
		}

		#region Behavior

		/// <summary>
		/// The property must only be set on a Window; for any other element the cast throws
		/// InvalidCastException.
		/// </summary>
		private static void OnIsEnabledPropertyChanged(
			DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Window window = (Window)d;
			if ((bool)e.NewValue)
			{
				// A fresh context on each enable means a default button found by an earlier scan
				// is not carried over.
				SetContext(d, new ManageDefaultButtonContext());
				var helper = new WindowInteropHelper(window);
				// The handle stays zero until the window's native window has been created.
				bool windowHandleInitialized = helper.Handle != IntPtr.Zero;
				if (!windowHandleInitialized)
				{
					//We need to wait for the window to be loaded,
					//because we have no ways to find the controls inside.
					window.SourceInitialized += new EventHandler(AssociatedObject_SourceInitialized);
				}
				else
				{
					OnIsEnabled(window);
				}
			}
			else
			{
				// Without a context the handlers left on the window and its buttons do nothing, and a
				// pending scan is dropped; enabling again starts afresh.
				SetContext(d, null);
				window.SourceInitialized -= AssociatedObject_SourceInitialized;
			}

		}

		private static void AssociatedObject_SourceInitialized(object sender, EventArgs e)
		{
			var window = (Window)sender;
			// Unsubscribes before scanning so that the handler runs once for each enable.
			window.SourceInitialized -= AssociatedObject_SourceInitialized;
			OnIsEnabled(window);
		}

		/// <summary>
		/// Acts only when a visible button already has IsDefault; otherwise no handler is attached.
		/// If several visible buttons are default, the last one enumerated is the one stored.
		/// </summary>
		private static void OnIsEnabled(Window window)
		{
			if (HasDefaultButton(window))
			{
				//The standard IsDefault button is not seted, so we force it.
				var settableButton = window.ChildrenOfType<Button>().Where(b => b.IsVisible);

				foreach (var button in settableButton)
				{
					if (button.IsDefault)
					{
						GetContext(window).DefaultButton = button;
					}
					else
					{
						// Removing before adding keeps one subscription per button when the scan
						// runs again, for example after a disable and a re-enable.
						button.GotKeyboardFocus -= Button_GotKeyboardFocus;
						button.GotKeyboardFocus += Button_GotKeyboardFocus;

						button.LostKeyboardFocus -= Button_LostKeyboardFocus;
						button.LostKeyboardFocus += Button_LostKeyboardFocus;
					}
				}

				// Same remove-then-add pattern, so repeated scans never stack window handlers.
				window.LostKeyboardFocus -= Dialog_LostKeyboardFocus;
				window.LostKeyboardFocus += Dialog_LostKeyboardFocus;

				window.GotKeyboardFocus -= Dialog_GotKeyboardFocus;
				window.GotKeyboardFocus += Dialog_GotKeyboardFocus;
			}
		}

		private static bool HasDefaultButton(Window window)
		{
			bool hasDefaultButton = window.ChildrenOfType<Button>().Any(b => b.IsVisible && b.IsDefault);
			return hasDefaultButton;
		}

		/// <summary>
		/// When focus leaves a button for anything that is not a button, the stored default button
		/// gets IsDefault back. The context comes from the sender's window or, failing that, from a
		/// window that now holds focus.
		/// </summary>
		private static void Button_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			if (!(e.NewFocus is Button))
			{
				ManageDefaultButtonContext context = GetAssociatedContext(sender);
				var newWindow = e.NewFocus as Window;
				if (context == null && newWindow != null)
				{
					context = GetContext(newWindow);
				}
				if (context != null)
				{
					context.DefaultButton.IsDefault = true;
				}
			}
		}

		/// <summary>
		/// A non-default button taking focus clears the stored default button's flag; focusing the
		/// default button itself changes nothing.
		/// </summary>
		private static void Button_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var context = GetAssociatedContext(sender);
			var focusedButton = sender as Button;
			if (focusedButton != null && context != null && focusedButton != context.DefaultButton)
			{
				context.DefaultButton.IsDefault = false;
			}
		}

		/// <summary>
		/// Returns null when the element is not inside a window or the behavior is off for that
		/// window.
		/// </summary>
		private static ManageDefaultButtonContext GetAssociatedContext(object sender)
		{
			Window dependencyObject = Window.GetWindow((DependencyObject)sender);
			return dependencyObject == null ? null : GetContext(dependencyObject);
		}

		/// <summary>
		/// When the window regains focus, this undoes the swap made by Dialog_LostKeyboardFocus,
		/// then gives the flag back to the default button unless a button now holds focus.
		/// </summary>
		private static void Dialog_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var context = GetAssociatedContext(sender);
			if (context?.LastFocusedButton != null)
			{
				//Restore the old button.
				context.LastFocusedButton.IsDefault = false;
				context.LastFocusedButton = null;
			}
			if (context != null && !(Keyboard.FocusedElement is Button))
			{
				context.DefaultButton.IsDefault = true;
			}
		}
		/// <summary>
		/// Because LostKeyboardFocus bubbles, this also runs for focus changes inside the window.
		/// When the old focus is a non-default button, that button becomes default in place of the
		/// stored one and is remembered for the swap back.
		/// </summary>
		private static void Dialog_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			var context = GetAssociatedContext(sender);
			var oldButton = e.OldFocus as Button;
			if (oldButton != null && context != null && oldButton != context.DefaultButton)
			{
				context.LastFocusedButton = oldButton;
				context.LastFocusedButton.IsDefault = true;
				context.DefaultButton.IsDefault = false;
			}
		}
		#endregion

		#region Helper classes

		/// <summary>
		/// Stores the context for a specific behaviour.
		/// </summary>
		private class ManageDefaultButtonContext
		{
			/// <summary>
			/// Visible button that had IsDefault when the scan ran; the handlers give the flag back
			/// to this button.
			/// </summary>
			public Button DefaultButton
			{
				get;
				set;
			}
			/// <summary>
			/// Non-default button made default by Dialog_LostKeyboardFocus; set back to null once
			/// Dialog_GotKeyboardFocus restores it.
			/// </summary>
			public Button LastFocusedButton
			{
				get;
				set;
			}
		}
		#endregion
	}
}
