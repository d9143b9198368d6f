/*
 * Declares a partial resource dictionary whose constructor only runs the base constructor.
 */
namespace FensaLio.Resources.Styles;

public partial class Custom : ResourceDictionary
{
	public Custom()
	{
	}
}
