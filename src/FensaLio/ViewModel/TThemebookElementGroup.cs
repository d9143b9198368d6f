/*
 * Groups themebook entries under a subtitle for a bindable list. Each group is a list of elements
 * whose visibility follows its subtitle. Each element raises PropertyChanged only when its
 * highlight flag actually changes, so a bound view redraws just that row.
 */
using System.ComponentModel;

namespace FensaLio.ViewModel;

public class TThemebookElementGroup : List<TThemebookElement>
{
	public string Subtitle { get; set; }

    /// <summary>
    /// Only the exact empty string hides the group; a null subtitle still counts as visible because
    /// null != "".
    /// </summary>
    public bool IsVisible => this.Subtitle != "";

    /// <summary>
    /// Linear scan using ordinal string equality; an empty group returns false.
    /// </summary>
    public bool ContainsBdnr(string bdnr)
	{
        foreach (TThemebookElement item in this)
        {
			if (item.Bdnr == bdnr)
			{
				return true;
			}
        }
        return false;
    }

    public TThemebookElementGroup(string subtitle, List<TThemebookElement> elements) : base(elements)
	{
        Subtitle = subtitle;
	}
}

public class TThemebookElement : INotifyPropertyChanged
{
    private bool isHighlighted;

    public string Bdnr { get; set; }
    public string Title { get; set; }

    public event PropertyChangedEventHandler PropertyChanged;

    public bool IsHighlighted
    {
        get { return isHighlighted; }
        set
        {
            if (isHighlighted != value)
            {
                isHighlighted = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsHighlighted)));
            }
        }
    }
}
