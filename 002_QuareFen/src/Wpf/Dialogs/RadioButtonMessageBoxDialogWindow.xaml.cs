/*
 * Message box dialog that shows one radio button per string in RadioButtonsText and reports,
 * together with the button result, which one was checked. The buttons are built inside the
 * template's PART_StackPanel when a content presenter raises ContentChanged, and the one at
 * InitiallySelectedIndex starts checked. GetResult then reads back the index of the first checked
 * child, or -1 if none is checked.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace QuareFen.Wpf.Dialogs
{
    public class RadioButtonMessageBoxDialogWindow: MessageBoxDialog
    {
        private StackPanel stackPanel;
        /// <summary>
        /// Starts empty rather than null, so the build loop runs zero times when no texts are set.
        /// </summary>
        private string[] radioButtonsText = new string[0];

        public RadioButtonMessageBoxDialogWindow()
        {
            this.AddHandler(ObservableContentPresenter.ContentChangedEvent, new RoutedEventHandler(OnContentPresenterContentChanged));
            //We need to set an object for DataContext because when this is null  the bindings to looks for ouput parameters and freezes after application start
            this.DataContext = new object();
        }

		#region RadioButtons initialization
		/// <summary>
		/// Radio button to be checked at the start up.
		/// </summary>
		public int InitiallySelectedIndex { get; set; }

        /// <summary>
        /// Contains the texts of each radio button.
        /// </summary>
        public string[] RadioButtonsText
        {
            get
            {
                return radioButtonsText;
            }
            set
            {
                // Null is rejected; an empty array gives a dialog with no radio buttons.
                radioButtonsText = value ?? throw new ArgumentNullException("RadioButtonsText");
            }
        }

        #endregion

        public override object GetResult()
        {
            // The content must have been built before this call, because stackPanel is only set on
            // ContentChanged; the cast expects Result to hold a MessageBoxResult.
            return new RadioButtonMessageBoxDialogResult()
            {
                MessageBoxResult = (MessageBoxResult)this.Result,
                SelectedRadioButtonIndex = GetSelectionIndex()
            }; ;
        }

		protected void OnContentPresenterContentChanged(object sender, RoutedEventArgs e)
        {
			// Expects the event to come from a ContentPresenter whose ContentTemplate contains a
			// StackPanel named PART_StackPanel.
			ContentPresenter contentPresenter = (ContentPresenter)e.OriginalSource;

			stackPanel = (StackPanel) contentPresenter.ContentTemplate.FindName("PART_StackPanel", contentPresenter);
            // Clearing first means a repeated content change rebuilds the list instead of
            // appending duplicates.
            stackPanel.Children.Clear();
			// add the radio buttons according to RadioButtonsText
			for (int i = 0; i < RadioButtonsText.Length; i++)
            {
                RadioButton radioButton = new RadioButton()
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    Content = RadioButtonsText[i]
                };
                if (i > 0)
                {
                    // Each button after the first gets a top gap of 10 units.
                    radioButton.Margin = new Thickness(0, 10, 0, 0);
                }
                // An index outside 0 to Length-1 leaves every button unchecked; for example, with
                // three texts and index 5, GetResult reports -1 until the user picks one.
                if (i == InitiallySelectedIndex)
                {
                    radioButton.IsChecked = true;
                }
                stackPanel.Children.Add(radioButton);
            }
        }

        /// <summary>
        /// Child positions match RadioButtonsText positions, since only radio buttons are added to
        /// the panel.
        /// </summary>
        private int GetSelectionIndex()
        {
            int selectionIndex = -1;
            for (int i = 0; i < stackPanel.Children.Count; i++)
            {
                RadioButton radioButton = stackPanel.Children[i] as RadioButton;
                if (radioButton != null)
                {
                    if (radioButton.IsChecked == true)
                    {
                        selectionIndex = i;
                        break;
                    }
                }
            }
            return selectionIndex;
        }
    }

    public class RadioButtonMessageBoxDialogResult
    {
        public MessageBoxResult MessageBoxResult
        {
            get;
            set;
        }

        public int SelectedRadioButtonIndex
        {
            get;
            set;
        }
    }

}
