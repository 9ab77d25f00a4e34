using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace Dalvirix.Download.ZTH.Tool.View
{
	/// <summary>
	/// Convertes a string to visibility (null or empty hides the control)
	/// </summary>
	public class StringNullOrEmptyToVisibilityConverter : IValueConverter
	{
		/// <summary>
		/// Convert string of empty to a visibility
		/// </summary>
		/// <param name="value">null or empty will get collapsed visibility</param>
		/// <param name="targetType">object</param>
		/// <param name="parameter">not used</param>
		/// <param name="culture">not used</param>
		/// <returns>converted</returns>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Any value that is not a string, such as a number, also gives Collapsed.
			return string.IsNullOrEmpty(value as string) ? Visibility.Collapsed : Visibility.Visible;
		}

		/// <summary>
		/// Convert back not used
		/// </summary>
		/// <param name="value">not used</param>
		/// <param name="targetType">not used</param>
		/// <param name="parameter">not used</param>
		/// <param name="culture">not used</param>
		/// <returns>converted</returns>
		/// <exception cref="NotImplementedException">not implemented/used</exception>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Bindings using this converter must be one-way, because a two-way binding would call
			// this and throw.
			throw new NotImplementedException();
		}
	}
}
