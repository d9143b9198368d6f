/*
 * Pairs a proclamation number and title with a highlight flag whose changes notify bound views.
 */
using System.ComponentModel;

namespace FensaLio.ViewModel
{
    public class TProclamationElement : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public string Bdnr { get; set; }
        public string Title { get; set; }

        private bool isHighlighted;
        public bool IsHighlighted
        {
            get => isHighlighted;
            set
            { 
                // Raises PropertyChanged only on a real change; Bdnr and Title never notify.
                if (isHighlighted != value)
                {
                    isHighlighted = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsHighlighted)));
                }
            }
        }
        public TProclamationElement(string bdnr, string title, bool isHighlighted=false)
        {
            Bdnr = bdnr;
            Title = title;
            // Goes through the property setter, but no handler can be attached during
            // construction, so no event is delivered.
            IsHighlighted = isHighlighted;
        }

    }
}
