/*
 * Loads every book from the repository into display rows, formats each row's dates with the
 * selected language's pattern and month names, and keeps the last opened book highlighted and
 * scrolled into view. Initialize fills Books and then applies the stored last book id. Appearing
 * applies it again when the page returns. ClickBook stores a new id before navigating. The page
 * must assign collectionView before any scroll, since ScrollInView calls it directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using LocalizationResourceManager.Maui;
using FensaLio.Repositories;
using FensaLio.Services;
using lorbetro.lib;
using System.ComponentModel;

namespace FensaLio.ViewModel
{
    /// <summary>
    /// Display row for one book. Only IsHighlighted raises PropertyChanged; the other properties
    /// are set once while the row is built.
    /// </summary>
    public class TBook : INotifyPropertyChanged
    {
		public string BookId { get; set; }
		public string BdnrFrom { get; set; }
		public string BdnrTo { get; set; }
		public string ZeitraumVon { get; set; }
		public string ZeitraumBis { get; set; }
		public bool IsEven { get; set; }

		bool isHighlighted;
        public bool IsHighlighted 
        { 
		    get => isHighlighted;
		    set
		    {
				// Highlight writes every row, so this check means events fire only for rows whose
				// state actually flips.
				if (value != isHighlighted)
				{
					isHighlighted = value;
					PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsHighlighted)));
				}
			}
		}

        public event PropertyChangedEventHandler? PropertyChanged;
    }

    public partial class BookListViewModel : ObservableObject
	{
        private BookRepository bookRepository;
        private readonly ILocalizationResourceManager localizationManager;
        private TLangDef LangDef;

        #region v. Xamarin
        public CollectionView collectionView;
        #endregion

        [ObservableProperty]
        IAppTheme appTheme;

		[ObservableProperty]
		public ObservableCollection<TBook> books;

		public BookListViewModel(BookRepository bookRepo, ILocalizationResourceManager localizationManager)
		{
			AppTheme = new BaseTheme();
			bookRepository = bookRepo;
			this.localizationManager = localizationManager;
			books = new ObservableCollection<TBook>();
			LangDef = TLangDefContainer.GetLanguageByIdentifier(UserPreferences.Language);
		}

		[RelayCommand]
        public async Task Initialize()
        {
			// Rows are built in a separate collection and then assigned to Books in one step, so
			// bound views see one replacement instead of one add per book.
			ObservableCollection<TBook> tempBooksCollection = new ObservableCollection<TBook>();
			List<Entities.Book> books = (await bookRepository.FetchAllAsync()).ToList();

			int i = 1;
			foreach (var book in books)
			{
				var tbook = new TBook();
				tbook.BookId = book.BookId;
				tbook.BdnrFrom = book.BdnrFrom;
				tbook.BdnrTo = book.BdnrTo;
				// The localized template gets the formatted start date as its {0} argument, while
				// the end date is stored without any template.
				string fromTemplate = localizationManager.GetValue("BookList_TimeFromTo");
				tbook.ZeitraumVon = String.Format(fromTemplate, formatLocalDate(book.BdDateFrom));
				tbook.ZeitraumBis = formatLocalDate(book.BdDateTo);
				// i starts at 1 and is post-incremented, so the first row gets false, the second
				// true, and they alternate after that.
				tbook.IsEven = (i++ % 2) == 0;
				tempBooksCollection.Add(tbook);
			}

			Books = tempBooksCollection;
			string lastBookId = UserPreferences.LastBookId;
			// An empty stored id means no book has been opened yet, so there is nothing to scroll
			// to; Highlight still runs and clears every row.
			if (lastBookId != "")
			{
				ScrollInView(lastBookId);
			}
			
			Highlight(UserPreferences.LastBookId);
        }

		private void ScrollInView(string bookId)
		{
			if (Books.Count <= 0)
				return;

			// An id that is not in the list leaves the view where it is.
			TBook lastBook = this.Books.FirstOrDefault((b) => b.BookId == bookId);
			if (lastBook != null)
			{
				int idx = Books.IndexOf(lastBook);
				if (idx >= 0)
					this.collectionView.ScrollTo(idx, -1, ScrollToPosition.Center, false);
			}
		}

		[RelayCommand]
		private void Appearing()
		{
			Highlight(UserPreferences.LastBookId);
			ScrollInView(UserPreferences.LastBookId);
		}

		public string formatLocalDate(DateTime adatum)
		{
			return FormatDate(adatum, this.LangDef.DateString);
		}

		public string FormatDate(DateTime date, string format)
		{
			string retVal = LorbeTro.fnR(format, "d", date.Day.ToString());
			// LangDef.Monate is zero-based, so March (month 3) reads index 2.
			retVal = LorbeTro.fnR(retVal, "MMMM", LangDef.Monate[date.Month - 1]);
			retVal = LorbeTro.fnR(retVal, "yyyy", date.Year.ToString());

			// An asterisk in the pattern stands for the English ordinal suffix of the day.
			if (retVal.Contains("*"))
			{
				retVal = retVal.Replace("*", this.GetEnglishNumeration(date.Day));
			}

			return retVal;
		}

		/// <summary>
		/// For example, 1 and 21 give "st", 22 gives "nd" and 23 gives "rd". 11, 12 and 13 are
		/// caught first and give "th" despite their last digit.
		/// </summary>
		private string GetEnglishNumeration(int day)
		{
			// Sonderfälle für 11, 12, 13
			if (day == 11 || day == 12 || day == 13)
			{
				return "th";
			}

			// Für die anderen Tage
			switch (day % 10)
			{
				case 1:
					return "st";
				case 2:
					return "nd";
				case 3:
					return "rd";
				default:
					return "th";
			}
		}

		private void Highlight(string bookId) 
		{
			foreach (var book in Books)
			{
				book.IsHighlighted = (book.BookId == bookId);
			}
		}

        [RelayCommand]
        private async Task ClickBook(TBook parameter)
        {
			// The id is saved before navigating so that Appearing can highlight and scroll to this
			// book on return.
			UserPreferences.LastBookId = parameter.BookId;
            Highlight(UserPreferences.LastBookId);
			await Shell.Current.GoToAsync("ProclamationPage?b="+ parameter.BookId);
        }
    }
}
