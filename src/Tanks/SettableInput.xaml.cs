using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.ComponentModel;

namespace Tanks
{
    public partial class SettableInput : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the bound properties. Assign them only through the setters, or the
        /// bound text blocks never hear of the change.
        /// </summary>
        private string _title;
        private string _curVal;

        /// <summary>
        /// Raised for Title and CurrentValue only. Typing in the new-value box raises nothing, so
        /// NewValue has to be read on demand.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public SettableInput()
        {
            this.InitializeComponent();

            // Bind title property
            Binding titleBinding = new Binding("Title");
            // The source is the control itself, so each binding resolves its path against this
            // instance's properties and not an inherited DataContext.
            titleBinding.Source = this;
            this.textBlockTitle.SetBinding(TextBlock.TextProperty, titleBinding);

            // Bind current value
            Binding curvalBinding = new Binding("CurrentValue");
            curvalBinding.Source = this;
            this.textBlockCurrentVal.SetBinding(TextBlock.TextProperty, curvalBinding);
        }

        // A title to display above the current value and new value 
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                // The name passed here has to match the binding path exactly, or the title text
                // block keeps showing its old text.
                NotifyPropertyChanged("Title");
            }
        }

        // The string representation of the current value
        public string CurrentValue
        {
            get
            {
                return _curVal;
            }
            set
            {
                _curVal = value;
                NotifyPropertyChanged("CurrentValue");
            }
        }

        // string representation of the new value that has been set
        public string NewValue
        {
            get
            {
                // Read straight from the text box each time, so the value is always what is typed
                // now. It can be empty when nothing was entered.
                return textBoxNewVal.Text;
            }
        }

        // Utility function for resetting the values
        public void ClearNewValueTextBox()
        {
            textBoxNewVal.Text = "";
        }

        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
            {
                // A listener may not be attached yet, which is why the handler is checked for null
                // before the call.
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    
    }
}
