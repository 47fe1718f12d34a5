/*
 * Collects a category name and description in a modal window whose DataContext is the window
 * itself, so XAML bindings read and write the two properties, each of which raises
 * PropertyChanged. The parameterless constructor applies the theme, builds the XAML and sets the
 * application's main window as owner. The two-argument constructor pre-fills both values for
 * editing. On load the name box gets focus with its text selected, OK sets DialogResult to true
 * and closes, and callers then read CategoryName and CategoryDescription.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace NationalInstruments.PackageBuilder.Plugins.LabVIEWNXG.Design
{
    /// <summary>
    /// Interaction logic for NewCategoryDialog.xaml
    /// </summary>
    internal partial class NewCategoryDialog : Window, INotifyPropertyChanged
    {
        private string _categoryName;
        private string _categoryDescription;

        public NewCategoryDialog()
        {
            // The window is its own binding source, so the text boxes in XAML bind directly to
            // CategoryName and CategoryDescription.
            DataContext = this;
            DevExpress.Xpf.Core.ThemeManager.SetTheme(this, DevExpress.Xpf.Core.Theme.FindTheme("PackageBuilderTheme"));
            this.InitializeComponent();
            // This is only a default: callers that set Owner in an object initializer replace it,
            // because initializers run after the constructor.
            Owner = System.Windows.Application.Current.MainWindow;
            Loaded += OnLoaded;
        }

        public NewCategoryDialog(string name, string description)
            : this()
        {
            // Assigning through the setters, not the fields, raises PropertyChanged so the bound
            // text boxes show the pre-filled values.
            CategoryName = name;
            CategoryDescription = description;
        }

        public string CategoryName
        {
            get
            {
                return this._categoryName;
            }

            set
            {
                this._categoryName = value;
                this.OnPropertyChanged("CategoryName");
            }
        }

        public string CategoryDescription
        {
            get
            {
                return _categoryDescription;
            }

            set
            {
                _categoryDescription = value;
                OnPropertyChanged("CategoryDescription");
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribing makes the selection run only on the first load.
            Loaded -= OnLoaded;
            NameTextBox.CaretIndex = NameTextBox.Text.Length;
            // Selecting the whole pre-filled name means typing replaces it instead of appending to
            // it.
            NameTextBox.SelectAll();
            NameTextBox.Focus();
        }

        private void OnOKButtonClick(object sender, RoutedEventArgs e)
        {
            // Callers treat only DialogResult == true as confirmation; closing the window any
            // other way leaves it not true.
            this.DialogResult = true;
            this.Close();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
