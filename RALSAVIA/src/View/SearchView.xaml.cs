/*
 * Code-behind for a search control that lets its view model move keyboard focus into the search
 * text box. On load it checks the data context, subscribes SetSearchFocus to the view model's
 * focus event and focuses the box at once. On unload and on finalization it detaches that handler
 * again.
 */
using Ixrano.RALSAVIA.Application.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ixrano.RALSAVIA.Application.View
{
    /// <summary>
    /// Interaction logic for SearchView.xaml
    /// </summary>
    public partial class SearchView : UserControl
    {
        public SearchView()
        {
            this.InitializeComponent();
            Loaded += SearchViewLoaded;
            Unloaded += SearchViewUnloaded;
        }

        private SearchViewModel SearchViewModel { get; set; }

        private void SearchViewLoaded(object sender, RoutedEventArgs e)
        {
            // Throws on every load where the data context is not a SearchViewModel, including when
            // it is null.
            if (!(DataContext is SearchViewModel)) throw new ApplicationException("SearchView must be coupled with a SearchViewModel");

            // Loaded can fire more than once, possibly with a different data context, so the
            // handler is first detached from the previously stored view model to avoid a double
            // subscription.
            if (SearchViewModel != null)
            {
                SearchViewModel.SetSearchFocusEvent -= SetSearchFocus;
            }

            SearchViewModel = DataContext as SearchViewModel;
            SearchViewModel.SetSearchFocusEvent += SetSearchFocus;
            SetSearchFocus();
        }

        private void SearchViewUnloaded(object sender, RoutedEventArgs e)
        {
            if (SearchViewModel != null)
            {
                SearchViewModel.SetSearchFocusEvent -= SetSearchFocus;
            }
        }

        ~SearchView()
        {
            if (SearchViewModel != null)
            {
                SearchViewModel.SetSearchFocusEvent -= SetSearchFocus;
            }
        }

        public void SetSearchFocus()
        {
            // Focusing and then selecting all leaves the current query highlighted, so typing
            // replaces it.
            _searchTextbox.Focus();
            _searchTextbox.SelectAll();
        }
    }
}
