/*
 * Searches toolbox items for those whose presentation text or original presentation text matches
 * the search text, read as a regular expression. SetSearchContexts gathers the toolbox items from
 * the given trees into a list. Each change of SearchText or CaseSensitive, and each run of the
 * search command, starts a new background task over that list and cancels the previous one. Only
 * the task that is current when it finishes publishes its results, which are sorted and copied
 * into Matches on the UI dispatcher. The list is shared between threads under lock(this).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Ixrano.RALSAVIA.Application.Properties;
using Ixrano.RALSAVIA.Logic.ToolBoxItems;
using Ixrano.Taldanex.MVVMFramework.Command;
using Ixrano.Taldanex.MVVMFramework.ViewModel;

namespace Ixrano.RALSAVIA.Application.ViewModels
{
    public sealed class SearchViewModel : ViewModelBase
    {
        /// <summary>
        /// The toolbox items to search; the UI thread fills and clears it and the search task reads
        /// it, each under lock(this).
        /// </summary>
        private readonly List<CategoryBase> _searchContexts;
        private bool _caseSensitive;
        private bool _isSearching;
        private ICommand _searchCommand;
        private string _searchText;
        private CategoryBase _selectedCategoryBase;
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// The most recently started search task; a task's continuation publishes results only
        /// while it is still this one.
        /// </summary>
        private Task _task;

        public event SetSearchFocusEventHandler SetSearchFocusEvent;

        public SearchViewModel()
        {
            Matches = new ObservableCollection<CategoryBase>();
            _searchContexts = new List<CategoryBase>();
        }

        public void SetSearchContexts(IEnumerable<CategoryBase> searchContexts)
        {
            // A running search holds the same lock for its whole pass, so Clear waits until that
            // pass ends.
            lock (this)
            {
                _searchContexts.Clear();
            }

            foreach (var searchContext in searchContexts)
            {
                PickOutToolBoxItems(searchContext);
            }

            Search(SearchText);
        }

        public void SetSearchFocus()
        {
            SetSearchFocusEvent?.Invoke();
        }

        public void ClearSearchContexts()
        {
            lock (this)
            {
                _searchContexts.Clear();
            }
            // The empty text starts a search over the now empty list, which leaves Matches empty.
            SearchText = string.Empty;
        }

        public ObservableCollection<CategoryBase> Matches { get; }


        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged(() => SearchText);

                // Every assignment starts a new search, even when the text is unchanged.
                Search(_searchText);
            }
        }

        public ICommand SearchCommand =>
            _searchCommand ?? (_searchCommand = new RelayCommand(param => Search(SearchText), param => true));

        public CategoryBase SelectedCategoryBase
        {
            get => _selectedCategoryBase;
            set
            {
                // The old item is deselected first so it does not stay marked. The new one, its
                // node and each HierArchicalCategory ancestor are then expanded; a null value only
                // deselects.
                if (_selectedCategoryBase != null)
                {
                    _selectedCategoryBase.IsSelected = false;
                }
                _selectedCategoryBase = value;
                ExpandCategoryToRoot(_selectedCategoryBase);

                if (_selectedCategoryBase != null)
                {
                    _selectedCategoryBase.IsSelected = true;
                }
            }
        }

        public bool CaseSensitive
        {
            get { return _caseSensitive; }
            set
            {
                _caseSensitive = value;
                Search(SearchText);
            }
        }

        public bool IsSearching
        {
            get { return _isSearching; }
            set
            {
                _isSearching = value;
                OnPropertyChanged("IsSearching");
            }
        }

        private void PickOutToolBoxItems(CategoryBase categoryBase)
        {
            if (categoryBase == null)
            {
                return;
            }

            // Only ToolBoxItem nodes are kept, but the walk goes on into the children of every
            // node, items included.
            if (categoryBase is ToolBoxItem)
            {
                lock (this)
                {
                    _searchContexts.Add(categoryBase);
                }
            }

            if (categoryBase.Categories != null)
            {
                foreach (var c in categoryBase.Categories)
                {
                    PickOutToolBoxItems(c);
                }
            }
        }
        
        public void ExpandCategoryToRoot(CategoryBase category)
        {
            if (category == null)
            {
                return;
            }

            if (category is HierArchicalCategory)
            {
                (category as HierArchicalCategory).IsExpanded = true;
            }

            ExpandCategoryToRoot(category.Parent);
        }

        private void Search(string searchText)
        {
            IsSearching = true;

            if (searchText == null)
            {
                searchText = string.Empty;
            }

            // Without case sensitivity, both the pattern and, later, the item texts are
            // lowercased, so And finds and gate.
            string searchTextCheck = CaseSensitive ? searchText : searchText.ToLower();

            Regex searchRegExp;

            try
            {
                searchRegExp = new Regex(searchTextCheck);
            }
            catch (Exception)
            {
                // An invalid pattern such as ( falls back to the empty pattern, which matches
                // every text, so all items are listed.
                searchRegExp = new Regex(string.Empty);
            }

            if (_cancellationTokenSource != null)
            {
                // The previous task sees its cancelled token at its next node and stops.
                _cancellationTokenSource.Cancel();
            }

            // Each search keeps its own token source and result list in locals, so the task below
            // uses them even after the fields point to a newer search.
            var cancellationToken = new CancellationTokenSource();
            _cancellationTokenSource = cancellationToken;

            var resultList = new List<CategoryBase>();

            Task task = Task.Factory.StartNew(() =>
            {
                lock (this)
                {
                    foreach (var searchContext in _searchContexts)
                    {
                        Search(searchContext, searchRegExp, cancellationToken.Token, resultList);
                    }
                }
            }, cancellationToken.Token);
            _task = task;
            // The continuation runs however the task ends, including when it was cancelled before
            // starting; results of a task that is no longer _task are dropped.
            task.ContinueWith(t =>
            {
                if (task == _task)
                {
                    TaskDone(resultList);
                }
            });
        }

        private void TaskDone(List<CategoryBase> resultList)
        {
            // Matches is changed on the UI thread through the dispatcher, at Background priority,
            // after higher-priority work such as input and rendering.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Matches.Clear();

                resultList.Sort();
                foreach (var t in resultList)
                {
                    Matches.Add(t);
                }

                IsSearching = false;
            }), DispatcherPriority.Background);
        }

        private void Search(CategoryBase categoryBase, Regex searchRegExp, CancellationToken token, List<CategoryBase> result)
        {
            if (token.IsCancellationRequested)
            {
                return;
            }

            if (categoryBase is ToolBoxItem)
            {
                var toolBoxItem = categoryBase as ToolBoxItem;

                string toolBoxItemText = CaseSensitive ? toolBoxItem.PresentationText : toolBoxItem.PresentationText.ToLower();
                string toolBoxOriginalItemText = CaseSensitive ? toolBoxItem.OriginalPresentationText : toolBoxItem.OriginalPresentationText.ToLower();

                if (searchRegExp.IsMatch(toolBoxItemText) || searchRegExp.IsMatch(toolBoxOriginalItemText))
                {
                    result.Add(categoryBase);
                }
            }

            if (categoryBase.Categories != null)
            {
                foreach (var c in categoryBase.Categories)
                {
                    Search(c, searchRegExp, token, result);
                }
            }

            // A pause of about a millisecond or more per node lets other threads run, and makes a
            // search over many items take noticeably longer.
            Thread.Sleep(1);
        }
    }
}
