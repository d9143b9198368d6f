/*
 * Supplies two one-way XAML value converters that produce MAUI Color values by parsing text with
 * ColorTypeConverter. AppThemeValueConverter uses reflection to read a public property of an
 * IAppTheme object, named by the binding parameter, and converts it only when that name contains
 * "Color". ColorConverter converts the text of any bound value. Neither supports ConvertBack.
 */
using System.Reflection;

using Microsoft.Maui.Graphics.Converters;

namespace FensaLio
{
    public class AppThemeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null is returned when the value is not an IAppTheme, the parameter is not a string,
            // or the theme's runtime type has no public property of that name.
            if (value is FensaLio.Services.IAppTheme theme)
            {
                if (parameter is string propertyName)
                {
                    var propertyInfo = theme.GetType().GetProperty(propertyName);
                    if (propertyInfo != null)
                    {
                        var val = propertyInfo.GetValue(theme);
                        System.Console.WriteLine("Returning " + propertyName + " as " + val.ToString());

                        // A case-sensitive substring match decides: a parameter "BackgroundColor"
                        // is parsed into a Color, while "FontSize" returns the raw property value.
                        if (propertyName.Contains("Color"))
                            return ToMauiColor(val.ToString());
                        else
                            return val;
                    }
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public Color ToMauiColor(string color)
        {
            var tc = new ColorTypeConverter();
            return (Color)tc.ConvertFromInvariantString(color);
        }
    }

    public class ColorConverter : IValueConverter
    {
        public object? Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the value's ToString text is used, so any object whose text is a color string
            // converts.
            var color = value.ToString();
            return ToMauiColor(color);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public Color ToMauiColor(string color)
        {
            return (Color)new ColorTypeConverter().ConvertFromInvariantString(color);
        }
    }
}
