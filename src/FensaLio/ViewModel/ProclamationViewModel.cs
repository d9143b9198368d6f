using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LocalizationResourceManager.Maui;
using FensaLio.Entities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using FensaLio.Repositories;
using FensaLio.Services;
using lorbetro.lib;

namespace FensaLio.ViewModel
{
    public partial class ProclamationViewModel : ObservableObject, IProgressCallback, IQueryAttributable
    {
        /// <summary>
        /// Repositories are injected and held for the view model's lifetime; every load below
        /// depends on them.
        /// </summary>
        private readonly ProclamationRepository proclamationRepository;
        private readonly BookRepository bookRepository;
        private readonly TranslatorRepository translatorRepository;
        private readonly ReadingPositionRepository readingPositionRepository;
        private readonly ILocalizationResourceManager localizationManager;
        
        [ObservableProperty]
        string bdNr;
        
        [ObservableProperty]
        string bdTitel;
        
        [ObservableProperty]
        string bdKundgabeHtml;
        
        [ObservableProperty]
        string bdNext;
        
        [ObservableProperty]
        string bdPrev;
        
        [ObservableProperty]
        string bdTranslator;
        
        [ObservableProperty]
        string bdDatumUndBuch;
        
        [ObservableProperty]
        String firstInList;
        
        [ObservableProperty]
        String lastInList;
        
        [ObservableProperty]
        BaseTheme appTheme;

        [ObservableProperty]
        double progress = 0.0;
 
        private BDNRList? liste;
        private string ParameterBook;
        private string ParameterBdnr;
        private Book? book;
        private TLangDef LangDef;

        public ProclamationViewModel(ProclamationRepository prepo, BookRepository brepo, TranslatorRepository trepo, ReadingPositionRepository rrepo, ILocalizationResourceManager loc)
        {
          this.AppTheme = new BaseTheme();
          this.proclamationRepository = prepo;
          this.bookRepository = brepo;
          this.translatorRepository = trepo;
          this.readingPositionRepository = rrepo;
          this.localizationManager = loc;
          // The language definition is resolved once here, so a language change after construction
          // does not alter how dates are formatted on this page.
          this.LangDef = TLangDefContainer.GetLanguageByIdentifier(UserPreferences.Language);
        }
        
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            // Both parameters are reset first so values from an earlier navigation never leak into
            // this one; an absent "bdnr" leaves an empty string, which Initialize treats as "no
            // explicit start".
            ParameterBdnr = "";
            ParameterBook = "";
            if (query.ContainsKey("b"))
            {
                ParameterBook = query["b"].ToString();
            }
            else
            {
                // A book id is mandatory: without it neither the book nor its message list can be
                // loaded.
                throw new ArgumentNullException(paramName: "Book parameter is missing");
            }
            
            if (query.ContainsKey("bdnr"))
            {
                ParameterBdnr = query["bdnr"].ToString();
            }
        }

        [RelayCommand]
        private async Task Initialize()
        {
            try
            {
                // LoadBook fetches the list as well, so it runs inside the try too: an empty range
                // leads back to the previous page instead of surfacing the exception. An unknown
                // book (ArgumentException from LoadBook) is not caught here.
                await this.LoadBook(ParameterBook);
                await FetchListForBook(ParameterBook);
            }
            catch (Exception ex) when (ex is not ArgumentException)
            {
                await Shell.Current.GoToAsync("..");
                return;
            }
            
            if (ParameterBdnr == "")
            {
                /**
                 * Nun gibt es zwei Fälle
                 * a) Der Benutzer öffnet das Buch mit einem Defaultstart bei bdnr:000000
                 * b) Der Benutzer hat das Buch schon einmal gelesen, dem wird die letzte Position im Buch angezeigt
                 **/
                 UserReadingPosition? position = await this.readingPositionRepository.FetchReadingPosition(EDocumentType.Book, this.book!.BookId);
                 if (position != null)
                 {
                    // A stored reading position wins over the default start, so a reopened book
                    // resumes where it was left.
                    ParameterBdnr = position.Position;
                 }
                 else
                 {
                    // Safe only because FetchListForBook throws on an empty list, which returns
                    // early above.
                    ParameterBdnr = this.liste![0];
                 }
            }
            
            await LoadProclamation(ParameterBdnr);
        }

        private async Task LoadBook(string bookId)
        {
          // Also called from LoadProclamation when navigation crosses into another book, so it
          // must fully replace book, list and the book parameter.
          this.book = await this.bookRepository.FetchBookByIdAsync(bookId);
          if (this.book == null)
          {
              throw new ArgumentException("Book not found in database");
          }
          this.ParameterBook = bookId;
          await this.LoadBookElements(this.book);
          // Remembers the most recently opened book across app restarts.
          UserPreferences.LastBookId = bookId;
        }

        private async Task LoadBookElements(Book book)
        {
          await this.FetchListForBook(book.BookId);
          // Defensive check; FetchListForBook already throws before this is reached with an empty
          // list.
          if (this.liste!.Count < 1)
          {
              await Shell.Current.GoToAsync("..");
              return;
          }
        }

        private async Task LoadProclamation(string bdnr)
        {
            Proclamation item = await proclamationRepository.FetchProclamationAsync(bdnr);

            // The view fields are filled before the book switch below, so the page shows the new
            // text even while the book is being reloaded.
            await StoreProclamationToTransferObject(item);

            // Das Buch in dem man sich gerade befindet muess gesetzt werden
            this.ParameterBdnr = item.bdNR;
            // Next and previous links can point past the book's range; when the message belongs to
            // another book, that book and its list are loaded so progress and the stored position
            // refer to it.
            if (ParameterBook != item.getBookNumber())
            {
                await LoadBook(item.getBookNumber());
            }

            // Die aktuelle Leseposition muss gespeichert werden 
            await readingPositionRepository.UpdateReadingPosition(EDocumentType.Book, book!.BookId, item.bdNR);

            // The stored URL reproduces this page's query shape ("b" and "bdnr"), so reopening it
            // passes through ApplyQueryAttributes again.
            UserPreferences.ReadOnUrl = $"{"ProclamationPage"}?b={book.BookId}&bdnr={ParameterBdnr}";
            // Must run after any book switch, because the index is looked up in the current book's
            // list.
            this.UpdateProgress();
        }
        
        
        /**
         * Abgleich: Liste der Bdnr und bdnr in Datenbank
         **/
        
         // BdnrToIndex: Sucht den Index der Kundgabe in der Liste.
        private int BdnrToIndex(string bdnr)
        {
            int idx = 0;
            IEnumerator<string> enumerator = this.liste!.GetStartIterator();
            // The iterator is reset so the search always starts at the first entry.
            enumerator.Reset();
            
            // durch alle StartList-Einträge gehen 
            while (enumerator.MoveNext())
            {
              if (enumerator.Current == bdnr)
              {
                return idx;
              }
              idx++;
            }
            // An unknown bdnr maps to index 0, so progress shows the book's start rather than
            // failing.
            return 0;
        }
        
        
       /**
        * Diese Funktion holt für ein Buch die Liste der enthaltenen Kundgaben.
        **/
        private async Task FetchListForBook(string bookId)
        {
          var book = await bookRepository.FetchBookByIdAsync(bookId);
          string bdnrfrom = book.BdnrFrom;
          string bdnrto  = book.BdnrTo;
            
          this.liste = await proclamationRepository.FetchProclamationListInRange(bdnrfrom, bdnrto);
            
          if (this.liste.Count < 1)
          {
            // Callers rely on this exception: Initialize catches it and goes back.
            throw new Exception("Keine Kundgaben zwischen " + bdnrfrom + " und " + bdnrto + " in der Datenbank");
          }
            
          this.FirstInList = this.liste[0];
          // First and last entries are exposed so the view can tell when the reader is at either
          // end of the book.
          this.LastInList = this.liste[this.liste.Count-1];
        }
        
        [RelayCommand]
        public async Task NavigateNext()
        {
          string bdNext = this.BdNext;
          // An empty link marks the end of the chain; nothing is loaded.
          if (bdNext == "")
          {
            return;
          }
          await this.LoadProclamation(bdNext);
        }

        [RelayCommand]
        public async Task NavigatePrevious()
        {
          string bdPrev = this.BdPrev;
          if (bdPrev == "")
          {
            return;
          }
          await this.LoadProclamation(bdPrev);
        }

        /**
         * Wandelt die Proclamation in ein leichtgewichtiges Transferobject um. Es wird nur genau das zum Darstellen
         * verwendet, was die View braucht.
         * Diese Konvertierung des Datenmodells in ein für die View konformes Modell ist ein wichtiger Bestandteil des
         * MVVM-Layouts
         */
        private async Task StoreProclamationToTransferObject(Proclamation proclamation)
        {
            if (proclamation != null)
            {
                this.BdNr = proclamation.bdNR;
                this.BdTitel = proclamation.bdTitel;
                this.BdKundgabeHtml = await new ProclamationToHtmlConverter(proclamation, "").ToHtml();
                this.BdNext = proclamation.bdNext;
                this.BdPrev = proclamation.bdPrev;
                /**
                 * Wir holen uns den kompletten Datensatz des Übersetzers und nehmen uns von diesem den Namen.
                 */
                Translator? translator  = await this.translatorRepository.FetchByIdAsync(proclamation.bdTranslatorId);
                if (translator != null)
                {
                    // If no translator is found, the previous message's translator text stays
                    // visible.
                    this.BdTranslator = String.Format(this.localizationManager.GetValue("ProclamationPage_Label_TranslatedBy", translator.TranslatorName));
                }
                string bookNumber = proclamation.getBookNumber();
                string sdatum = proclamation.FormatDate(this.LangDef);
                this.BdDatumUndBuch = String.Format(this.localizationManager.GetValue("ProclamationPage_Label_Origin", sdatum, bookNumber));
            }
        }
        

        private void UpdateProgress()
        {
          int idx = this.BdnrToIndex(this.ParameterBdnr);
          // Index over count, so the last entry never reaches 1.0; with 10 entries the last gives
          // 9/10 = 0.9.
          this.Progress = (double)idx / this.liste!.Count;
        }
        
        /*
         * OnProgress stellt sicher, dass der ProgressBalken im Header immer aktuell ist.
         */
        public void OnProgress(double progress)
        {
            // Lets external progress reports, through IProgressCallback, overwrite the value
            // computed from the list position.
            this.Progress = progress;
        }
        
        public void OnSetLabel(string label)
        {
        }
    }
}
